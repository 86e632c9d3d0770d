/*
 * Maps an Escape or Space press to the topmost back action on screen. Each press looks up the UI
 * by object name or tag and follows a fixed priority. Nothing happens while the tutorial is shown.
 * Otherwise it dismisses an open popup, or clicks the back button inside the forge, about or
 * settings panel, or any tagged back button, or finally the pause button.
 */
using UnityEngine;

public class BackButtonHandler : MonoBehaviour
{
    GameObject popUp;
    GameObject forge;
    GameObject about;
    GameObject pauseButton;
    GameObject tutorial;

    void Update()
    {

        // Is this the back button, the escape key or the space key
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Space))
        {


            // GameObject.Find returns only active objects, so these lookups give null whenever a
            // panel is hidden.
            tutorial = GameObject.Find("TutorialPanel");
            if (tutorial != null && tutorial.activeSelf)
            {
                return;
            }

            popUp = GameObject.Find("PopUp");
            forge = GameObject.Find("ItemForge");
            about = GameObject.Find("Panel_about");
            GameObject settings = GameObject.Find("Panel_Settings");
            Store store = FindObjectOfType<Store>();
            pauseButton = GameObject.Find("btnPause");

            // Fires popping in the front of everything
            if (popUp != null && popUp.activeSelf)
            {
                PopUpManager.GetInstance().Dismiss();
            }
            else
            {
                if (forge != null && forge.activeSelf)
                {
                    SendClick(FindFirstChildActiveBackButton(forge));
                }
                else if (about != null && about.activeSelf)
                {
                    SendClick(FindFirstChildActiveBackButton(about));
                }
                else if (settings != null && settings.activeSelf)
                {
                    SendClick(FindFirstChildActiveBackButton(settings));
                }
                else
                {
                    GameObject btnBack = GameObject.FindWithTag("BackButton");

                    if (btnBack != null)
                    {
                        SendClick(btnBack);
                    }
                    else
                    {
                        // A timeScale of 0 means the game is already paused, or a rewarded ad has
                        // frozen it through AdsManager, so the press does not click pause again.
                        if (pauseButton != null && Time.timeScale != 0)
                        {
                            SendClick(pauseButton);
                        }
                    }

                }
            }

        }

    }

    void SendClick(GameObject button)
    {
        // DontRequireReceiver means no error is logged when nothing on the button handles Send.
        button.SendMessage("Send", SendMessageOptions.DontRequireReceiver);

    }

    GameObject FindFirstChildActiveBackButton(GameObject go)
    {
        // GetComponentsInChildren includes the root itself and skips inactive children by default.
        // The first tagged match in hierarchy order is returned, or null if there is none.
        Transform[] childTransforms = go.transform.GetComponentsInChildren<Transform>();

        foreach (Transform child in childTransforms)
        {
            if (child.tag == "BackButton" && child.gameObject.activeSelf)
            {
                return child.gameObject;
            }
        }
        return null;
    }
}
