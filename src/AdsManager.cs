/*
 * Wraps the IronSource SDK for interstitial and rewarded video ads, with all state static and
 * shared by every caller. SetupIronSource must run first: it creates a host object, initializes
 * the SDK and subscribes the static handlers that the SDK calls later. ShowAds counts matches in
 * PlayerPrefs and requests an interstitial, which the ready handler shows only if it arrives soon
 * after the request. DisplayRewardVideo stores a callback that the rewarded event fires, and once
 * a reward has been granted, ShowAds stops requesting interstitials while watchedRewarded stays
 * true.
 */
using System;
using UnityEngine;
using Yoonity.Init;
using Yoonity.Game;
using Yoonity;

public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Set by OnRewardedWatched; while true, ShowAds returns before counting or requesting
    /// anything.
    /// </summary>
    public static bool watchedRewarded = false;
    public static bool rewarded;
    /// <summary>
    /// Callback for the rewarded video being shown. It is stored only when a video is actually
    /// started and is cleared after it fires.
    /// </summary>
    private static Action onRewardedWatched;
    /// <summary>
    /// Time of the last interstitial request, which InterstitialAdReadyEvent compares against so an
    /// ad that loads late is not shown.
    /// </summary>
    private static DateTime m_interstitialRequestTime;
    public static void ShowAds()
    {
        if (!Constants.PERIODIC_ADS || watchedRewarded)
            return;

        // Number of earlier ShowAds calls that got past the early return, kept across launches.
        int matches = PlayerPrefs.GetInt("totalMatches", 0);

        // The first two calls only count: stored values 0 and 1 skip the request, so the third
        // call (stored 2) is the first to load an interstitial. Loading does not display it;
        // InterstitialAdReadyEvent does.
        if (matches > 1)
        {
          
            rewarded = false;
            m_interstitialRequestTime = DateTime.UtcNow;
            IronSource.Agent.loadInterstitial();
          
        }
        // The counter rises on every call that reaches here, whether or not an ad was requested.
        matches++;

        PlayerPrefs.SetInt("totalMatches", matches);
        PlayerPrefs.Save();
    }

    public static void DisplayRewardVideo(Action onWatched = null, string placement = null)
    {
        if (placement == null)
        {
            placement = Constants.HZTAG_REWARDED;
        }

        rewarded = true;

        // When no video is available, only the failure popup appears and the callback is not
        // stored, so it never runs.
        if (IronSource.Agent.isRewardedVideoAvailable())
        {
            if (onWatched != null)
            {
                onRewardedWatched = onWatched;
            }
            else
            {
                // With no callback from the caller, the reward defaults to gold.
                onRewardedWatched = OnWatchedGold;
            }

            IronSource.Agent.showRewardedVideo(placement);
        }
        else
        {
            Failed();
        }
    }

    public static void SetupIronSource()
    {
        // Hosts IronSourceEvents and IronSourceHelper, the latter forwarding application pause to
        // the SDK.
        var go = new GameObject();
        go.AddComponent<IronSourceEvents>();
        go.AddComponent<IronSourceHelper>();
        IronSource.Agent.init("YOUR_IRONSOURCE_APP_KEY");

        // Handlers are added with +=, so each call to SetupIronSource subscribes them once more.
        IronSourceEvents.onInterstitialAdReadyEvent += InterstitialAdReadyEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
        IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;
    }

    /// <summary>
    /// Runs from the SDK's rewarded event. Clearing the callback after firing ties each callback to
    /// the single video it was stored for.
    /// </summary>
    public static void OnRewardedWatched()
    {
        onRewardedWatched.Fire();
        onRewardedWatched = null;

        AdsManager.watchedRewarded = true;
    }

    public static void OnWatchedGold()
    {
        Profile.AddGold(Constants.VUNGLE_GOLD_REWARD, false);
        PopUpManager.GetInstance().Show(Localization.Get("STR_MAT_WATCH_VIDEO_TITLE"), string.Format(Localization.Get("STR_GOLD_RECIEVED"), Constants.VUNGLE_GOLD_REWARD), PopUpManager.PopUpButtons.OK);
        // Refreshes the gold display only if an object with this exact name exists.
        // RequireReceiver logs an error if nothing on it handles UpdateGoldUI.
        GameObject cam = GameObject.Find("_Main Camera");
        if (cam != null)
            cam.SendMessage("UpdateGoldUI", SendMessageOptions.RequireReceiver);
    }

    /// <summary>
    /// Turns one pending unit of the match chest timer into one free chest; for example, a value of
    /// 3 becomes 2 while freeChest gains 1. It needs free chests enabled, the timer present, server
    /// time synced and a positive value, and otherwise returns false so callers can fall back to
    /// gold.
    /// </summary>
    public static bool OnWachedChest()
    {
        GameTimer matchChestTimer = GameTimerManager.instance.GetTimer("matchChest");

        if (
            Constants.FREE_CHEST_SPAN > 0 &&
            matchChestTimer != null &&
            DateTimeServerU.synced &&
            matchChestTimer.value > 0
            )
        {
            matchChestTimer.Add(-1);
            GameTimerManager.instance.GetTimer("freeChest").Add(1);
            PopUpManager.GetInstance().Show(Localization.Get("STR_FREE_CHEST"), Localization.Get("STR_YOU_GOT") + " 1 " + Localization.Get("STR_FREE_CHEST"), PopUpManager.PopUpButtons.OK);
            return true;
        }

        return false;
    }

    static void OnAdDisplay(bool displaying)
    {
        // A timeScale of 0 freezes gameplay and audio is paused while a rewarded video is open.
        // Only the rewarded open and close handlers call this, so interstitials do not pause the
        // game.
        Time.timeScale = displaying ? 0 : 1;
        AudioListener.pause = displaying;
    }

    private static void Failed()
    {
        PopUpManager.GetInstance().Show(Localization.Get("STR_MAT_WATCH_VIDEO_TITLE"), Localization.Get("STR_MAT_VIDEO_NOT_AVAILABLE"), PopUpManager.PopUpButtons.OK);
    }

    static void InterstitialAdReadyEvent()
    {
        // Shown only when the ad is ready within 5 seconds of the request.
        if ((DateTime.UtcNow - m_interstitialRequestTime).TotalSeconds <= 5)
        {
            if (IronSource.Agent.isInterstitialReady())
            {
                IronSource.Agent.showInterstitial();
            }
        }
    }

    static void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
        if (DebugU.enabled)
        {
            Debug.LogWarning("Ironsource I got RewardedVideoAdShowFailedEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
        }

        Failed();
    }

    static void RewardedVideoAdOpenedEvent()
    {
        if (DebugU.enabled)
        {
            Debug.LogWarning("Ironsource rewarded event");
        }

        OnAdDisplay(true);
    }

    static void RewardedVideoAdClosedEvent()
    {
        if (DebugU.enabled)
        {
            Debug.LogWarning("Ironsource rewarded ended");
        }

        OnAdDisplay(false);
    }

    static void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        // The placement argument is not used; the reward goes to whatever callback
        // DisplayRewardVideo stored.
        OnRewardedWatched();
    }

    static void InterstitialAdOpenedEvent()
    {
        if (DebugU.enabled)
        {
            Debug.LogWarning("Ironsource InterstitialAdOpenedEvent");
        }
    }

    static void InterstitialAdClosedEvent()
    {
        if (DebugU.enabled)
        {
            Debug.LogWarning("Ironsource InterstitialAdClosedEvent");
        }
    }
}
