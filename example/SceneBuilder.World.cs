using UnityEngine;

public static partial class SceneBuilder
{
    static GameObject[] playerWeapons, playerArmors, playerSkills;
    static GameObject hud;

    /// <summary>"_Main Camera" (MainCamera): Camera, Globals, ItemUpgrade, BackButtonHandler.</summary>
    static GameObject BuildCamera()
    {
        GameObject go = Tagged("_Main Camera", null, "MainCamera");
        Add<Camera>(go);
        Add<Globals>(go);
        Add<ItemUpgrade>(go);
        Add<BackButtonHandler>(go);
        return go;
    }

    /// <summary>The HUD: gold and gems, pause (opens the item shop mid-game), free gold; the bars come with the player.</summary>
    static void BuildHud(GameObject ui, GameObject camera)
    {
        hud = Obj("HUD", ui);
        Globals globals = camera.GetComponent<Globals>();
        globals.goldLabel = Label(hud, "label_gold", "0");
        globals.gemLabel = Label(hud, "label_gems", "0");
        Button(hud, "btnPause", camera, "StoreButton");
        FreeGoldButton(hud, "ButtonFreeGemsGold", true);
    }

    /// <summary>
    /// "warrior_opt" (Player): stats, skills, a collider, the hero model ("barbarian_01/barbarian"
    /// and "barbarian_01/barbarian_hair"), its weapons, armors (with their pieces) and skill objects.
    /// </summary>
    static void BuildPlayer()
    {
        GameObject player = Tagged("warrior_opt", null, "Player");
        Add<StatController>(player);
        Add<SkillController>(player);
        PlayerController pc = Add<PlayerController>(player);
        Add<Collider>(player);
        GameObject model = Obj("barbarian_01", player);
        Material body = NewMaterial("hero_body"), hit = NewMaterial("hit");
        Child<MeshRenderer>(model, "barbarian").sharedMaterial = body;
        Child<MeshRenderer>(model, "barbarian_hair").sharedMaterial = NewMaterial("hero_hair");

        GameObject weapons = Obj("Weapons", player);
        playerWeapons = pc.weapons = new GameObject[WeaponCount];
        for (int i = 0; i < WeaponCount; i++)
        {
            GameObject w = pc.weapons[i] = Obj("weapon_" + i.ToString("00"), weapons, i == 0);
            Add<ItemBuffs>(w).buffsByLevel = new[] { ByLevel(StatType.AttackDamage, StatModifierType.Flat, 5 * (i + 1)) };
        }

        GameObject armors = Obj("Armors", player);
        playerArmors = pc.armors = new GameObject[ArmorCount];
        for (int i = 0; i < ArmorCount; i++)
        {
            GameObject a = pc.armors[i] = Obj("armor_" + (i + 1).ToString("00"), armors, i == 0);
            Add<MeshRenderer>(a);
            Add<ItemBuffs>(a).buffsByLevel = new[] { ByLevel(StatType.Armor, StatModifierType.Flat, 3 * (i + 1)),
                                                     ByLevel(StatType.Health, StatModifierType.Percent, 5 * i) };
            Armor armor = Add<Armor>(a);
            armor.armorMaterial = NewMaterial("armor_" + (i + 1));
            armor.heroBodyMaterial = body;
            armor.hitMaterial = hit;
            armor.armorPieces = new GameObject[2];
            armor.armorPiecesMaterials = new Material[2];
            armor.armorPiecesHitMaterials = new Material[] { hit, hit };
            for (int p = 0; p < 2; p++)
            {
                armor.armorPieces[p] = Obj("armor_" + (i + 1).ToString("00") + (p == 0 ? "_helmet" : "_shoulders"), model, false);
                Add<MeshRenderer>(armor.armorPieces[p]).sharedMaterial = armor.armorPiecesMaterials[p] = NewMaterial(armor.armorPieces[p].name);
            }
        }

        GameObject skills = Obj("Skills", player);
        playerSkills = new GameObject[SkillCount];
        for (int i = 0; i < SkillCount; i++)
        {
            GameObject s = playerSkills[i] = Obj("skill_" + (i + 1).ToString("00"), skills);
            Skill skill = Add<Skill>(s);
            skill.skillID = s.name;
            for (int l = 0; l < Constants.MAX_ITEM_LEVEL; l++)
            {
                skill.damage[l] = 20 * (i + 1) + 10 * l;
                skill.manaCost[l] = 10 + 5 * i - l;
                skill.duration[l] = i % 2 == 0 ? 0 : 5 + l;
            }
            if (i == 3)
                skill.casterBuffs = new[] { ByLevel(StatType.AttackDamage, StatModifierType.Percent, 10) };
        }

        pc.lifeBar = Sprite(hud, "bar_life");
        pc.manaBar = Sprite(hud, "bar_mana");
        pc.lifeLabel = Label(hud, "label_life");
        pc.manaLabel = Label(hud, "label_mana");
    }

    static Material NewMaterial(string name)
    {
        return new Material((Shader)null) { name = name };
    }

    /// <summary>
    /// "Dungeon" (DungeonManager with the four world files, generator parts), its exit room (with
    /// the stairs) and boss rooms ("PlayerSpawnPoint", "_portal"), the boss teleport, the chests, "_MapCamera", "ScreenFade" and "Survival".
    /// </summary>
    static void BuildDungeon(GameObject camera)
    {
        GameObject go = Obj("Dungeon", null);
        DungeonManager dm = Add<DungeonManager>(go);
        coDungeonImplementorDinky implementor = Add<coDungeonImplementorDinky>(go);
        Add<csRuntimeGenerator>(go);
        dm.worldsTextAsset = new TextAsset[Constants.MAX_WORLDS];
        for (int i = 0; i < dm.worldsTextAsset.Length; i++)
            dm.worldsTextAsset[i] = Resources.Load<TextAsset>("Worlds/world_0" + i);
        dm.exitRooms = new[] { Obj("exit_room_01", go) };
        Add<StairsExit2>(dm.exitRooms[0]);
        GameObject bossRoom = Obj("boss_room_01", go);
        Obj("PlayerSpawnPoint", bossRoom).transform.localPosition = new Vector3(0, 0, 5);
        GameObject portal = Obj("_portal", bossRoom);
        Add<Portal>(portal).exit = Obj("exit", portal, false);
        dm.bossRooms = new[] { bossRoom };
        dm.bossRoom = bossRoom;
        // The generator holds its rooms in the scene too: the XML (parsed once per run) sets them only in the first scene.
        implementor.Exit = dm.exitRooms[0];
        implementor.BossRoom = bossRoom;
        GameObject teleport = Obj("BossTeleport", go);
        Add<Collider>(teleport);
        Add<BossTeleport>(teleport);
        camera.GetComponent<Globals>().chests = new[] { Obj("Chest01", go), Obj("Chest02", go), Obj("Chest03", go) };

        Child<Camera>(null, "_MapCamera");
        Tween<TweenColor>(Sprite(hud, "ScreenFade").gameObject);

        GameObject survival = Obj("Survival", null);
        SurvivalManager sm = Add<SurvivalManager>(survival);
        sm.waves = new SurvivalManager.Wave[24];
        for (int i = 0; i < sm.waves.Length; i++)
            sm.waves[i] = new SurvivalManager.Wave { enemies = 2 + i / 4, gemPrize = i % 8 == 7 ? (i + 1) / 8 : 0, boss = i % 8 == 7 };
        sm.enemyPrefabs = new[] { Prefab("skeleton_01"), Prefab("skeleton_02"), Prefab("goblin_01") };
        sm.bossPrefab = Prefab("boss_skeleton_king");
        GameObject arena = Obj("Arena", survival);
        sm.enemySpawnPoints = new[] { Obj("EnemySpawn01", arena).transform, Obj("EnemySpawn02", arena).transform };
        sm.bossSpawnPoint = Obj("BossSpawn", arena).transform;
        sm.playerSpawnPoint = Obj("PlayerSpawn", arena).transform;
    }

    static GameObject Prefab(string name)
    {
        return Resources.Load("Prefabs/" + name, typeof(GameObject)) as GameObject;
    }
}
