using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void FirstGameGoesToDungeonOneThenToTheMenu()
        {
            Boot();
            Assert.Equal("dungeon 1", SceneManager.GetActiveScene().name);

            EngineHost.Reset();
            SceneBuilder.Install();
            PlayerPrefs.SetInt(Constants.FIRST_GAME_KEY, 1);
            Boot();
            Assert.Equal("menu_new", SceneManager.GetActiveScene().name);
        }
    }
}
