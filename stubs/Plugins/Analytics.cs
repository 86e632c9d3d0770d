// Stand-in for the analytics plug-ins (Google Analytics via EasyAnalytics, Flurry, the maker's Analytics): no network; each keeps what it was sent.
using System.Collections.Generic;
using UnityEngine;

public class EasyAnalytics
{
	public static EasyAnalytics Instance { get; private set; } = new EasyAnalytics();

	public string trackingId;
	public bool sessionStarted;
	public List<string> views = new List<string>();
	public List<(string category, string action, string label, long value, bool flag)> events = new List<(string category, string action, string label, long value, bool flag)>();

	public void trackerWithTrackingId(string id, bool debug)
	{
		trackingId = id;
	}

	public void setStartSession(bool start)
	{
		sessionStarted = start;
	}

	public void sendView(string name)
	{
		views.Add(name);
	}

	public void sendEventWith(string category, string action, string label, long value, bool flag)
	{
		events.Add((category, action, label, value, flag));
	}

	/// <summary>Tests: a fresh tracker with nothing sent.</summary>
	public static void ResetForTest()
	{
		Instance = new EasyAnalytics();
	}
}

public class Flurry : MonoBehaviour
{
	// Data added since the last send, and every event sent with its data.
	public Dictionary<string, string> pending = new Dictionary<string, string>();
	public List<(string eventName, Dictionary<string, string> data)> sent = new List<(string eventName, Dictionary<string, string> data)>();

	public void AddData(string key, string value)
	{
		pending[key] = value;
	}

	public void SendData(string eventName)
	{
		sent.Add((eventName, pending));
		pending = new Dictionary<string, string>();
	}
}

namespace Yoonity.Analytics
{
	public static class Analytics
	{
		public static int initializeCount;

		public static void Initialize()
		{
			initializeCount++;
		}
	}
}
