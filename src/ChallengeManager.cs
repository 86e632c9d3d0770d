using Yoonity;
using UnityEngine;

public enum ChallengeState {
	NONE,
	ACTIVE,
	COMPLETED
}

/// <summary>
/// One challenge: what to do, how many times, and the gold it pays.
/// </summary>
public class Challenge {

	public enum CHALLENGE_TYPE {
		CH_USED_POTIONS,
		CH_USED_RUNES
	}

	public CHALLENGE_TYPE type;
	public int goal;
	public int reward;

	public Challenge(CHALLENGE_TYPE type, int goal, int reward) {
		this.type = type;
		this.goal = goal;
		this.reward = reward;
	}
}

/// <summary>
/// Runs one challenge at a time, in turn through the list; its type, count and state are kept in
/// PlayerPrefs. Lives across scenes.
/// </summary>
public class ChallengeManager : Singleton<ChallengeManager> {


	private static readonly Challenge[] challenges = {
		new Challenge(Challenge.CHALLENGE_TYPE.CH_USED_POTIONS, 5, 100),
		new Challenge(Challenge.CHALLENGE_TYPE.CH_USED_RUNES, 5, 100),
	};

	private const string STATE_KEY = "challenge_state";
	private const string INDEX_KEY = "challenge_index";
	private const string COUNT_KEY = "challenge_count";

	public ChallengeState State {
		get { return (ChallengeState)PlayerPrefs.GetInt(STATE_KEY, (int)ChallengeState.NONE); }
		private set { PlayerPrefs.SetInt(STATE_KEY, (int)value); }
	}

	private Challenge Current {
		get { return challenges[PlayerPrefs.GetInt(INDEX_KEY, 0)]; }
	}

	private int Count {
		get { return PlayerPrefs.GetInt(COUNT_KEY, 0); }
		set { PlayerPrefs.SetInt(COUNT_KEY, value); }
	}

	protected override void Awake() {
		InitSinglenton(true);
	}

	/// <summary>
	/// Counts toward the running challenge when it is of that type.
	/// </summary>
	public void AddCount(int n, Challenge.CHALLENGE_TYPE type) {
		if (State == ChallengeState.ACTIVE && Current.type == type) {
			Count += n;
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// A running challenge that reached its goal is completed and paid, with a popup; with none
	/// running (or the last one completed), the next one in the list starts.
	/// </summary>
	public void CheckProgress() {
		if (State == ChallengeState.ACTIVE) {
			if (Count >= Current.goal) {
				State = ChallengeState.COMPLETED;
				Profile.AddGold(Current.reward, true);
				GameObject globals = GameObject.Find("_Main Camera");
				if (globals != null)
					globals.SendMessage("UpdateGoldUI");
				PopUpManager.GetInstance().ShowChallengeMessage(Localization.Get("STR_CHALLENGE_COMPLETED"),
					string.Format(Localization.Get("STR_" + Current.type), Current.goal, Current.goal),
					PopUpManager.PopUpButtons.CLAIM, null, string.Empty, Current.reward);
			}
		} else {
			if (State == ChallengeState.COMPLETED) {
				PlayerPrefs.SetInt(INDEX_KEY, (PlayerPrefs.GetInt(INDEX_KEY, 0) + 1) % challenges.Length);
			}
			Count = 0;
			State = ChallengeState.ACTIVE;
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Shows the running challenge and its progress.
	/// </summary>
	public void ShowCurrent() {
		if (State == ChallengeState.NONE) return;

		PopUpManager.GetInstance().Show(Localization.Get("STR_CHALLENGE"),
			string.Format(Localization.Get("STR_" + Current.type), System.Math.Min(Count, Current.goal), Current.goal),
			PopUpManager.PopUpButtons.OK);
	}
}
