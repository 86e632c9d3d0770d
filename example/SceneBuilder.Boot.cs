using UnityEngine;
using Yoonity.Game;

public static partial class SceneBuilder
{
    /// <summary>
    /// The boot scene: InitPlugins with its intro and loading screens, and the managers that live
    /// across scenes (each keeps itself with DontDestroyOnLoad in its own Awake).
    /// </summary>
    static void BuildBoot()
    {
        foreach (System.Type manager in new[] { typeof(GameTimerManager), typeof(AchievementsManager), typeof(ChallengeManager),
                                                typeof(QuestsManager), typeof(PopUpManager), typeof(ShareManager) })
            Obj(manager.Name, null).AddComponent(manager);

        GameObject root = Obj("InitPlugins", null);
        InitPlugins init = Add<InitPlugins>(root);
        init.intro = Obj("Intro", root);
        init.introLabel = Label(init.intro, "IntroLabel", "Demons & Dungeons");
        init.introTapLabel = Label(init.intro, "IntroTapLabel", "Tap to start").gameObject;
        init.introLabelDelay = new[] { 0.5f, 1f, 1.5f };
        init.loading = Label(root, "Loading", "Loading...").gameObject;
        init.loading.SetActive(false);
    }
}
