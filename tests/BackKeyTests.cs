using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class BackKeyTests : GameTest
    {
        /// <summary>Tells that the forge window's back button was pressed.</summary>
        class Pressed : MonoBehaviour
        {
            public static bool sent;
            void Send() { sent = true; }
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
            Pressed.sent = false;
            GameObject forge = new GameObject("ItemForge");   // the scene has no forge window
            GameObject back = new GameObject("ButtonBack");
            back.tag = "BackButton";
            back.transform.parent = forge.transform;
            back.AddComponent<Pressed>();
            string[] panels = { "Panel_about", "Panel_Settings" };
            foreach (string name in panels)
                SceneBuilder.Find(name).SetActive(true);

            Back();
            Assert.Null(PopUpText);
            Assert.False(Pressed.sent);
            Back();
            Assert.True(Pressed.sent);
            forge.SetActive(false);
            foreach (string name in panels)
            {
                Back();                          // each panel's own back button closes it
                Assert.False(SceneBuilder.Find(name).activeSelf);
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
