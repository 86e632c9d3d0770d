using System;
using System.Collections.Generic;
using UnityEngine;

namespace Yoonity.Game
{
	[Flags]
	public enum GameTimerOptions
	{
		/// <summary>Time that passed while the game was closed counts toward charges.</summary>
		ALLOW_UNSAVED_TIME = 1,
		/// <summary>The charges and the clock are kept in PlayerPrefs.</summary>
		SAVED_BETWEEN_PLAYS = 2,
		/// <summary>A timer with nothing saved starts with all its charges.</summary>
		ALLOW_INSTANT_EARN = 4,
	}

	/// <summary>
	/// Earns one charge per span of server time, up to max, and none while the server time is not
	/// synced. The clock starts again whenever a spend takes a full timer below its max.
	/// </summary>
	public class GameTimer
	{
		public readonly string id;
		public readonly TimeSpan span;
		public readonly int max;
		public readonly GameTimerOptions options;

		internal bool enabled = true;

		int m_value;
		DateTime m_lastEarn;

		public int value { get { return m_value; } }

		/// <summary>Whole seconds left to the next charge; zero while full.</summary>
		public TimeSpan remainingSpan
		{
			get
			{
				if (m_value >= max) return TimeSpan.Zero;
				double left = (span - (DateTimeServerU.Now - m_lastEarn)).TotalSeconds;
				return TimeSpan.FromSeconds(left > 0 ? Math.Ceiling(left) : 0);
			}
		}

		string ValueKey { get { return "GameTimer_" + id + "_value"; } }
		string TimeKey { get { return "GameTimer_" + id + "_time"; } }

		bool Saved { get { return (options & GameTimerOptions.SAVED_BETWEEN_PLAYS) != 0; } }

		internal GameTimer(string id, TimeSpan span, int max, GameTimerOptions options)
		{
			this.id = id;
			this.span = span;
			this.max = max;
			this.options = options;

			if (Saved && PlayerPrefs.HasKey(ValueKey))
			{
				m_value = PlayerPrefs.GetInt(ValueKey);
				// Without ALLOW_UNSAVED_TIME the clock starts again at load.
				m_lastEarn = (options & GameTimerOptions.ALLOW_UNSAVED_TIME) != 0
					? new DateTime(long.Parse(PlayerPrefs.GetString(TimeKey)), DateTimeKind.Utc)
					: DateTimeServerU.Now;
			}
			else
			{
				m_value = (options & GameTimerOptions.ALLOW_INSTANT_EARN) != 0 ? max : 0;
				m_lastEarn = DateTimeServerU.Now;
				Save();
			}
		}

		/// <summary>Adds (or with a negative n spends) charges; the total may pass max.</summary>
		public void Add(int n)
		{
			Tick();
			bool wasFull = m_value >= max;
			m_value += n;
			if (wasFull && m_value < max)
			{
				m_lastEarn = DateTimeServerU.Now;
			}
			Save();
		}

		/// <summary>Earns the charges whose spans have passed.</summary>
		internal void Tick()
		{
			if (!DateTimeServerU.synced) return;

			DateTime now = DateTimeServerU.Now;
			bool changed = false;
			while (m_value < max && now - m_lastEarn >= span)
			{
				m_value++;
				m_lastEarn += span;
				changed = true;
			}
			if (changed) Save();
		}

		void Save()
		{
			if (!Saved) return;
			PlayerPrefs.SetInt(ValueKey, m_value);
			PlayerPrefs.SetString(TimeKey, m_lastEarn.Ticks.ToString());
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Keeps the game's timers by id, ticks them every frame and reports each enabled one through
	/// onTimerUpdate.
	/// </summary>
	public class GameTimerManager : Singleton<GameTimerManager>
	{
		public event Action<string> onTimerUpdate;

		readonly Dictionary<string, GameTimer> m_timers = new Dictionary<string, GameTimer>();

		protected override void Awake()
		{
			InitSinglenton(true);
		}

		public GameTimer CreateTimer(string id, TimeSpan span, int max, GameTimerOptions options)
		{
			GameTimer timer = new GameTimer(id, span, max, options);
			m_timers[id] = timer;
			return timer;
		}

		/// <summary>Null for an unknown id; a disabled timer is enabled again.</summary>
		public GameTimer GetTimer(string id)
		{
			GameTimer timer;
			if (!m_timers.TryGetValue(id, out timer)) return null;
			timer.enabled = true;
			return timer;
		}

		public void DisableTimer(string id)
		{
			GameTimer timer;
			if (m_timers.TryGetValue(id, out timer))
			{
				timer.enabled = false;
			}
		}

		void Update()
		{
			foreach (GameTimer timer in new List<GameTimer>(m_timers.Values))
			{
				timer.Tick();
				if (timer.enabled && onTimerUpdate != null)
				{
					onTimerUpdate(timer.id);
				}
			}
		}
	}
}
