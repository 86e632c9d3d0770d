// Stand-in for the Prime31 Google Play Game Services plug-in: no network; a local player signs in a frame later, and calls are recorded.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class PlayGameServices
	{
		// The phone's side, settable by a test or host.
		public static string localPlayerId = "local_player";
		public static bool failNextAuthenticate;

		// State and what the game asked, for tests to read.
		public static bool signedIn;
		public static string playerId;
		public static int achievementsShown;
		public static int questListShown;
		public static int leaderboardsShown;
		public static List<(string leaderboardId, long value)> submittedScores = new List<(string leaderboardId, long value)>();
		public static List<string> unlockedAchievements = new List<string>();
		public static Dictionary<string, long> eventCounts = new Dictionary<string, long>();

		/// <summary>Answers on a later frame: authenticationSucceededEvent, or authenticationFailedEvent when failNextAuthenticate is set.</summary>
		public static void authenticate()
		{
			bool fail = failNextAuthenticate;
			failNextAuthenticate = false;
			Later(() =>
			{
				if (fail)
					GPGManager.OnAuthenticationFailed("Sign-in failed");
				else
					GPGManager.OnAuthenticationSucceeded(localPlayerId);
			});
		}

		public static bool isSignedIn()
		{
			return signedIn;
		}

		public static void signOut()
		{
			GPGManager.OnUserSignedOut();
		}

		/// <summary>Answers on a later frame with allEventsLoadedEvent: every event incremented so far.</summary>
		public static void loadAllEvents()
		{
			Later(() =>
			{
				List<GPGEvent> events = new List<GPGEvent>();
				foreach (KeyValuePair<string, long> e in eventCounts)
					events.Add(new GPGEvent { name = e.Key, eventId = e.Key, count = e.Value });
				GPGManager.OnAllEventsLoaded(events);
			});
		}

		/// <summary>
		/// Unlike the plug-in, which opens the Google Play achievements, quest or leaderboard
		/// screen, these only add one to a counter, so no screen is shown.
		/// </summary>
		public static void showAchievements() { achievementsShown++; }
		public static void showQuestList() { questListShown++; }
		public static void showLeaderboards() { leaderboardsShown++; }

		/// <summary>
		/// Every score is appended, even a lower one, whereas a Google Play leaderboard keeps only
		/// each player's best.
		/// </summary>
		public static void submitScore(string leaderboardId, long score)
		{
			submittedScores.Add((leaderboardId, score));
		}

		public static void incrementEvent(string eventId, int steps)
		{
			long count;
			eventCounts.TryGetValue(eventId, out count);
			eventCounts[eventId] = count + steps;
		}

		public static void unlockAchievement(string achievementId)
		{
			if (!unlockedAchievements.Contains(achievementId))
				unlockedAchievements.Add(achievementId);
		}

		/// <summary>Tests: signed out, nothing recorded, no event handlers.</summary>
		public static void ResetForTest()
		{
			failNextAuthenticate = false;
			signedIn = false;
			playerId = null;
			achievementsShown = questListShown = leaderboardsShown = 0;
			submittedScores.Clear();
			unlockedAchievements.Clear();
			eventCounts.Clear();
			GPGManager.ClearHandlers();
		}

		// The service answers on a later frame, through a hidden object that outlives scene loads.
		private class Runner : MonoBehaviour { }
		private static Runner runner;

		private static void Later(Action answer)
		{
			if (runner == null)
			{
				GameObject go = new GameObject("PlayGameServices");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<Runner>();
			}
			runner.StartCoroutine(AfterAFrame(answer));
		}

		private static IEnumerator AfterAFrame(Action answer)
		{
			yield return null;
			answer();
		}
	}

	public static class GPGManager
	{
		public static event Action<string> authenticationSucceededEvent;
		public static event Action<string> authenticationFailedEvent;
		public static event Action userSignedOutEvent;
		public static event Action<List<GPGEvent>> allEventsLoadedEvent;
		public static event Action<GPGQuest> questListLauncherAcceptedQuestEvent;
		public static event Action<GPGQuest> questCompletedEvent;
		public static event Action<GPGQuestMilestone> questClaimedRewardsForQuestMilestoneEvent;

		// The calls the phone's service makes.
		public static void OnAuthenticationSucceeded(string playerId)
		{
			PlayGameServices.signedIn = true;
			PlayGameServices.playerId = playerId;
			if (authenticationSucceededEvent != null) authenticationSucceededEvent(playerId);
		}

		public static void OnAuthenticationFailed(string error)
		{
			PlayGameServices.signedIn = false;
			if (authenticationFailedEvent != null) authenticationFailedEvent(error);
		}

		public static void OnUserSignedOut()
		{
			PlayGameServices.signedIn = false;
			PlayGameServices.playerId = null;
			if (userSignedOutEvent != null) userSignedOutEvent();
		}

		public static void OnAllEventsLoaded(List<GPGEvent> events) { if (allEventsLoadedEvent != null) allEventsLoadedEvent(events); }
		public static void OnQuestListLauncherAcceptedQuest(GPGQuest quest) { if (questListLauncherAcceptedQuestEvent != null) questListLauncherAcceptedQuestEvent(quest); }
		public static void OnQuestCompleted(GPGQuest quest) { if (questCompletedEvent != null) questCompletedEvent(quest); }
		public static void OnQuestClaimedRewardsForQuestMilestone(GPGQuestMilestone milestone) { if (questClaimedRewardsForQuestMilestoneEvent != null) questClaimedRewardsForQuestMilestoneEvent(milestone); }

		internal static void ClearHandlers()
		{
			authenticationSucceededEvent = null;
			authenticationFailedEvent = null;
			userSignedOutEvent = null;
			allEventsLoadedEvent = null;
			questListLauncherAcceptedQuestEvent = null;
			questCompletedEvent = null;
			questClaimedRewardsForQuestMilestoneEvent = null;
		}
	}

	public class GPGEvent
	{
		public string name;
		public string eventId;
		public long count;
	}

	public class GPGQuest
	{
		public string name;
		public string questId;
		public GPGQuestMilestone currentMilestone;
	}

	public class GPGQuestMilestone
	{
		public string rewardData;
	}
}
