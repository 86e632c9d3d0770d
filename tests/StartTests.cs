/*
 * Checks what booting sets up. On the first game it loads dungeon 1 with the language, saved
 * materials, both chest timers, plugin sign-in and stat icons in place; a later game loads the
 * menu. A theory checks which language name InitPlugins saves from the system language.
 */
using Prime31;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Yoonity.Game;

namespace Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void StartUpSetsUpTheGameThenLoadsDungeonOneOnTheFirstGameElseTheMenu()
        {
            PlayerPrefs.SetInt("material_STONE_02", 3);
            Boot();
            Assert.Equal("dungeon 1", SceneManager.GetActiveScene().name);
            Assert.Equal("English", PlayerPrefs.GetString("Language"));
            Assert.Equal(3, Profile.GetMaterial(ItemForgeCost.UPGRADE_MATERIAL.STONE_02));
            GameTimer free = GameTimerManager.instance.GetTimer("freeChest"), match = GameTimerManager.instance.GetTimer("matchChest");
            Assert.Equal((Constants.FREE_CHEST_SPAN, 1), ((int)free.span.TotalSeconds, free.max));
            Assert.Equal((3600, 2), ((int)match.span.TotalSeconds, match.max));
            Assert.Equal("YOUR_IRONSOURCE_APP_KEY", IronSource.Agent.appKey);
            Assert.True(PlayGameServices.signedIn);
            Assert.Equal("stats_hp", IconDictionary.statName_IconsDct[StatType.HP]);

            // Resetting the engine host and installing the scene builder again gives a fresh
            // start, so the second Boot runs with the first-game flag set.
            EngineHost.Reset();
            SceneBuilder.Install();
            PlayerPrefs.SetInt(Constants.FIRST_GAME_KEY, 1);
            Boot();
            Assert.Equal("menu_new", SceneManager.GetActiveScene().name);
        }

        [Theory]
        [InlineData(SystemLanguage.Portuguese, "Portuguese")]
        [InlineData(SystemLanguage.Japanese, "Japanese")]
        [InlineData(SystemLanguage.German, "English")]
        public void TheSystemLanguageIsSavedOverAStoredChoice(SystemLanguage system, string saved)
        {
            // The system language always overwrites the stored value. Portuguese and Japanese keep
            // their names, and German is saved as English.
            EngineHost.SetSystemLanguage(system);
            PlayerPrefs.SetString("Language", "Stored");
            new GameObject("InitPlugins").AddComponent<InitPlugins>();
            Assert.Equal(saved, PlayerPrefs.GetString("Language"));
        }
    }
}
