/*
 * Drives the rewarded-video and interstitial flows through taps on the booted scene, then checks
 * the results in the profile, the popup and the two chest timers. The IronSource agent's flags are
 * set before the tap they affect, so each ad's outcome is decided before it is requested. The last
 * test reaches private static members of AdsManager and IronSourceEvents by reflection to make an
 * interstitial become ready too late.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;
using Yoonity.Game;

namespace Tests
{
    public class AdsTests : GameTest
    {
        /// <summary>
        /// Shortcut to the shared timer with the given id; these tests read "matchChest" and
        /// "freeChest".
        /// </summary>
        static GameTimer Timer(string id) { return GameTimerManager.instance.GetTimer(id); }

        [Fact]
        public void FreeGoldVideoTurnsMatchChestsIntoFreeChestsThenPaysGold()
        {
            Boot();
            int gold = Profile.gold;
            Tap("Store/FreeButtons/ButtonFreeGold");
            Assert.Equal("Free Chest | You got 1 Free Chest", PopUpText);
            // The first video turns one of the two match chests into a free chest: the timers go
            // from 2 and 0 to 1 and 1, and the store's free-gold button hides.
            Assert.Equal(1, Timer("matchChest").value);
            Assert.Equal(1, Timer("freeChest").value);
            Assert.False(Find("Store/FreeButtons/ButtonFreeGold").activeSelf);

            // Redeeming the last match chest moves it over too, which leaves 0 and 2.
            Tap("Store/FreeButtons/ButtonMatchChest");
            Assert.Equal(0, Timer("matchChest").value);
            Assert.Equal(2, Timer("freeChest").value);

            // No match chest left: the video pays gold.
            Tap("HUD/ButtonFreeGemsGold");
            Assert.Equal(gold + Constants.VUNGLE_GOLD_REWARD, Profile.gold);
            Assert.Equal("Watch Video | You received 50 gold.", PopUpText);
            Assert.Equal(Profile.gold.ToString(), Text("HUD/label_gold"));
            Assert.Equal(2, Timer("freeChest").value);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void UnavailableOrFailedVideoShowsNotAvailableAndPaysNothing(bool failOnShow)
        {
            Boot();
            // Both rows must end in the same popup: one has no video ready, the other has a video
            // that fails when shown.
            if (failOnShow)
                IronSource.Agent.failNextShow = true;
            else
                IronSource.Agent.rewardedVideoAvailable = false;
            int gold = Profile.gold;
            Tap("Store/FreeButtons/ButtonFreeGold");
            Assert.Equal("Watch Video | No video available now. Try again later.", PopUpText);
            Assert.Equal(gold, Profile.gold);
            // The timers keep their starting values of 2 and 0 and the button stays up, so an
            // unavailable or failed video changes nothing.
            Assert.Equal(2, Timer("matchChest").value);
            Assert.Equal(0, Timer("freeChest").value);
            Assert.True(Find("Store/FreeButtons/ButtonFreeGold").activeSelf);
        }

        [Fact]
        public void AdPausesTimeAndSoundAndAppPauseReachesTheSdk()
        {
            Boot();
            float scale = -1;
            bool muted = false;
            // The handler runs while the reward is paid, so it records the time scale and the
            // audio pause while the ad is up; the asserts after the tap check that both are
            // restored.
            IronSourceEvents.onRewardedVideoAdRewardedEvent += p => { scale = Time.timeScale; muted = AudioListener.pause; };
            Tap("HUD/ButtonFreeGemsGold");
            Assert.Equal(0f, scale);
            Assert.True(muted);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(AudioListener.pause);

            GameObject sdk = UnityEngine.Object.FindObjectOfType<IronSourceHelper>().gameObject;
            // SendMessage calls the helper's OnApplicationPause the way the engine would, and the
            // agent's paused flag must follow both values.
            sdk.SendMessage("OnApplicationPause", true);
            Assert.True(IronSource.Agent.paused);
            sdk.SendMessage("OnApplicationPause", false);
            Assert.False(IronSource.Agent.paused);
        }

        [Fact]
        public void InterstitialFromTheThirdMatchWhenReadyInTime()
        {
            // Both prefs are written before Boot so that the booted game reads them.
            PlayerPrefs.SetInt(Constants.FIRST_GAME_KEY, 1);
            PlayerPrefs.SetInt(Constants.TUTORIAL_KEY, 17);
            Boot();
            Tap("Store/ButtonBack", 1);
            Assert.Equal(0, IronSource.Agent.interstitialsShown);
            Tap("Store/ButtonBack", 1);
            // After the first back tap no interstitial has been shown; after the second,
            // totalMatches reads 3 and exactly one has been shown.
            Assert.Equal(3, PlayerPrefs.GetInt("totalMatches"));
            Assert.Equal(1, IronSource.Agent.interstitialsShown);

            // An ad that gets ready more than 5 seconds after the request is not shown.
            typeof(AdsManager).GetField("m_interstitialRequestTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, DateTime.UtcNow.AddSeconds(-6));
            IronSource.Agent.interstitialReady = true;
            // Fires the interstitial-ready event through its private static raiser; the shown
            // count must not move.
            typeof(IronSourceEvents).GetMethod("RaiseInterstitialAdReady", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            Assert.Equal(1, IronSource.Agent.interstitialsShown);
        }
    }
}
