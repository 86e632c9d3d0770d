/*
 * Tests for the world-selection screens and DungeonManager. Each test writes PlayerPrefs keys for
 * the first game, the tutorial and per-level stars, boots the game or builds a bare manager, then
 * checks scene objects through Get, Find and Text, simulating taps and letting time pass with
 * Frames. A lot of the checked state is static (PlayerPrefs, DungeonManager.worlds and its
 * indices, DungeonLevelInfo.enemiesPrefabs, Profile, Constants.OI_VERSION). Because of this, each
 * assertion depends on the steps that came before it in the same test.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class WorldTests : GameTest
    {
        /// <summary>
        /// Writes stars[i] under "level_0" + i + "_world_" + world, so array position i is the
        /// zero-based level index. Index 12 gives "level_012_world_w00", the key the last test
        /// reads back.
        /// </summary>
        static void Stars(string world, params int[] stars)
        {
            for (int i = 0; i < stars.Length; i++)
                PlayerPrefs.SetInt("level_0" + i + "_world_" + world, stars[i]);
        }

        /// <summary>
        /// Builds a manager from the given world XML assets, with no scene around it. The
        /// implementor component is added first, next to the manager. bossRooms has null at index 0
        /// and "boss_a" at index 1, and the XML test expects the implementor to end up with
        /// "boss_a".
        /// </summary>
        static DungeonManager BareDungeon(params TextAsset[] worlds)
        {
            GameObject go = new GameObject("Dungeon");
            go.AddComponent<coDungeonImplementorDinky>();
            DungeonManager dm = go.AddComponent<DungeonManager>();
            dm.worldsTextAsset = worlds;
            dm.exitRooms = new[] { new GameObject("exit_a") };
            dm.bossRooms = new GameObject[] { null, new GameObject("boss_a") };
            return dm;
        }

        /// <summary>
        /// Parents a new object under parent, so the name paths that the tests Find and Tap resolve
        /// through the hierarchy.
        /// </summary>
        static GameObject Child(string name, GameObject parent)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        /// <summary>
        /// Resolves the Button child of a level entry in the new screen's LevelGrid.
        /// </summary>
        static GameObject LevelButton(string path) { return Find("LevelGrid/" + path + "/Button"); }

        [Fact]
        public void WorldScreenSumsStarsUnlocksOnceAndLoadsTheSelectedLevel()
        {
            // With these two keys set, Boot is expected to land on menu_new and not on a first-run
            // or tutorial flow.
            PlayerPrefs.SetInt(Constants.FIRST_GAME_KEY, 1);
            PlayerPrefs.SetInt(Constants.TUTORIAL_KEY, 17);
            // Levels 00 to 03 of w00 get three stars each, which is 4 × 3 = 12 stars in total.
            Stars("w00", 3, 3, 3, 3);
            Boot();
            Assert.Equal("menu_new", SceneManager.GetActiveScene().name);

            WorldGrid grid = Get<WorldGrid>("01PanelWorlds/UIGrid");
            Assert.Equal(3, grid.transform.childCount);
            Assert.Equal(12, grid.totalStars);
            Assert.Equal("12/24", Text("01.WorldCard/Card/label_level_stars"));
            Assert.True(Get<WorldCard2>("02.WorldCard").worldUnlocked);
            // The unlock pop-up appears on this first visit. After it is dismissed and the scene
            // is reloaded, the check below shows it is not raised again.
            Assert.Equal("New World | You unlocked Goblin Caves!", PopUpText);
            Tap("PopUp/ButtonOk");
            SceneManager.LoadScene("menu_new");
            Frames(1f);
            Assert.DoesNotContain("You unlocked", PopUpText ?? "");
            // The lock text is set at the card's start, from the world totals saved last time.
            Assert.Equal("Need 18 more stars", Text("03.WorldCard/Card/label_locked"));

            // A level opens once the one before has a star; the selected card refreshes every frame.
            Assert.Equal(100f, LevelButton("01.levelButton_01").transform.Find("Stars/03Star").GetComponent<UISprite>().alpha);
            // Levels 00 to 03 have stars, so button 05 (level index 4) opens. Button 06 (index 5)
            // stays locked because level 04 has none.
            Assert.True(LevelButton("05.levelButton_05").GetComponent<UIButton>().isEnabled);
            Assert.False(LevelButton("06.levelButton_06").GetComponent<UIButton>().isEnabled);
            Assert.True(Find("LevelGrid/06.levelButton_06/Button/icon_lock").activeSelf);
            // Giving level 04 one star unlocks button 06 after a short frame run, with no reload.
            PlayerPrefs.SetInt("level_04_world_w00", 1);
            Frames(0.1f);
            Assert.True(LevelButton("06.levelButton_06").GetComponent<UIButton>().isEnabled);

            // The requirement label follows the selected level: it shows 2:00 for the default and
            // 2:30 once button 02 is selected.
            Assert.Equal("3 stars: finish in 2:00", Text("label_3_stars_req"));
            Tap("LevelGrid/02.levelButton_02/Button");
            // Selection is zero-based, so button 02 is index 1.
            Assert.Equal(1, Get<WorldGrid>("01PanelWorlds/UIGrid").selectedLevelIndex);
            Assert.Equal("3 stars: finish in 2:30", Text("label_3_stars_req"));
            csRuntimeGenerator generator = Get<csRuntimeGenerator>("Dungeon");
            // A single tap only selects. No dungeon has been generated yet and time still runs.
            Assert.Empty(generator.generations);
            Assert.Equal(1f, Time.timeScale);

            Tap("LevelGrid/02.levelButton_02/Button", 0.5f);   // the item list's snap runs time for 0.25 s
            // The second tap on the already-selected button loads world 0, level 1. This generates
            // the dungeon, fills the enemies and chests, opens the store and sets timeScale to 0.
            Assert.Equal((0, 1), (DungeonManager.indexOfWorld, DungeonManager.indexOfDungeon));
            Assert.Single(generator.generations);
            Assert.Equal(Find("boss_room_01"), generator.generations[0].bossRoom);
            Assert.Single(DungeonLevelInfo.enemiesPrefabs);
            Assert.Equal("skeleton_01", DungeonLevelInfo.enemiesPrefabs[0][0].name);
            Assert.True(Find("Chest01").activeSelf);
            Assert.False(Find("Chest02").activeSelf);
            Assert.True(Find("Store/ItemStore").activeInHierarchy);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal("world 0 level 1", PlayerPrefs.GetString("lastloadedlevel"));
        }

        [Fact]
        public void OldWorldCardShowsItsLevelsAndATapStartsOne()
        {
            PlayerPrefs.SetInt(Constants.FIRST_GAME_KEY, 1);
            PlayerPrefs.SetInt(Constants.TUTORIAL_KEY, 17);
            Stars("w00", 2);
            Boot();
            // The old card has no place in the example's scene: panel (scroll view) / grid / "W1" / "Card".
            GameObject panel = new GameObject("OldWorlds");
            panel.AddComponent<UIScrollView>();
            WorldScreen screen = panel.AddComponent<WorldScreen>();
            GameObject world = Child("W1", Child("Grid", panel));
            world.AddComponent<WorldCard>();
            GameObject card = Child("Card", world);
            Child("label_world_name", card).AddComponent<UILabel>();
            Child("label_level_stars", card).AddComponent<UILabel>();
            GameObject levels = Child("Grid_level", card);
            levels.AddComponent<UIGrid>();
            // One button per level, up to MAX_LEVELS, named "0i.levelButton_0i". Each has a label,
            // three star sprites, a black stars object, a background and a lock icon.
            for (int i = 1; i <= Constants.MAX_LEVELS; i++)
            {
                GameObject b = Child("0" + i + ".levelButton_0" + i, levels);
                b.AddComponent<UIButton>();
                b.AddComponent<UIButtonMessage>();
                LevelButton lb = b.AddComponent<LevelButton>();
                (lb.label = Child("Label", b)).AddComponent<UILabel>();
                lb.starsGrid = Child("Stars", b);
                for (int s = 1; s <= 3; s++)
                    Child("0" + s + "Star", lb.starsGrid).AddComponent<UISprite>();
                lb.starsGridBlack = Child("StarsBlack", b);
                lb.background_unlocked = Child("background_unlocked", b);
                lb.icon_lock = Child("icon_lock", b);
            }
            // Lets Start and the first updates run so the card fills its labels and buttons.
            Frames(0.1f);

            Assert.Equal(Constants.MAX_WORLDS, screen.worldCount);
            Assert.Equal("Forgotten Crypt", card.transform.Find("label_world_name").GetComponent<UILabel>().text);
            // Only level 00 has stars (2 of them), so the total shows as "02". That same level
            // shows alphas 100, 100, 0 for its three sprites.
            Assert.Equal("02/24", card.transform.Find("label_level_stars").GetComponent<UILabel>().text);
            Transform first = levels.transform.Find("01.levelButton_01");
            Assert.Equal(new[] { 100f, 100f, 0f }, new[] { 1, 2, 3 }.Select(s => first.Find("Stars/0" + s + "Star").GetComponent<UISprite>().alpha).ToArray());
            Assert.Equal("02", levels.transform.Find("02.levelButton_02/Label").GetComponent<UILabel>().text);
            // Level 02 (index 1) has no stars, so button 03 shows its lock.
            Assert.True(levels.transform.Find("03.levelButton_03/icon_lock").gameObject.activeSelf);
            csRuntimeGenerator generator = Get<csRuntimeGenerator>("Dungeon");

            // The tap on the locked button generates nothing. The tap on the open button 02 loads
            // the level straight away, without a select step.
            Tap("W1/Card/Grid_level/03.levelButton_03");
            Assert.Empty(generator.generations);
            Tap("W1/Card/Grid_level/02.levelButton_02");
            Assert.Equal((0, 1), (DungeonManager.indexOfWorld, DungeonManager.indexOfDungeon));
            Assert.Single(generator.generations);
            Assert.True(Find("Store/ItemStore").activeInHierarchy);
            Assert.Equal("world 0 level 1", PlayerPrefs.GetString("lastloadedlevel"));
        }

        [Fact]
        public void DungeonManagerSendsLevelDataToCameraPortalAndBossRoom()
        {
            PlayerPrefs.SetInt(Constants.FIRST_GAME_KEY, 1);
            Boot();
            DungeonManager dm = Get<DungeonManager>("Dungeon");
            Globals globals = Get<Globals>("_Main Camera");
            Portal portal = Get<Portal>("boss_room_01/_portal");
            // World 1, dungeon 7 holds the data checked below: two enemy groups of two prefabs
            // each, the goblin boss, chest 03, and 350 s with 33 kills.
            dm.setIndexOfWorld(1);
            dm.setIndexOfDungeon(7);

            dm.SetEnemiesPrefabs2();
            Assert.Equal(new[] { 2, 2 }, DungeonLevelInfo.enemiesPrefabs.Select(g => g.Length).ToArray());
            Assert.Equal("boss_goblin_chief", globals.bossPrefab.name);
            Assert.Equal(Find("boss_room_01"), globals.bossRoom);
            dm.SetChests();
            Assert.True(Find("Chest03").activeSelf);
            Assert.Equal(350, dm.GetCompletionTime(1, 7));
            dm.GetLevelCompletionTime();
            dm.GetLevelEnemiesToKill();
            Assert.Equal((350, 33), (portal.completionTime, portal.enemiesToKill));
            // The portal exit stays hidden until the UnlockPortalExitRoom message reaches the
            // manager.
            Assert.False(portal.exit.activeSelf);
            dm.SendMessage("UnlockPortalExitRoom");
            Assert.True(portal.exit.activeSelf);
        }

        [Fact]
        public void WorldXmlFillsDefaultsAndHandsTheBossRoomToTheGenerator()
        {
            // The first dungeon in the test XML shows the values filled in when attributes are
            // absent. The second dungeon overrides twists, seed, boss prefab and rewards.
            DungeonManager dm = BareDungeon(Resources.Load<TextAsset>("TestWorlds/defaults"));
            Assert.Equal("Test", dm.GetWorldName(0));
            DungeonManager.World.Dungeon first = DungeonManager.worlds[0].dungeons[0], second = DungeonManager.worlds[0].dungeons[1];
            Assert.Equal(coDungeonGenerator.enDungeonSize.Huge, first.size);
            Assert.Equal(coDungeonGenerator.enTwists.Minor, first.twists);
            Assert.Equal(-404, first.fixedSeed);
            Assert.Equal(new[] { 1, 3 }, first.enemiesType[0].Select(e => e.qt).ToArray());
            Assert.Equal(new[] { 0, 0 }, first.survivalRewards);
            Assert.Equal(string.Empty, first.bossPrefabName);
            Assert.Equal((coDungeonGenerator.enTwists.Major, 42, "boss_x"), (second.twists, second.fixedSeed, second.bossPrefabName));
            Assert.Equal(new[] { 5, 0 }, second.survivalRewards);
            coDungeonImplementorDinky implementor = dm.GetComponent<coDungeonImplementorDinky>();
            Assert.Equal("boss_a", implementor.BossRoom.name);
            Assert.Equal("exit_a", implementor.Exit.name);

            // worlds is static. Clearing it makes the reload parse only the missing_rooms asset,
            // and that parse is expected to throw.
            DungeonManager.worlds.Clear();
            dm.worldsTextAsset = new[] { Resources.Load<TextAsset>("TestWorlds/missing_rooms") };
            Assert.Throws<NullReferenceException>(() => dm.LoadWorldsXML());
        }

        [Fact]
        public void OnlyBetterStarsAreSavedPayingGemsPerNewStarAndStatPoints()
        {
            DungeonManager dm = BareDungeon(Resources.Load<TextAsset>("Worlds/world_00"));
            dm.LoadWorldsXML();
            dm.setIndexOfDungeon(2);
            // Saves of 1, 3 and 2 stars leave 3 stored, because the final save of 2 does not lower
            // it. The test expects 6 gems and 3 stat points after these saves.
            dm.SaveLevelStars(1);
            dm.SaveLevelStars(3);
            dm.SaveLevelStars(2);
            Assert.Equal(3, PlayerPrefs.GetInt("level_02_world_w00"));
            Assert.Equal(1 + 2 + 3, Profile.gems);
            Assert.Equal(3, Profile.statPoints);

            // OI_VERSION is static, so finally restores it even if the save throws. Otherwise
            // later tests would see the changed value.
            Constants.OI_VERSION = false;
            try
            {
                dm.setIndexOfDungeon(12);
                dm.SaveLevelStars(2);
            }
            finally { Constants.OI_VERSION = true; }
            // The 2-star save on dungeon 12 is stored, and GetLevelSave(12, 0) reads it back. With
            // OI_VERSION off, gems stay at 6 while stat points rise from 3 to 5.
            Assert.Equal(2, PlayerPrefs.GetInt("level_012_world_w00"));
            Assert.Equal(2, dm.GetLevelSave(12, 0));
            Assert.Equal(6, Profile.gems);
            Assert.Equal(5, Profile.statPoints);
        }
    }

}
