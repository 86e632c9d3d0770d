using UnityEngine;

/// <summary>
/// The on/off look of a tab or button: swaps its sprite between two names. It does not block taps;
/// callers that need that set UIButton.isEnabled themselves.
/// </summary>
public class UIButtonState : MonoBehaviour {

	public UISprite background;
	public string enabledSprite;
	public string disabledSprite;

	public void SetEnable(bool enable) {
		background.spriteName = enable ? enabledSprite : disabledSprite;
	}
}
