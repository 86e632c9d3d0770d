/*
 * Builds the store: the scrollable item shop with consumable, forge stone, accessory, weapon,
 * armor and real-money cards, the skill shop, the tab and free reward buttons, the free items
 * offer and the item slots bar. Card prices, durations and modifier amounts are computed from each
 * card's number rather than read from data. The weapon, armor, consumable and skill card roots and
 * their StoreItems stay in static fields, which the tournament draw reads later, so BuildStore
 * must run before it. BuildStore also writes the store and the item slots into the camera's
 * Globals.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneBuilder
{
    // Card roots the tournament draw picks from (weapons/armors hold "card_item_armor/Button_buy",
    // consumables "card_item_potion/Button_buy", skills their StoreItem on the root).
    static GameObject[] storeWeapons, storeArmors, storeConsumables, storeSkills;
    /// <summary>
    /// The StoreItems of the weapon, armor and skill cards, indexed like the matching card arrays
    /// above.
    /// </summary>
    static StoreItem[] weaponItems, armorItems, skillItems;

    /// <summary>
    /// ConsumableCount sizes the consumable loop, storeConsumables and the free items id list
    /// alike, so the cards and the offer cover the same consumable ids.
    /// </summary>
    const int ConsumableCount = 13, WeaponCount = 4, ArmorCount = 4, SkillCount = 6;

    /// <summary>
    /// "Store": the item shop ("01PanelItems" with every card), the skill shop, the tab buttons,
    /// next and back, the free chest / match chest / free gold buttons, the free items offer,
    /// and "ItemSlots".
    /// </summary>
    static GameObject BuildStore(GameObject ui, GameObject camera)
    {
        // The cards are built before the Store component, so they start (and register) before the
        // store's Start can hide the item shop.
        GameObject storeGo = Obj("Store", ui);
        GameObject itemStore = Obj("ItemStore", storeGo);
        GameObject[] iapCards;
        UIGrid itemsGrid = BuildItemPanel(itemStore, out iapCards);
        // BuildSkillStore fills storeSkills, so it must run before skillSlam takes its first card.
        GameObject skillStore = BuildSkillStore(storeGo);
        Store store = Add<Store>(storeGo);
        store.itemStore = itemStore;
        store.itemsGrid = itemsGrid;
        store.iapCards = iapCards;
        store.skillStore = skillStore;
        store.skillSlam = storeSkills[0];

        GameObject tabs = Obj("ButtonsGrid", storeGo);
        Add<UIGrid>(tabs);
        store.buttonsGrid = tabs.transform;
        // Each tab is a state button aimed at the store root with a handler name; Currency and
        // Shop both call ShowItemStoreAndSnapToGold.
        store.ButtonPotions = StateButton(tabs, "ButtonPotions", storeGo, "ShowItemStoreAndSnapToPotions");
        store.ButtonElements = StateButton(tabs, "ButtonElements", storeGo, "ShowItemStoreAndSnapToElements");
        store.ButtonWeapons = StateButton(tabs, "ButtonWeapons", storeGo, "ShowItemStoreAndSnapToWeapons");
        store.ButtonArmor = StateButton(tabs, "ButtonArmor", storeGo, "ShowItemStoreAndSnapToArmor");
        store.ButtonPermanentEquipment = StateButton(tabs, "ButtonPermanent", storeGo, "ShowItemStoreAndSnapToPermanent");
        store.ButtonCurrency = StateButton(tabs, "ButtonCurrency", storeGo, "ShowItemStoreAndSnapToGold");
        store.ButtonSkills = StateButton(tabs, "ButtonSkills", storeGo, "ShowSkillStore");
        store.ButtonGems = StateButton(tabs, "ButtonGems", storeGo, "ShowItemStoreAndSnapToGem");
        store.ButtonShop = StateButton(tabs, "ButtonShop", storeGo, "ShowItemStoreAndSnapToGold");

        Button(storeGo, "ButtonNext", storeGo, "NextButton");
        store.backButton = BackButton(storeGo, camera, "LoadMainMenu");
        store.fadeRight = Child<UIAnchor>(storeGo, "FadeRight").gameObject;
        store.fadeLeft = Child<UIAnchor>(storeGo, "FadeLeft").gameObject;
        store.freeGems = Obj("FreeGems", storeGo);
        store.smsButton = Obj("ButtonSMS", storeGo);
        // Both arrays are set empty rather than left unassigned.
        store.inGameHUD = new GameObject[0];
        store.notInPlayphone = new GameObject[0];

        GameObject free = Obj("FreeButtons", storeGo);
        Set(store, "freeButtonsGrid", Add<UIGrid>(free));
        GameObject chest = Button(free, "ButtonFreeChest", storeGo, "FreeChest");
        Set(store, "freeChestButton", chest.GetComponent<UIButton>());
        // The free chest's light tween gets a "sprite_glow" child as its glow.
        TweenLight glow = Tween<TweenLight>(chest);
        glow.glow = Sprite(chest, "sprite_glow");
        Set(store, "m_tweenLight", glow);
        // The match chest is a FreeGoldButton whose UIButton and "sprite_disabled" child are
        // handed to the store as the disabled free chest.
        GameObject match = FreeGoldButton(free, "ButtonMatchChest", false);
        Set(store, "disabledFreeChestButton", match.GetComponent<UIButton>());
        Set(store, "disabledFreeChestSprite", Sprite(match, "sprite_disabled").gameObject);
        // The four labels go over as one array, so their positions are fixed by this order: 0 free
        // text, 1 match timer, 2 free timer, 3 chest title.
        Set(store, "labels", new[] { Label(chest, "label_free"), Label(match, "label_match_timer"), Label(chest, "label_free_timer"), Label(chest, "label_chest_title") });
        store.freeGoldButton = FreeGoldButton(free, "ButtonFreeGold", false);

        store.freeItemPopup = BuildFreeItemsPopup(storeGo);
        // GetComponent returns null when the camera has no Globals, and the next line then throws,
        // so the camera passed in must carry one.
        Globals globals = camera.GetComponent<Globals>();
        globals.store = store;
        globals.itemSlots = BuildItemSlots(ui);
        return storeGo;
    }

    static GameObject FreeGoldButton(GameObject parent, string name, bool inGame)
    {
        // The button has no target and calls "Click"; the FreeGoldButton added to the same object
        // gets its "inGame" member set by name.
        GameObject go = Button(parent, name, null, "Click");
        Set(Add<FreeGoldButton>(go), "inGame", inGame);
        return go;
    }

    static UIGrid BuildItemPanel(GameObject itemStore, out GameObject[] iapCards)
    {
        GameObject panel = Obj("01PanelItems", itemStore);
        Add<UIPanel>(panel);
        Add<UIScrollView>(panel);
        StoreScroll scroll = Add<StoreScroll>(panel);
        GameObject grid = Obj("UIGrid", panel);
        UIGrid itemsGrid = Add<UIGrid>(grid);

        // Consumables numbered 1 to 4 and 11 to 13 are potions; consumableStats is indexed by the
        // number minus one.
        var potions = new HashSet<int> { 1, 2, 3, 4, 11, 12, 13 };
        StatType[] consumableStats = { StatType.HP, StatType.Mana, StatType.HP, StatType.Mana, StatType.AttackDamage, StatType.Armor, StatType.SkillPower,
                                       StatType.AttackDamage, StatType.AttackDamage, StatType.SkillPower, StatType.HP, StatType.Mana, StatType.HP };
        storeConsumables = new GameObject[ConsumableCount];
        for (int i = 1; i <= ConsumableCount; i++)
        {
            // The price is 25 * ((i + 1) / 2) with integer division, so the cards pair up: 1 and 2
            // cost 25, 3 and 4 cost 50, and 13 costs 175.
            StoreItem item = Card(grid, "000Consumable" + i.ToString("00"), "card_item_potion", "consumable_" + i.ToString("00"),
                StoreItem.ItemType.Consumable, 25 * ((i + 1) / 2), "STR_SHOP_CONSUMABLE_" + i.ToString("00"));
            StatType stat = consumableStats[i - 1];
            bool perSec = i == 11 || i == 12;
            item.consumableIsPotion = potions.Contains(i);
            // Numbers 11 and 12 last 10 seconds with a per-second modifier, 5 to 10 last 20
            // seconds, and the rest have a duration of 0.
            item.consumableDuration = perSec ? 10f : (i >= 5 && i <= 10 ? 20f : 0f);
            // The amount is 40 * ((i + 1) / 2) for 1 to 4 and 13, giving 40, 40, 80, 80 and 280,
            // and 5 for every other consumable.
            item.consumableModifier = new StatModifier(stat, perSec ? StatModifierType.PerSec : StatModifierType.Flat, i <= 4 || i == 13 ? 40 * ((i + 1) / 2) : 5);
            // Card returns the StoreItem on "Button_buy"; two parents up is the named grid entry
            // such as "000Consumable01", which is what the draw keeps.
            storeConsumables[i - 1] = item.transform.parent.parent.gameObject;
        }
        for (int i = 1; i <= 3; i++)
        {
            StoreItem stone = Card(grid, "000Material" + i.ToString("00"), "card_item_potion", "forge_stone_" + i.ToString("00"),
                StoreItem.ItemType.ForgeStone, 100 * i, "STR_SHOP_FORGE_STONE_" + i.ToString("00"));
            // Stone i maps to material value i - 1, so the three cards take the first three
            // UPGRADE_MATERIAL values, at 100, 200 and 300 gold.
            stone.forgeStoneType = (ItemForgeCost.UPGRADE_MATERIAL)(i - 1);
        }
        StatType[] accessoryStats = { StatType.HP, StatType.AttackDamage, StatType.Armor };
        for (int i = 1; i <= 3; i++)
        {
            StoreItem acc = Card(grid, "02Accessory" + i.ToString("00"), "card_item_potion", "accessory_" + i.ToString("00"),
                StoreItem.ItemType.Accessory, 300 * i, "STR_SHOP_ACCESSORY_" + i.ToString("00"));
            // Accessory 2, for example, costs 600 and gets AttackDamage +20 at level 0, +40 at
            // level 1 and so on through ByLevel.
            acc.accessoryModifier = ByLevel(accessoryStats[i - 1], StatModifierType.Flat, 10 * i);
        }
        // Weapons are numbered from 00 and armors from 01, so the first armor card is "01Armor01"
        // with id "barbarian_set_01".
        weaponItems = GearCards(grid, "00Weapon", "weapon_", 0, StoreItem.ItemType.Weapon, "STR_SHOP_WEAPON_", playerWeapons, out storeWeapons);
        armorItems = GearCards(grid, "01Armor", "barbarian_set_", 1, StoreItem.ItemType.Armor, "STR_SHOP_ARMOR_", playerArmors, out storeArmors);

        // Real-money cards; the store drops 4, 5, 8 and 9 in the default version.
        string[] iap = { "04Gold01", "04Gold02", "04Gold03", "05Gems01", "04Gold04", "04Gold05", "05Gems02", "05Gems03", "05Gems04", "05Gems05" };
        iapCards = new GameObject[iap.Length];
        for (int i = 0; i < iap.Length; i++)
            iapCards[i] = Label(grid, iap[i], iap[i]).gameObject;
        Label(grid, "04GoldForGems01", "04GoldForGems01");
        scroll.iapCards = iapCards;
        scroll.lastItem = iapCards[iap.Length - 1];
        string[] sequence = { "000Consumable01", "000Consumable05", "00Weapon01", "01Armor02", "02Accessory01", "000Material01" };
        // Transform.Find returns null for a name not in the grid, so these six names must match
        // cards built above; "00Weapon01" and "01Armor02" are the second weapon and armor, which
        // needs at least two models of each.
        scroll.snapSequentialItemsPositions = System.Array.ConvertAll(sequence, n => grid.transform.Find(n));
        // Reposition runs once, after every card is already a child of the grid.
        itemsGrid.Reposition();
        return itemsGrid;
    }

    /// <summary>A store card: name, description and thumb beside the "Button_buy" that holds the StoreItem.</summary>
    static StoreItem Card(GameObject grid, string name, string cardName, string id, StoreItem.ItemType type, int gold, string nameKey)
    {
        // The card object sits inside an entry named after the card, so each StoreItem lies two
        // levels below its grid entry: entry, card, Button_buy.
        GameObject card = Obj(cardName, Obj(name, grid));
        UILabel title = LocalizedLabel(card, "label_item_name", nameKey);
        // Only consumable keys change for the description; for every other type the name and
        // description use the same key.
        LocalizedLabel(card, "label_description", nameKey.Replace("SHOP_CONSUMABLE_", "SHOP_CONSUMABLE_DESC_"));
        Sprite(card, "sprite_item_thumb", "thumb_" + id);
        GameObject buy = Button(card, "Button_buy", null, "BuyItem");
        StoreItem item = Add<StoreItem>(buy);
        item.itemID = id;
        item.type = type;
        item.cost = new ItemCost(gold, ItemCost.CURRENCY_TYPE.Coin);
        item.itemNameTarget = title;
        item.buyButtonLabel = Label(buy, "Label");
        item.currencySprite = Sprite(buy, "sprite_currency");
        item.qtLabel = Label(card, "label_qt");
        item.selectedGlow = Obj("glow", card, false);
        // Only consumables and accessories get an equip button, which targets the buy button where
        // the StoreItem lives.
        if (type == StoreItem.ItemType.Consumable || type == StoreItem.ItemType.Accessory)
            Button(card, "Button_equip", buy, "EquipItem");
        return item;
    }

    /// <summary>One card per player model, numbered from first; the first is worn at the start.</summary>
    static StoreItem[] GearCards(GameObject grid, string name, string idPrefix, int first, StoreItem.ItemType type, string nameKey, GameObject[] models, out GameObject[] cards)
    {
        StoreItem[] items = new StoreItem[models.Length];
        cards = new GameObject[models.Length];
        for (int i = 0; i < models.Length; i++)
        {
            string number = (i + first).ToString("00");
            // The price is 400 times the position, so the first card is free, the second costs 400
            // and the third 800.
            StoreItem item = items[i] = Card(grid, name + number, "card_item_armor", idPrefix + number, type, 400 * i, nameKey + number);
            item.itemIndex = i;
            item.itemObject = models[i];
            // Position 0 starts Equipped and every later card Locked, whatever number first gives
            // the names.
            item.defaultState = i == 0 ? StoreItem.State.Equipped : StoreItem.State.Locked;
            cards[i] = item.transform.parent.parent.gameObject;
        }
        return items;
    }

    static StatModifierByLevel ByLevel(StatType stat, StatModifierType type, float baseAmount)
    {
        // One amount per level from 0 to MAX_ITEM_LEVEL, growing linearly: a base of 10 gives 10,
        // 20, 30 and so on.
        float[] amounts = new float[Constants.MAX_ITEM_LEVEL + 1];
        for (int i = 0; i < amounts.Length; i++)
            amounts[i] = baseAmount * (i + 1);
        return new StatModifierByLevel { StatName = stat, ModifierType = type, Amount = amounts };
    }

    /// <summary>"SkillStore": details, equip and upgrade panels and the six skill cards.</summary>
    static GameObject BuildSkillStore(GameObject storeGo)
    {
        GameObject go = Obj("SkillStore", storeGo);
        StoreSkill ss = Add<StoreSkill>(go);
        Add<ItemUpgrade>(go);

        GameObject details = ss.panelSkillDetails = Obj("PanelDetails", go);
        ss.detailsNameLabel = Label(details, "label_name");
        ss.detailsDescLabel = Label(details, "label_desc");
        ss.buyButton = Button(details, "ButtonBuy", null, "BuyItem");
        // This label and currency sprite belong to the shared buy button and are handed to every
        // skill card below.
        UILabel buyLabel = Label(ss.buyButton, "Label");
        UISprite buyCurrency = Sprite(ss.buyButton, "sprite_currency");
        ss.goToUpgradeButton = StateButton(details, "ButtonGoToUpgrade", go, "ShowUpgradeSkillPanel");
        Button(details, "ButtonGoToEquip", go, "ShowEquipSkillPanel");
        ss.detailsSkillStatsGrid = Obj("StatsGrid", details);
        // Stat rows are numbered from 01 up to the limit in Constants, so their count does not
        // depend on any skill.
        for (int i = 1; i <= Constants.MAX_SKILL_STATS_TO_SHOW_ON_DETAIL; i++)
        {
            GameObject row = Obj("Stat" + i.ToString("00"), ss.detailsSkillStatsGrid);
            Sprite(row, "sprite_icon");
            Label(row, "label_value");
        }

        GameObject equip = ss.panelSkillEquip = Obj("PanelEquip", go);
        ss.tableEquipSlots = Obj("EquipSlots", equip);
        for (int i = 1; i <= Constants.MAX_EQUIPPABLE_SKILLS; i++)
            Sprite(Button(ss.tableEquipSlots, "Slot" + i.ToString("00"), go, "EquipSkill" + i.ToString("00")), "sprite_skill_img");
        Button(equip, "ButtonDone", go, "ShowDetailSkillPanel");

        GameObject upgrade = ss.panelSkillUpgrade = Obj("PanelUpgrade", go);
        ss.upgradeButton = StateButton(upgrade, "ButtonUpgrade", null, "UpgradeItem");
        Sprite(ss.upgradeButton, "sprite_coin", "icon_coin");
        ss.upgradeSkillStatsGrid = Obj("UpgradeStatsGrid", upgrade);
        Add<UIGrid>(ss.upgradeSkillStatsGrid);
        for (int i = 1; i <= Constants.MAX_SKILL_STATS_TO_SHOW_ON_UPGRADE; i++)
        {
            GameObject row = Obj("Stat" + i.ToString("00"), ss.upgradeSkillStatsGrid);
            Sprite(row, "sprite_stat_icon");
            Label(row, "label_value");
            Label(row, "label_value_upgrade");
        }
        Button(upgrade, "ButtonDone", go, "ShowDetailSkillPanel");

        GameObject list = Obj("Skills", go);
        storeSkills = new GameObject[SkillCount];
        skillItems = new StoreItem[SkillCount];
        for (int i = 0; i < SkillCount; i++)
        {
            GameObject card = storeSkills[i] = Button(list, "skill_" + (i + 1).ToString("00"), go, "SelectSkill");
            StoreItem item = skillItems[i] = Add<StoreItem>(card);
            item.type = StoreItem.ItemType.Skill;
            item.itemObject = playerSkills[i];
            item.defaultState = i == 0 ? StoreItem.State.Owned : StoreItem.State.Locked;
            item.itemLevel = i == 0 ? 1 : 0;
            // The cost is 200 times the position, in gems for positions 2 and 5 (400 and 1000
            // gems) and in coins otherwise, so the first skill, already owned at level 1, costs 0.
            item.cost = new ItemCost(200 * i, i % 3 == 2 ? ItemCost.CURRENCY_TYPE.Gem : ItemCost.CURRENCY_TYPE.Coin);
            item.statsToShow = new[] { ItemUpgrade.UpgradeType.SkillDamage, ItemUpgrade.UpgradeType.SkillManaCost, ItemUpgrade.UpgradeType.SkillDuration };
            item.statsToUpgrade = new List<ItemUpgrade.UpgradeType> { ItemUpgrade.UpgradeType.SkillDamage, ItemUpgrade.UpgradeType.SkillManaCost };
            // This writes into the item's existing upgradeCost array, which must already hold
            // MAX_ITEM_LEVEL entries; the level steps cost 100, 200, 300 coins and so on.
            for (int l = 0; l < Constants.MAX_ITEM_LEVEL; l++)
                item.upgradeCost[l] = new ItemCost(100 * (l + 1), ItemCost.CURRENCY_TYPE.Coin);
            item.selectedGlow = Obj("glow", card, false);
            item.buyButtonLabel = buyLabel;
            item.currencySprite = buyCurrency;
        }
        ss.defaultSelectedSkill = storeSkills[0];
        return go;
    }

    /// <summary>The free items offer: two random consumables for a video.</summary>
    static FreeItemsPopup BuildFreeItemsPopup(GameObject parent)
    {
        GameObject go = Obj("FreeItemsPopup", parent);
        FreeItemsPopup popup = Add<FreeItemsPopup>(go);
        Set(popup, "m_watchButton", Child<UIButton>(go, "ButtonWatch"));
        Set(popup, "m_watchButton2", Child<UIButton>(go, "ButtonWatch2"));
        Set(popup, "m_cancelButton", Child<UIButton>(go, "ButtonCancel"));
        // The ids match the consumable card ids built in BuildItemPanel, consumable_01 to
        // consumable_13.
        string[] ids = new string[ConsumableCount];
        for (int i = 0; i < ids.Length; i++)
            ids[i] = "consumable_" + (i + 1).ToString("00");
        Set(popup, "m_items", ids);
        // Nine labels, "label_0" to "label_8", handed over by position.
        UILabel[] labels = new UILabel[9];
        for (int i = 0; i < labels.Length; i++)
            labels[i] = Label(go, "label_" + i);
        Set(popup, "m_labels", labels);
        Set(popup, "m_icons", new[] { Sprite(go, "sprite_item1"), Sprite(go, "sprite_item2") });
        return popup;
    }

    /// <summary>"ItemSlots": three slot buttons with icon, quantity and glowing border, and a close button.</summary>
    static ItemSlots BuildItemSlots(GameObject ui)
    {
        GameObject go = Obj("ItemSlots", ui);
        Tween<TweenPosition>(go);
        Add<AudioSource>(go);
        ItemSlots slots = Add<ItemSlots>(go);
        slots.closeButton = Button(go, "ButtonClose", go, "CloseButton");
        slots.itemSlotsGrid = Obj("SlotsGrid", go);
        // Slots are named "Slot01" and up, but their handlers "Slot1Button" and up are not
        // zero-padded; the icon, quantity and border arrays are filled in place and must already
        // hold ITEM_MAX_SLOTS entries.
        for (int i = 0; i < ItemSlots.ITEM_MAX_SLOTS; i++)
        {
            GameObject slot = Button(slots.itemSlotsGrid, "Slot" + (i + 1).ToString("00"), go, "Slot" + (i + 1) + "Button");
            slots.equippedItemsIcons[i] = Sprite(slot, "sprite_icon");
            slots.equippedItemsQtBg[i] = Sprite(slot, "sprite_qt_bg");
            slots.equippedItemsQtLabel[i] = Label(slot, "label_qt");
            slots.equippedItemsBorder[i] = Sprite(slot, "border").gameObject;
            Tween<TweenColor>(slots.equippedItemsBorder[i]);
        }
        return slots;
    }
}
