// Stand-in for the IronSource ads SDK: no network; a video is available after init and "watching" it raises the SDK's events at once.
using System;
using UnityEngine;

public class IronSource
{
	public static IronSource Agent { get; private set; } = new IronSource();

	// What the game told it, for tests to read.
	public string appKey;
	public bool integrationValidated;
	public bool paused;
	public string lastPlacement;
	public int rewardedVideosShown;
	public int interstitialsShown;

	// The phone's side, settable by a test or host.
	public bool rewardedVideoAvailable;
	public bool interstitialReady;
	public bool failNextShow;

	public void init(string appKey)
	{
		this.appKey = appKey;
		rewardedVideoAvailable = true;
	}

	public void validateIntegration()
	{
		integrationValidated = true;
	}

	public bool isRewardedVideoAvailable()
	{
		return rewardedVideoAvailable;
	}

	/// <summary>Raises opened, rewarded (with the placement) and closed, in that order; or show-failed when unavailable or failNextShow is set.</summary>
	public void showRewardedVideo(string placementName)
	{
		lastPlacement = placementName;
		if (failNextShow || !rewardedVideoAvailable)
		{
			failNextShow = false;
			IronSourceEvents.RaiseRewardedVideoAdShowFailed(new IronSourceError(509, "Show Fail - No ads to show"));
			return;
		}
		rewardedVideosShown++;
		IronSourceEvents.RaiseRewardedVideoAdOpened();
		IronSourceEvents.RaiseRewardedVideoAdRewarded(new IronSourcePlacement(placementName));
		IronSourceEvents.RaiseRewardedVideoAdClosed();
	}

	public void loadInterstitial()
	{
		interstitialReady = true;
		IronSourceEvents.RaiseInterstitialAdReady();
	}

	public bool isInterstitialReady()
	{
		return interstitialReady;
	}

	public void showInterstitial()
	{
		interstitialReady = false;
		interstitialsShown++;
		IronSourceEvents.RaiseInterstitialAdOpened();
		IronSourceEvents.RaiseInterstitialAdClosed();
	}

	public void onApplicationPause(bool isPaused)
	{
		paused = isPaused;
	}

	/// <summary>Tests: a fresh agent and no event handlers.</summary>
	public static void ResetForTest()
	{
		Agent = new IronSource();
		IronSourceEvents.ClearHandlers();
	}
}

public class IronSourceEvents : MonoBehaviour
{
	public static event Action onInterstitialAdReadyEvent;
	public static event Action onInterstitialAdOpenedEvent;
	public static event Action onInterstitialAdClosedEvent;
	public static event Action onRewardedVideoAdOpenedEvent;
	public static event Action onRewardedVideoAdClosedEvent;
	public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
	public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

	// The SDK keeps its events object (and what the game added beside it) for the whole run.
	void Awake() { DontDestroyOnLoad(gameObject); }

	internal static void RaiseInterstitialAdReady() { if (onInterstitialAdReadyEvent != null) onInterstitialAdReadyEvent(); }
	internal static void RaiseInterstitialAdOpened() { if (onInterstitialAdOpenedEvent != null) onInterstitialAdOpenedEvent(); }
	internal static void RaiseInterstitialAdClosed() { if (onInterstitialAdClosedEvent != null) onInterstitialAdClosedEvent(); }
	internal static void RaiseRewardedVideoAdOpened() { if (onRewardedVideoAdOpenedEvent != null) onRewardedVideoAdOpenedEvent(); }
	internal static void RaiseRewardedVideoAdClosed() { if (onRewardedVideoAdClosedEvent != null) onRewardedVideoAdClosedEvent(); }
	internal static void RaiseRewardedVideoAdRewarded(IronSourcePlacement p) { if (onRewardedVideoAdRewardedEvent != null) onRewardedVideoAdRewardedEvent(p); }
	internal static void RaiseRewardedVideoAdShowFailed(IronSourceError e) { if (onRewardedVideoAdShowFailedEvent != null) onRewardedVideoAdShowFailedEvent(e); }

	internal static void ClearHandlers()
	{
		onInterstitialAdReadyEvent = null;
		onInterstitialAdOpenedEvent = null;
		onInterstitialAdClosedEvent = null;
		onRewardedVideoAdOpenedEvent = null;
		onRewardedVideoAdClosedEvent = null;
		onRewardedVideoAdRewardedEvent = null;
		onRewardedVideoAdShowFailedEvent = null;
	}
}

public class IronSourceError
{
	private readonly int code;
	private readonly string description;

	public IronSourceError(int code, string description)
	{
		this.code = code;
		this.description = description;
	}

	public int getCode() { return code; }
	public string getDescription() { return description; }
}

public class IronSourcePlacement
{
	private readonly string placementName;

	public IronSourcePlacement(string placementName)
	{
		this.placementName = placementName;
	}

	public string getPlacementName() { return placementName; }
}
