/*
 * Drives the in-game store screen. It switches between an item panel and a skill panel, highlights
 * the tab for the section shown and scrolls the item list to a category. Awake and Start hide
 * buttons and IAP cards according to build flags, fill the StoreButtons array and shrink the tabs
 * on narrow screens. The Show methods all record currentState, which NextButton reads to either
 * move from items to skills or leave the store, resuming the game through a message to the main
 * camera object. While the store is enabled and free chests are configured, timer events update
 * the two chest buttons and their countdown labels.
 */
using UnityEngine;
using Yoonity;
using Yoonity.Game;

public class Store : MonoBehaviour {

	//store panels
	public GameObject itemStore;
	public GameObject skillStore;
	private StoreSkill storeSkill;
	private GameObject globalsTarget;
	public Transform buttonsGrid;
	
	//store buttons
	public GameObject ButtonShop;
	public GameObject ButtonSkills;
	public GameObject ButtonPotions;
	public GameObject ButtonElements;
	public GameObject ButtonArmor;
	public GameObject ButtonWeapons;
	public GameObject ButtonPermanentEquipment;
	public GameObject ButtonCurrency;
	public GameObject ButtonGems;

	public GameObject freeGoldButton;
	public GameObject backButton;
	public GameObject fadeRight;
	public GameObject fadeLeft;
	public GameObject freeGems;
	public FreeItemsPopup freeItemPopup;

	public GameObject smsButton;

	public GameObject[] inGameHUD;

	/// <summary>
	/// Starts as ItemShop, the enum's first value, until a Show method sets it; NextButton branches
	/// on it.
	/// </summary>
	private shopState currentState;

	/// <summary>
	/// Holds nine slots, filled by GetButtonsArray; slot 7 stays null when Constants.OI_VERSION is
	/// set, so every loop over it checks for null.
	/// </summary>
	private GameObject[] StoreButtons = new GameObject[9];
	
	public GameObject[] notInPlayphone;

	public UIGrid itemsGrid;
	public GameObject[] iapCards;

	public GameObject skillSlam;

#region free chest
	[SerializeField]
	[Header("Free Chest")]
	private UILabel[] labels;
	[SerializeField]
	private UIButton disabledFreeChestButton;
	[SerializeField]
	private GameObject disabledFreeChestSprite;
	[SerializeField]
	private UIButton freeChestButton;
	[SerializeField]
	private UIGrid freeButtonsGrid;
	[SerializeField]
	private TweenLight m_tweenLight;
#endregion

#region LIFECYCLE
	/// <summary>
	/// Hides the free gold, gems and currency tabs according to build flags and IAP unlock state.
	/// It then hooks StartGame to the free item popup, so finishing that popup starts the level.
	/// </summary>
	void Awake(){
		if(!Constants.FREE_GOLDBUTTON){
			freeGoldButton.SetActive(false);
		}
		
		if(Constants.OI_VERSION){
			ButtonGems.SetActive(false);
		}
		
		if(!IAP.instance.unlocked){
			ButtonGems.SetActive(false);
			ButtonCurrency.SetActive(false);
		}

		smsButton.SetActive(false);
		
		// Cached here so ShowSkillStore can call it; skillStore must carry a StoreSkill component.
		storeSkill = skillStore.GetComponent<StoreSkill>();
		
		freeItemPopup.Display(false);
		freeItemPopup.onActionComplete += StartGame;
	}
	
	void Start(){
		
		// In the default IAP build these four cards are removed and the other slots are kept.
		if(Constants.IAP_VERSION == Constants.IAP_VERSIONS.DEFAULT){
			Destroy(iapCards[4]);
			Destroy(iapCards[5]);
			Destroy(iapCards[8]);
			Destroy(iapCards[9]);
		}
		// Must run before CheckButtonScale, which only scales buttons already placed in
		// StoreButtons.
		GetButtonsArray();
		CheckButtonScale();

		// Target of the ResumeGame messages sent by NextButton and StartGame.
		globalsTarget = GameObject.Find("_Main Camera");
		freeGems.SetActive(false);
		
		PlayerPrefs.SetInt("paused", 0);
		
		//show back button
		backButton.SetActive(true);

		//if tutorial is running don't animate
		if(PlayerPrefs.GetInt(Constants.FIRST_GAME_KEY, 0) == 0){
			// While the first-game flag is still 0, the store opens straight on the skill panel.
			ShowSkillStore();
		}
		
		buttonsGrid.GetComponent<UIGrid>().repositionNow=true;
		itemsGrid.repositionNow=true;
		//unequip tutorial items
		if(Constants.tutorialItemEquiped){
			TutorialController.instance.UnequipTutorialItems();
		}

		// The free chest button is only shown when a chest span is configured; labels[0] then
		// reads as a free chest instead of free gold.
		if (Constants.FREE_CHEST_SPAN > 0) {
			freeChestButton.gameObject.SetActive(true);
		}
		labels[0].text = Constants.FREE_CHEST_SPAN > 0 ? Localization.Get("STR_FREE_CHEST") : Localization.Get("STR_FREE_GOLD");
		freeButtonsGrid.Reposition();
	}
#endregion
#region countdown

	/// <summary>
	/// Calls GetTimer on both chest timers before subscribing, so OnTimerUpdate can look them up by
	/// id. OnDisable reverses this and skips it if the timer manager is already gone.
	/// </summary>
	void OnEnable(){
		if (Constants.FREE_CHEST_SPAN > 0) {
			GameTimerManager.instance.GetTimer("freeChest");
			GameTimerManager.instance.GetTimer("matchChest");
			GameTimerManager.instance.onTimerUpdate += OnTimerUpdate;		
		}
	}
	void OnDisable(){
		if (Constants.FREE_CHEST_SPAN > 0) {
			if(GameTimerManager.instance != null){
				GameTimerManager.instance.DisableTimer("freeChest");
				GameTimerManager.instance.DisableTimer("matchChest");
				GameTimerManager.instance.onTimerUpdate -= OnTimerUpdate;
			}		
		}
	}

	/// <summary>
	/// Handles a tick from either timer. labels[2] holds the free chest state, labels[3] its title
	/// and labels[1] the match chest countdown; while DateTimeServerU is not synced, the free chest
	/// button is disabled and its label, like the match countdown, shows "Offline!".
	/// </summary>
	void OnTimerUpdate(string id){
		switch(id){
		case "freeChest":
			var freeTimer = GameTimerManager.instance.GetTimer("freeChest");
			if(freeTimer != null){
				if(DateTimeServerU.synced){
					if(!freeChestButton.gameObject.activeSelf){
						freeChestButton.gameObject.SetActive(true);
					}
					// A value of 1 or more enables the button. The light tween is started only
					// when not already enabled, so it is not restarted on every tick.
					if(freeTimer.value >= 1){
						freeChestButton.isEnabled = true;
						labels[2].text = Localization.Get("STR_OPEN");
						if(!m_tweenLight.enabled){
							m_tweenLight.PlayForward();
						}
					}else{
						// Below 1 the button shows the remaining span, and the tween is stopped
						// and rewound so it starts from the beginning next time.
						freeChestButton.isEnabled = false;
						labels[2].text = freeTimer.remainingSpan.ToString();
						if(m_tweenLight.enabled){
							m_tweenLight.enabled = false;
							m_tweenLight.ResetToBeginning();
						}
					}
					// The count is appended only above one: value 3 gives the title followed by
					// "[3]", value 1 the plain title.
					labels[3].text = Localization.Get("STR_FREE_CHEST") + (freeTimer.value > 1 ? ("[" + freeTimer.value + "]") : string.Empty);
				}else{
					freeChestButton.isEnabled = false;
					labels[2].text = "Offline!";
				}
			}
			break;
		case "matchChest":
			var matchTimer = GameTimerManager.instance.GetTimer("matchChest");
			if(matchTimer != null){
				if(DateTimeServerU.synced){
					// A value of 1 or more enables the button and hides the overlay sprite;
					// otherwise the sprite covers the button and labels[1] counts down.
					if(matchTimer.value >= 1){
						disabledFreeChestButton.isEnabled = true;
						disabledFreeChestSprite.SetActive(false);
					}else{
						disabledFreeChestButton.isEnabled = false;
						disabledFreeChestSprite.SetActive(true);
						labels[1].text = matchTimer.remainingSpan.ToString();
					}
				}else{
					labels[1].text = "Offline!";
				}
			}
			break;
		}
	}
#endregion
	
	/// <summary>
	/// At aspect ratios at or below the 3:4 constant, narrows the grid cells to 61, moves the grid
	/// to y -13 and scales each non-null tab to 0.6. Wider screens keep the scene values.
	/// </summary>
	public void CheckButtonScale(){

		Vector4 tempRegions = GameObject.Find("01PanelItems").GetComponent<UIPanel>().finalClipRegion;
		tempRegions.Set(GameObject.Find("01PanelItems").GetComponent<UIPanel>().finalClipRegion.x,0,GameObject.Find("01PanelItems").GetComponent<UIPanel>().finalClipRegion.z,GameObject.Find("01PanelItems").GetComponent<UIPanel>().finalClipRegion.w);
		
		float ratio = GameObject.Find("_Main Camera").GetComponent<Camera>().aspect;
		float finalRatio = 0.6f;

		//on narrow aspect ratios buttons are small
		if(ratio<=Constants.ASPECT_RATIO_3_4){
			
			buttonsGrid.GetComponent<UIGrid>().cellWidth = 61;
			buttonsGrid.GetComponent<UIGrid>().Reposition();
			buttonsGrid.localPosition = new Vector2(buttonsGrid.localPosition.x,-13);
			
			for(int i=0; i<StoreButtons.Length ; i++){
				if(StoreButtons[i] != null){
					StoreButtons[i].transform.localScale = new Vector3(finalRatio,finalRatio,1);
				}
			}
		}
	}

#region MENU
	/// <summary>
	/// Switches to the skill panel with skillSlam selected and its detail panel shown. The fade
	/// anchors are moved away and the back button is hidden while the game is paused.
	/// </summary>
	public void ShowSkillStore(){
		if(DebugU.enabled){
			Debug.Log("ShowSkillStore");
		}
		currentState = shopState.SkillShop;
		
		
		itemStore.SetActive(false);
		skillStore.SetActive(true);
		//automatically select SLAM
		skillStore.GetComponent<StoreSkill>().SelectSkill(skillSlam);
		
		SetButtonActive(ButtonSkills);
		storeSkill.ShowDetailSkillPanel();
		
		ActivateFade(false);
		
		if(PlayerPrefs.GetInt("paused") == 1){
			backButton.SetActive(false);
		}else{
			backButton.SetActive(true);
		}
	}

	
	/// <summary>
	/// Opens the item panel on the potions tab. The tutorial chest is shown if a tutorial
	/// controller exists, and the list only snaps once the tutorial counter is past 8.
	/// </summary>
	public void ShowItemStore(bool fromGame){
		if(DebugU.enabled){
			Debug.Log("Show Item Store: " + fromGame);
		}
		if(TutorialController.instance != null){
			TutorialController.instance.ShowTutorialChest();
		}
		
		ActivateFade(true);
		
		currentState = shopState.ItemShop;
		itemStore.SetActive(true);
		skillStore.SetActive(false);
		
		SetButtonActive(ButtonPotions);
		
		if(PlayerPrefs.GetInt(Constants.TUTORIAL_KEY, 0) > 8){
			GameObject.Find("01PanelItems").GetComponent<StoreScroll>().SnapToSequence(fromGame);
		}

		if(PlayerPrefs.GetInt("paused") == 1){
			backButton.SetActive(false);
		}else{
			backButton.SetActive(true);
		}
	}

	/// <summary>
	/// This and the following ShowItemStoreAndSnapTo methods share one pattern: item panel on,
	/// fades on, the matching tab highlighted, then the scroll snapped to that category and the
	/// back button hidden while paused.
	/// </summary>
	public void ShowItemStoreAndSnapToElements(){
		if(DebugU.enabled){
			Debug.Log("ShowItemStoreAndSnapToElements");
		}
		
		ActivateFade(true);
		
		currentState = shopState.ItemShop;
		itemStore.SetActive(true);
		skillStore.SetActive(false);
		
		SetButtonActive(ButtonElements);
		
		GameObject.Find("01PanelItems").GetComponent<StoreScroll>().SnapToElements();
		
		if(PlayerPrefs.GetInt("paused") == 1){
			Debug.Log("paused");
			backButton.SetActive(false);
		}else{
			backButton.SetActive(true);
		}
	}
	public void ShowItemStoreAndSnapToPermanent(){
		if(DebugU.enabled){
			Debug.Log("ShowItemStoreAndSnapToPermanent");
		}
		
		ActivateFade(true);
		
		currentState = shopState.ItemShop;
		itemStore.SetActive(true);
		skillStore.SetActive(false);
		
		SetButtonActive(ButtonPermanentEquipment);
		
		GameObject.Find("01PanelItems").GetComponent<StoreScroll>().SnapToPermanentItems();
		
		if(PlayerPrefs.GetInt("paused") == 1){
			Debug.Log("paused");
			backButton.SetActive(false);
		}else{
			backButton.SetActive(true);
		}
	}
	
	public void ShowItemStoreAndSnapToWeapons(){
		if(DebugU.enabled){
			Debug.Log("ShowItemStoreAndSnapToWeapons");
		}
		
		ActivateFade(true);
		
		currentState = shopState.ItemShop;
		itemStore.SetActive(true);
		skillStore.SetActive(false);
		
		SetButtonActive(ButtonWeapons);
		
		GameObject.Find("01PanelItems").GetComponent<StoreScroll>().SnapToWeapons();
		
		if(PlayerPrefs.GetInt("paused") == 1){
			Debug.Log("paused");
			backButton.SetActive(false);
		}else{
			backButton.SetActive(true);
		}
	}
	
	public void ShowItemStoreAndSnapToArmor(){
		if(DebugU.enabled){
			Debug.Log("ShowItemStoreAndSnapToArmor");
		}
		
		ActivateFade(true);
		
		currentState = shopState.ItemShop;
		itemStore.SetActive(true);
		skillStore.SetActive(false);
		
		SetButtonActive(ButtonArmor);
		
		GameObject.Find("01PanelItems").GetComponent<StoreScroll>().SnapToArmor();
		
		if(PlayerPrefs.GetInt("paused") == 1){
			Debug.Log("paused");
			backButton.SetActive(false);
		}else{
			backButton.SetActive(true);
		}
	}
	
	public void ShowItemStoreAndSnapToPotions(){
		if(DebugU.enabled){
			Debug.Log("ShowItemStoreAndSnapToPotions");
		}
		
		ActivateFade(true);
		
		currentState = shopState.ItemShop;
		itemStore.SetActive(true);
		skillStore.SetActive(false);
		
		SetButtonActive(ButtonPotions);
		
		GameObject.Find("01PanelItems").GetComponent<StoreScroll>().SnapToPotions();
		
		if(PlayerPrefs.GetInt("paused") == 1){
			backButton.SetActive(false);
		}else{
			backButton.SetActive(true);
		}
	}
	
	public void ShowItemStoreAndSnapToGold(){
		if(DebugU.enabled){
			Debug.Log("ShowItemStoreAndSnapToGold");
		}
		
		ActivateFade(true);
		
		currentState = shopState.ItemShop;
		itemStore.SetActive(true);
		skillStore.SetActive(false);
		
		SetButtonActive(ButtonShop);
		
		GameObject.Find("01PanelItems").GetComponent<StoreScroll>().SnapToGold();

		if(PlayerPrefs.GetInt("paused") == 1){
			Debug.Log("paused");
			backButton.SetActive(false);
		}else{
			backButton.SetActive(true);
		}
	}
	/// <summary>
	/// In the OI build ButtonGems is not in StoreButtons, so SetButtonActive leaves every tab
	/// unhighlighted here.
	/// </summary>
	public void ShowItemStoreAndSnapToGem(){
		if(DebugU.enabled){
			Debug.Log("ShowItemStoreAndSnapToGem");
		}
		
		ActivateFade(true);
		
		currentState = shopState.ItemShop;
		itemStore.SetActive(true);
		skillStore.SetActive(false);
		
		SetButtonActive(ButtonGems);
		
		GameObject.Find("01PanelItems").GetComponent<StoreScroll>().SnapToGem();
		
		if(PlayerPrefs.GetInt("paused") == 1){
			Debug.Log("paused");
			backButton.SetActive(false);
		}else{
			backButton.SetActive(true);
		}
	}
#endregion

#region ACTIONS======================================================
	
	/// <summary>
	/// Refills StoreButtons first, then matches by GameObject name, so any tab sharing the name of
	/// button is enabled and all others are disabled. Each tab needs a UIButtonState.
	/// </summary>
	private void SetButtonActive(GameObject button){
		GetButtonsArray();
		
		for(int i=0; i<StoreButtons.Length ; i++){
			if(StoreButtons[i] != null){
				if(StoreButtons[i].name != button.name){
					StoreButtons[i].GetComponent<UIButtonState>().SetEnable(false);
				}else{
					StoreButtons[i].GetComponent<UIButtonState>().SetEnable(true);
				}
			}
		}
	}
	
	//go to the next store on Button
	private void NextButton(){
		// From the item panel, a paused game is resumed directly; otherwise the player moves on to
		// skills. From skills, the free item popup is shown only outside the tutorial and before a
		// level has started, and its completion calls StartGame through the hook set in Awake.
		switch(currentState){
		case shopState.ItemShop:
			//resume action on the game
			if(PlayerPrefs.GetInt("paused") == 1){
				globalsTarget.SendMessage("ResumeGame");
				PlayerPrefs.SetInt("paused", 0);
			}else{
				ShowSkillStore();
			}
			break;
		case shopState.SkillShop:
			if(!TutorialController.tutorialOn && !Profile.levelHasStarted){
				freeItemPopup.Display(true);
			}else{
				StartGame();
			}
			break;
		}
	}
	
	/// <summary>
	/// Setting levelHasStarted makes later NextButton calls from the skill panel skip the free item
	/// popup.
	/// </summary>
	private void StartGame(){

		Profile.PlayEventsInventory(true);

		globalsTarget.SendMessage("ResumeGame");
		
		Profile.levelHasStarted = true;
		PlayerPrefs.SetInt("paused", 0);
	}
	
	//gets all the buttons and put them into an Array so they can be resized
	//need to update if we add or remove a button from array
	private void GetButtonsArray(){
		// Slot order is fixed; slot 7 is only filled outside the OI build.
		StoreButtons[0] = ButtonPotions;
		StoreButtons[1] = ButtonElements;
		StoreButtons[2] = ButtonWeapons;
		StoreButtons[3] = ButtonArmor;
		StoreButtons[4] = ButtonPermanentEquipment;
		StoreButtons[5] = ButtonCurrency;
		StoreButtons[6] = ButtonSkills;
		StoreButtons[8] = ButtonShop;
		//if player has OI version, then don't display the Gems button
		if(!Constants.OI_VERSION){
			StoreButtons[7] = ButtonGems;
		}
	}

	/// <summary>
	/// Sets the vertical offset of both fade anchors: 0 for the item panels, 10 for the skill
	/// panel.
	/// </summary>
	private void ActivateFade(bool activated){
		if(activated){
			fadeRight.GetComponent<UIAnchor>().relativeOffset.y = 0;
			fadeLeft.GetComponent<UIAnchor>().relativeOffset.y = 0;
		}else{
			fadeRight.GetComponent<UIAnchor>().relativeOffset.y = 10;
			fadeLeft.GetComponent<UIAnchor>().relativeOffset.y = 10;
		}
	}
#endregion

	private void NextpeerDashboard(){
	}
	
	public void SMSButon(){
	}

	/// <summary>
	/// Opens the chest window only if the free chest timer has a value above zero; GameTimerManager
	/// must hold a freeChest timer.
	/// </summary>
	public void FreeChest(){
		if (Constants.FREE_CHEST_SPAN > 0) {
			if(GameTimerManager.instance.GetTimer("freeChest").value > 0){
				FreeChestUI.instance.Display(true);
			}
		}
	}
#region Video Rewards
	/// <summary>
	/// Shows a reward video under the free_consumables placement; the completion callback does
	/// nothing.
	/// </summary>
	public void FreeConsumablesVideo(){
		AdsManager.DisplayRewardVideo(delegate() {
		}, "free_consumables");
	}
#endregion

	/// <summary>
	/// The two panels tracked by currentState.
	/// </summary>
	private enum shopState{
		ItemShop,
		SkillShop
	};
}
