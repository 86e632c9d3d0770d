using UnityEngine;
using UnityEngine.UI;

public class PopUp : MonoBehaviour {
	private PopUpManager popUpManager;
	public float tempWidth;

	private bool withAction;
	private ButtonAction confirmationAction;


	void Awake () {
	}

	public void CreatePopUp(string title, string description, float width)
	{
		return;
	}

	public void CreateFrame(float frameWidth, float frameHeight)
	{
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
		return;
	}

	public void OnSelectSoundClick(){
		OnSelect();
	}

	public void OnSelect()
	{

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
