/*
 * Exercises the free chest screen, the weighted drop roll, and the free items offer shown from the
 * skill shop. Results are read from the profile, the PlayerPrefs quantities and the scene's
 * labels. Consumables sums the stored item counts, so a test can see that some item was granted
 * without knowing which one. Rewards are random, so the asserts check ranges, label formats and
 * differences rather than fixed amounts.
 */
using Loot;
using UnityEngine;
using Xunit;
using Yoonity.Game;

namespace Tests
{
    public class FreeChestTests : GameTest
    {
        static GameTimer Timer(string id) { return GameTimerManager.instance.GetTimer(id); }

        /// <summary>
        /// Sums the quantities stored for consumable_01 through consumable_13; the "00" format pads
        /// each number to two digits.
        /// </summary>
        static int Consumables()
        {
            int sum = 0;
            for (int i = 1; i <= 13; i++)
                sum += PlayerPrefs.GetInt("consumable_" + i.ToString("00") + "_qt");
            return sum;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void StoreChestOpensWithAChargeRevealsEachRewardAndCloses(bool video)
        {
            Boot();
            // No charge: the store's button is off and the screen stays shut.
            Assert.False(SceneBuilder.Tap("Store/FreeButtons/ButtonFreeChest"));
            // Opening the screen directly is also refused while there is no charge.
            FreeChestUI.instance.Display(true);
            Assert.False(Find("FreeChest").activeSelf);

            // Two charges are added, and a few frames let the store's button notice them.
            Timer("freeChest").Add(2);
            Frames(0.2f);
            Tap("Store/FreeButtons/ButtonFreeChest");
            Assert.Equal("Tap to open", Text("FreeChest/label_tap"));
            int gold = Profile.gold, gems = Profile.gems, items = Consumables();
            Tap(video ? "FreeChest/ButtonDouble" : "FreeChest/Chest");
            // Taps on the chest while it is opening are ignored: only one charge is used, which
            // leaves 1, and the match chests stay at 2.
            Tap("FreeChest/Chest", 2);   // while it opens: ignored
            Assert.Equal(1, Timer("freeChest").value);
            Assert.Equal(2, Timer("matchChest").value);

            // Gold (rate 100) always lands and is shown first; a video doubles it.
            int got = Profile.gold - gold;
            Assert.InRange(got, video ? 100 : 50, video ? 400 : 200);
            // With a video the label shows half the gold, then the same half again in green; for
            // example, 240 gold gives "+120 [00ff00](+120)[-]  Gold", with two spaces before Gold.
            Assert.Equal(video ? "+" + got / 2 + " [00ff00](+" + got / 2 + ")[-]  Gold" : "+" + got + "  Gold", Text("FreeChest/Reward/label_reward"));
            Assert.True(Profile.gems > gems || Consumables() > items);

            // The counter reads like "2x"; trimming the trailing x gives the number of rewards
            // still to show.
            int left = int.Parse(Text("FreeChest/Reward/label_counter").TrimEnd('x'));
            Assert.InRange(left, 1, 2);
            // Each tap reveals one reward and lowers the counter by one, down to 0x; the tap after
            // that closes the screen without using another charge.
            for (left--; left >= 0; left--)
            {
                Tap("FreeChest/Chest", 1);
                Assert.Equal(left + "x", Text("FreeChest/Reward/label_counter"));
            }
            Tap("FreeChest/Chest", 1);
            Assert.False(Find("FreeChest").activeSelf);
            Assert.Equal(1, Timer("freeChest").value);
        }

        [Fact]
        public void DropRateChoosesByWeightAndKeepsTheSharedRandomState()
        {
            Random.InitState(7);
            float expected = Random.Range(0f, 1f);
            Random.InitState(7);
            // The zero weight can never win, so {1, 0} gives index 0; with these values the params
            // form must give index 2.
            Assert.Equal(0, LootMath.GetDropRate(new float[] { 1, 0 }));
            Assert.Equal(2, LootMath.GetDropRate(1000, 0, 0, 5, 0));
            // Reseeding with the same value and drawing again gives the value drawn before, so
            // GetDropRate leaves Unity's random state as it found it.
            Assert.Equal(expected, Random.Range(0f, 1f));
        }

        /// <summary>
        /// Plays into the first level and presses Next twice in the store; the second press must
        /// open the free items offer.
        /// </summary>
        static void OpenFreeItemsOffer()
        {
            PlayerPrefs.SetInt(Constants.FIRST_GAME_KEY, 1);
            PlayerPrefs.SetInt(Constants.TUTORIAL_KEY, 17);
            Boot();
            Tap("01.levelButton_01/Button");
            Tap("01.levelButton_01/Button", 1);
            Tap("Store/ButtonNext");
            Tap("Store/ButtonNext");
            Assert.True(Find("Store/FreeItemsPopup").activeSelf);
        }

        /// <summary>
        /// Sprite name of offered item 1 or 2.
        /// </summary>
        static string Icon(int i) { return Get<UISprite>("FreeItemsPopup/sprite_item" + i).spriteName; }

        [Fact]
        public void NextFromSkillShopOffersTwoItemsAndWatchEquipsThem()
        {
            OpenFreeItemsOffer();
            // Substring(5) drops "icon_" from the sprite name, and Substring(11) below drops
            // "consumable_", leaving the number used in the localization keys.
            string[] ids = { Icon(1).Substring(5), Icon(2).Substring(5) };
            Assert.NotEqual(ids[0], ids[1]);
            Assert.Equal(Localization.Get("STR_SHOP_CONSUMABLE_" + ids[0].Substring(11)), Text("FreeItemsPopup/label_3"));
            Assert.Equal(Localization.Get("STR_SHOP_CONSUMABLE_DESC_" + ids[1].Substring(11)), Text("FreeItemsPopup/label_7"));
            int[] before = { PlayerPrefs.GetInt(ids[0] + "_qt"), PlayerPrefs.GetInt(ids[1] + "_qt") };

            Tap("FreeItemsPopup/ButtonWatch");
            for (int i = 0; i < 2; i++)
            {
                // Watching the video grants one of each offered item and equips them in slots 1
                // and 2, in offer order.
                Assert.Equal(before[i] + 1, PlayerPrefs.GetInt(ids[i] + "_qt"));
                Assert.Equal("icon_" + ids[i], Get<UISprite>("SlotsGrid/Slot0" + (i + 1) + "/sprite_icon").spriteName);
            }
            Assert.Equal("Watch Video | Your free item was added.", PopUpText);
            Assert.False(Find("Store").activeSelf);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void EveryDrawIsTwoDifferentItemsAndCancelGoesOnToTheGame()
        {
            OpenFreeItemsOffer();
            FreeItemsPopup offer = Get<FreeItemsPopup>("Store/FreeItemsPopup");
            // Thirty redraws check that the two offered items, and their labels 3 and 6, always
            // differ.
            for (int n = 0; n < 30; n++)
            {
                offer.Display(true);
                Assert.NotEqual(Icon(1), Icon(2));
                Assert.NotEqual(Text("FreeItemsPopup/label_3"), Text("FreeItemsPopup/label_6"));
            }
            int items = Consumables();
            // Cancel starts the level without granting any item and leaves time running.
            Tap("FreeItemsPopup/ButtonCancel");
            Assert.False(Find("Store").activeSelf);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Profile.levelHasStarted);
            Assert.Equal(items, Consumables());
        }
    }
}
