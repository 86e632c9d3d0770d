using Yoonity;
using UnityEngine;
using System.Collections.Generic;
using Prime31;

/// <summary>
/// Keeps the game's achievement counters in PlayerPrefs and unlocks an achievement with the game
/// services once its counter reaches the goal. Lives across scenes.
/// </summary>
public class AchievementsManager : Singleton<AchievementsManager> {


	/// <summary>
	/// Calls made to the game services, counted to keep them down.
	/// </summary>
	public static int total_GPS_Calls;

	private struct Achievement {
		public string id;
		public int goal;

		public Achievement(string id, int goal) {
			this.id = id;
			this.goal = goal;
		}
	}

	// Counter key -> the achievement it unlocks.
	private static readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>() {
		{ "PotionsUsedCount", new Achievement("YOUR_ACHIEVEMENT_POTIONS_USED_ID", 10) },
		{ "ScrollRuneUsedCount", new Achievement("YOUR_ACHIEVEMENT_SCROLLS_RUNES_USED_ID", 10) },
		{ "TotalStarsCount", new Achievement("YOUR_ACHIEVEMENT_TOTAL_STARS_ID", 24) },
		{ "ThreeStarsCount", new Achievement("YOUR_ACHIEVEMENT_THREE_STARS_ID", 8) },
		{ "MonsterKillCount", new Achievement("YOUR_ACHIEVEMENT_MONSTER_KILL_ID", 100) },
		{ "GoldColectCount", new Achievement("YOUR_ACHIEVEMENT_GOLD_COLECT_ID", 1000) },
	};

	private const string VALUE_PREFIX = "ach_value_";
	private const string SUBMITTED_PREFIX = "ach_submitted_";
	private const string UNLOCKED_PREFIX = "ach_unlocked_";

	private Dictionary<string, int> values = new Dictionary<string, int>();

	protected override void Awake() {
		InitSinglenton(true);
	}

	/// <summary>
	/// Reloads the saved counters (GetKeyValue reads each on first use) and unlocks what was
	/// reached while signed out.
	/// </summary>
	public void Initialize() {
		values.Clear();
		RefreshAchievements();
	}

	public void AddToKey(string key, int n, bool makeSave, bool checkValue) {
		SetKey(key, GetKeyValue(key) + n, makeSave, checkValue);
	}

	/// <summary>
	/// makeSave writes the counter at once (else it waits for Save); checkValue unlocks its
	/// achievement when the goal is reached.
	/// </summary>
	public void SetKey(string key, int value, bool makeSave, bool checkValue) {
		values[key] = value;
		if (makeSave) {
			PlayerPrefs.SetInt(VALUE_PREFIX + key, value);
			PlayerPrefs.Save();
		}
		if (checkValue) {
			CheckKey(key);
		}
	}

	public int GetKeyValue(string key) {
		int value;
		if (!values.TryGetValue(key, out value)) {
			value = PlayerPrefs.GetInt(VALUE_PREFIX + key, 0);
			values[key] = value;
		}
		return value;
	}

	/// <summary>
	/// The last value sent to the leaderboard for this key.
	/// </summary>
	public int GetKeySubimited(string key) {
		return PlayerPrefs.GetInt(SUBMITTED_PREFIX + key, 0);
	}

	public void SetSubimitedKey(string key, int value) {
		PlayerPrefs.SetInt(SUBMITTED_PREFIX + key, value);
		PlayerPrefs.Save();
	}

	public void Save() {
		foreach (KeyValuePair<string, int> pair in values) {
			PlayerPrefs.SetInt(VALUE_PREFIX + pair.Key, pair.Value);
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Unlocks every achievement whose goal was reached and not yet sent.
	/// </summary>
	public void RefreshAchievements() {
		foreach (string key in achievements.Keys) {
			CheckKey(key);
		}
	}

	/// <summary>
	/// Sends an unlock only while signed in and only once; a goal reached while signed out is sent
	/// on a later check.
	/// </summary>
	private void CheckKey(string key) {
		Achievement achievement;
		if (!achievements.TryGetValue(key, out achievement)) return;
		if (GetKeyValue(key) < achievement.goal) return;
		if (PlayerPrefs.GetInt(UNLOCKED_PREFIX + key, 0) == 1) return;
		if (!PlayGameServices.isSignedIn()) return;

		PlayGameServices.unlockAchievement(achievement.id);
		total_GPS_Calls++;
		PlayerPrefs.SetInt(UNLOCKED_PREFIX + key, 1);
		PlayerPrefs.Save();
	}
}
