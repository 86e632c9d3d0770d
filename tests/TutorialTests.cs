/*
 * Walks the tutorial controller through its steps by calling ShowTutorial directly and by tapping
 * the text box or the panel's button. Each test checks the text shown, the saved step, event
 * counts, and effects such as gold, lent items and opened tabs. Step reads the text box only while
 * the panel is shown and gives null otherwise, so comparing it with a localized string also checks
 * that the panel is visible. Saved reads the tutorial key with 0 as the default, and Events counts
 * 0 for an event never sent.
 */
using Prime31;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TutorialTests : GameTest
    {
        static TutorialController Tc => TutorialController.instance;
        static bool Shown => Find("TutorialPanel").activeSelf;
        static int Saved => PlayerPrefs.GetInt(Constants.TUTORIAL_KEY, 0);
        static string Step => Shown ? Text("TextBox/label_text") : null;
        static string Str(int step) => Localization.Get("STR_TUTORIAL_" + step);
        static long Events(string id) => PlayGameServices.eventCounts.TryGetValue(id, out long n) ? n : 0;
        static bool TabOn(string tab) => Get<UISprite>("ButtonsGrid/" + tab + "/Background").spriteName == "button_on";

        static void Next() => Tap("TutorialPanel/TextBox");

        [Fact]
        public void StepsShownByTheCodeGoOnWithTaps()
        {
            Boot();
            // Showing a step pauses the game. Each tap on the text box saves the finished step and
            // shows the next one.
            Tc.ShowTutorial(1);
            Assert.Equal(Str(1), Step);
            Assert.Equal(0f, Time.timeScale);
            Next();
            Assert.Equal(1, Saved);
            Assert.Equal(Str(2), Step);
            Next();                              // 2 is saved and leads to 20, then 21
            Assert.Equal(2, Saved);
            Assert.Equal(1, Events("YOUR_TUTORIAL_2_COMPLETE_EVENT_ID"));
            Assert.Equal(Str(20), Step);
            Next();
            Assert.Equal(Str(21), Step);
            Next();
            // Closing the last step restores timeScale and keeps the saved step at 2.
            Assert.False(Shown);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(2, Saved);
        }

        [Fact]
        public void SavedStepMapsToItsResumePoint()
        {
            Boot();
            // Each pair is a saved step and its resume point: 1 resumes at 0, 7 and 10 both resume
            // at 8, and a saved 12 maps to 17. Only 17 also turns tutorialOn off.
            int[,] map = { { 1, 0 }, { 2, 2 }, { 5, 3 }, { 7, 8 }, { 10, 8 }, { 18, 18 }, { 12, 17 } };
            for (int i = 0; i < map.GetLength(0); i++)
            {
                PlayerPrefs.SetInt(Constants.TUTORIAL_KEY, map[i, 0]);
                Assert.Equal(map[i, 1], Tc.GetCompletedSteps());
                Assert.Equal(map[i, 1] != 17, TutorialController.tutorialOn);
            }
        }

        [Fact]
        public void StepsShowOnlyInOrderOrOnTheSkippedSkillPath()
        {
            PlayerPrefs.SetInt(Constants.TUTORIAL_KEY, 2);
            Boot();
            // With 2 saved, the finished step 1 and the out-of-order step 5 stay hidden. Step 4
            // may follow 2 on the path that skips the skill step, and finishing step 3 afterward
            // saves 8.
            Tc.ShowTutorial(1);
            Tc.ShowTutorial(5);
            Assert.False(Shown);
            Tc.ShowTutorial(4);                  // skips the skill step 3
            Assert.Equal(Str(4), Step);
            Tc.ShowTutorial(3);
            Assert.Equal(Str(3), Step);
            Next();
            Assert.Equal(8, Saved);

            // With the tutorial off, step 22 stays hidden but step 29 still shows.
            TutorialController.tutorialOn = false;
            Tc.ShowTutorial(22);
            Assert.False(Shown);
            Tc.ShowTutorial(29);
            Assert.Equal(Str(29), Step);
        }

        [Fact]
        public void FreeGearAndSkillStepsShowOnceAndLendTheirItems()
        {
            Boot();
            // Step 21 stays hidden with 3 saved and shows with 0 saved.
            PlayerPrefs.SetInt(Constants.TUTORIAL_KEY, 3);
            Tc.ShowTutorial(21);
            Assert.False(Shown);
            PlayerPrefs.SetInt(Constants.TUTORIAL_KEY, 0);
            Tc.ShowTutorial(21);
            Assert.Equal(Str(21), Step);
            Next();

            // The gear path that starts at 22 lends weapon_03 and sets tutorialItemEquiped by step
            // 24. The skill path that starts at 25 equips skill_02 to skill_04 in skill slots 1 to
            // 3 by step 28.
            Tc.ShowTutorial(22);
            Next();
            Next();
            Assert.Equal(Str(24), Step);
            Assert.True(Constants.tutorialItemEquiped);
            Assert.True(Find("warrior_opt/Weapons/weapon_03").activeSelf);
            Next();

            Tc.ShowTutorial(25);
            Next();
            Next();
            Next();
            Assert.Equal(Str(28), Step);
            SkillController skills = Get<SkillController>("warrior_opt");
            Assert.Equal(new[] { "skill_02", "skill_03", "skill_04" }, new[] { skills.equippedSkills[1].name, skills.equippedSkills[2].name, skills.equippedSkills[3].name });
            Next();
            Assert.False(Shown);

            // Once its path is finished, each of these starting steps stays hidden.
            foreach (int step in new[] { 21, 22, 25 })
            {
                Tc.ShowTutorial(step);
                Assert.False(Shown);
            }
        }

        [Fact]
        public void LifeStepThenPotionStepPassesTheTapToTheBuyButton()
        {
            PlayerPrefs.SetInt(Constants.TUTORIAL_KEY, 3);
            Boot();
            ItemSlots slots = Get<ItemSlots>("ItemSlots");
            Tap("ButtonsGrid/ButtonPotions");
            Tap("000Consumable01/card_item_potion/Button_buy");   // a potion from before sits in a slot
            Assert.NotNull(slots.equippedItems[0]);
            // Step 4 drops LIFE to 40 % of its max, cut to a whole number, and opens the store
            // from the game.
            Tc.ShowTutorial(4);
            StatController stats = Get<StatController>("warrior_opt");
            Assert.Equal((int)(stats.GetStatMaxValue(StatType.LIFE) * 0.4f), (int)stats.GetStatValue(StatType.LIFE));
            Assert.Equal(1, PlayerPrefs.GetInt("paused"));   // the store opened from the game

            // Moving on to step 5 empties every item slot, even the one filled earlier, and
            // switches to the potion tab.
            Next();
            Assert.Equal(4, Saved);
            Assert.Equal(Str(5), Step);
            Assert.All(slots.equippedItems, Assert.Null);
            Assert.True(TabOn("ButtonPotions"));
            GameObject buy = Find("000Consumable01/card_item_potion/Button_buy");
            Transform button = Find("TutorialPanel/TutorialButton").transform, arrow = Find("TutorialPanel/arrow").transform;
            // The tutorial button is scaled to 75 by 75 to cover the buy button. The arrow points
            // down at 180 degrees and lines up with the button's height while the tutorial button
            // lines up with its x.
            Assert.Equal(new Vector3(75f, 75f, 1f), button.localScale);
            Frames(2f);                          // the arrow follows the list as it springs to the potions
            Assert.Equal(buy.transform.position.x, button.position.x, 1);
            Assert.Equal(buy.transform.position.y, arrow.position.y, 1);
            Assert.Equal(180f, arrow.eulerAngles.z, 3);

            int gold = Profile.gold;
            // The tap passes through to the real buy button: the potion costs 25 gold, step 5 is
            // saved and step 6 shows.
            Tap("TutorialPanel/TutorialButton");
            Assert.Equal(gold - 25, Profile.gold);
            Assert.Equal(5, Saved);
            Assert.Equal(Str(6), Step);
        }

        [Fact]
        public void StepNineWaitsForTheFirstGameThenStoreStepsOpenTheirShops()
        {
            PlayerPrefs.SetInt(Constants.TUTORIAL_KEY, 8);
            PlayerPrefs.SetInt(Constants.FIRST_GAME_KEY, 1);
            Boot();
            // Step 9 needs the first-game flag: it stays hidden with 0 and shows with 1.
            PlayerPrefs.SetInt(Constants.FIRST_GAME_KEY, 0);
            Tc.ShowTutorial(9);
            Assert.False(Shown);
            PlayerPrefs.SetInt(Constants.FIRST_GAME_KEY, 1);
            Tc.ShowTutorial(9);
            Assert.Equal(Str(9), Step);
            Tap("TutorialPanel/TutorialButton");
            Assert.Equal(9, Saved);

            Tc.ShowTutorial(10);
            Assert.True(TabOn("ButtonWeapons"));
            int gold = Profile.gold;
            Next();                              // gives the gold for the weapon
            Assert.Equal(gold + 400, Profile.gold);
            Tap("TutorialPanel/TutorialButton");  // buys the weapon, then 30 gives a stone
            Assert.Equal(StoreItem.State.Equipped + "", PlayerPrefs.GetString("weapon_01"));
            Assert.Equal(Str(30), Step);
            int stones = Profile.GetMaterial(ItemForgeCost.UPGRADE_MATERIAL.STONE_01), gems = Profile.gems;
            gold = Profile.gold;
            // On step 30 one tap grants a single STONE_01 and the next grants the tutorial gold
            // and gems. The taps after that open the armor tab, the permanent tab and then the
            // skill store.
            Next();
            Assert.Equal(stones + 1, Profile.GetMaterial(ItemForgeCost.UPGRADE_MATERIAL.STONE_01));
            Next();
            Assert.Equal(gold + Constants.TUTORIAL_GOLD_AMOUNT, Profile.gold);
            Assert.Equal(gems + Constants.TUTORIAL_GEM_AMOUNT, Profile.gems);
            Next();
            Assert.True(TabOn("ButtonArmor"));
            Next();
            Assert.True(TabOn("ButtonPermanent"));
            Next();
            Assert.True(Find("SkillStore").activeSelf);
            Next();
            Next();
            // Finishing the store steps turns the tutorial off, saves 17 and sends the step 17
            // completion event once.
            Assert.False(TutorialController.tutorialOn);
            Assert.Equal(17, Saved);
            Assert.Equal(1, Events("YOUR_TUTORIAL_17_COMPLETE_EVENT_ID"));
        }

        [Fact]
        public void ChestTipShowsOnceAfterTheTutorial()
        {
            Boot();
            // A full chest span of server offset makes a free chest ready. The chest tip, step 31,
            // stays hidden while the tutorial is on, shows on the first pause after it and not on
            // the pause after it is closed.
            DateTimeServerU.offset = System.TimeSpan.FromSeconds(Constants.FREE_CHEST_SPAN);
            Frames(0.1f);                        // a free chest is ready
            Tap("btnPause");
            Assert.False(Shown);
            TutorialController.tutorialOn = false;
            Tap("btnPause");
            Assert.Equal(Str(31), Step);
            Next();
            Assert.False(Shown);
            Tap("btnPause");
            Assert.False(Shown);
        }

        [Fact]
        public void StairsEventsOnlyDuringTheTutorialAndOnceEach()
        {
            Boot();
            GameObject stairs = Find("exit_room_01");
            // With the tutorial off the stairs event is not sent. With it on, two opens and two
            // closes send each event only once.
            TutorialController.tutorialOn = false;
            stairs.SendMessage("SendEventStairs", true);
            Assert.Equal(0, Events("EVENT_ID_STAIRS_OPENED"));
            TutorialController.tutorialOn = true;
            foreach (bool opened in new[] { true, false, true, false })
                stairs.SendMessage("SendEventStairs", opened);
            Assert.Equal(1, Events("EVENT_ID_STAIRS_OPENED"));
            Assert.Equal(1, Events("EVENT_ID_STAIRS_CLOSED"));
        }

        [Fact]
        public void BossTeleportFadesMovesThePlayerAndShowsStepFour()
        {
            PlayerPrefs.SetInt(Constants.TUTORIAL_KEY, 3);
            Boot();
            GameObject player = Find("warrior_opt");
            DungeonManager.indexOfDungeon = 3;   // a dungeon with a boss
            // The dungeon index is set before DungeonSetEnemiesPrefabs so that the boss is set up.
            // After the teleport trigger, the fade is running and the player is still at the
            // origin at 0.3 s, at the boss room spawn point by 0.7 s, and step 4 shows only by 1.2
            // s.
            Find("_Main Camera").SendMessage("DungeonSetEnemiesPrefabs");
            Find("BossTeleport").SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
            Frames(0.3f);
            Assert.True(Get<TweenColor>("ScreenFade").enabled);
            Assert.Equal(Vector3.zero, player.transform.position);
            Frames(0.4f);
            Assert.Equal(Find("boss_room_01/PlayerSpawnPoint").transform.position, player.transform.position);
            Assert.NotNull(Get<Globals>("_Main Camera").boss);
            Assert.False(Shown);
            Frames(0.5f);
            Assert.Equal(Str(4), Step);
        }
    }
}
