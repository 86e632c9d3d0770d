using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class BackKeyTests : GameTest
    {
        /// <summary>Tells which window's back button the key pressed (the about and settings ones send nothing).</summary>
        class Pressed : MonoBehaviour
        {
            public static string window;
            void Send() { window = transform.parent.name; }
        }

        static void Back()
        {
            EngineHost.PressKey(KeyCode.Escape);
            Frames(0.2f);
        }

        [Fact]
        public void BackKeyClosesTheFrontmostWindow()
        {
            Boot();                              // the daily bonus popup is up over the store
            Pressed.window = null;
            GameObject forge = new GameObject("ItemForge");   // the scene has no forge window
            GameObject back = new GameObject("ButtonBack");
            back.tag = "BackButton";
            back.transform.parent = forge.transform;
            string[] windows = { "ItemForge", "Panel_about", "Panel_Settings" };
            foreach (string name in windows)
            {
                GameObject window = SceneBuilder.Find(name);
                window.SetActive(true);
                window.transform.Find("ButtonBack").gameObject.AddComponent<Pressed>();
            }

            Back();
            Assert.Null(PopUpText);
            Assert.Null(Pressed.window);
            foreach (string name in windows)
            {
                Back();
                Assert.Equal(name, Pressed.window);
                Find(name).SetActive(false);
            }
            Back();                              // the store's back button goes to the menu
            Assert.Equal("menu_new", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TutorialSwallowsTheKeyAndStoppedTimeIsNotPausedAgain()
        {
            Boot();
            Tap("Store/ButtonNext");             // from the skill shop the level starts: the store closes
            Assert.False(Find("Store").activeSelf);

            TutorialController.instance.ShowTutorial(21);
            Back();
            Assert.NotNull(PopUpText);
            Tap("TutorialPanel/TextBox");
            Back();
            Assert.Null(PopUpText);

            GameObject camera = Find("_Main Camera");
            camera.SendMessage("SimplePause");
            Back();
            Assert.False(Find("Store").activeSelf);
            camera.SendMessage("SimpleResume");
            Back();                              // pause opens the store
            Assert.True(Find("Store").activeSelf);
            Assert.Equal(0f, Time.timeScale);
        }
    }
}
