/*
 * Drives the menu scene through taps and messages, then checks the shop, item slots, armor and
 * stat screen through scene objects, the Profile and PlayerPrefs. Each test starts in BootMenu,
 * which marks the first game as played and pins gold to an exact amount. The helpers look scene
 * objects up by hierarchy path, and Buy builds the path of a consumable card's buy button from its
 * number. Tap and Frames take a span of seconds where a result needs time to settle, such as a
 * snapping list or a timed buff.
 */
using System;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The shop, the item slots, item buffs and armor, and the stat upgrade.</summary>
    public class ShopTests : GameTest
    {
        static void BootMenu(int gold = 0)
        {
            // With the first-game flag set, Boot loads the menu scene instead of the first
            // dungeon, as StartTests also checks.
            PlayerPrefs.SetInt(Constants.FIRST_GAME_KEY, 1);
            Boot();
            // AddGold takes a change rather than a total, so passing the difference sets gold
            // exactly: with 30 gold after boot and a target of 200, it adds 170. The default of 0
            // empties the purse.
            Profile.AddGold(gold - Profile.gold, true);
        }

        static string Sprite(string path) { return Get<UISprite>(path).spriteName; }
        /// <summary>
        /// activeInHierarchy is false whenever any parent is inactive, so a hidden store also reads
        /// its tabs and panels as inactive.
        /// </summary>
        static bool Active(string path) { return Find(path).activeInHierarchy; }
        static StatController Stats { get { return Get<StatController>("warrior_opt"); } }
        static StoreItem Item(string id) { return StoreItem.GetItem(id); }
        /// <summary>
        /// Buy(5) gives "000Consumable05/card_item_potion/Button_buy"; the "00" format pads the
        /// number to two digits so it matches the card names.
        /// </summary>
        static string Buy(int consumable) { return "000Consumable" + consumable.ToString("00") + "/card_item_potion/Button_buy"; }

        [Fact]
        public void StoreTabsSnapAndNextGoesToSkillShopThenOfferThenGame()
        {
            BootMenu();
            // The extra seconds let the item list snap to the weapons tab before its position is
            // read.
            Tap("ButtonWeapons", 3f);
            Assert.True(Active("ItemStore"));
            Assert.False(Active("SkillStore"));
            Assert.Equal("button_on", Sprite("ButtonWeapons/Background"));
            Assert.Equal("button_off", Sprite("ButtonPotions/Background"));
            float weaponX = Find("00Weapon00").transform.localPosition.x;
            // The snap rule checked here puts the first weapon card at local x 5 within the list's
            // parent: the panel's x plus the card's x equals 5, to one decimal place.
            Assert.Equal(5 - weaponX, Find("01PanelItems").transform.localPosition.x, 1);

            Tap("ButtonNext");
            Assert.True(Active("SkillStore"));
            Assert.False(Active("ItemStore"));
            Assert.Equal("button_on", Sprite("ButtonSkills/Background"));

            // With the tutorial off, Next on the skill shop opens the free-items offer. timeScale
            // is zeroed first so the check below shows that cancelling the offer restores it.
            TutorialController.tutorialOn = false;
            Time.timeScale = 0;
            Tap("ButtonNext");
            Assert.True(Active("FreeItemsPopup"));
            Tap("FreeItemsPopup/ButtonCancel");
            Assert.False(Active("FreeItemsPopup"));
            // Cancelling the offer closes the whole store, puts timeScale back to 1 and marks the
            // level as started.
            Assert.False(Active("Store"));
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Profile.levelHasStarted);
        }

        [Fact]
        public void FreeChestButtonFollowsItsTimer()
        {
            BootMenu();
            UIButton chest = Get<UIButton>("ButtonFreeChest");
            // Until server time is synced the chest label reads Offline! and the button stays
            // disabled.
            DateTimeServerU.synced = false;
            Frames(0.1f);
            Assert.Equal("Offline!", Text("ButtonFreeChest/label_free_timer"));
            Assert.False(chest.isEnabled);

            DateTimeServerU.synced = true;
            Frames(0.1f);
            // Once synced, a fresh timer shows hours, minutes and seconds; the pattern accepts
            // either 03 or 04 in the hours.
            Assert.Matches(@"^0[34]:\d\d:\d\d$", Text("ButtonFreeChest/label_free_timer"));
            Assert.False(chest.isEnabled);

            // Moving the server offset one second past the chest span makes the chest ready: the
            // label switches to the localized open text, the button enables and its light tween
            // runs.
            DateTimeServerU.offset = TimeSpan.FromSeconds(Constants.FREE_CHEST_SPAN + 1);
            Frames(0.1f);
            Assert.Equal(Localization.Get("STR_OPEN"), Text("ButtonFreeChest/label_free_timer"));
            Assert.True(chest.isEnabled);
            Assert.True(Get<TweenLight>("ButtonFreeChest").enabled);
        }

        [Fact]
        public void PausedKeyChoosesBetweenResumeAndSkillShop()
        {
            // A saved tutorial step of 20 puts the player past the tutorial, so pausing opens the
            // store from the game, saves fromGameSequence as 1 and leaves timeScale at 0.
            PlayerPrefs.SetInt(Constants.TUTORIAL_KEY, 20);
            BootMenu();
            Tap("btnPause", 2f);       // past the tutorial the list snaps to its next item, then stays paused
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(1, PlayerPrefs.GetInt("fromGameSequence"));
            // Opened from the game, the list snaps to the first consumable instead of the first
            // weapon. The same rule applies: the card's x plus the panel's x equals 5.
            Assert.Equal(5 - Find("000Consumable01").transform.localPosition.x, Find("01PanelItems").transform.localPosition.x, 1);
            Tap("ButtonNext");
            Assert.False(Active("Store"));
            Assert.Equal(1f, Time.timeScale);

            // Opening the store by message instead of by pausing makes Next go on to the skill
            // shop instead of resuming the game.
            Find("_Main Camera").SendMessage("ShowStore");
            Frames(0.2f);
            Tap("ButtonNext");
            Assert.True(Active("SkillStore"));
            Assert.False(Active("ItemStore"));
        }

        [Fact]
        public void SkillShopRestoresSelectsEquipsWithoutRepeatsAndUpgrades()
        {
            // These three saved keys restore skill_02 as equipped in slot index 2 at level 1. Both
            // the shop's ID array and the player's skill array must show it after boot.
            PlayerPrefs.SetString("skill_02", "Equipped");
            PlayerPrefs.SetInt("skill_02_slot", 2);
            PlayerPrefs.SetInt("skill_02_level", 1);
            BootMenu(200);
            StoreSkill shop = Get<StoreSkill>("SkillStore");
            SkillController player = Get<SkillController>("warrior_opt");
            Assert.Equal("skill_02", shop.equippedSkillsID[2]);
            Assert.Equal("skill_02", player.equippedSkills[2].skillID);

            // Selecting skill_03 fills the details panel with its name and stats. Its Stat03 row
            // shows the localized instant-duration text rather than a number.
            Tap("SkillStore/Skills/skill_03");
            Assert.Equal(Localization.Get("skill_03_NAME"), Text("PanelDetails/label_name"));
            Assert.Equal("60", Text("StatsGrid/Stat01/label_value"));
            Assert.Equal(Localization.Get("STR_STAT_DURATION_INSTANT"), Text("StatsGrid/Stat03/label_value"));

            Tap("SkillStore/Skills/skill_01");
            // Buying skill_01 places it in the first empty slot, index 0. Equipping it to Slot03
            // (index 2) then takes it out of slot 0 and replaces skill_02, which falls back to
            // Owned, so no skill sits in two slots.
            Tap("ButtonBuy");
            Assert.Equal("skill_01", shop.equippedSkillsID[0]);
            Tap("ButtonGoToEquip");
            Tap("EquipSlots/Slot03");
            Assert.Equal(new[] { null, null, "skill_01", null }, shop.equippedSkillsID);
            Assert.Equal("skill_01", player.equippedSkills[2].skillID);
            Assert.Null(player.equippedSkills[0]);
            Assert.Equal(StoreItem.State.Owned, Item("skill_02").currentState);

            Tap("PanelEquip/ButtonDone");
            Tap("ButtonGoToUpgrade");
            Assert.True(Active("PanelUpgrade"));
            // At level 1 the Stat03 value is 20 and the preview for the next level is 30, for a
            // price of 200. Spending all 200 gold raises the level to 2; the preview then shows 40
            // at a price of 300, so this step adds 10 to the stat and 100 to the price.
            Assert.Equal("20", Text("UpgradeStatsGrid/Stat03/label_value"));
            Assert.Equal("30", Text("UpgradeStatsGrid/Stat03/label_value_upgrade"));
            Assert.Equal("200", Text("ButtonUpgrade/Label"));
            Tap("ButtonUpgrade");
            Assert.Equal(2, Item("skill_01").itemLevel);
            Assert.Equal(0, Profile.gold);
            Assert.Equal("40", Text("UpgradeStatsGrid/Stat03/label_value_upgrade"));
            Assert.Equal("300", Text("ButtonUpgrade/Label"));
        }

        [Fact]
        public void UpgradePanelRefusesLockedOrMaxedSkills()
        {
            // At MAX_ITEM_LEVEL the upgrade button shows the max-level text, and tapping it leaves
            // the details panel in place.
            PlayerPrefs.SetInt("skill_01_level", Constants.MAX_ITEM_LEVEL);
            BootMenu();
            Tap("SkillStore/Skills/skill_01");
            Assert.Equal(Localization.Get("STR_MAX_LEVEL"), Text("ButtonGoToUpgrade/Label"));
            Tap("ButtonGoToUpgrade");
            Assert.True(Active("PanelDetails"));
            Assert.False(Active("PanelUpgrade"));

            // skill_03 is still locked at this point. Its upgrade button is greyed out and also
            // refuses to open the upgrade panel.
            Tap("SkillStore/Skills/skill_03");
            Assert.Equal("button_off", Sprite("ButtonGoToUpgrade/Background"));
            Tap("ButtonGoToUpgrade");
            Assert.True(Active("PanelDetails"));
            Assert.False(Active("PanelUpgrade"));
        }
        [Fact]
        public void ItemSlotsEquipUseAndFreeTimedItemsAndApplyAccessories()
        {
            // An active challenge makes each potion use count toward challenge_count.
            PlayerPrefs.SetInt("challenge_state", (int)ChallengeState.ACTIVE);
            // Gold ends at 0 after the last purchase, so 1075 is exactly what the potion, the two
            // runes and the accessory cost together.
            BootMenu(1075);
            ItemSlots slots = Get<ItemSlots>("ItemSlots");
            Tap("btnPause");
            Tap(Buy(1));               // instant potion: HP +40
            Assert.Equal("1", Text("SlotsGrid/Slot01/label_qt"));
            // Both rune purchases stack in one slot instead of taking two, which leaves the third
            // slot empty.
            Tap(Buy(5)); Tap(Buy(5));  // rune: damage +5 for 20 s
            Assert.Equal(new[] { Item("consumable_01"), Item("consumable_05"), null }, slots.equippedItems);
            Assert.Equal(StoreItem.State.Equipped, Item("consumable_05").currentState);
            Tap("ButtonNext");
            Assert.Equal(1f, Time.timeScale);

            // From full HP of 100, losing 50 and then drinking the +40 potion gives 100 - 50 + 40
            // = 90.
            Stats.AddStatValue(StatType.HP, -50);
            Tap("SlotsGrid/Slot01");
            Assert.Equal(90f, Stats.GetStatValue(StatType.HP));
            // Using the last potion saves quantity 0 and raises the achievement counter and the
            // challenge counter by one each.
            Assert.Equal(0, PlayerPrefs.GetInt("consumable_01_qt", -1));
            Assert.Equal(1, AchievementsManager.instance.GetKeyValue("PotionsUsedCount"));
            Assert.Equal(1, PlayerPrefs.GetInt("challenge_count"));

            float damage = Stats.GetStatValue(StatType.AttackDamage);
            Tap("SlotsGrid/Slot02");
            Tap("SlotsGrid/Slot02");   // in use: nothing
            // The second tap fell while the rune was active, so damage rose by 5 only once and one
            // rune is still left.
            Assert.Equal(damage + 5, Stats.GetStatValue(StatType.AttackDamage));
            Assert.Equal(1, Item("consumable_05").consumableCurrentQt);
            Assert.Equal(1, AchievementsManager.instance.GetKeyValue("ScrollRuneUsedCount"));
            // After the rune's 20 seconds the damage bonus is gone and the slot is free again, so
            // the next tap uses the second rune.
            Frames(20f);
            Assert.Equal(damage, Stats.GetStatValue(StatType.AttackDamage));
            Tap("SlotsGrid/Slot02");   // freed: used again
            Assert.Equal(0, Item("consumable_05").consumableCurrentQt);

            float armor = Stats.GetStatValue(StatType.Armor);
            Tap("btnPause");
            // Bought in the middle of a game, the accessory goes into the empty third slot and
            // adds its 30 armor at once.
            Tap("02Accessory03/card_item_potion/Button_buy");
            Assert.Same(Item("accessory_03"), slots.equippedItems[2]);
            Assert.Equal(armor + 30, Stats.GetStatValue(StatType.Armor));
            Assert.Equal(0, Profile.gold);
        }

        [Fact]
        public void AnItemInUseIsNotReplacedAndAnItemSitsInOneSlot()
        {
            BootMenu(250);
            ItemSlots slots = Get<ItemSlots>("ItemSlots");
            Tap("btnPause");
            // The rune, the potion and consumable_03 fill slots 0, 1 and 2. Tapping Slot01 then
            // starts the timed rune, which keeps slot 0 in use.
            Tap(Buy(5)); Tap(Buy(1)); Tap(Buy(3));
            Tap("ButtonNext");
            Tap("SlotsGrid/Slot01");
            Tap("btnPause");
            Tap(Buy(7));               // no free slot: the borders glow, the item waits for a tap
            Assert.True(Get<TweenColor>("SlotsGrid/Slot01/border").enabled);
            // The tap on the busy rune slot does not place the waiting item, so slot 0 keeps the
            // rune. The tap on Slot02 then replaces the potion, which returns to Owned.
            Tap("SlotsGrid/Slot01");
            Assert.Same(Item("consumable_05"), slots.equippedItems[0]);
            Tap("SlotsGrid/Slot02");
            Assert.Same(Item("consumable_07"), slots.equippedItems[1]);
            Assert.Equal(("icon_consumable_07", "1"), (Sprite("SlotsGrid/Slot02/sprite_icon"), Text("SlotsGrid/Slot02/label_qt")));
            Assert.Equal(StoreItem.State.Owned, Item("consumable_01").currentState);

            // Equipping consumable_07 again into Slot03 moves it there and empties Slot02, because
            // an item sits in only one slot.
            Tap("000Consumable07/card_item_potion/Button_equip");
            Tap("SlotsGrid/Slot03");
            Assert.Equal(new[] { Item("consumable_05"), null, Item("consumable_07") }, slots.equippedItems);
        }

        [Fact]
        public void ArmorMessagesSwitchModifiersPiecesAndFlash()
        {
            BootMenu();
            GameObject player = Find("warrior_opt");
            float armor = Stats.GetStatValue(StatType.Armor);
            // The order deactivate, change, activate swaps armor 1's modifiers for armor 2's.
            // Armor ends 3 higher, HP max of 100 gains 5 % to 105, and current HP gets a flat +5
            // because no level has started.
            player.SendMessage("DeactivateArmorStatMods", 0);
            player.SendMessage("ChangeArmor", 1);
            player.SendMessage("ActivateArmorStatMods", 0);
            Assert.Equal(armor + 3, Stats.GetStatValue(StatType.Armor));
            Assert.Equal(105f, Stats.GetStatMaxValue(StatType.HP));   // +5 %
            Assert.Equal(105f, Stats.GetStatValue(StatType.HP));      // and +5 flat before a level
            Assert.True(Active("armor_02_helmet"));
            Assert.False(Active("armor_01_helmet"));
            Stats.AddStatValue(StatType.HP, -20);
            player.SendMessage("DeactivateArmorStatMods", 0);
            player.SendMessage("ActivateArmorStatMods", 0);
            // Deactivating takes the flat Health away, and the next activation adds it again, so
            // HP goes from 85 back to 85, not 90.
            Assert.Equal(85f, Stats.GetStatValue(StatType.HP));       // the flat Health went with the old activation
            Stats.AddStatValue(StatType.HP, 20);

            // With a level started, removing armor 2's modifiers leaves armor 3 below the starting
            // value. Together with the earlier +3, this puts armor 1 at +3 and armor 2 at +6 over
            // the bare value; the percent bonus also goes, bringing HP max back to 100.
            Profile.levelHasStarted = true;
            player.SendMessage("DeactivateArmorStatMods", 0);
            Assert.Equal(armor - 3, Stats.GetStatValue(StatType.Armor));
            Assert.Equal(100f, Stats.GetStatMaxValue(StatType.HP));
            player.SendMessage("ActivateArmorStatMods", 0);
            Assert.Equal(100f, Stats.GetStatValue(StatType.HP));      // in a level: no flat Health

            Armor a = Get<Armor>("armor_02");
            Renderer body = Get<Renderer>("barbarian_01/barbarian"), hair = Get<Renderer>("barbarian_01/barbarian_hair");
            Renderer helmet = Get<Renderer>("armor_02_helmet");
            Material hairMaterial = hair.material;
            // HitFlash swaps the armor, the hero's body, the hair and each armor piece to hit
            // materials. Within 0.2 s each gets back its normal material, and the hair gets back
            // the very material it had before.
            a.SendMessage("HitFlash");
            Assert.Same(a.hitMaterial, a.GetComponent<Renderer>().material);
            Assert.Same(a.hitMaterial, body.material);
            Assert.Same(a.hitMaterial, hair.material);
            Assert.Same(a.armorPiecesHitMaterials[0], helmet.material);
            Frames(0.2f);
            Assert.Same(a.armorMaterial, a.GetComponent<Renderer>().material);
            Assert.Same(a.heroBodyMaterial, body.material);
            Assert.Same(hairMaterial, hair.material);
            Assert.Same(a.armorPiecesMaterials[0], helmet.material);
        }

        [Fact]
        public void StatPointsStagedAppliedWithLeftoversResetAndCancelled()
        {
            // The two saved HP points at 10 each are applied again at load, raising HP max from
            // 100 to 120.
            PlayerPrefs.SetInt("statPoints", 4);
            PlayerPrefs.SetInt("statPointSpent_HP", 2);
            BootMenu();
            Assert.Equal(120f, Stats.GetStatMaxValue(StatType.HP));   // saved points re-applied at load
            // A staged point shows in green and lowers the points label from 4 to 3. Reset shows
            // the value in white again and gives the point back.
            Tap("StatHP/ButtonStatUp");
            Assert.Equal("[00cc00]110", Text("StatHP/label_stat"));
            Assert.Equal("3", Text("StatUpgrade/label_points"));
            Tap("ButtonReset");
            Assert.Equal("[ffffff]100", Text("StatHP/label_stat"));
            Assert.Equal("4", Text("StatUpgrade/label_points"));

            float damage = Stats.GetStatValue(StatType.AttackDamage);
            Tap("StatHP/ButtonStatUp");
            Tap("StatAttackDamage/ButtonStatUp");
            Assert.Equal("[00cc00]10", Text("StatAttackDamage/label_stat"));   // 2 points a step
            // Apply spends one point on HP and one on damage, so HP max becomes 130, spent HP is
            // saved as 3 and 2 of 4 points remain. Damage does not change, because one point is
            // only half of a two-point damage step.
            Tap("ButtonApply");
            Assert.Equal(130f, Stats.GetStatMaxValue(StatType.HP));
            Assert.Equal(damage, Stats.GetStatValue(StatType.AttackDamage));
            Assert.Equal(2, Profile.statPoints);
            Assert.Equal(3, PlayerPrefs.GetInt("statPointSpent_HP"));

            Tap("StatAttackDamage/ButtonStatUp");
            Assert.Equal("[00cc00]12", Text("StatAttackDamage/label_stat"));   // the leftover point counts
            Tap("ButtonApply");
            // The second point completes the damage step, so this Apply adds 2 damage.
            Assert.Equal(damage + 2, Stats.GetStatValue(StatType.AttackDamage));
            Tap("StatUpgrade/ButtonCancel");
            Assert.False(Active("Store"));
            Assert.Equal(1f, Time.timeScale);

            // StoreButton and IsEndLevel reopen the stat screen as the end of a level. Spending
            // the last point there moves play on to dungeon index 1 and leaves no points.
            Find("_Main Camera").SendMessage("StoreButton", true);
            Find("StatUpgrade").SendMessage("IsEndLevel");
            Tap("StatMana/ButtonStatUp");
            Tap("ButtonApply");         // the last point: cancels into the next level
            Assert.Equal(1, DungeonManager.indexOfDungeon);
            Assert.Equal(0, Profile.statPoints);
        }

        [Fact]
        public void BuyingWithTooLittleGoldChangesNothing()
        {
            // With only 20 gold, every buy and upgrade tap is refused: gold, quantity, slots, item
            // states and levels all stay as they were.
            BootMenu(20);
            Tap(Buy(1));
            Tap("00Weapon01/card_item_armor/Button_buy");
            Tap("SkillStore/Skills/skill_01");
            Tap("ButtonGoToUpgrade");
            Tap("ButtonUpgrade");
            Assert.Equal(20, Profile.gold);
            Assert.Equal(0, Item("consumable_01").consumableCurrentQt);
            Assert.Null(Get<ItemSlots>("ItemSlots").equippedItems[0]);
            Assert.Equal(StoreItem.State.Locked, Item("weapon_01").currentState);
            Assert.Equal(StoreItem.State.Equipped, Item("weapon_00").currentState);
            Assert.Equal(1, Item("skill_01").itemLevel);

            Profile.AddGold(380, true);   // now armor 2: armor 1's modifiers come off by value
            float armor = Stats.GetStatValue(StatType.Armor);
            // Buying armor 2 replaces armor 1's +3 with armor 2's +6, a net gain of 3, and leaves
            // barbarian_set_01 Owned.
            Tap("01Armor02/card_item_armor/Button_buy");
            Assert.Equal(armor + 3, Stats.GetStatValue(StatType.Armor));
            Assert.Equal(StoreItem.State.Owned, Item("barbarian_set_01").currentState);
        }
    }
}
