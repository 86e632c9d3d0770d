/*
 * Covers the tournament and survival screens opened from the menu: drawing and upgrading items,
 * playing with the drawn set, pay at the end of a tournament, the special reward after five games,
 * and the survival reward table. Open boots to the menu with survival unlocked and taps one entry.
 * Drawn reads the four saved draw indices, in the order weapon, armor, consumable and skill as the
 * play test uses them, so two draws can be compared as strings. SetGold pins gold by adding the
 * difference.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class TournamentTests : GameTest
    {
        /// <summary>Boots to the menu (survival unlocked) and taps its tournament or survival entry.</summary>
        static void Open(string entry)
        {
            PlayerPrefs.SetInt(Constants.FIRST_GAME_KEY, 1);
            PlayerPrefs.SetInt("UnlockedSurvival", 1);
            Boot();
            Tap(entry);
        }

        static string Drawn
        {
            // A missing key reads as -1, so before any draw this gives "-1,-1,-1,-1".
            get { return string.Join(",", new[] { 0, 1, 2, 3 }.Select(i => PlayerPrefs.GetInt(Constants.TOURNAMENT_DRAWN_ITEM_BASE_KEY + i, -1))); }
        }

        static void SetGold(int n)
        {
            Profile.AddGold(n - Profile.gold, true);
        }

        [Fact]
        public void DrawUpgradeAndPlayEquipsTheDrawAndStartsSurvival()
        {
            Open("ButtonSurvival");
            Assert.True(Find("TabRewards").activeInHierarchy);
            Assert.False(Find("TabEquipDraw").activeSelf);
            Tap("TabDraw");
            Assert.False(Find("TournamentStore/ButtonPlay").activeSelf);
            SetGold(1000);
            // The first draw is free and a redraw costs 100. The two taps on the armor upgrade
            // cost 150 in all, which is the price of one upgrade elsewhere in these tests, and
            // after two draws the button reports none left.
            Tap("ButtonDraw", 1f);
            Assert.Equal(1000, Profile.gold);
            Tap("ButtonDraw", 1f);
            Assert.Equal(900, Profile.gold);
            Tap("CardArmor/card/ButtonUpgrade");
            Tap("CardArmor/card/ButtonUpgrade");
            Assert.Equal(750, Profile.gold);
            Assert.Equal("No draws left", Text("ButtonDraw/Label"));

            int[] d = Array.ConvertAll(Drawn.Split(','), int.Parse);
            // Names and stats follow the saved indices. For example, armor index 1 shows
            // STR_SHOP_ARMOR_02 and a bonus of +12, which is 6 times the index plus one.
            Assert.Equal(Localization.Get("STR_SHOP_ARMOR_0" + (d[1] + 1)), Text("CardArmor/label_name"));
            Assert.Equal(Localization.Get("skill_0" + (d[3] + 1) + "_NAME"), Text("CardSkill/label_name"));
            Assert.Equal("[3ce900]+" + (6 * (d[1] + 1)).ToString("00"), Text("CardArmor/card/StatList/Stat01/StatLabel"));
            Assert.Equal("1", Text("CardConsumable/card/label_quantity"));

            // Play equips the drawn weapon and armor, puts one of the drawn consumable in the
            // first item slot and the drawn skill at level 1 in skill slot 3, then hides the store
            // and starts survival.
            Tap("TournamentStore/ButtonPlay");
            PlayerController pc = Get<PlayerController>("warrior_opt");
            Assert.Equal(d[0], pc.currentWeapon);
            Assert.Equal(d[1], pc.currentArmor);
            Assert.Equal(6 * (d[1] + 1), Get<StatController>("warrior_opt").GetStatValue(StatType.Armor));
            StoreItem slot = Get<ItemSlots>("ItemSlots").equippedItems[0];
            Assert.Equal("consumable_" + (d[2] + 1).ToString("00"), slot.itemID);
            Assert.Equal(1, slot.consumableCurrentQt);
            Skill skill = Get<SkillController>("warrior_opt").equippedSkills[3];
            Assert.Equal("skill_0" + (d[3] + 1), skill.skillID);
            Assert.Equal(1, skill.skillLevel);
            Assert.True(Find("ItemSlots/SlotsGrid").activeInHierarchy);
            Assert.False(Find("TournamentStore").activeSelf);
            Assert.True(Get<SurvivalManager>("Survival").running);
        }

        [Fact]
        public void EndPaysAndCountsThenTheSpecialRewardIsCollected()
        {
            // Four finished games leave the special reward one game short. TournamentEnd pays 100
            // gold, clears the draw lock, counts the fifth game and shows 10 gems on the special
            // button.
            PlayerPrefs.SetInt(Constants.TOURNAMENT_COMPLETED_GAMES_KEY, 4);
            Open("ButtonTournament");
            Assert.Equal("Special reward: 4/5 games", Text("label_special_title"));
            Assert.False(Find("ButtonSpecial").activeSelf);
            PlayerPrefs.SetInt(Constants.TOURNAMENT_DRAW_LOCKED_KEY, 1);
            int gold = Profile.gold, gems = Profile.gems;

            Find("Tournament").SendMessage("TournamentEnd");
            Frames(0.2f);
            Assert.Contains("100 gold", PopUpText);
            Assert.Equal(gold + 100, Profile.gold);
            Assert.Equal(0, PlayerPrefs.GetInt(Constants.TOURNAMENT_DRAW_LOCKED_KEY));
            Assert.Equal(5, PlayerPrefs.GetInt(Constants.TOURNAMENT_COMPLETED_GAMES_KEY));
            Assert.Equal("10", Text("ButtonSpecial/label_amount"));

            // Collecting the reward pays the 10 gems and sets the count back to 0 of 5.
            Tap("ButtonSpecial");
            Assert.Equal(gems + 10, Profile.gems);
            Assert.Equal(0, PlayerPrefs.GetInt(Constants.TOURNAMENT_COMPLETED_GAMES_KEY));
            Assert.Equal("Special reward: 0/5 games", Text("label_special_title"));
            Assert.False(Find("ButtonSpecial").activeSelf);
        }

        [Fact]
        public void UnpaidRedrawOrUpgradeChangesNothingAndAnUpgradeFreezesTheDraw()
        {
            Open("ButtonTournament");
            Tap("TabDraw");
            // Before any draw the upgrade button is hidden, and an upgrade message sent directly
            // with 250 gold charges nothing.
            Assert.False(Get<TournamentItemCard>("CardWeapon").upgradeButton.gameObject.activeInHierarchy);   // nothing drawn yet
            SetGold(250);
            Find("TabEquipDraw").SendMessage("UpgradeWeaponButton");
            Assert.Equal(250, Profile.gold);
            SetGold(0);
            // With 0 gold the free first draw goes through, but the paid redraw and the upgrade
            // are refused, so the draw stays the same.
            Tap("ButtonDraw", 1f);
            string drawn = Drawn;
            Tap("ButtonDraw", 1f);
            Tap("CardWeapon/card/ButtonUpgrade");
            Assert.Equal(drawn, Drawn);
            Assert.Equal(0, Profile.gold);
            Assert.Equal("Draw again", Text("ButtonDraw/Label"));
            Assert.Equal("UPGRADE", Text("CardWeapon/card/ButtonUpgrade/Label"));

            SetGold(250);
            // One upgrade costs 150 (250 to 100). After it the draw button can no longer be
            // tapped, and even a direct DrawButton message neither charges gold nor draws again.
            Tap("CardWeapon/card/ButtonUpgrade");
            Assert.Equal("UPGRADED", Text("CardWeapon/card/ButtonUpgrade/Label"));
            Assert.False(SceneBuilder.Tap("ButtonDraw"));
            Find("TabEquipDraw").SendMessage("DrawButton");
            Frames(1f);
            Assert.Equal(100, Profile.gold);
            Assert.Equal(drawn, Drawn);
        }

        [Fact]
        public void BackRefundsUpgradesAndReopeningRestoresTheLockedDraw()
        {
            Open("ButtonTournament");
            Tap("TabDraw");
            SetGold(1000);
            Tap("ButtonDraw", 1f);
            string drawn = Drawn, weapon = Text("CardWeapon/label_name"), consumable = Text("CardConsumable/label_name");
            Tap("CardWeapon/card/ButtonUpgrade");
            Tap("CardSkill/card/ButtonUpgrade");
            Assert.Equal(700, Profile.gold);

            // Back refunds both 150 upgrades (700 back to 1000), returns to the menu and sets
            // story mode again.
            Tap("TournamentStore/ButtonBack", 1f);
            Assert.Equal(1000, Profile.gold);
            Assert.Equal("menu_new", SceneManager.GetActiveScene().name);
            Assert.False(Find("TournamentStore").activeSelf);
            Assert.Equal(Constants.GAME_MODE.STORY_MODE, Constants.gameMode);   // levels picked now are story levels

            // Reopening restores the locked draw, its card names and the play button. A redraw
            // still costs 100.
            Tap("ButtonTournament");
            Tap("TabDraw");
            Assert.Equal(drawn, Drawn);
            Assert.Equal(weapon, Text("CardWeapon/label_name"));
            Assert.Equal(consumable, Text("CardConsumable/label_name"));
            Assert.True(Find("TournamentStore/ButtonPlay").activeSelf);
            Assert.Equal("Draw again", Text("ButtonDraw/Label"));
            Tap("ButtonDraw", 1f);
            Assert.Equal(900, Profile.gold);
        }

        [Fact]
        public void TheSameHoursSeedGivesTheSameDraw()
        {
            Open("ButtonTournament");
            // The check at the end runs only if the UTC day plus hour is the same as at the start.
            // TournamentEnd clears the draw, and reseeding Unity's random generator before the new
            // draw must not change its result.
            int hour = DateTime.UtcNow.Day + DateTime.UtcNow.Hour;
            Tap("TabDraw");
            Tap("ButtonDraw", 1f);
            string drawn = Drawn;

            Find("Tournament").SendMessage("TournamentEnd");
            Tap("TabDraw");
            Assert.Equal("Draw", Text("ButtonDraw/Label"));
            UnityEngine.Random.InitState(12345);
            Tap("ButtonDraw", 1f);
            if (hour == DateTime.UtcNow.Day + DateTime.UtcNow.Hour)
                Assert.Equal(drawn, Drawn);
        }

        [Theory]
        [InlineData(0, 100, "The tournament is over. You get 100 gold.")]
        [InlineData(1, 500, "You won the tournament! You get 500 gold.")]
        [InlineData(3, 100, "You finished in place 3. You get 100 gold.")]
        public void RewardByFinalPosition(int position, int reward, string text)
        {
            PlayerPrefs.SetInt(Constants.FIRST_GAME_KEY, 1);
            Boot();
            int gold = Profile.gold;
            // Position 1 pays 500, while positions 0 and 3 pay 100. The popup text and the HUD
            // gold label both follow the payment.
            Get<TournamentManager>("Tournament").GiveRewards(position);
            Frames(0.2f);
            Assert.Equal(gold + reward, Profile.gold);
            Assert.Equal("Tournament Results | " + text, PopUpText);
            Assert.Equal(Profile.gold.ToString(), Text("HUD/label_gold"));
        }

        [Fact]
        public void SpecialRewardIsRefusedBelowTheThreshold()
        {
            PlayerPrefs.SetInt(Constants.TOURNAMENT_COMPLETED_GAMES_KEY, 4);
            Open("ButtonTournament");
            int gems = Profile.gems;
            // With 4 of 5 games, neither SpecialButton message pays gems or resets the count, even
            // after Init.
            Find("TabRewards").SendMessage("SpecialButton");
            Get<TournamentRewards>("TournamentRewards").Init();
            Find("TournamentRewards").SendMessage("SpecialButton");
            Assert.Equal(gems, Profile.gems);
            Assert.Equal(4, PlayerPrefs.GetInt(Constants.TOURNAMENT_COMPLETED_GAMES_KEY));
            Assert.Equal("Special reward: 4/5 games", Text("label_special_title"));
        }

        [Fact]
        public void SurvivalRewardsShowWavesFromTheStartingWaveAndTheirPrizes()
        {
            int start = Constants.SURVIVAL_STARTING_WAVE;
            try
            {
                // With starting wave 5, the labels named 8, 16 and 24 read 4, 12 and 20, because
                // each shows its number minus the start minus one: 8 - (5 - 1) = 4. The finally
                // block puts the static value back so later tests are not affected.
                Constants.SURVIVAL_STARTING_WAVE = 5;
                Open("ButtonSurvival");
                Assert.Equal("Survival Rewards", Text("TabRewards/label_title"));
                Assert.Equal("Wave 4|Wave 12|Wave 20", Text("label_wave8") + "|" + Text("label_wave16") + "|" + Text("label_wave24"));
                Assert.Equal("1|2|3", Text("label_wave8_prize") + "|" + Text("label_wave16_prize") + "|" + Text("label_wave24_prize"));
                Assert.False(Find("TabRewards/TournamentRewards").activeSelf);
            }
            finally
            {
                Constants.SURVIVAL_STARTING_WAVE = start;
            }
        }
    }
}
