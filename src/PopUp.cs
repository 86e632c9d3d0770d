using UnityEngine;
using UnityEngine.UI;

public class PopUp : MonoBehaviour {
	private PopUpManager popUpManager;
	public float tempWidth;

	private bool withAction;
	private ButtonAction confirmationAction;

	// Set by PopUpManager before the popup is built: which buttons CreatePopUpButtons shows.
	[HideInInspector]
	public PopUpManager.PopUpButtons buttons;
	[HideInInspector]
	public UISprite icon;
	private UISprite frame;
	private UILabel titleLabel;
	private UILabel textLabel;
	private GameObject buttonOk;
	private GameObject buttonYes;
	private GameObject buttonNo;
	private GameObject buttonClaim;


	void Awake () {
		frame = transform.Find("Frame").GetComponent<UISprite>();
		titleLabel = transform.Find("Title").GetComponent<UILabel>();
		textLabel = transform.Find("Text").GetComponent<UILabel>();
		icon = transform.Find("Icon").GetComponent<UISprite>();
		buttonOk = transform.Find("ButtonOk").gameObject;
		buttonYes = transform.Find("ButtonYes").gameObject;
		buttonNo = transform.Find("ButtonNo").gameObject;
		buttonClaim = transform.Find("ButtonClaim").gameObject;

		// OK, Yes and Claim confirm here; No dismisses through the manager, as the back key does.
		popUpManager = PopUpManager.GetInstance();
		foreach(GameObject button in new GameObject[] { buttonOk, buttonYes, buttonClaim, buttonNo }){
			UIButtonMessage message = button.GetComponent<UIButtonMessage>();
			message.target = (button == buttonNo) ? popUpManager.gameObject : gameObject;
			message.functionName = (button == buttonNo) ? "Dismiss" : "OnSelect";
		}

		// The window stays hidden until the manager shows it.
		popUpManager.Register(this);
		gameObject.SetActive(false);
	}

	public void CreatePopUp(string title, string description, float width)
	{
		tempWidth = width;
		titleLabel.text = title;
		textLabel.text = description;
		CreateFrame(width, width * 0.6f);
		return;
	}

	public void CreateFrame(float frameWidth, float frameHeight)
	{
		frame.width = (int)frameWidth;
		frame.height = (int)frameHeight;
		return;
	}

	/// <summary>
	/// Records the confirmation action, then builds the same buttons as the overload without one.
	/// </summary>
	public void CreatePopUpButtons(string title, string description, float width, float textOffset, ButtonAction action){
		this.withAction = true;
		this.confirmationAction  = action;
		CreatePopUpButtons(title, description, width, textOffset);
	}

	public void CreatePopUpButtons(string title, string description, float width, float textOffset)
	{
		CreatePopUp(title, description, width);
		// The text moves up by textOffset to leave room for the buttons.
		textLabel.transform.localPosition = new Vector3(textLabel.transform.localPosition.x, textOffset, textLabel.transform.localPosition.z);
		buttonOk.SetActive(buttons == PopUpManager.PopUpButtons.OK);
		buttonYes.SetActive(buttons == PopUpManager.PopUpButtons.YesNo);
		buttonNo.SetActive(buttons == PopUpManager.PopUpButtons.YesNo);
		buttonClaim.SetActive(buttons == PopUpManager.PopUpButtons.CLAIM);
		return;
	}

	public void OnSelectSoundClick(){
		OnSelect();
	}

	public void OnSelect()
	{
		// Dismissed first, so an action that opens another popup is not closed by this one; the
		// dismiss clears withAction, so the action runs once.
		bool confirmed = withAction;
		popUpManager.Dismiss();
		if(confirmed){
			confirmationAction.Execute();
		}
	}

	public void OnDismiss()
	{
		// Dismissing clears only the flag. The stored action stays assigned until the next call
		// sets it.
		if(withAction){
			withAction = false;
		}
	}

	public void Confirm(){

		Debug.Log("Confirm");
	}
}
