/*
 * Lets the player spend stat points on a fixed set of stats and turns the spent points into boosts
 * on the player's StatController. Points picked on the screen stay pending in toUpdatePoints until
 * Apply runs. Apply adds the boosts, adds the pending counts to per-stat totals kept in
 * PlayerPrefs and removes the points from Profile. Each stat gains one boost of its baseBuffs
 * amount per pointsNeededToApply points, and leftovers carry over through the saved totals. In
 * story mode Awake replays all saved totals, so earlier purchases are restored.
 */
using UnityEngine;

public class StatUpgrade : MonoBehaviour {

	public int avaiableStatPoints;
	public StatModifier[] baseBuffs = new StatModifier[Constants.MAX_UPGRADABLE_STATS];
	public Transform statUpList;
	public Transform[] statUpSlots = new Transform[Constants.MAX_UPGRADABLE_STATS];
	public UILabel[] statUpLabels = new UILabel[Constants.MAX_UPGRADABLE_STATS];
	public int [] toUpdatePoints = new int[Constants.MAX_UPGRADABLE_STATS];
	public UILabel statPointsLabel;
	public GameObject applyButton;
	public GameObject resetButton;
	public StatController statController;
	public GameObject globalsTarget;

	/// <summary>
	/// Points needed for a single boost in each slot; used as a divisor in both ways of counting
	/// boosts.
	/// </summary>
	public int[] pointsNeededToApply = new int[Constants.MAX_UPGRADABLE_STATS];

	public bool isEndLevel = false;

	private string spentPointKey = "statPointSpent_";
	
	void Awake () {
		statController = GameObject.FindWithTag("Player").GetComponent<StatController>();
		globalsTarget = GameObject.Find("_Main Camera");
		int i = 0;		
		// Slots are filled in child order, so statUpList must have no more children than
		// MAX_UPGRADABLE_STATS.
		foreach(Transform slot in statUpList) {
			statUpSlots[i] = slot;
			statUpLabels[i] = slot.Find("label_stat").GetComponent<UILabel>();
			i++;
		}

		if (Constants.gameMode == Constants.GAME_MODE.STORY_MODE) {
			ApplyStatUpgrades(GetSpentStatPoints(), true);
		}
	}

	public void Start() {
		Init();
	}
	
	/// <summary>
	/// Reloads available points from Profile and drops every pending point, which is all Reset and
	/// Cancel need to discard a selection.
	/// </summary>
	public void Init () {
		avaiableStatPoints = Profile.statPoints;
		
		toUpdatePoints = new int[Constants.MAX_UPGRADABLE_STATS];
		
		SetButtonActive(applyButton, false);
		SetButtonActive(resetButton, false);

		UpdateDraw();
	}

	void StatUpButton (GameObject button) {
		for (int i = 0; i < statUpSlots.Length; i ++) {
			if (button.transform.parent == statUpSlots[i]) {
				addStatToUpgrade(i);
			}
		}
	}

	void addStatToUpgrade (int slot) {
		if (avaiableStatPoints > 0) {
			toUpdatePoints[slot] ++;
			avaiableStatPoints --;			
			SetButtonActive(applyButton, true);
			SetButtonActive(resetButton, true);


			UpdateDraw();
		}
	}

	void ApplyButton () {
		if (applyButton.GetComponent<UIButton>().isEnabled) {
			// Must run before SetSpentStatPoints, because CalculateTimesToApply reads the saved
			// total and saving first would count the new points twice. With 3 points per boost, 2
			// saved and 1 pending, applying first gives (2+1)/3 = 1 boost, while saving first
			// gives (0+1)/3 = 0.
			int pointsToRemove = ApplyStatUpgrades(toUpdatePoints, false);
			SetSpentStatPoints(toUpdatePoints);
			Profile.RemoveStatPoints(pointsToRemove);
			Init();
			if (avaiableStatPoints == 0) {
				CancelButton();
			}
		}
	}

	private int ApplyStatUpgrades(int[] points, bool firstApply) {
		int total = 0;
		for (int i = 0; i < points.Length; i ++) {
			if(points[i] > 0) {
				if(firstApply) {
					// On replay the whole saved total is divided at once, so 7 saved points at 3
					// per boost give 2 boosts, and the leftover point waits for later purchases.
					AddStatValue(baseBuffs[i], points[i] / pointsNeededToApply[i]);
				}
				else {
					AddStatValue(baseBuffs[i], CalculateTimesToApply(points[i], i));
				}
				total += points[i];
			}
		}
		return total;
	}
	
	private void AddStatValue(StatModifier modifier, int times) {
		if (modifier.ModifierType == StatModifierType.Flat) {
			statController.AddStatValue(modifier.StatName, (modifier.Amount * times));
		} else if (modifier.ModifierType == StatModifierType.Max) {
			// Max modifiers raise the ceiling and the current value by the same amount.
			statController.AddStatMaxValue(modifier.StatName, modifier.Amount * times);
			statController.AddStatValue(modifier.StatName, modifier.Amount * times);
		}
	}

	private void SetSpentStatPoints(int[] spentPointsPerStat) {
		int[] baseStatPoints = GetSpentStatPoints();

		for(int i = 0; i < Constants.MAX_UPGRADABLE_STATS; i++) {
			PlayerPrefs.SetInt(spentPointKey + baseBuffs[i].StatName, baseStatPoints[i] + spentPointsPerStat[i]);
			PlayerPrefs.Save();
		}
	}

	private int[] GetSpentStatPoints() {
		int[] baseStatPoints = new int[Constants.MAX_UPGRADABLE_STATS];
		for(int i = 0; i < Constants.MAX_UPGRADABLE_STATS; i++) {
			baseStatPoints[i] = PlayerPrefs.GetInt(spentPointKey + baseBuffs[i].StatName, 0);
		}
		return baseStatPoints;
	}

	void ResetButton () {
		if (resetButton.GetComponent<UIButton>().isEnabled) {
			Debug.Log("(StatUpgrade::Reset)");
			Init();
		}
	}

	void CancelButton () {
		Init();
		if (!isEndLevel) {
			globalsTarget.SendMessage("ResumeGame");
		} else {
			globalsTarget.SendMessage("NextLevel");
		}
	}

	void IsEndLevel () {
		isEndLevel = true;
		Init();
	}
	
	void UpdateDraw () {
		DrawStatUpButtons();
		DrawStatUpLabels();
		DrawRemainingPointsLabel();
	}

	void DrawStatUpButtons () {
		for (int i = 0; i < statUpSlots.Length; i ++) {
			if (avaiableStatPoints > 0) {
				SetButtonActive(statUpSlots[i], true, true);
			} else {
				SetButtonActive(statUpSlots[i], false, true);
			}
		}
	}

	void DrawStatUpLabels() {
		for (int i = 0; i < statUpLabels.Length; i ++) {
			string statValue = string.Empty;
			string colorLevels = "[ffffff]";
			float startStat = 0.0f;
			if (baseBuffs[i].ModifierType == StatModifierType.Flat) {
				startStat = statController.GetStatStartingValue(baseBuffs[i].StatName); 
			} else if (baseBuffs[i].ModifierType == StatModifierType.Max) {
				startStat = statController.GetStatStartingMaxValue(baseBuffs[i].StatName); 
			}
			// Previews the starting value plus the boosts the pending points would add; the
			// [00cc00] colour tag marks stats that have pending points.
			statValue = (startStat + CalculateTimesToApply(toUpdatePoints[i], i) * baseBuffs[i].Amount).ToString();
			if (toUpdatePoints[i] > 0) {
				colorLevels = "[00cc00]";
			}
			statUpLabels[i].text = colorLevels + statValue;
		}
	}

	void DrawRemainingPointsLabel() {
		statPointsLabel.text = avaiableStatPoints.ToString();
	}

	private int CalculateTimesToApply(int points, int statSlot){
		int[] spentPoints = GetSpentStatPoints();
		// Only the remainder of the saved total counts toward the next boost: with 3 per boost, 4
		// saved and 2 pending, (4 % 3 + 2) / 3 = 1.
		return (((spentPoints[statSlot] % pointsNeededToApply[statSlot]) + points) / pointsNeededToApply[statSlot]);
	}

	private void SetButtonActive(GameObject button, bool active, bool includeChildren) {
		if (includeChildren) {
			button.GetComponentInChildren<UIButton>().isEnabled = active;
		} else {
			button.GetComponent<UIButton>().isEnabled = active;
		}
	}

	private void SetButtonActive(GameObject button, bool active) {
		SetButtonActive(button, active, false);
	}

	private void SetButtonActive(Transform button, bool active, bool includeChildren) {
		SetButtonActive(button.gameObject, active, includeChildren);
	}

	private void SetButtonActive(Transform button, bool active) {
		SetButtonActive(button.gameObject, active, false);
	}
}
