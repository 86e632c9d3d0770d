/*
 * Runs the pre-game tournament store: four tab panels whose order in storeTabs and in
 * tabButtonGrid's children must match the enum, since both are indexed by its value. Awake hides
 * in-app purchase controls per configuration, and Init readies the draw. The play button either
 * moves the player to the draw tab or, from the draw tab, equips the drawn items and starts the
 * chosen game mode before hiding the store. Backing out refunds upgrades and returns to the main
 * menu.
 */
using System.Collections;
using Yoonity;
using UnityEngine;

public class TournamentStore : MonoBehaviour {
	public enum TOURNAMENT_STORE_TABS {Rewards, EquipDraw, Gold, Gems};
	
	private GameObject globals;
	private TournamentManager tournamentMgr;
	private RewardsScreen rewardsScreen;
	private SurvivalManager survivalMgr;
	private EquipDraw equipDraw;
	
	public TOURNAMENT_STORE_TABS currentTab;
	public GameObject[] storeTabs;
	public Transform tabButtonGrid;
	public GameObject playButton;
	public GameObject loadingUI;
	public Transform drawButton;
	
	public GameObject[] IAPButtons;
	public GameObject[] IAPCards;
	public GameObject[] IAPTabButtons;
	
	private void ShowRewardsTab () {
		ShowTournamentStoreTab(TOURNAMENT_STORE_TABS.Rewards);
	}
	
	private void ShowDrawTab () {
		ShowTournamentStoreTab(TOURNAMENT_STORE_TABS.EquipDraw);
	}
	
	private void ShowGoldTab () {
		ShowTournamentStoreTab(TOURNAMENT_STORE_TABS.Gold);
	}
	
	private void ShowGemsTab () {
		ShowTournamentStoreTab(TOURNAMENT_STORE_TABS.Gems);
	}
	
	private void Awake () {
		globals = GameObject.FindWithTag("MainCamera");
		tournamentMgr = GameObject.Find("Tournament").GetComponent<TournamentManager>();
		
		rewardsScreen = storeTabs[(int)TOURNAMENT_STORE_TABS.Rewards].GetComponent<RewardsScreen>();
		survivalMgr = GameObject.Find("Survival").GetComponent<SurvivalManager>();
		equipDraw = storeTabs[(int)TOURNAMENT_STORE_TABS.EquipDraw].GetComponent<EquipDraw>();
		
		
		
		if(Constants.IAP_VERSION == Constants.IAP_VERSIONS.GEM_PRODUCT){
			for(int i = 0; i < IAPButtons.Length; i ++)
				IAPButtons[i].SetActive (false);
			
			for(int i = 0; i < IAPCards.Length; i ++)
				IAPCards[i].SetActive (false);
			
			for(int i = 0; i < IAPTabButtons.Length; i ++)
				IAPTabButtons[i].SetActive (false);
			
			// All tab buttons were just hidden; only the second is shown again, and the draw
			// button is centred horizontally.
			IAPTabButtons[1].SetActive (true);
			drawButton.localPosition = new Vector2(0, drawButton.localPosition.y);
		}
		// Runs in every configuration, so IAPButtons needs at least three entries; buttons 1 and 2
		// are always hidden here.
		IAPButtons[2].SetActive (false);
		IAPButtons[1].SetActive (false);
		if(!Constants.FREE_GOLDBUTTON)
			IAPButtons[0].SetActive (false);
		
		// Runs after the block above, so a locked IAP also hides the tab button that block
		// re-enabled.
		if(!IAP.instance.unlocked){
			IAPTabButtons[0].SetActive(false);
			IAPTabButtons[1].SetActive(false);
		}
	}
	
	public void Init () {
		// Activating a never-active object runs its Awake first, so equipDraw is set before
		// PrepareDraw.
		if (!this.gameObject.activeSelf) {
			this.gameObject.SetActive(true);
		}
		loadingUI.SetActive(false);
		equipDraw.PrepareDraw();
		globals.SendMessage("ShowItemSlots", false);
	}
	
	public IEnumerator EquipDrawAndPlay () {
		Debug.Log("EquipDrawAndPlay  #1");
			// Waits for the draw coroutine to finish before equipping its result.
			yield return StartCoroutine(equipDraw.DrawItems());		
		Debug.Log("EquipDrawAndPlay  #2");
			equipDraw.EquipDrawnItems();
		Debug.Log("EquipDrawAndPlay  #3");
		globals.SendMessage("ShowItemSlots", true);
			Debug.Log("EquipDrawAndPlay  #4");
		Debug.Log("EquipDrawAndPlay  #5");
		// Deactivation comes last because it stops coroutines running on this object.
		this.gameObject.SetActive(false);
		Debug.Log("EquipDrawAndPlay  #6");
	}
	
	public void ShowTournamentStoreTab (TOURNAMENT_STORE_TABS tab) {
		currentTab = tab;
		for (int i = 0; i < storeTabs.Length; i++) {
			if (i == (int)tab) {
				storeTabs[i].SetActive(true);
				tabButtonGrid.GetChild(i).GetComponent<UIButtonState>().SetEnable(true);
			} else {
				storeTabs[i].SetActive(false);
				tabButtonGrid.GetChild(i).GetComponent<UIButtonState>().SetEnable(false);
			}
		}
		switch (tab) {
		case TOURNAMENT_STORE_TABS.Rewards:
			rewardsScreen.Init();
			break;
		case TOURNAMENT_STORE_TABS.EquipDraw:
			equipDraw.Init();
			// The play button appears on the draw tab only after a draw; other tabs leave it as it
			// was.
			playButton.SetActive(equipDraw.hasDrawn);
			break;
		case TOURNAMENT_STORE_TABS.Gold:
			break;
		case TOURNAMENT_STORE_TABS.Gems:
			break;
		}
	}
	
	public void ActivatePlayButton () {
		playButton.SetActive(true);
	}
	
	private void PlayButton () {
	
		switch (currentTab) {
		case TOURNAMENT_STORE_TABS.Rewards:
			ShowTournamentStoreTab(TOURNAMENT_STORE_TABS.EquipDraw);
			break;
		case TOURNAMENT_STORE_TABS.EquipDraw:
		
			// Offline play is refused only for PVP and NEXTPEER; survival starts without a
			// connection.
			if (Application.internetReachability == NetworkReachability.NotReachable)
		
			{
				if (Constants.gameMode == Constants.GAME_MODE.PVP ||
					Constants.gameMode == Constants.GAME_MODE.NEXTPEER)
				{
					PopUpManager.GetInstance().Show(Localization.Get("STR_NO_INTERNET_TITLE"), Localization.Get("STR_NO_INTERNET"), PopUpManager.PopUpButtons.Ok);	
					return;
				}
				
			}
						
			equipDraw.EquipDrawnItems();
			globals.SendMessage("ShowItemSlots", true);
			switch (Constants.gameMode) {
			case Constants.GAME_MODE.SURVIVAL:
				survivalMgr.Init();
				break;
			case Constants.GAME_MODE.PVP:
				loadingUI.SetActive(true);
				NextpeerGameManager.LaunchNextpeerGame();
				break;
			case Constants.GAME_MODE.NEXTPEER:
				// NEXTPEER only shows the loading UI here; nothing else is launched from this
				// method.
				loadingUI.SetActive(true);
				break;
			}
			this.gameObject.SetActive(false);

			break;
		case TOURNAMENT_STORE_TABS.Gold:
			ShowTournamentStoreTab(TOURNAMENT_STORE_TABS.EquipDraw);
			break;
		case TOURNAMENT_STORE_TABS.Gems:
			ShowTournamentStoreTab(TOURNAMENT_STORE_TABS.EquipDraw);
			break;
		}
	}
	
	private void BackButton () {
		// Return any crafted items
		int refundAmount = 0;
		for (int i = 0; i < equipDraw.upgrades.Length; i++) {
			if (equipDraw.upgrades[i] == true) {
				// Each flagged upgrade refunds one upgrade cost: two flags at a cost of 50 return
				// 100 gold.
				refundAmount += Constants.TOURNAMENT_UPGRADE_COST.cost;
			}
		}
		if (refundAmount > 0) {
			Profile.AddGold(refundAmount, true);
		}
		
		globals.SendMessage("LoadMainMenu");
	}
}
