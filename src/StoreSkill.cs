/*
 * Runs a skill store screen with three panels (details, equip and upgrade), and
 * UpdateSkillStoreDraw shows one of them according to StoreSkillState. Selecting a StoreItem
 * retargets the buy and upgrade buttons at it and redraws from fields cached by GetSkillInfo.
 * Equipping keeps four parallel per-slot arrays, the StoreItem flags and the player's
 * SkillController in step, all through UpdateEquippedSkill. Each time the object is enabled, a
 * coroutine waits until the default item has an ID, restores equipped skills from saved slot
 * indices and selects that default item.
 */
using UnityEngine;

using System.Collections;

public class StoreSkill : MonoBehaviour
{
	public enum PanelStates { 
		Details = 0, 
		Equip = 1, 
		Upgrade = 2 
	};

	public GameObject panelSkillDetails;
	public GameObject panelSkillEquip;
	public GameObject panelSkillUpgrade;
	/// <summary>
	/// Chooses which panel UpdateSkillStoreDraw activates; the Show methods set it and then redraw.
	/// </summary>
	public PanelStates StoreSkillState;

	public GameObject playerTarget;
	public SkillController playerSkillCtrl;
	
	public UILabel detailsNameLabel;
	public UILabel detailsDescLabel;

	public GameObject buyButton;
	public GameObject goToUpgradeButton;
	UILabel goToUpgradeButtonLabel;
	UIButtonMessage messageBuyButton;

	public GameObject detailsSkillStatsGrid;
	private UILabel[] detailsSkillStatsLabel = new UILabel[Constants.MAX_SKILL_STATS_TO_SHOW_ON_DETAIL];
	private UISprite[] detailsSkillStatsIcon = new UISprite[Constants.MAX_SKILL_STATS_TO_SHOW_ON_DETAIL];

	private static int EquippableSkillsLimit = Constants.MAX_EQUIPPABLE_SKILLS;

	public GameObject tableEquipSlots;
	public Transform[] buttonEquipSlots = new Transform[EquippableSkillsLimit];
	public UISprite[] spriteEquipSlots = new UISprite[EquippableSkillsLimit];
	public UIButtonMessage[] messageEquipSlots = new UIButtonMessage[EquippableSkillsLimit];
	/// <summary>
	/// When set, a skill pushed out of its slot by EquipSkill moves to the first empty slot instead
	/// of staying unequipped.
	/// </summary>
	public bool tryToFindNewSpotOnOverEquip = false;

	public GameObject upgradeButton;
	UIButtonMessage messageUpgradeButton;
	UILabel upgradeButtonLabel;
	public UISprite upgradeButtonCoin;

	public GameObject upgradeSkillStatsGrid;
	private Transform[] upgradeSkillStats = new Transform[Constants.MAX_SKILL_STATS_TO_SHOW_ON_UPGRADE];
	private UILabel[] upgradeSkillStatsLabel = new UILabel[Constants.MAX_SKILL_STATS_TO_SHOW_ON_UPGRADE];
	private UILabel[] upgradeSkillStatsUpgradeLabel = new UILabel[Constants.MAX_SKILL_STATS_TO_SHOW_ON_UPGRADE];
	private UISprite[] upgradeSkillStatsIcon = new UISprite[Constants.MAX_SKILL_STATS_TO_SHOW_ON_UPGRADE];

	private GameObject selectedSkillGO;
	public GameObject defaultSelectedSkill;
	public StoreItem selectedStoreItem;
	public Skill selectedSkill;
	public string selectedSkillID;
	public int selectedSkillLevel;
	public StoreItem.State selectedSkillState;

	private ItemUpgrade itemUpgrade;

	/// <summary>
	/// The four equipped arrays are parallel: index i describes the same slot in each, and an empty
	/// slot is null in all of them.
	/// </summary>
	public GameObject[] equippedSkillsGO = new GameObject[Constants.MAX_EQUIPPABLE_SKILLS];
	public StoreItem[] equippedSkillsStoreItem = new StoreItem[Constants.MAX_EQUIPPABLE_SKILLS];
	public Skill[] equippedSkillsSkill = new Skill[Constants.MAX_EQUIPPABLE_SKILLS];
	public string[] equippedSkillsID = new string[Constants.MAX_EQUIPPABLE_SKILLS];

	void Awake ()
	{
		playerTarget = GameObject.FindWithTag("Player");
		playerSkillCtrl = playerTarget.GetComponent<SkillController>();

		itemUpgrade = gameObject.GetComponent<ItemUpgrade>();

		// Details pannel
		messageBuyButton = buyButton.GetComponent<UIButtonMessage>();
		goToUpgradeButtonLabel = goToUpgradeButton.GetComponentInChildren<UILabel>();

		int i = 0;
		// Icons and labels are paired by position, in the order GetComponentsInChildren returns
		// them, so the grid needs no more of either than MAX_SKILL_STATS_TO_SHOW_ON_DETAIL.
		foreach (UISprite sprite in detailsSkillStatsGrid.GetComponentsInChildren<UISprite>()) { detailsSkillStatsIcon[i] = sprite; i++; }
		int j = 0;
		foreach (UILabel label in detailsSkillStatsGrid.GetComponentsInChildren<UILabel>()) { detailsSkillStatsLabel[j] = label; j++; }
		
		// Equip pannel
		for (int child = 0; child < tableEquipSlots.transform.childCount; child ++) {
			buttonEquipSlots[child] = tableEquipSlots.transform.GetChild(child);
		}
		for (int child = 0; child < buttonEquipSlots.Length; child ++) {
			spriteEquipSlots[child] = buttonEquipSlots[child].Find("sprite_skill_img").GetComponent<UISprite>();
		}
		// Replaces the preallocated array with whatever UIButtonMessage components the equip table
		// holds.
		messageEquipSlots = tableEquipSlots.GetComponentsInChildren<UIButtonMessage>();

		// Upgrade pannel
		messageUpgradeButton = upgradeButton.GetComponent<UIButtonMessage>();
		upgradeButtonLabel = upgradeButton.GetComponentInChildren<UILabel>();
		upgradeButtonCoin = upgradeButton.transform.Find("sprite_coin").GetComponent<UISprite>();
		
		for (int child = 0; child < upgradeSkillStatsGrid.transform.childCount; child ++) {
			upgradeSkillStats[child] = upgradeSkillStatsGrid.transform.GetChild(child);
			upgradeSkillStatsIcon[child] = upgradeSkillStats[child].Find("sprite_stat_icon").GetComponent<UISprite>();
			upgradeSkillStatsLabel[child] = upgradeSkillStats[child].Find("label_value").GetComponent<UILabel>();
			upgradeSkillStatsUpgradeLabel[child] = upgradeSkillStats[child].Find("label_value_upgrade").GetComponent<UILabel>();
		}
	}

	void OnEnable() {
		// Restarts on every enable, and OnDisable stops it, so the wait never runs while the store
		// is disabled.
		StartCoroutine(WaitForSkillsStart());
	}

	void OnDisable() {
		StopAllCoroutines();
	}

	IEnumerator WaitForSkillsStart() {
		if(DebugU.enabled) {
			Debug.Log("Wait for Skill ");
		}

		// Polls once per physics step until the default item has an ID; loading equipped skills
		// and selecting read item data, so they run only after this.
		while (string.IsNullOrEmpty(defaultSelectedSkill.GetComponent<StoreItem>().itemID) ) {
			yield return new WaitForFixedUpdate();
		}
		if(DebugU.enabled) {
			Debug.Log("Wait for Skill DONE");
		}
		LoadEquippedSkills();

		SelectSkill(defaultSelectedSkill);

		// A default skill in the LockedAndNextInQueue state is bought straight away through its
		// StoreItem.
		if (selectedSkillState == StoreItem.State.LockedAndNextInQueue) {
			selectedStoreItem.BuyItem();
		}

		if (Constants.tutorialSkillEquiped) {
			TutorialController.instance.UnequipTutorialSkills();
		}
	}

	public void SelectSkill (GameObject skillGO) {
		// Turns off the glow of the previously selected item; UpdateSkillStoreDraw turns it on for
		// the new one.
		if (selectedStoreItem != null) {
			selectedStoreItem.SelectedGlowActive(false);
		}
		
		selectedSkillGO = skillGO;
		selectedStoreItem = skillGO.GetComponent<StoreItem>();
		if (messageBuyButton != null) { messageBuyButton.target = skillGO; }
		if (messageUpgradeButton != null) { messageUpgradeButton.target = skillGO; }

		ShowDetailSkillPanel();
	}
	
	/// <summary>
	/// Runs at the start of every redraw, so the cached skill, ID, level and state reflect
	/// purchases and upgrades made since selection.
	/// </summary>
	void GetSkillInfo() {
		if (selectedStoreItem != null) {
			selectedSkill = selectedStoreItem.itemObject.GetComponent<Skill>();
			selectedSkillID = selectedStoreItem.itemID;
			selectedSkillLevel = selectedStoreItem.itemLevel;
			selectedSkillState = selectedStoreItem.currentState;
		}
	}

	/// <summary>
	/// Handlers for four equip buttons, mapping them to slots 0 to 3 and equipping whatever skill
	/// is selected.
	/// </summary>
	void EquipSkill01 () { EquipSkill(0, selectedSkillGO); }
	void EquipSkill02 () { EquipSkill(1, selectedSkillGO); }
	void EquipSkill03 () { EquipSkill(2, selectedSkillGO); }
	void EquipSkill04 () { EquipSkill(3, selectedSkillGO); }
	
	/// <summary>
	/// Clears the target slot, removes the same skill from any other slot so a skill sits in one
	/// slot at most, then fills the slot. With slots A, B and two empty and the flag set, equipping
	/// B into slot 0 unequips A, frees slot 1, puts B in slot 0 and moves A to slot 1.
	/// </summary>
	void EquipSkill (int slot, GameObject skillGO) {
		StoreItem storeItem = skillGO.GetComponent<StoreItem>();

		GameObject toReEquip = null;
		if(equippedSkillsGO[slot] != null) {
			toReEquip = equippedSkillsGO[slot];
			UpdateEquippedSkill(slot, null);
		}
		// Escape on repeat:
		for(int i = 0; i < Constants.MAX_EQUIPPABLE_SKILLS; i++) {
			if(equippedSkillsID[i] == storeItem.itemID) {
				UpdateEquippedSkill(i, null);
			}
		}

		UpdateEquippedSkill(slot, skillGO);

		// The toReEquip != skillGO check skips re-equipping when a skill is dropped onto its own
		// slot.
		if(tryToFindNewSpotOnOverEquip && toReEquip != null && toReEquip != skillGO) {
			for(int i = 0; i < Constants.MAX_EQUIPPABLE_SKILLS; i++) {
				if(equippedSkillsGO[i] == null) {
					UpdateEquippedSkill(i, toReEquip);
					toReEquip = null;
					break;
				}
			}
		}

		ShowEquipSkillPanel();
	}

	public void AutoEquipSkill (GameObject skillGO) {
		// Takes the first empty slot; with every slot full nothing is equipped, and the details
		// panel is still shown, replacing the equip panel EquipSkill opened.
		for(int i = 0; i < Constants.MAX_EQUIPPABLE_SKILLS; i++) {
			if(equippedSkillsGO[i] == null) {
				EquipSkill(i, skillGO);
				break;
			}
		}
		ShowDetailSkillPanel();
	}
	
	void UpdateEquippedSkill (int slot, GameObject skillGO) {
		if (skillGO == null) {
			// Clearing expects an occupied slot, since it calls UnEquipItem on the stored
			// StoreItem before nulling the arrays.
			equippedSkillsStoreItem[slot].UnEquipItem(false);

			playerSkillCtrl.UnequipSkill(slot);
			
			equippedSkillsGO[slot] = null;
			equippedSkillsStoreItem[slot] = null;
			equippedSkillsSkill[slot] = null;
			equippedSkillsID[slot] = null;
		} else {
			equippedSkillsGO[slot] = skillGO;
			equippedSkillsStoreItem[slot] = equippedSkillsGO[slot].GetComponent<StoreItem>();
			equippedSkillsSkill[slot] = equippedSkillsStoreItem[slot].itemObject.GetComponent<Skill>();
			equippedSkillsID[slot] = equippedSkillsSkill[slot].skillID;
			
			equippedSkillsStoreItem[slot].EquipItem(slot, false);

			playerSkillCtrl.EquipSkill(slot, equippedSkillsSkill[slot]);
		}
	}

	private void LoadEquippedSkills ()
	{
		StoreItem[] items = GetComponentsInChildren<StoreItem>();
		foreach (StoreItem item in items) {
			if (item.currentState == StoreItem.State.Equipped) {
				// PlayerPrefs.GetInt returns 0 for a missing key, so an equipped item without a
				// saved slot lands in slot 0; negative indices are logged and skipped.
				int index = PlayerPrefs.GetInt(item.itemSlotKey);
				if(DebugU.enabled) {
					Debug.Log("Loading Equiped skill "+item.name+ " "+ index);
				}
				if (index >= 0) {
					UpdateEquippedSkill(index, item.gameObject);
				} else {
					Debug.Log("(StoreSkill) Error loading equipped skill "+ item.itemID +": Unusable slot ("+index+")");
				}
				index = -1;
			}
		}
	}

	public void ShowDetailSkillPanel () {
		StoreSkillState = PanelStates.Details;
		UpdateSkillStoreDraw();
	}

	public void ShowEquipSkillPanel () {
		StoreSkillState = PanelStates.Equip;
		UpdateSkillStoreDraw();
	}

	public void ShowUpgradeSkillPanel () {
		// The upgrade panel opens only for owned or equipped skills below MAX_ITEM_LEVEL;
		// otherwise the current panel stays.
		if (selectedSkillState == StoreItem.State.Owned || selectedSkillState == StoreItem.State.Equipped) {
			if (selectedSkillLevel < Constants.MAX_ITEM_LEVEL) {
				StoreSkillState = PanelStates.Upgrade;
				UpdateSkillStoreDraw();
			}
		}
	}

	void UpdateSkillStoreDraw () {
		// Draws nothing until a skill has been selected; GetSkillInfo refreshes the cached fields
		// first so each panel draws current data.
		if (selectedSkillGO != null) {
			GetSkillInfo();
			switch (StoreSkillState) {
				case (PanelStates.Details) :
					panelSkillDetails.SetActive(true);
					panelSkillEquip.SetActive(false);
					panelSkillUpgrade.SetActive(false);
					
					DrawSkillOnCard();
					selectedStoreItem.UpdateBuyButton();
					UpdateGoToUpgradeButton();
					break;
				case (PanelStates.Equip) :
					panelSkillDetails.SetActive(false);
					panelSkillEquip.SetActive(true);
					panelSkillUpgrade.SetActive(false);
					
					UpdateSkillImages();
					break;
				case (PanelStates.Upgrade) :
					panelSkillDetails.SetActive(false);
					panelSkillEquip.SetActive(false);
					panelSkillUpgrade.SetActive(true);
					
					DrawSkillUpgradeInfo();
					UpdateUpgradeButton();
					// Reposition lays the grid out again after DrawSkillUpgradeInfo has shown or
					// hidden its rows.
					upgradeSkillStatsGrid.GetComponent<UIGrid>().Reposition();
					break;
			}
			selectedStoreItem.SelectedGlowActive(true);
		}
	}
	
	void DrawSkillOnCard () {
		detailsNameLabel.text = Localization.Get(selectedSkillID + "_NAME");
		detailsDescLabel.text = Localization.Get(selectedSkillID + "_DESC");

		// A level below 1, such as 0, shows the level 1 values.
		int levelToShow = (selectedSkillLevel < 1 ? 1 : selectedSkillLevel);

		int slotIndex = 0;
		foreach (ItemUpgrade.UpgradeType upType in selectedStoreItem.statsToShow) {
			string label = itemUpgrade.GetAmountByType(selectedStoreItem.statsToShow[slotIndex], selectedSkill, levelToShow).ToString();
			// A duration stat that prints as 0 shows the localized instant text instead.
			if (upType == ItemUpgrade.UpgradeType.SkillDuration && label == "0") {
				label = Localization.Get("STR_STAT_DURATION_INSTANT");
			}
			detailsSkillStatsLabel[slotIndex].text = label;
			detailsSkillStatsIcon[slotIndex].alpha = 1;
			detailsSkillStatsIcon[slotIndex].spriteName = ItemUpgrade.statIconsDct[upType];
			
			slotIndex ++;
		}
		
		// Hides the icons and clears the labels left over from a skill with more stats.
		for (int i = slotIndex; i < Constants.MAX_SKILL_STATS_TO_SHOW_ON_DETAIL; i ++) {
			detailsSkillStatsIcon[i].alpha = 0;
			detailsSkillStatsLabel[i].text = string.Empty;
		}
	}

	void UpdateGoToUpgradeButton () {
		string buttonLabel = string.Empty;
		if (selectedSkillLevel >= Constants.MAX_ITEM_LEVEL) {
			SetButtonActive(goToUpgradeButton, false);
			buttonLabel = Localization.Get("STR_MAX_LEVEL");
		} else {
			if (selectedSkillState == StoreItem.State.Locked || selectedSkillState == StoreItem.State.LockedAndNextInQueue) {
				SetButtonActive(goToUpgradeButton, false);
			} else {
				SetButtonActive(goToUpgradeButton, true);
			}
			buttonLabel = Localization.Get("STR_UPGRADE");
		}
		goToUpgradeButtonLabel.text = buttonLabel;
	}

	void UpdateSkillImages () {
		for (int i = 0; i < Constants.MAX_EQUIPPABLE_SKILLS; i ++) {
			if (equippedSkillsGO[i] != null) {
				spriteEquipSlots[i].spriteName = equippedSkillsID[i];
				spriteEquipSlots[i].color = new Color(1.0f, 1.0f, 1.0f);
			} else {
				spriteEquipSlots[i].color = new Color(0.0f, 0.0f, 0.0f);
			}
		}
	}

	void DrawSkillUpgradeInfo () {
		for (int i = 0; i < Constants.MAX_SKILL_STATS_TO_SHOW_ON_UPGRADE; i ++) {
			upgradeSkillStats[i].gameObject.SetActive(false);
		}
		
		int statsCount = selectedStoreItem.statsToUpgrade.Count;
		int centerDisplay = 0;
		// Offsets the rows so a few stats sit centred: fewer than 3 start at row 2, 3 or 4 start
		// at row 1, and more start at row 0. Two stats fill rows 2 and 3.
		if (statsCount < 3) {
			centerDisplay = 2;
		} else if (statsCount < 5) {
			centerDisplay = 1;
		}
		
		for (int i = 0; i < statsCount; i ++) {
			int index = i + centerDisplay;
			upgradeSkillStats[index].gameObject.SetActive(true);
			upgradeSkillStatsLabel[index].text = itemUpgrade.GetAmountByType(selectedStoreItem.statsToUpgrade[i], selectedSkill, selectedSkillLevel).ToString();
			// Each row shows the value at the current level and, unless the skill is at
			// MAX_ITEM_LEVEL, the value at the next level.
			if (selectedSkillLevel == Constants.MAX_ITEM_LEVEL) {
				upgradeSkillStatsUpgradeLabel[index].text = Localization.Get("STR_MAX_LEVEL");
			} else {
				upgradeSkillStatsUpgradeLabel[index].text = itemUpgrade.GetAmountByType(selectedStoreItem.statsToUpgrade[i], selectedSkill, selectedSkillLevel + 1).ToString();
			}
			upgradeSkillStatsIcon[index].alpha = 1;
			upgradeSkillStatsIcon[index].spriteName = ItemUpgrade.statIconsDct[selectedStoreItem.statsToUpgrade[i]];
		}
	}

	void UpdateUpgradeButton () {
		string buttonLabel = string.Empty;
		if (selectedSkillLevel < Constants.MAX_ITEM_LEVEL) {
			// upgradeCost is indexed by the current level, so a level 2 skill shows the cost
			// stored in entry 2 as the price of its next upgrade.
			buttonLabel = selectedStoreItem.upgradeCost[selectedSkillLevel].cost.ToString();
			if (selectedStoreItem.upgradeCost[selectedSkillLevel].currency == ItemCost.CURRENCY_TYPE.COINS) {
				upgradeButtonCoin.spriteName = "icon_coin";
			} else if (selectedStoreItem.upgradeCost[selectedSkillLevel].currency == ItemCost.CURRENCY_TYPE.DIAMONDS) {
				upgradeButtonCoin.spriteName = "icon_gem";
			}
			// The coin sprite shows only while an upgrade is possible; a currency other than coins
			// or diamonds keeps the previous sprite name.
			upgradeButtonCoin.alpha = 1;

			SetButtonActive(upgradeButton, true);
		} else {
			buttonLabel = Localization.Get("STR_MAX_LEVEL");
			upgradeButtonCoin.alpha = 0;

			SetButtonActive(upgradeButton, false);
		}
		upgradeButtonLabel.text = buttonLabel;
	}

	private void SetButtonActive(GameObject button, bool active) {
		// Switches the button through UIButtonState rather than UIButton.isEnabled.
		button.GetComponent<UIButtonState>().SetEnable(active);
	}
}
