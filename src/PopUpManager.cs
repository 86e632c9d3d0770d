using Yoonity;
using UnityEngine;

// Scene contract: each scene that shows popups holds an active object named "PopUp" with a PopUp component and
// children "Frame" (UISprite), "Title", "Text" (UILabel), "Icon" (UISprite), "ButtonOk", "ButtonYes", "ButtonNo",
// "ButtonClaim" (each with a UIButtonMessage); PopUp.Awake wires the buttons, registers here and hides the window.

/// <summary>
/// Shows the scene's one popup window. Lives across scenes; made on first use when no scene holds it.
/// A new popup replaces one that is open.
/// </summary>
public class PopUpManager : Singleton<PopUpManager> {

	public enum PopUpButtons {
		OK,
		Ok = OK,
		YesNo,
		CLAIM
	}


	const float DEFAULT_WIDTH = 400f;
	const float BUTTONS_TEXT_OFFSET = 20f;

	private PopUp popUp;

	/// <summary>
	/// True while the current scene's window is shown.
	/// </summary>
	public bool inScreen {
		get { return popUp != null && popUp.gameObject.activeSelf; }
	}

	public static PopUpManager GetInstance() {
		if (instance == null) {
			instance = new GameObject("PopUpManager").AddComponent<PopUpManager>();
		}
		return instance;
	}

	protected override void Awake() {
		InitSinglenton(true);
	}

	/// <summary>
	/// Called by the window of each scene as it wakes.
	/// </summary>
	public void Register(PopUp window) {
		popUp = window;
	}

	/// <summary>
	/// icon names a sprite shown beside the text; null or empty hides it. A width of 0 uses the default.
	/// </summary>
	public void Show(string title, string text, PopUpButtons buttons, ButtonAction action = null, string icon = null, float width = 0f) {
		popUp.gameObject.SetActive(true);
		// Clears any action left by a popup this one replaces.
		popUp.OnDismiss();
		popUp.buttons = buttons;
		popUp.icon.gameObject.SetActive(!string.IsNullOrEmpty(icon));
		if (!string.IsNullOrEmpty(icon)) {
			popUp.icon.spriteName = icon;
		}

		float popUpWidth = width > 0f ? width : DEFAULT_WIDTH;
		if (action != null) {
			popUp.CreatePopUpButtons(title, text, popUpWidth, BUTTONS_TEXT_OFFSET, action);
		} else {
			popUp.CreatePopUpButtons(title, text, popUpWidth, BUTTONS_TEXT_OFFSET);
		}
	}

	/// <summary>
	/// A popup whose text ends with the reward amount.
	/// </summary>
	public void ShowChallengeMessage(string title, string text, PopUpButtons buttons, ButtonAction action, string icon, int reward) {
		Show(title, text + "\n+" + reward, buttons, action, icon);
	}

	/// <summary>
	/// Offers the starter pack; Yes starts its purchase.
	/// </summary>
	public void ShowBuyStarterPack() {
		Show(Localization.Get("STR_STARTER_PACK_TITLE"), Localization.Get("STR_STARTER_PACK_DESC"), PopUpButtons.YesNo, new ButtonAction(gameObject, "BuyStarterPack"));
	}

	void BuyStarterPack() {
		IAP.instance.Purchase(IAP.instance.starterPackProduct);
	}

	/// <summary>
	/// Closes the window without running its action (No, or the back key).
	/// </summary>
	public void Dismiss() {
		popUp.OnDismiss();
		popUp.gameObject.SetActive(false);
	}
}

/// <summary>
/// A message kept by a popup and sent to its target when the player confirms (OK, Yes or Claim).
/// </summary>
public class ButtonAction {

	public GameObject target;
	public string method;
	public object argument;

	public ButtonAction(GameObject target, string method) : this(target, method, null) {
	}

	public ButtonAction(GameObject target, string method, object argument) {
		this.target = target;
		this.method = method;
		this.argument = argument;
	}

	public void Execute() {
		if (argument == null) {
			target.SendMessage(method);
		} else {
			target.SendMessage(method, argument);
		}
	}
}
