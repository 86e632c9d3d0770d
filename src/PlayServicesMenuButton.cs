using UnityEngine;

/// <summary>
/// Drives one Play Games menu button, with behaviour set by type. Authenticate and Challenges only
/// swap their sprite between two names. Achievements, Signout, Events, LeaderBoard and
/// LeaderBoardChilds enable or disable their UIButton and play their tween forward or back, and
/// none does nothing in Show or Hide. PlayServicesMenuControl calls Show and Hide when sign-in
/// changes.
/// </summary>
public class PlayServicesMenuButton : MonoBehaviour {

    public enum ButtonType{
        none,
        Authenticate,
        Signout,
        Achievements,
        Events,
        LeaderBoard,
        LeaderBoardChilds,
        Challenges,
    }

    public ButtonType type;

    UITweener tween;

    UIButton button;
    UISprite sprite;

    void Awake() {
        tween = GetComponent<UITweener>();
        // The sprite is fetched only for the two types that use it in Show and Hide.
        if(type == ButtonType.Authenticate || type == ButtonType.Challenges) sprite = GetComponentInChildren<UISprite>();
        button = GetComponent<UIButton>();
    }

    void Start() {

        if(type == ButtonType.Challenges) {
        // A Challenges button sets its own starting state: it is hidden while ChallengeManager
        // reports no challenge and shown otherwise.
        if(ChallengeManager.instance.State == ChallengeState.NONE) Hide();
        else Show();
        }
    }
    public void Show(){
        
        if(type == ButtonType.Authenticate) sprite.spriteName = "games_controller_grey";
        if(type == ButtonType.Challenges) sprite.spriteName = "games_matches_green";
        if(type == PlayServicesMenuButton.ButtonType.Achievements ||
            type == PlayServicesMenuButton.ButtonType.Signout ||
            type == PlayServicesMenuButton.ButtonType.Events ||
            type == PlayServicesMenuButton.ButtonType.LeaderBoard ||
            type == PlayServicesMenuButton.ButtonType.LeaderBoardChilds 
            ){
            if(button != null) button.enabled = true;
            if(tween != null) tween.PlayForward();
        }
    }
    public void Hide() {
        
        if(type == ButtonType.Authenticate) sprite.spriteName = "games_controller";
        if(type == ButtonType.Challenges) sprite.spriteName = "games_matches";
        if(type == PlayServicesMenuButton.ButtonType.Achievements ||
           type == PlayServicesMenuButton.ButtonType.Signout ||
           type == PlayServicesMenuButton.ButtonType.Events ||
           type == PlayServicesMenuButton.ButtonType.LeaderBoard ||
            type == PlayServicesMenuButton.ButtonType.LeaderBoardChilds 
           ){
            if(button != null) button.enabled = false;
            if(tween != null) tween.PlayReverse();
        }
    }
}
