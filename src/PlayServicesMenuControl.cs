/*
 * Keeps the Play Games menu in step with sign-in. Start subscribes to GPGManager's authentication
 * and sign-out events and shows or hides all buttons by the current state, and those events switch
 * them later. The other methods are button handlers that open Play Games screens, confirm sign-out
 * or push local counters to leaderboards. The handlers that call Play Games first return when the
 * player is not signed in.
 */
using UnityEngine;

using Prime31;
using Yoonity;

public class PlayServicesMenuControl : MonoBehaviour {

    public PlayServicesMenuButton[ ] buttons;
    public PlayServicesMenuButton challengeButton;

    private bool lbbShow;
    private int bLength;

    private bool debug;
    private bool service_debug;

    void Start() {
        debug = Constants.SERVICES_MENU_DEBUG;
        service_debug = Constants.ACHIEVEMENT_DEBUG;
        lbbShow = false;
        // The count is cached here, so ShowButtons and HideButtons use the array length seen in
        // Start.
        bLength = buttons.Length;
        AddListener();

        if(!PlayGameServices.isSignedIn()){
            HideButtons();
        } else {
            ShowButtons();
        }
    }
    void userSignedOutEvent() {
        if(debug) print("event: usersignedout complete");
        HideButtons();
    }

    void authenticationSucceededEvent(string param) {
        if(debug) print("event: authentication complete");
        ShowButtons();

        // Quests start and events load only after a successful sign-in; SignOutConfirm deactivates
        // quests again.
        QuestsManager.instance.Initialize();

        PlayGameServices.loadAllEvents();
    }

    void authenticationFailedEvent(string error) {
        if(debug) print("event: authentication failed " + error);
        HideButtons();
    }
    void CheckChallenge() {
        ChallengeManager.instance.ShowCurrent();
    }
    void SignIn() {
        if(debug) print("Button Sigin");
        // Acts only when already signed in, turning the press into a sign-out request; when signed
        // out it does nothing.
        if(PlayGameServices.isSignedIn()) {
            SignOut();
            return;
        }                
    }
    void SignOut() {
        if(debug) print("Button Signout");
        // The Yes button is tied to this object and to SignOutConfirm given as a string, so that
        // name must match.
        PopUpManager.GetInstance().Show(Localization.Get("STR_PGS_OUT_TITLE"), Localization.Get("STR_PGS_OUT_CONFIRM"), PopUpManager.PopUpButtons.YesNo, new ButtonAction(gameObject, "SignOutConfirm"), null);
    }
    void SignOutConfirm() {        
        // The sign-in state is checked again when the confirmation arrives.
        if(!PlayGameServices.isSignedIn()) return;

        PlayGameServices.signOut();
        HideButtons();
        QuestsManager.instance.Deactivate();
    }
    void Achievements() {
        if(debug) print("Button Achievement");
        if(!PlayGameServices.isSignedIn()) return;

        AchievementsManager.instance.RefreshAchievements();
        PlayGameServices.showAchievements();
    }
    void Quests() {
        if(debug) print("Button Quests");
        if(!PlayGameServices.isSignedIn()) return;

        PlayGameServices.showQuestList();
    }
    void LeaderBoard () {
        if(debug) print("show/hide LeaderBoardButtons");
        if(!PlayGameServices.isSignedIn()) return;

        RefreshLeaderBoard();
        LeaderBoardAll();
    }
    void LeaderBoardAll() {
        if(debug) print("Button LeaderBoard All");
        if(!PlayGameServices.isSignedIn()) return;

        PlayGameServices.showLeaderboards();
    }
    void RefreshLeaderBoard() {
        if(!PlayGameServices.isSignedIn()) return;

        bool sumitedNewValues = false;

        //Kills
        int value = AchievementsManager.instance.GetKeyValue("MonsterKillCount");
        // A counter is sent only when it exceeds the last sent value. With 120 kills and 100 sent,
        // 120 is sent and stored, and a second call with 120 sends nothing. total_GPS_Calls counts
        // each send.
        if( value > AchievementsManager.instance.GetKeySubimited("MonsterKillCount")){
            AchievementsManager.total_GPS_Calls++;
            PlayGameServices.submitScore(Constants.LEADERBOARD_MONSTERKILL_ID, value);
            AchievementsManager.instance.SetSubimitedKey("MonsterKillCount", value);  
            sumitedNewValues = true;
            if(service_debug) print("|_Subimited "+value+"\n  |_Total gps calls: "+AchievementsManager.total_GPS_Calls);    
        }

        //Gold Colected
        value = AchievementsManager.instance.GetKeyValue("GoldColectCount");
        // Same rule for gold collected, with its own leaderboard id and stored key.
        if( value > AchievementsManager.instance.GetKeySubimited("GoldColectCount")){
            AchievementsManager.total_GPS_Calls++;
            PlayGameServices.submitScore(Constants.LEADERBOARD_GOLDCOLECTED_ID, value);
            AchievementsManager.instance.SetSubimitedKey("GoldColectCount", value);
            sumitedNewValues = true;
            if(service_debug) print("|_Subimited "+value+"\n  |_Total gps calls: "+AchievementsManager.total_GPS_Calls);           
        }
      
    }    

    void AddListener() {
        if(debug) print(" === Listeners Added ===");
        GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;
        GPGManager.authenticationFailedEvent += authenticationFailedEvent;
        GPGManager.userSignedOutEvent += userSignedOutEvent;
       
    }

    /// <summary>
    /// Undoes the three subscriptions made in AddListener; until it runs, GPGManager's events keep
    /// calling this instance.
    /// </summary>
    public void RemoveListener() {
        if(debug) print(" === Listeners Removed ===");
        GPGManager.authenticationSucceededEvent -= authenticationSucceededEvent;
        GPGManager.authenticationFailedEvent -= authenticationFailedEvent;
        GPGManager.userSignedOutEvent -= userSignedOutEvent;
    }

    void ShowButtons() {
        for(int i = 0; i < bLength; i++) {
            buttons[ i ].Show();
        }
    }

    void HideButtons() {
        for(int i = 0; i < bLength; i++) {
            buttons[ i ].Hide();
        }
    }
}
