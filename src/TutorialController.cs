/*
 * Drives a step-numbered tutorial overlay built from inspector-configured TutorialStep records.
 * ShowTutorial decides from saved progress and one-shot flags whether a requested step may appear;
 * ShowTutorialStep then shows the panel, text box and arrow, pauses outside the menu scene and
 * runs step-specific setup. A click completes the step in TutorialButtonClicked, which grants
 * rewards, forwards the click to the highlighted button, saves progress for steps below 20 and may
 * chain to further steps, so steps 20 and above never change saved progress.
 */
using Yoonity;
using Yoonity.Game;
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class TutorialStep {
	public TOPICS topic;
	public int stepNumber;
	public Transform arrowTarget;
	public Vector2 arrowPosOffset;
	public bool possibleMovingTarget;
	public ARROW_DIRECTION arrowDir;
	public bool showTextBox;
	public TUTORIAL_TEXTBOX_POS textBoxPos;
	public bool inGameStep;
	public bool requireButtonPressToFinish;
	public bool callNextStepOnFinish;
	public ItemCost currencyAddedOnClick;
	public int materialQtAddedOnClick;
	public ItemForgeCost.UPGRADE_MATERIAL materialAddedOnClick;
	
	public TutorialStep(Transform arrowTgt, ARROW_DIRECTION arrowD) {
		
		arrowTarget = arrowTgt;
		arrowDir = arrowD;
	}
	
	/// <summary>
	/// Shallow copy: reference fields such as arrowTarget stay shared with the source.
	/// </summary>
	public object Clone() {
		return this.MemberwiseClone();
	}
}

public class TutorialController : MonoBehaviour {
	
	public static TutorialController instance;
	
	/// <summary>
	/// Relative vertical text box offsets indexed by the TUTORIAL_TEXTBOX_POS value, so that enum
	/// needs at most three values.
	/// </summary>
	static float[] textBoxPositions = { 0f, 0.3f, -0.3f };
	
	private GameObject globalsTarget;
	private GameObject playerTarget;
	private StatController statCtrl;
	private Store store;
	private ItemSlots itemSlots;
	
	[HideInInspector]
	public GameObject tutorialPanel;
	public GameObject tutorialBG;
	[HideInInspector]
	public GameObject arrow;
	[HideInInspector]
	public GameObject textBox;
	private UIAnchor textBoxAnchor;
	[HideInInspector]
	public UILabel textBoxLabel;
	[HideInInspector]
	public UISprite textBoxBG;
	[HideInInspector]
	public UISprite textBoxNext;
	[HideInInspector]
	public GameObject button;

	/// <summary>
	/// Static, so the off state outlives any one controller instance; once false, ShowTutorial
	/// admits only step 29.
	/// </summary>
	public static bool tutorialOn = true;
	
	private bool autoUpdateArrowPos;
	public int completedSteps;
	private bool skillUseTutorialSkipped;
	private bool minimapDots;
	private bool freeGear;
	private bool freeSkills;
	
	public StoreItem freeWeapon;
	public StoreItem freeArmor;
	public StoreItem defaultWeapon;
	public GameObject defaultArmor;
	public StoreItem[] freeSkillsItem;
	
	public TutorialStep[] tutorialSteps = new TutorialStep[0];
	public TutorialStep currentStep;
	
	private void Awake () {
		instance = this;
		tutorialPanel.SetActive(false);
		tutorialBG.SetActive(false);
		globalsTarget = GameObject.Find("_Main Camera");
		playerTarget = GameObject.FindWithTag("Player");
		textBoxAnchor = textBox.GetComponent<UIAnchor>();
		
		completedSteps = GetCompletedSteps();
		
		// Without a Player-tagged object statCtrl, store and itemSlots stay null, so steps that
		// use them must only be shown where a player exists.
		if (playerTarget != null) {
			statCtrl = playerTarget.GetComponent<StatController>();
			store = GameObject.Find("Store").GetComponent<Store>();
			itemSlots = GameObject.Find("ItemSlots").GetComponent<ItemSlots>();
		}

	}
	
	private void OnDisable () {
		instance = null;
	}
	
	public int GetCompletedSteps () {
		
		// Maps stored progress to a resume point: 0-1 give 0, 2-3 come back unchanged, 4-5 give 3,
		// 6-11 give 8, 12-17 give 17 and switch the tutorial off, higher values come back
		// unchanged.
		int tutorialStep = PlayerPrefs.GetInt(Constants.TUTORIAL_KEY, 0);
		if (tutorialStep < 2) {
			return 0;
		} else if (tutorialStep >= 4 && tutorialStep < 6) {
			return 3;
		} else if (tutorialStep >= 6 && tutorialStep <= 8) {
			return 8;
		} else if (tutorialStep >= 8 && tutorialStep < 12) {
			return 8;
		} else if (tutorialStep >= 12 && tutorialStep <= 17) {
			tutorialOn = false;
			return 17;
		}
		return tutorialStep;
	}
	
	public void ShowTutorial (int step) {
		
		if(!tutorialOn && step != 29)
			return;

		// Accepted cases: the step right after completedSteps, step 4 when completedSteps is 2
		// (marking step 3 as skipped), step 3 after that skip, and any step from 20 up; everything
		// else returns.
		if (step-1 == completedSteps) {
			
		} else if (step == 4 && completedSteps == 2) {
			skillUseTutorialSkipped = true;
		} else if (step == 3 && skillUseTutorialSkipped) {
			
		} else if (step >= 20) {
			
			if (step == 21) {
				// Steps 21, 22 and 25 appear at most once per controller instance; 21 is also
				// dropped once saved progress maps to 3 or more.
				if (GetCompletedSteps() >= 3 || minimapDots) {
					return;
				} else {
					minimapDots = true;
				}
			} else if (step == 22) {
				if (freeGear == false) {
					freeGear = true;
				} else {
					return;
				}
			} else if (step == 25) {
				if (freeSkills == false) {
					freeSkills = true;
				} else {
					return;
				}
			}
			
		} else {
			return;
		}
		
		// Step 9 also waits until FIRST_GAME_KEY holds a nonzero value.
		if (step == 9) {
			if (PlayerPrefs.GetInt(Constants.FIRST_GAME_KEY, 0) == 0) {
				return;
			}
		}

		// Only the first record with a matching number is shown; with none, nothing happens.
		for (int i = 0; i < tutorialSteps.Length; i++) {
			if (tutorialSteps[i].stepNumber == step) {
				ShowTutorialStep(tutorialSteps[i]);
				break;
			}
		}
	}
	
	public void ShowTutorialChest () {
		if(Constants.FREE_CHEST_SPAN <= 0)	return;
		
		// The flag is saved before showing, so the chest step appears once, and only while the
		// free chest timer is positive and the main tutorial is off.
		if (Singleton<GameTimerManager>.instance.GetTimer("freeChest").value > 0 && !tutorialOn && PlayerPrefs.GetInt("CHEST_TUTORIAL") != 1) {
			PlayerPrefs.SetInt("CHEST_TUTORIAL", 1);
		for (int i = 0; i < tutorialSteps.Length; i++) {
			if (tutorialSteps[i].stepNumber == 31) {
				ShowTutorialStep(tutorialSteps[i]);
				break;
			}
		}
		}
	}
	
	private void ShowTutorialStep (TutorialStep step) {
		
		currentStep = step;
		
		tutorialPanel.SetActive(true);
		tutorialBG.SetActive(true);

		if (currentStep.showTextBox) {
			textBox.SetActive(true);
			textBoxAnchor.relativeOffset = new Vector2(0, textBoxPositions[(int)currentStep.textBoxPos]);
			// The text key is built from the step number, e.g. STR_TUTORIAL_12.
			textBoxLabel.text = Localization.Get("STR_TUTORIAL_"+step.stepNumber.ToString());
			// The next marker shows only when clicking the box itself finishes the step.
			textBoxNext.gameObject.SetActive(!currentStep.requireButtonPressToFinish);
		} else {
			textBox.SetActive(false);
		}
		
		autoUpdateArrowPos = step.possibleMovingTarget;
		
		PositionArrowAndButton();
		
		// Outside the menu_new scene the game is paused; TutorialButtonClicked resumes only for
		// steps flagged inGameStep.
		if (!SceneManager.GetActiveScene().name.Equals("menu_new")) {
			globalsTarget.SendMessage("SimplePause");
		}
		
		switch (step.stepNumber) {
		case 4:
			// Seta a vida do player em 40% para iniciar a parte do tutorial do consumivel
			int currentLife = (int)statCtrl.GetStatValue(StatType.LIFE);
			int maxLife = (int)statCtrl.GetStatMaxValue(StatType.LIFE);
			// Life drops to 40% of max by a flat negative modifier: max 200 and current 150 give
			// 80 and a -70 modifier; at or below 80 nothing changes.
			int life40 = (int)(maxLife * 0.4f);
			if (currentLife > life40) {
				statCtrl.AddModifier(new StatModifier(StatType.LIFE, StatModifierType.FLAT, -(currentLife-life40)));
			}
			globalsTarget.SendMessage("StoreButton", true);
			break;
		case 5:
			for (int i = 0; i < ItemSlots.ITEM_MAX_SLOTS; i++) {
				itemSlots.UnequipConsumable(i);
			}
			store.ShowItemStoreAndSnapToPotions();
			break;
		case 8:
			break;
		case 10:
			store.ShowItemStoreAndSnapToWeapons();
			break;
		case 13:
			Profile.AddGold(Constants.TUTORIAL_GOLD_AMOUNT, true);
			Profile.AddGem(Constants.TUTORIAL_GEM_AMOUNT, true);
			globalsTarget.SendMessage("UpdateGoldUI");
			break;
		case 14:
			store.ShowItemStoreAndSnapToArmor();
			break;
		case 15:
			store.ShowItemStoreAndSnapToPermanent();
			break;
		case 16:
			store.ShowSkillStore();
			break;
		case 24:
			EquipTutorialItems();
			break;
		case 28:
			EquipTutorialSkills();
			break;
		}
	}
	
	private void EquipTutorialItems () {
		Constants.tutorialItemEquiped = true;
		freeWeapon.EquipItemTutorial(-1);
		freeArmor.EquipItemTutorial(-1);
	}
	
	private void EquipTutorialSkills () {
		Constants.tutorialSkillEquiped = true;
		for (int i = 0; i < freeSkillsItem.Length; i++) {
			freeSkillsItem[i].EquipItemTutorial(i+1);	
		}
	}
	
	public void UnequipTutorialItems () {
		Constants.tutorialItemEquiped = false;
		freeWeapon.UnEquipItem(true);
		freeArmor.UnEquipItem(true);
		defaultWeapon.EquipItem();
		// Stores the name of StoreItem.State.Equipped as the saved state of barbarian_set_01.
		PlayerPrefs.SetString("barbarian_set_01", StoreItem.State.Equipped+"");
		playerTarget.SendMessage("ChangeArmor", 0);
		defaultArmor.SetActive(true);
	}
	
	public void UnequipTutorialSkills () {
		Constants.tutorialSkillEquiped = false;
		for (int i = 0; i < freeSkillsItem.Length; i++) {
			freeSkillsItem[i].UnEquipItem(true);
		}
	}
	
	private void PositionArrowAndButton () {
		// The arrow takes the target's world x and y at this object's depth, then the step offset
		// is added in local space.
		arrow.transform.position = new Vector3(currentStep.arrowTarget.position.x, currentStep.arrowTarget.position.y, transform.position.z);
		arrow.transform.localPosition = new Vector3(arrow.transform.localPosition.x + currentStep.arrowPosOffset.x, arrow.transform.localPosition.y + currentStep.arrowPosOffset.y, arrow.transform.localPosition.z);
		arrow.transform.eulerAngles = ArrowDirection(currentStep.arrowDir);
		if (currentStep.requireButtonPressToFinish) {
			// A button-press step covers the target with a 75 by 75 hit area; otherwise the hit
			// area covers the text box, sized to its background.
			button.transform.position = new Vector3(currentStep.arrowTarget.position.x, currentStep.arrowTarget.position.y, 0.01f);
			button.transform.localPosition = new Vector3(button.transform.localPosition.x + currentStep.arrowPosOffset.x, button.transform.localPosition.y + currentStep.arrowPosOffset.y, button.transform.localPosition.z);
			button.transform.localScale = new Vector3(75f, 75f, 1f);
		} else {
			button.transform.position = textBoxLabel.transform.position;
			button.transform.localScale = new Vector2(textBoxBG.width, textBoxBG.height);
		}
	}
	
	private void Update () {
		// Moving targets are followed every frame until the step is clicked.
		if (autoUpdateArrowPos) {
			PositionArrowAndButton();
		}
		
		if (currentStep != null) {
			switch (currentStep.stepNumber) {
			case 4:
				// Step 4 refreshes the player's bars each frame so the lowered life shows.
				playerTarget.SendMessage("UpdateUIBars");
				break;
			}
		}
	}
	
	private void TextBoxButtonClicked () {
		if (DebugU.enabled) {
			Debug.Log("TextBoxButtonClicked");
		}
		
		// On button-press steps the box only hides; the step ends when the highlighted button is
		// pressed.
		if (currentStep.requireButtonPressToFinish) {
			textBox.SetActive(false);
		} else {
			TutorialButtonClicked();
		}
	}
	
	private void TutorialButtonClicked () {
		if (DebugU.enabled) {
			Debug.Log("TutorialButtonClicked");
		}
		autoUpdateArrowPos = false;
		// Captured first because currentStep may be cleared or replaced by the chaining below.
		int stepNo = currentStep.stepNumber;
		
		// Currency added
		if (currentStep.currencyAddedOnClick.currency == ItemCost.CURRENCY_TYPE.GOLD) {
			Profile.AddGold(currentStep.currencyAddedOnClick.cost, false);
		} else if (currentStep.currencyAddedOnClick.currency == ItemCost.CURRENCY_TYPE.GEM) {
			Profile.AddGem(currentStep.currencyAddedOnClick.cost, false);
		}
		globalsTarget.SendMessage("UpdateGoldUI");
		
		if (currentStep.materialQtAddedOnClick > 0) {
			Profile.AddMaterial(currentStep.materialAddedOnClick, currentStep.materialQtAddedOnClick);
		}
		
		if (currentStep.requireButtonPressToFinish) {
			// Forwards the press to the highlighted button so its own action still runs.
			UIButtonMessage btnMsg = currentStep.arrowTarget.gameObject.GetComponent<UIButtonMessage>();
			if (btnMsg != null) {
				btnMsg.Send();
			}
		}
		
		// Progress must be saved before ShowTutorial(stepNo+1), whose gate needs step-1 ==
		// completedSteps; finishing step 3 after the skip jumps progress to 8.
		if (stepNo < 20) {
			if (stepNo == 3 && skillUseTutorialSkipped) {
				skillUseTutorialSkipped = false;
				completedSteps = 8;
			} else {
				completedSteps = stepNo;
			}
			PlayerPrefs.SetInt(Constants.TUTORIAL_KEY, completedSteps);
		}
		
		if (currentStep.callNextStepOnFinish) {
			ShowTutorial(stepNo+1);
		} else {
			tutorialPanel.SetActive(false);
			tutorialBG.SetActive(false);
			if (currentStep.inGameStep) {
				globalsTarget.SendMessage("SimpleResume");
			}
			currentStep = null;
		}

		// Chains rely on saved progress: after step 11 saves 11, step 30 (not saved, being 20 or
		// above) leads to ShowTutorial(12), accepted as 12-1 == 11.
		switch (stepNo) {
		case 2:
			ShowTutorial(20);
			break;
		case 11:
			ShowTutorial(30);
			break;
		case 30:
			ShowTutorial(12);
			break;
		case 8:
			itemSlots.UseConsumable(0);
			break;
		case 31:
			store.FreeChest();
			break;
		}
		
		TutorialCompleteEventIncrement(stepNo);
	}
	
	private Vector3 ArrowDirection (ARROW_DIRECTION arrowDir) {
		float arrowAngleZ = 0f;
		switch (arrowDir) {
		case ARROW_DIRECTION.UP:
			arrowAngleZ = 0f;
			break;
		case ARROW_DIRECTION.LEFT:
			arrowAngleZ = 90f;
			break;
		case ARROW_DIRECTION.DOWN:
			arrowAngleZ = 180f;
			break;
		case ARROW_DIRECTION.RIGHT:
			arrowAngleZ = 270f;
			break;
		}
		
		// Keeps the arrow's x and y rotation and sets z: up 0, left 90, down 180, right 270.
		return new Vector3(arrow.transform.localEulerAngles.x, arrow.transform.localEulerAngles.y, arrowAngleZ);
	}
	
	private void TutorialCompleteEventIncrement(int step)
	{
		// Reports completion events for selected steps; finishing step 17 also switches the
		// tutorial off.
		switch(step)
		{
		case 2:
			PlayEvents.IncrementEvent("YOUR_TUTORIAL_2_COMPLETE_EVENT_ID");
			break;
		case 3:
			PlayEvents.IncrementEvent("YOUR_TUTORIAL_3_COMPLETE_EVENT_ID");
			break;
		case 7:
			PlayEvents.IncrementEvent("YOUR_TUTORIAL_7_COMPLETE_EVENT_ID");
			break;
		case 8:
			PlayEvents.IncrementEvent("YOUR_TUTORIAL_8_COMPLETE_EVENT_ID");
			break;
		case 9:
			PlayEvents.IncrementEvent("YOUR_TUTORIAL_9_COMPLETE_EVENT_ID");
			break;
		case 13:
			PlayEvents.IncrementEvent("YOUR_TUTORIAL_13_COMPLETE_EVENT_ID");
			break;
		case 14:
			PlayEvents.IncrementEvent("YOUR_TUTORIAL_14_COMPLETE_EVENT_ID");
			break;
		case 15:
			PlayEvents.IncrementEvent("YOUR_TUTORIAL_15_COMPLETE_EVENT_ID");
			break;
		case 16:
			PlayEvents.IncrementEvent("YOUR_TUTORIAL_16_COMPLETE_EVENT_ID");
			break;
		case 17:
			PlayEvents.IncrementEvent("YOUR_TUTORIAL_17_COMPLETE_EVENT_ID");
			tutorialOn = false;
			break;
		}
	}
}
