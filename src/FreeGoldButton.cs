/*
 * Button handler that shows a rewarded video and grants a reward once the rewarded event fires.
 * Both click paths pass the same callback. It hides the button if configured, then opens the free
 * chest directly when the chest screen is up. Otherwise it turns a pending match chest into a free
 * chest, or else gives gold.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Yoonity.Game;
using Yoonity.Init;

public class FreeGoldButton : MonoBehaviour {

    public static ButtonAction actionOK;

    [SerializeField]
    bool inGame = true;

    [SerializeField]
    bool hideButtonOnWatch = true;

    public void Click()
    {
        if (inGame) FreeGoldVungleInGame();
        else FreeGoldVungle();
    }

    public void FreeGold()
    {
    }

    public void FreeGoldVungle()
    {
        // The callback runs later, from AdsManager's rewarded event, not during this call.
        AdsManager.DisplayRewardVideo(delegate ()
        {

            if (hideButtonOnWatch) gameObject.SetActive(false);

            if (FreeChestUI.instance != null && FreeChestUI.instance.inScreen)
            {
                FreeChestUI.instance.videoWatched = true;
                FreeChestUI.instance.OpenChest();
            }
            else if (!AdsManager.OnWachedChest())
            {
                AdsManager.OnWatchedGold();
            }

        }, null);
    }

    public void FreeGoldVungleInGame()
    {
        AdsManager.DisplayRewardVideo(delegate ()
        {

            if (hideButtonOnWatch) gameObject.SetActive(false);

            if (FreeChestUI.instance != null && FreeChestUI.instance.inScreen)
            {
                FreeChestUI.instance.videoWatched = true;
                FreeChestUI.instance.OpenChest();
            }
            else if (!AdsManager.OnWachedChest())
            {
                AdsManager.OnWatchedGold();
            }
        }, null);

    }

    public IEnumerator ShowVideo()
    {
        // No callback is passed, so AdsManager's default gold reward applies.
        AdsManager.DisplayRewardVideo();
        yield return null;
    }

    void OnApplicationPause(bool isPaused)
    {
     
        // Forwards the pause state to the SDK, the same call IronSourceHelper makes.
        IronSource.Agent.onApplicationPause(isPaused);

    }
   

}
