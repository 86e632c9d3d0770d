// Stand-in for the Unity engine's Behaviour, MonoBehaviour, coroutines and yield instructions, Time, Input and its frame loop.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour mb) Engine.Refresh(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Live, m_Started, m_Active;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!", this);
				return null;
			}
			m_Active = true;
			var co = new Coroutine { m_Owner = this };
			co.m_Stack.Push(routine);
			Engine.s_Coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in Engine.s_Coroutines.ToArray()) if (co.m_Owner == this) co.Stop();
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { NextFrame, Seconds, EndOfFrame, Other }

		internal MonoBehaviour m_Owner;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		internal Wait m_Wait;
		internal double m_ResumeAt;
		internal long m_YieldFrame;
		readonly List<Coroutine> m_Waiters = new List<Coroutine>();

		internal Coroutine() { }

		/// <summary>Runs the routine up to its next yield; a finished nested routine resumes its caller at once.</summary>
		internal void Step()
		{
			while (!m_Done)
			{
				IEnumerator top = m_Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (System.Exception e) { Debug.LogError(e); Finish(); return; }
				if (!moved)
				{
					m_Stack.Pop();
					if (m_Stack.Count == 0) Finish();
					continue;
				}
				m_YieldFrame = Engine.s_Frame;
				switch (top.Current)
				{
					case WaitForSeconds w: m_Wait = Wait.Seconds; m_ResumeAt = Engine.s_Time + w.m_Seconds; return;
					case WaitForEndOfFrame _: m_Wait = Wait.EndOfFrame; return;
					case Coroutine c when !c.m_Done: m_Wait = Wait.Other; c.m_Waiters.Add(this); return;
					case Coroutine _: continue;
					case IEnumerator nested: m_Stack.Push(nested); continue;
					// WaitForFixedUpdate and null both land here and resume on the next frame.
					// Unity resumes a WaitForFixedUpdate after its next physics step.
					default: m_Wait = Wait.NextFrame; return;
				}
			}
		}

		void Finish()
		{
			Stop();
			foreach (Coroutine w in m_Waiters) if (!w.m_Done) w.Step();
		}

		internal void Stop()
		{
			m_Done = true;
			Engine.s_Coroutines.Remove(this);
		}
	}

	public static class Time
	{
		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get { return (float)Engine.s_Time; } }
		public static float unscaledTime { get { return (float)Engine.s_UnscaledTime; } }
	}

	public enum KeyCode { Escape = 27, Space = 32 }

	public static class Input
	{
		internal static readonly HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
	}

	/// <summary>The engine's loop and object lifecycle.</summary>
	static class Engine
	{
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<(Object obj, double at)> s_PendingDestroys = new List<(Object, double)>();
		internal static double s_Time, s_UnscaledTime;
		internal static long s_Frame;
		/// <summary>While above 0 (a scene load's handler runs), new objects wait for their Awake/OnEnable.</summary>
		internal static int s_Defer;
		static bool s_NeedsWake;

		/// <summary>Brings a behaviour's Awake/OnEnable/OnDisable up to date with its object's state.</summary>
		internal static void Refresh(MonoBehaviour mb)
		{
			if (s_Defer > 0) { s_NeedsWake = true; return; }
			if (mb.m_Destroyed) return;
			bool active = mb.gameObject.activeInHierarchy;
			if (active && !mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Messages.Call(mb, "Awake");
				if (mb.m_Destroyed) return;
				active = mb.gameObject.activeInHierarchy;
			}
			if (!active && mb.m_Active) mb.StopAllCoroutines();
			mb.m_Active = active;
			bool live = active && mb.m_Enabled && mb.m_Awoken;
			if (live == mb.m_Live) return;
			mb.m_Live = live;
			Messages.Call(mb, live ? "OnEnable" : "OnDisable");
		}

		internal static void RefreshTree(GameObject go)
		{
			if (s_Defer > 0) { s_NeedsWake = true; return; }
			foreach (Component c in go.m_Components.ToArray()) if (c is MonoBehaviour mb) Refresh(mb);
			foreach (Transform child in go.transform.m_Children.ToArray()) RefreshTree(child.gameObject);
		}

		internal static void WakeAll()
		{
			if (s_Defer > 0 || !s_NeedsWake) return;
			s_NeedsWake = false;
			foreach (MonoBehaviour mb in s_Behaviours.ToArray()) Refresh(mb);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				foreach (Component c in go.m_Components.ToArray()) if (!(c is Transform)) DestroyNow(c);
				foreach (Transform child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
				go.transform.m_Parent?.m_Children.Remove(go.transform);
				go.transform.m_Parent = null;
				GameObject.s_All.Remove(go);
				go.transform.m_Destroyed = true;
				go.m_Destroyed = true;
				return;
			}
			if (obj is MonoBehaviour mb)
			{
				if (mb.m_Live) { mb.m_Live = false; Messages.Call(mb, "OnDisable"); }
				mb.StopAllCoroutines();
				if (mb.m_Awoken) Messages.Call(mb, "OnDestroy");
				s_Behaviours.Remove(mb);
			}
			if (obj is Transform) return;
			if (obj is Component comp) comp.gameObject.m_Components.Remove(comp);
			obj.m_Destroyed = true;
		}

		internal static void Frame(float dt)
		{
			s_Frame++;
			Input.s_Down.Clear();
			Input.s_Down.UnionWith(Input.s_Pressed);
			Input.s_Pressed.Clear();
			Time.unscaledDeltaTime = dt;
			Time.deltaTime = dt * Time.timeScale;
			s_Time += Time.deltaTime;
			s_UnscaledTime += dt;

			WakeAll();
			// Behaviours made during another's Start start in the same frame, before any Update.
			for (bool started = true; started; )
			{
				started = false;
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
					if (mb.m_Live && !mb.m_Started && !mb.m_Destroyed) { mb.m_Started = started = true; Messages.Call(mb, "Start"); }
			}
			// Each frame sends only Start, Update and LateUpdate to behaviours. FixedUpdate, OnGUI
			// and the other callbacks Unity sends are never called by this stub.
			Update("Update");
			foreach (Coroutine co in s_Coroutines.ToArray())
				if (!co.m_Done && co.m_YieldFrame < s_Frame &&
					(co.m_Wait == Coroutine.Wait.NextFrame || co.m_Wait == Coroutine.Wait.Seconds && s_Time >= co.m_ResumeAt))
					co.Step();
			Update("LateUpdate");
			foreach (Coroutine co in s_Coroutines.ToArray())
				if (!co.m_Done && co.m_Wait == Coroutine.Wait.EndOfFrame) co.Step();

			foreach (var pending in s_PendingDestroys.ToArray())
				if (s_Time >= pending.at) { s_PendingDestroys.Remove(pending); DestroyNow(pending.obj); }
			SceneManagement.SceneManager.LoadPending();
			Input.s_Down.Clear();
		}

		static void Update(string message)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (mb.m_Live && mb.m_Started && !mb.m_Destroyed) Messages.Call(mb, message);
		}
	}
}
