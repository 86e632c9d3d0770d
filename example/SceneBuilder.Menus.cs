/*
 * Builds the popup window, the main menu with its services, about and settings panels, the store's
 * stat upgrade panel and the free chest screen as named object trees with components attached.
 * Each builder takes a parent that already exists and creates named children through the shared
 * helpers. It then hands references to the components either through public fields or, for members
 * given by name, through Set. Taps reach their components through these names and through the
 * target and handler pairs given to Button, so a rename here must be matched on both sides.
 */
using UnityEngine;
using Prime31;

public static partial class SceneBuilder
{
    /// <summary>The "PopUp" window as PopUpManager's contract names its parts.</summary>
    static void BuildPopUp(GameObject ui)
    {
        GameObject go = Obj("PopUp", ui);
        Add<PopUp>(go);
        Sprite(go, "Frame");
        // The children are named Title and Text because the console's look command reads their
        // labels by exactly those names under "PopUp".
        Label(go, "Title");
        Label(go, "Text");
        Sprite(go, "Icon");
        foreach (string name in new[] { "ButtonOk", "ButtonYes", "ButtonNo", "ButtonClaim" })
            Button(go, name, null, null);
    }

    /// <summary>
    /// The main menu (starter pack, share, survival and tournament entries), the game services
    /// buttons, the about and settings panels and the debug helpers.
    /// </summary>
    static void BuildMenus(GameObject ui)
    {
        GameObject menuGo = Obj("MainMenu", ui);
        MainMenu menu = Add<MainMenu>(menuGo);
        Set(menu, "starterPackButton", Button(menuGo, "ButtonStarterPack", menuGo, "StarterPack"));
        Button(menuGo, "ButtonShare", menuGo, "ShareApp");

        GameObject services = Obj("PlayServicesMenu", menuGo);
        PlayServicesMenuControl control = Add<PlayServicesMenuControl>(services);
        // The five types pair by index with the five handler names below, so both arrays must keep
        // the same length and order; the first pair builds "ButtonSignIn" of type Authenticate,
        // calling "SignIn".
        PlayServicesMenuButton.ButtonType[] types = {
            PlayServicesMenuButton.ButtonType.Authenticate, PlayServicesMenuButton.ButtonType.Signout,
            PlayServicesMenuButton.ButtonType.Achievements, PlayServicesMenuButton.ButtonType.Events,
            PlayServicesMenuButton.ButtonType.LeaderBoard };
        string[] handlers = { "SignIn", "SignOut", "Achievements", "Quests", "LeaderBoard" };
        control.buttons = new PlayServicesMenuButton[types.Length];
        for (int i = 0; i < types.Length; i++)
            control.buttons[i] = ServicesButton(services, "Button" + handlers[i], types[i], handlers[i]);
        // The challenge button is kept out of the buttons array and goes into its own field.
        control.challengeButton = ServicesButton(services, "ButtonChallenge", PlayServicesMenuButton.ButtonType.Challenges, "CheckChallenge");

        GameObject about = Obj("Panel_about", ui, false);
        Add<AboutText>(Label(about, "label_about").gameObject);
        // ButtonAbout carries a UIButtonActivate aimed at the about panel with its state left
        // untouched, while each close button below sets state false for its own panel.
        Add<UIButtonActivate>(Button(menuGo, "ButtonAbout", null, null)).target = about;
        GameObject settings = Obj("Panel_Settings", ui, false);
        // The settings panel gets only a close button, and nothing built in these builders opens
        // it.
        foreach (GameObject panel in new[] { about, settings })
        {
            UIButtonActivate close = Add<UIButtonActivate>(BackButton(panel, null, null));
            close.target = panel;
            close.state = false;
        }

        Add<DebugYoonManager>(Label(ui, "DebugYoon", "debug").gameObject);
        GameObject corrected = Label(ui, "label_corrected").gameObject;
        // Set fills the corrector's "go" member with the "label_corrected" object made just above.
        Set(Child<TextCorrectorapFont>(ui, "TextCorrector"), "go", corrected);
    }

    static PlayServicesMenuButton ServicesButton(GameObject parent, string name, PlayServicesMenuButton.ButtonType type, string handler)
    {
        // The button's target is the parent passed in, which for every call here is the services
        // object holding PlayServicesMenuControl.
        GameObject go = Button(parent, name, parent, handler);
        Tween<TweenScale>(go);
        Sprite(go, "sprite_icon");
        PlayServicesMenuButton button = Add<PlayServicesMenuButton>(go);
        button.type = type;
        return button;
    }

    /// <summary>
    /// "StatUpgrade", a panel of the store (its cancel resumes the game): one row per upgradable stat
    /// with its "+" button, apply, reset, cancel.
    /// </summary>
    static void BuildStatUpgrade(GameObject store)
    {
        GameObject go = Obj("StatUpgrade", store);
        StatUpgrade su = Add<StatUpgrade>(go);
        su.statUpList = Obj("StatList", go).transform;
        // HP and Mana get a Max modifier of 10, and AttackDamage and Armor a Flat modifier of 2;
        // baseBuffs and pointsNeededToApply are indexed like stats.
        StatType[] stats = { StatType.HP, StatType.Mana, StatType.AttackDamage, StatType.Armor };
        su.baseBuffs = new StatModifier[stats.Length];
        su.pointsNeededToApply = new int[stats.Length];
        for (int i = 0; i < stats.Length; i++)
        {
            GameObject row = Obj("Stat" + stats[i], su.statUpList.gameObject);
            Label(row, "label_stat");
            // Each row's "+" button targets the panel root, where StatUpgrade sits, not the row
            // itself.
            Button(row, "ButtonStatUp", go, "StatUpButton");
            bool flat = stats[i] == StatType.AttackDamage || stats[i] == StatType.Armor;
            su.baseBuffs[i] = new StatModifier(stats[i], flat ? StatModifierType.Flat : StatModifierType.Max, flat ? 2 : 10);
            // i < 2 tests the position in stats, not the stat, so HP and Mana cost 1 point and the
            // other two cost 2; reordering stats moves the cheap cost to whichever two come first.
            su.pointsNeededToApply[i] = i < 2 ? 1 : 2;
        }
        su.statPointsLabel = Label(go, "label_points");
        su.applyButton = Button(go, "ButtonApply", go, "ApplyButton");
        su.resetButton = Button(go, "ButtonReset", go, "ResetButton");
        Button(go, "ButtonCancel", go, "CancelButton");
    }

    /// <summary>
    /// The free chest screen (FreeChestUI hides it as it wakes): the chest to tap, the reward shown
    /// with three tweens (the first one's end lets the next tap through) and the double-reward video.
    /// </summary>
    static void BuildFreeChest(GameObject ui)
    {
        GameObject go = Obj("FreeChest", ui);
        Add<AudioSource>(go);
        FreeChestUI chest = Add<FreeChestUI>(go);
        GameObject box = Button(go, "Chest", go, "OpenChest");
        Animator chestAnimator = Add<Animator>(box);
        // Unscaled time lets the chest animation play even while Time.timeScale is 0.
        chestAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
        Set(chest, "m_chestAnimator", chestAnimator);
        Set(chest, "m_tapLabel", Label(go, "label_tap"));
        GameObject reward = Obj("Reward", go);
        UISprite sprite = Sprite(reward, "sprite_reward");
        UILabel label = Label(reward, "label_reward");
        UITweener[] tweens = { Tween<TweenScale>(Sprite(reward, "glitter").gameObject), Tween<TweenScale>(sprite.gameObject), Tween<TweenScale>(label.gameObject) };
        // Only the first tween, on the glitter sprite, reports its end to the chest.
        tweens[0].onFinished.Add(new EventDelegate(chest.OnRewardTweenEnd));
        Set(chest, "m_rewardTweens", tweens);
        Set(chest, "m_rewardLabel", label);
        Set(chest, "m_rewardSprite", sprite);
        Set(chest, "m_rewardCounterLabel", Label(reward, "label_counter"));
        Set(chest, "m_double", Label(FreeGoldButton(go, "ButtonDouble", false), "label_double"));
        // The clip array has one slot and no clip assigned to it.
        Set(chest, "m_clips", new AudioClip[1]);
    }
}
