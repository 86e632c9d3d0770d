/*
 * Boots into the main menu and checks reminders, the daily bonus, sharing, the starter pack
 * purchase, the survival unlock and the game services buttons, using taps and the calls the
 * platform plugins record. Most tests begin with BootMenu, which sets the first game flag and
 * claims the daily bonus popup, so later popups can be read through PopUpText. Reload loads the
 * menu again without booting, so PlayerPrefs written in between show what the menu does on its
 * next start. Sign-in state is changed by calling the GPGManager callbacks directly.
 */
using System;
using System.IO;
using System.Linq;
using Prime31;
using UnityEngine;
using UnityEngine.SceneManagement;
using VoxelBusters.NativePlugins;
using Xunit;

namespace Tests
{
    public class MenuTests : GameTest
    {
        /// <summary>
        /// Counts calls to Act, the method a ButtonAction names by string.
        /// </summary>
        class Receiver : MonoBehaviour { public int calls; void Act() { calls++; } }

        /// <summary>Boots to "menu_new" and claims the daily bonus.</summary>
        static void BootMenu()
        {
            PlayerPrefs.SetInt(Constants.FIRST_GAME_KEY, 1);
            Boot();
            Tap("PopUp/ButtonClaim");
        }

        /// <summary>
        /// Runs 1.5 seconds after loading, so the menu's start-up checks and popups have already
        /// happened when the test reads them.
        /// </summary>
        static void Reload()
        {
            SceneManager.LoadScene("menu_new");
            Frames(1.5f);
        }

        /// <summary>
        /// Reads the UIButton's enabled flag rather than the object's active state; the sign-in
        /// tests below expect this flag to follow sign-in and sign-out.
        /// </summary>
        static bool Shown(string button)
        {
            return Get<UIButton>(button).enabled;
        }

        [Fact]
        public void MainMenuRemindsPaysTheBonusSharesAndSellsTheStarterPack()
        {
            PlayerPrefs.SetInt(Constants.FIRST_GAME_KEY, 1);
            Boot();
            // Three reminders are scheduled at 72000, 144000 and 216000 seconds, that is 20, 40
            // and 60 hours ahead.
            Assert.Equal(new[] { 72000, 144000, 216000 }, PushNotificationsAndroid.instance.scheduled.Select(n => n.seconds));
            Assert.Equal("Daily Bonus | Welcome back! Here is your daily bonus.\n+100", PopUpText);
            Assert.Equal(100, Profile.gold);
            Assert.Equal("100", Text("HUD/label_gold"));
            Tap("PopUp/ButtonClaim");

            Tap("ButtonShare");
            Assert.Equal("Come play this dungeon game with me!", Sharing.lastMessage);
            Assert.StartsWith("https://play.google.com/", Sharing.lastURL);

            Tap("ButtonStarterPack");
            Assert.Equal("Starter Pack | Gold and gems to start your journey.", PopUpText);
            Tap("PopUp/ButtonYes");
            Assert.Equal(new[] { IAP.instance.starterPackProduct }, IAP.instance.purchaseRequests);
            // Completing some other product leaves the pack button up; only the starter pack
            // product hides it, and it stays hidden after a reload.
            IAP.instance.CompletePurchaseForTest("com.example.game.gems");
            Assert.True(Find("ButtonStarterPack").activeSelf);
            IAP.instance.CompletePurchaseForTest(IAP.instance.starterPackProduct);
            Assert.False(Find("ButtonStarterPack").activeSelf);
            Reload();
            Assert.False(Find("ButtonStarterPack").activeSelf);
        }

        [Fact]
        public void RemindersTurnedOffAreClearedAndTheBonusIsPaidOnceADay()
        {
            BootMenu();
            // With reminders switched off, the reload clears the schedule; the bonus was already
            // claimed today, so no popup appears and gold stays at 100.
            PlayerPrefs.SetInt("NOTIFICATIONS_ON", 0);
            Reload();
            Assert.Empty(PushNotificationsAndroid.instance.scheduled);
            Assert.Null(PopUpText);
            Assert.Equal(100, Profile.gold);

            // Storing yesterday's date as an OLE Automation date, cut to an int, makes the next
            // reload pay the bonus again.
            PlayerPrefs.SetInt("LastDate_Key", (int)DateTime.Now.Date.AddDays(-1).ToOADate());
            Reload();
            Assert.Equal(200, Profile.gold);
        }

        [Fact]
        public void SurvivalUnlockShowsOnceAtEnoughStarsAndItsOkShowsTutorial29()
        {
            // Levels 00 to 07 of world w00 get 3 stars, then level 07 is lowered to 2; those 23
            // stars must not unlock survival.
            for (int level = 0; level < 8; level++)
                PlayerPrefs.SetInt("level_0" + level + "_world_w00", 3);
            PlayerPrefs.SetInt("level_07_world_w00", 2);
            PlayerPrefs.SetInt("highestUnlockedWorld", 1);
            BootMenu();
            Frames(1f);
            Assert.Null(PopUpText);
            Assert.False(Find("ButtonSurvival").activeSelf);

            // Raising level 07 to 3 stars makes 24, which shows both the unlock popup and the
            // survival button.
            PlayerPrefs.SetInt("level_07_world_w00", 3);
            Reload();
            Assert.Equal("Survival Unlocked | Survival mode is now open. How many waves can you last?", PopUpText);
            Assert.True(Find("ButtonSurvival").activeSelf);
            Tap("PopUp/ButtonOk");
            Assert.True(Find("TutorialPanel").activeSelf);
            Assert.Equal("Survival is open! Fight wave after wave.", Text("TextBox/label_text"));

            // A further reload shows no popup, so the unlock message appears only once.
            Reload();
            Assert.Null(PopUpText);
        }

        [Fact]
        public void GameServicesMenuFollowsSignInAndReportsToTheServices()
        {
            BootMenu();
            Assert.True(Shown("ButtonAchievements"));
            Tap("ButtonAchievements");
            Assert.Equal(1, PlayGameServices.achievementsShown);

            // Five kills are added, then come two leaderboard taps, one more kill and a third tap.
            AchievementsManager.instance.AddToKey("MonsterKillCount", 5, true, false);
            Tap("ButtonLeaderBoard");
            Tap("ButtonLeaderBoard");
            AchievementsManager.instance.AddToKey("MonsterKillCount", 1, true, false);
            Tap("ButtonLeaderBoard");
            // Only 5 and 6 were submitted, because the second tap with an unchanged count sent
            // nothing; every tap still opened the leaderboards.
            Assert.Equal(new[] { 5L, 6L }, PlayGameServices.submittedScores.Select(s => s.value));
            Assert.Equal(3, PlayGameServices.leaderboardsShown);

            GPGManager.OnAuthenticationSucceeded("local_player"); // a second sign-in must not pay twice
            // The quest reward of 50 raises gold from the bonus's 100 to 150 and shows a popup
            // with an empty title.
            GPGManager.OnQuestClaimedRewardsForQuestMilestone(new GPGQuestMilestone { rewardData = "50" });
            Assert.Equal(150, Profile.gold);
            Assert.Equal(" | Quest complete! +50 points", PopUpText);
            Tap("PopUp/ButtonOk");

            // Sign-out takes effect only on Yes, and afterwards the achievements button is off.
            Tap("ButtonSignOut");
            Tap("PopUp/ButtonYes");
            Assert.False(PlayGameServices.signedIn);
            Assert.False(Shown("ButtonAchievements"));
        }

        [Fact]
        public void ButtonsHideOnSignOutAndOnFailedSignIn()
        {
            BootMenu();
            // A failed sign-in hides the buttons just as a sign-out does, and a later success
            // shows them again.
            GPGManager.OnAuthenticationFailed("no network");
            Assert.False(Shown("ButtonLeaderBoard"));
            GPGManager.OnAuthenticationSucceeded("local_player");
            Assert.True(Shown("ButtonLeaderBoard"));
            GPGManager.OnUserSignedOut();
            Assert.False(Shown("ButtonLeaderBoard"));
        }

        [Fact]
        public void SignOutOnlyAfterYesAndNotWhenAlreadySignedOut()
        {
            BootMenu();
            int signOuts = 0;
            GPGManager.userSignedOutEvent += () => signOuts++;
            // While the player is signed in, this button asks whether to sign out.
            Tap("ButtonSignIn");
            Assert.Equal("Sign Out | Sign out of game services?", PopUpText);
            Tap("PopUp/ButtonNo");
            Assert.True(PlayGameServices.signedIn);

            Tap("ButtonSignIn");
            // The service signs the user out while the question is up; Yes then does not sign out
            // again, so the event is counted once.
            GPGManager.OnUserSignedOut();
            Tap("PopUp/ButtonYes");
            Assert.Equal(1, signOuts);
            Tap("ButtonSignIn");
            // Once signed out, the button asks nothing.
            Assert.Null(PopUpText);
        }

        [Fact]
        public void PopUpShowsItsTextAndRunsItsActionOnceOnConfirmOnly()
        {
            BootMenu();
            Receiver receiver = new GameObject("Receiver").AddComponent<Receiver>();
            PopUpManager pop = PopUpManager.GetInstance();
            pop.Show("Title", "Text", PopUpManager.PopUpButtons.YesNo, new ButtonAction(receiver.gameObject, "Act"));
            Assert.Equal("Title | Text", PopUpText);
            Tap("PopUp/ButtonNo");
            Assert.Null(PopUpText);
            pop.Show("Title", "Text", PopUpManager.PopUpButtons.YesNo, new ButtonAction(receiver.gameObject, "Act"));
            // Escape closes the popup just as No does, and neither runs the action.
            EngineHost.PressKey(KeyCode.Escape);
            Frames(0.2f);
            Assert.Null(PopUpText);
            Assert.Equal(0, receiver.calls);

            pop.Show("Title", "Text", PopUpManager.PopUpButtons.YesNo, new ButtonAction(receiver.gameObject, "Act"));
            Tap("PopUp/ButtonYes");
            // A later OK popup with no action must not run the earlier action again, so the count
            // stays at 1.
            pop.Show("Next", "Text", PopUpManager.PopUpButtons.OK);
            Tap("PopUp/ButtonOk");
            Assert.Equal(1, receiver.calls);
        }

        [Fact]
        public void AboutTextIsSetOnFirstEnableOnly()
        {
            BootMenu();
            Tap("ButtonAbout");
            // The first enable writes the version text.
            Assert.Equal("Version 1.8.9 (F)", Text("label_about"));
            Get<UILabel>("label_about").text = "kept";
            Tap("Panel_about/ButtonBack");
            Assert.False(Find("Panel_about").activeSelf);
            Tap("ButtonAbout");
            // The edited text survives reopening, so the about text is written on the first enable
            // only.
            Assert.Equal("kept", Text("label_about"));
        }

        [Fact]
        public void ShareSendsMessageAndLinkAndListsStreamingAssets()
        {
            Boot();
            ShareManager.instance.ShowShare();
            // Calling ShowShare directly sends Constants.URL_IOS, while the menu button in the
            // first test sent a Play store link.
            Assert.Equal(("Come play this dungeon game with me!", Constants.URL_IOS), (Sharing.lastMessage, Sharing.lastURL));
            // The image is passed as a file URL under the streaming assets path.
            Assert.Equal("file://" + Application.streamingAssetsPath + "/dd_img.jpeg", Sharing.lastImagePath);

            // ListFiles writes to the console; the writer is captured and put back in finally, so
            // a failing call cannot leave the output redirected.
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try { ShareManager.instance.ListFiles(); }
            finally { Console.SetOut(console); }
            Assert.Contains("dd_img.jpeg", log.ToString());
        }
    }
}
