/*
 * Builds the tournament manager, the menu's tournament and survival buttons, and the tournament
 * store with its rewards and equipment draw tabs. It looks up "MainMenu" under the same UI root
 * and reads the card arrays that the store builder left in static fields, so BuildMenus and
 * BuildStore must have run first. The rewards tab holds two components wired to the same labels.
 * The draw tab gets one card per item kind and is linked to the pools it draws from.
 */
using UnityEngine;

public static partial class SceneBuilder
{
    /// <summary>
    /// "Tournament" (TournamentManager), the menu's tournament and survival entries, and their store
    /// (inactive until one opens it): the rewards tab, the equipment draw with its four item cards,
    /// the gold and gems tabs.
    /// </summary>
    static void BuildTournament(GameObject ui)
    {
        GameObject tournament = Obj("Tournament", ui);
        TournamentManager manager = Add<TournamentManager>(tournament);
        // Transform.Find returns null if "MainMenu" is missing, and GetComponent on that null then
        // throws.
        MainMenu menu = ui.transform.Find("MainMenu").GetComponent<MainMenu>();
        Set(menu, "tournamentManager", manager);
        // Both buttons are children of the UI root but target the menu object, with its
        // TournamentButton and SurvivalButton handlers.
        Button(ui, "ButtonTournament", menu.gameObject, "TournamentButton");
        Set(menu, "survivalButton", Button(ui, "ButtonSurvival", menu.gameObject, "SurvivalButton"));

        GameObject storeGo = Obj("TournamentStore", ui, false);
        manager.tournamentStore = storeGo;
        TournamentStore store = Add<TournamentStore>(storeGo);
        store.tabButtonGrid = Obj("TabButtons", storeGo).transform;
        // Each tab calls "Show" plus its name plus "Tab", for example "ShowDrawTab", on the store
        // root, and the tab name goes in as the fifth argument.
        GameObject[] tabs = System.Array.ConvertAll(new[] { "Rewards", "Draw", "Gold", "Gems" },
            tab => StateButton(store.tabButtonGrid.gameObject, "Tab" + tab, storeGo, "Show" + tab + "Tab", tab));
        // The Gold and Gems tabs, at positions 2 and 3, are the real-money tabs.
        store.IAPTabButtons = new[] { tabs[2], tabs[3] };
        store.playButton = Button(storeGo, "ButtonPlay", storeGo, "PlayButton");
        store.loadingUI = Obj("Loading", storeGo, false);
        BackButton(storeGo, storeGo, "BackButton");
        store.IAPButtons = new[] { Obj("ButtonFreeGold", storeGo), Obj("ButtonBuyGold", storeGo), Obj("ButtonBuyGems", storeGo) };
        store.IAPCards = new GameObject[0];

        GameObject tabsRoot = Obj("Tabs", storeGo);
        GameObject rewardsTab = Obj("TabRewards", tabsRoot);
        GameObject drawTab = Obj("TabEquipDraw", tabsRoot);
        // storeTabs keeps the same order as the tab buttons: rewards, draw, gold, gems.
        store.storeTabs = new[] { rewardsTab, drawTab, Obj("TabGold", tabsRoot), Obj("TabGems", tabsRoot) };
        BuildRewardsScreen(rewardsTab);
        BuildEquipDraw(drawTab, store);
        // ButtonDraw is created inside BuildEquipDraw, so this lookup must come after that call.
        store.drawButton = drawTab.transform.Find("ButtonDraw");
    }

    static void BuildRewardsScreen(GameObject tab)
    {
        RewardsScreen rs = Add<RewardsScreen>(tab);
        rs.titleLabel = Label(tab, "label_title");
        rs.survivalRewards = Obj("SurvivalRewards", tab);
        rs.wave8Label = Label(rs.survivalRewards, "label_wave8");
        rs.wave8Prize = Label(rs.survivalRewards, "label_wave8_prize");
        rs.wave16Label = Label(rs.survivalRewards, "label_wave16");
        rs.wave16Prize = Label(rs.survivalRewards, "label_wave16_prize");
        rs.wave24Label = Label(rs.survivalRewards, "label_wave24");
        rs.wave24Prize = Label(rs.survivalRewards, "label_wave24_prize");

        GameObject tr = rs.tournamentRewards = Obj("TournamentRewards", tab);
        rs.winnerRewardLabel = Label(tr, "label_winner_reward");
        rs.othersRewardLabel = Label(tr, "label_others_reward");
        rs.specialTitleLabel = Label(tr, "label_special_title");
        rs.specialRewards = Obj("SpecialRewards", tr);
        rs.specialRewardLabel = Label(rs.specialRewards, "label_special_reward");
        rs.specialButton = Button(tr, "ButtonSpecial", tab, "SpecialButton");
        rs.specialButtonAmount = Label(rs.specialButton, "label_amount");
        rs.specialButtonCurrency = Sprite(rs.specialButton, "sprite_currency");

        // TournamentRewards receives the same label, button and sprite objects that RewardsScreen
        // just got, so both components point at one set of widgets.
        TournamentRewards rewards = Add<TournamentRewards>(tr);
        rewards.winnerRewardLabel = rs.winnerRewardLabel;
        rewards.othersRewardLabel = rs.othersRewardLabel;
        rewards.specialTitleLabel = rs.specialTitleLabel;
        rewards.specialRewardLabel = rs.specialRewardLabel;
        rewards.specialButton = rs.specialButton;
        rewards.specialRewards = rs.specialRewards;
        rewards.specialButtonAmount = rs.specialButtonAmount;
        rewards.specialButtonCurrency = rs.specialButtonCurrency;
    }

    static void BuildEquipDraw(GameObject tab, TournamentStore store)
    {
        EquipDraw draw = Add<EquipDraw>(tab);
        draw.tournamentStore = store;
        // These static arrays are filled by the store build and are still null if it has not run
        // yet.
        draw.weapons = storeWeapons;
        draw.armors = storeArmors;
        draw.consumables = storeConsumables;
        draw.skills = storeSkills;

        GameObject drawButton = StateButton(tab, "ButtonDraw", tab, "DrawButton");
        draw.drawButton = drawButton.GetComponent<UIButtonState>();
        draw.drawButtonTween = Tween<TweenScale>(drawButton);
        draw.drawButtonBackground = Sprite(drawButton, "background");
        // The button's "Label" child is looked up rather than created, so StateButton must already
        // have made it.
        draw.drawButtonLabel = drawButton.transform.Find("Label").GetComponent<UILabel>();
        draw.drawButtonLabelAgain = Label(drawButton, "label_again");
        draw.drawButtonCost = Label(drawButton, "label_cost");
        draw.drawButtonCurrency = Sprite(drawButton, "sprite_currency");
        draw.fade = Tween<TweenColor>(Sprite(tab, "Fade").gameObject);

        // One card per kind, named from the enum value such as "CardWeapon", with an upgrade
        // handler such as "UpgradeWeaponButton" on the draw tab.
        StoreItem.ItemType[] kinds = { StoreItem.ItemType.Weapon, StoreItem.ItemType.Armor, StoreItem.ItemType.Consumable, StoreItem.ItemType.Skill };
        draw.itemCards = new TournamentItemCard[kinds.Length];
        for (int i = 0; i < kinds.Length; i++)
        {
            GameObject root = Obj("Card" + kinds[i], tab);
            TournamentItemCard card = draw.itemCards[i] = Add<TournamentItemCard>(root);
            card.itemType = kinds[i];
            card.itemCard = Obj("card", root);
            card.itemNameLabel = Label(root, "label_name");
            card.questionLabel = Label(root, "label_question", "?");
            card.itemSprite = Sprite(card.itemCard, "sprite_item");
            card.descriptionLabel = Label(card.itemCard, "label_description");
            card.quantityLabel = Label(card.itemCard, "label_quantity");
            card.statList = Obj("StatList", card.itemCard).transform;
            // Each card has three stat rows, "Stat01" to "Stat03", each with an icon and a label.
            for (int s = 0; s < 3; s++)
            {
                GameObject row = Obj("Stat0" + (s + 1), card.statList.gameObject);
                Sprite(row, "StatIcon");
                Label(row, "StatLabel");
            }
            GameObject up = StateButton(card.itemCard, "ButtonUpgrade", tab, "Upgrade" + kinds[i] + "Button");
            card.upgradeButton = up.GetComponent<UIButtonState>();
            card.upgradeButtonLabel = up.transform.Find("Label").GetComponent<UILabel>();
            card.upgradeButtonCost = Label(up, "label_cost");
            card.upgradeButtonCurrency = Sprite(up, "sprite_currency");
            // The star sits on the card root, outside "card", unlike the other widgets of the
            // card.
            card.upgradeStar = Sprite(root, "sprite_star");
        }
    }
}
