/*
 * Boot-time setup. Awake loads game data, writes the system language to PlayerPrefs as "Language"
 * and loads the inventory. Start then syncs server time, creates the chest timers, starts ads,
 * achievements, notifications, analytics and Play Games sign-in, and loads the first scene.
 * LoadGame needs loading and intro to be assigned from outside.
 */
using UnityEngine;
using System.Collections;
using Yoonity.Game;
using System;
using Yoonity;
using UnityEngine.SceneManagement;
using Yoonity.Ad;
using Prime31;
using Yoonity.Analytics;

public class InitPlugins : MonoBehaviour {

	[HideInInspector]
	public GameObject intro;
	[HideInInspector]
	public UILabel introLabel;
	[HideInInspector]
	public GameObject introTapLabel;

	public float[ ] introLabelDelay = new float[3];

	bool introDone;

	[HideInInspector]
	public GameObject loading;

	private bool popupDismissed;


	void Awake ( ) {
		
		// Analytics        
		Analytics.Initialize();

		GameDataManager.Load();

		// Setup language
		string language = "English";
		// Only Portuguese and Japanese get their own value; every other system language becomes
		// English, overwriting the saved value on each launch.
		switch ( Application.systemLanguage ) {

			case SystemLanguage.Portuguese:
				language = "Portuguese";
				break;

			case SystemLanguage.Japanese:
				language = "Japanese";
				break;

			default:
				language = "English";
				break;
		}
		PlayerPrefs.SetString("Language", language);
		PlayerPrefs.Save();

		// Inventory only has real values loaded after init
		Profile.LoadInventory();
	}

	private void FacebookInitCallback ( ) {

	}
	IEnumerator Start ( ) {

		DateTimeServerU.SyncTime();

		// Create timers
		if(Constants.FREE_CHEST_SPAN > 0) {
            
			// Both timers are created and then disabled right away. Debug builds shorten the free
			// chest to 30 seconds and the match chest to one minute instead of one hour.
			GameTimerManager.instance.CreateTimer("freeChest", DebugU.enabled ? new TimeSpan(0, 0, 30) : new TimeSpan(0, 0, Constants.FREE_CHEST_SPAN), 1, GameTimerOptions.ALLOW_UNSAVED_TIME | GameTimerOptions.SAVED_BETWEEN_PLAYS);
			GameTimerManager.instance.CreateTimer("matchChest", DebugU.enabled ? new TimeSpan(0, 1, 0) : new TimeSpan(1, 0, 0), 2, GameTimerOptions.ALLOW_UNSAVED_TIME | GameTimerOptions.SAVED_BETWEEN_PLAYS | GameTimerOptions.ALLOW_INSTANT_EARN);

            
			GameTimerManager.instance.DisableTimer("freeChest");
			GameTimerManager.instance.DisableTimer("matchChest");
		}
		
		// Init Iron source
		AdsManager.SetupIronSource();
		IronSource.Agent.validateIntegration();

		// Init achievements
        AchievementsManager.instance.Initialize();

        PushNotificationsAndroid.instance.clearLocalNotifications ();

        EasyAnalytics.Instance.trackerWithTrackingId(Constants.GOOGLE_ANALYTICS_ANDROID_ID, false);
		EasyAnalytics.Instance.setStartSession(true);	
		EasyAnalytics.Instance.sendView("/DemonsAndDungeons");

        PlayGameServices.authenticate();

        // LoadScene completes in a later frame, so IconDictionary.Init still runs before the scene
        // changes.
        LoadGame();

        // Item dictionary pre cache
        IconDictionary.Init();
        yield return null;
	}


    void Sigin() {
    }

	void Close ( ) {
		popupDismissed = true;
	}
	void LoadGame ( ) {

		loading.SetActive(true);
		intro.SetActive(false);
		
		// The tournament draw lock is cleared on every boot. A FIRST_GAME_KEY that was never set
		// reads as 0, so a fresh install goes to "dungeon 1" and later launches go to "menu_new".
		PlayerPrefs.SetInt(Constants.TOURNAMENT_DRAW_LOCKED_KEY, 0);

		// Check for first game
		if ( PlayerPrefs.GetInt(Constants.FIRST_GAME_KEY, 0) == 0 ) {
			SceneManager.LoadScene("dungeon 1");

		} else {
			SceneManager.LoadScene("menu_new");
		}
	}
}
