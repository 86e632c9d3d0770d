using System;
using Prime31;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Base of every test: the engine, the stand-ins and the game's static state start fresh, and the
    /// example's scene builder is installed. Tests run one at a time (the engine's state is shared).
    /// </summary>
    [Collection("engine")]
    public abstract class GameTest
    {
        protected GameTest()
        {
            EngineHost.Reset();
            EngineHost.SetSystemLanguage(SystemLanguage.English);
            EngineHost.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
            IronSource.ResetForTest();
            PlayGameServices.ResetForTest();
            IAP.ResetForTest();
            PushNotificationsAndroid.ResetForTest();
            EasyAnalytics.ResetForTest();
            DateTimeServerU.synced = false;
            DateTimeServerU.offset = TimeSpan.Zero;
            DungeonManager.worlds.Clear();
            DungeonManager.indexOfWorld = DungeonManager.indexOfDungeon = 0;
            TutorialController.tutorialOn = true;
            AdsManager.watchedRewarded = false;
            Constants.tutorialItemEquiped = Constants.tutorialSkillEquiped = false;
            Profile.levelHasStarted = false;
            IconDictionary.consumableID_IconsDct.Clear(); IconDictionary.statName_IconsDct.Clear();
            Constants.gameMode = Constants.GAME_MODE.STORY_MODE;
            SceneBuilder.Install();
        }

        /// <summary>Boots as the example does and runs until the game scene is up (prefs set before count).</summary>
        protected static void Boot(float settle = 1f)
        {
            SceneManager.LoadScene("boot");
            for (int i = 0; i < 300 && !InGame; i++)
                EngineHost.Frame();
            Assert.True(InGame, "the boot scene did not load the game scene");
            EngineHost.Run(settle);
        }

        protected static bool InGame
        {
            get { string s = SceneManager.GetActiveScene().name; return s == "dungeon 1" || s == "menu_new"; }
        }

        /// <summary>Taps the active object at path (as a player would) and runs a few frames.</summary>
        protected static void Tap(string path, float after = 0.2f)
        {
            Assert.True(SceneBuilder.Tap(path), "cannot tap " + path);
            EngineHost.Run(after);
        }

        protected static GameObject Find(string path)
        {
            GameObject go = SceneBuilder.Find(path);
            Assert.NotNull(go);
            return go;
        }

        protected static T Get<T>(string path) where T : Component
        {
            return Find(path).GetComponent<T>();
        }

        protected static string Text(string path)
        {
            return Get<UILabel>(path).text;
        }

        protected static void Frames(float seconds)
        {
            EngineHost.Run(seconds);
        }

        /// <summary>The popup's title and text while it is up, else null.</summary>
        protected static string PopUpText
        {
            get
            {
                GameObject popUp = GameObject.Find("PopUp");
                return popUp == null ? null : popUp.transform.Find("Title").GetComponent<UILabel>().text + " | " + popUp.transform.Find("Text").GetComponent<UILabel>().text;
            }
        }
    }

    [CollectionDefinition("engine", DisableParallelization = true)]
    public class EngineCollection { }
}
