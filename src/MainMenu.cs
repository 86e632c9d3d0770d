/*
 * Drives the main menu. On start it resets the game mode to story, sets the survival and
 * starter-pack buttons from PlayerPrefs flags and reschedules local notifications. It then runs a
 * coroutine that may grant a daily gold bonus and unlock survival mode. The tournament and
 * survival buttons both set the global mode before resetting the shared tournament manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour {

	[SerializeField]
	private GameObject starterPackButton;
	[SerializeField]
	private GameObject survivalButton;
	[SerializeField]
	private TournamentManager tournamentManager;

	// Use this for initialization
	IEnumerator Start () {

		// Back in the menu, levels are story levels again.
		Constants.gameMode = Constants.GAME_MODE.STORY_MODE;
		survivalButton.SetActive(PlayerPrefs.GetInt("UnlockedSurvival", 0) == 1);

		if(PlayerPrefs.GetInt("iap_starterPackBought", 0) == 1)
			starterPackButton.SetActive(false);

		// local notifications!
		if(PlayerPrefs.GetInt("NOTIFICATIONS_ON", 1) == 1){
			// Existing notifications are cleared before scheduling, so repeated menu visits don't
			// stack them. 20 * 60 * 60 is 72000, so the three delays are 72000, 144000 and 216000.
			PushNotificationsAndroid.instance.clearLocalNotifications();
			yield return new WaitForEndOfFrame();
			PushNotificationsAndroid.instance.scheduleLocalNotification(Localization.Get("STR_NOTIFICATION_WOSH"), 20 * 60 * 60);
			yield return new WaitForEndOfFrame();
			PushNotificationsAndroid.instance.scheduleLocalNotification(Localization.Get("STR_NOTIFICATION_WOSH"), 2 * 20 * 60 * 60);
			yield return new WaitForEndOfFrame();
			PushNotificationsAndroid.instance.scheduleLocalNotification(Localization.Get("STR_NOTIFICATION_WOSH"), 3 * 20 * 60 * 60);
		}else{
			PushNotificationsAndroid.instance.clearLocalNotifications();
			yield return new WaitForEndOfFrame();
		}

		StartCoroutine(ShowDailyReward());

		yield return null;
	}

	void OnEnable(){
		// Subscribing in OnEnable and unsubscribing in OnDisable keeps a disabled menu from
		// handling purchases.
		IAP.instance.onPurchased += OnPurchased;
	}

	void OnDisable(){
		IAP.instance.onPurchased -= OnPurchased;
	}

	void OnPurchased(string id){
		// The activeSelf check means a starter-pack purchase is recorded only while its button is
		// still shown.
		if(starterPackButton.activeSelf && id == IAP.instance.starterPackProduct){
			PlayerPrefs.SetInt("iap_starterPackBought", 1);
			starterPackButton.SetActive(false);
		}
	}

	IEnumerator ShowDailyReward(){
		yield return new WaitForSeconds(0.25f);

		// Waits until no popup is on screen, so the daily bonus is not shown over another one.
		PopUpManager pop = PopUpManager.GetInstance();

		while(pop.inScreen) yield return null;

		if(utils.CheckForTomorrow(true))
		{
			PopUpManager.GetInstance().ShowChallengeMessage(Localization.Get("STR_DAILY_BONUS"),
            Localization.Get("STR_DAILY_BONUS_MESSAGE"),
            PopUpManager.PopUpButtons.CLAIM, null, string.Empty, 100);
			Profile.AddGold(100, true);
			GameObject globals = GameObject.Find("_Main Camera");
			if (globals != null)
				globals.SendMessage("UpdateGoldUI");
		}

		// Survival is unlocked only once, and the check runs after the bonus popup closes.
		// Reaching Constants.SurvivalReqStars stored stars sets the flag and opens a popup whose
		// button calls ShowTutorial with 29.
		if(PlayerPrefs.GetInt("UnlockedSurvival", 0) == 0){

			yield return new WaitForSeconds(0.25f);
			while(pop.inScreen) yield return null;
			if(PlayerPrefs.GetInt("totalStars") >= Constants.SurvivalReqStars){

				PlayerPrefs.SetInt("UnlockedSurvival", 1);
				survivalButton.SetActive(true);
				PopUpManager.GetInstance().Show(Localization.Get("STR_UNLOCKED_SURVIVAL_TITLE"), Localization.Get("STR_UNLOCKED_SURVIVAL_TOOLTIP"), PopUpManager.PopUpButtons.OK, new ButtonAction(TutorialController.instance.gameObject, "ShowTutorial", 29));

			}
		}

	}

	public void ShareApp(){
		NPBinding.Sharing.ShareURL(Localization.Get("STR_SHARE_MESSAGE"), "https://play.google.com/store/apps/details?id=com.example.game", new VoxelBusters.NativePlugins.eShareOptions[1], null);
	}

	public void StarterPack(){
		PopUpManager.GetInstance().ShowBuyStarterPack();
	}

	public void TournamentButton(){
		OpenTournamentStore(Constants.GAME_MODE.TOURNAMENT);
	}

	public void SurvivalButton(){
		OpenTournamentStore(Constants.GAME_MODE.SURVIVAL);
	}

	// The tournament store serves both modes: its rewards tab and Play follow the mode.
	void OpenTournamentStore(Constants.GAME_MODE mode){
		Constants.gameMode = mode;
		tournamentManager.TournamentReset();
	}

}
