/*
 * Loads world and dungeon definitions from XML text assets into a static list shared by every
 * instance, and serves data for the selected world and dungeon to other scene objects.
 * LoadWorldsXML parses the files once; the index setters choose a dungeon; the Set and Get methods
 * pass on its enemy prefabs, boss name, chest count, timer and kill target, mostly by SendMessage
 * to the main camera or the portal object. Star results are kept in PlayerPrefs under a key built
 * from dungeon index and world id.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;

public class DungeonManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so it points at the most recently awoken instance; BossTeleport reads bossRoom
	/// through it.
	/// </summary>
	public static DungeonManager instance;
	/// <summary>
	/// Static, so parsed data outlives this component, and LoadWorldsXML skips reparsing once it
	/// holds any world.
	/// </summary>
	public static List<World> worlds = new List<World> ();
	public TextAsset[] worldsTextAsset;
	/// <summary>
	/// Selection that SetEnemiesPrefabs2, SetChests, the level getters and SaveLevelStars read.
	/// </summary>
	public static int indexOfWorld = 0;
	public static int indexOfDungeon = 0;

	public bool setExitRoom;
	public GameObject[] exitRooms;
	public GameObject[] bossRooms;
	/// <summary>
	/// Picked by name from exitRooms and bossRooms while parsing; every dungeon of every world is
	/// parsed in one pass, so they end up holding the match for the last dungeon that had one.
	/// </summary>
	[HideInInspector]
	public GameObject exitRoom;
	[HideInInspector]
	public GameObject bossRoom;

	public int worldCount;
	public string worldName;
	public int starsNeeded;
	public int completionTime;
	public int[] dungeonsStars = new int[Constants.MAX_LEVELS];
	public Texture2D[] lightMaps;

	public struct World {
		public string id;
		public string name;
		public int starsNeeded;
		public List<Dungeon> dungeons;

		public struct Dungeon {
			public string bossPrefabName;
			public coDungeonGenerator.enDungeonSize size;
			public coDungeonGenerator.enTwists twists;
			public int rooms;
			public int lightmap;
			public int chests;
			/// <summary>
			/// One inner list per child of the enemies element, holding that group's enemies in
			/// file order.
			/// </summary>
			public List<List<Enemy>> enemiesType;
			/// <summary>
			/// Parallel lists, one entry per star element: the deaths value and reward for a star
			/// share an index.
			/// </summary>
			public List<int> startDeaths;
			public List<int> startRewards;
			public int[] survivalRewards; // 0 - gold, 1 - gems
			public int completionTime;
			public int enemiesToKill;
			public int fixedSeed;
			// seed optional, used for tutorial only

			public struct Enemy {
				public string prefab;
				public float percentage;
				public int qt;
			}
		}
	}
	void Awake() {
		instance = this;
	}
	
	public void LoadWorldsXML() {
		// Returns at once when any world is loaded, so each getter can call it cheaply after the
		// first load.
		if (DungeonManager.worlds.Count > 0) {
			return;
		}

		DungeonManager.worlds = new List<World>();

		for(int i=0; i<worldsTextAsset.Length;i++) {
			World world = new World();

			Stream stream = new MemoryStream(worldsTextAsset[i].bytes);
			XmlTextReader reader = new XmlTextReader(stream);
			// A null resolver keeps the reader from fetching external DTDs or entities.
			reader.XmlResolver = null;

			XDocument xml = XDocument.Load(reader);
			XElement rootElement = xml.Element("world");
			world.name = rootElement.Attribute("name").Value;
			world.id = rootElement.Attribute("world_id").Value;
			world.starsNeeded = int.Parse(rootElement.Attribute("stars_needed").Value);

			// Dungeons
			XElement dungeonsElement = rootElement.Element("dungeons");
			world.dungeons = new List<World.Dungeon>();
			foreach(XElement dungeonElement in dungeonsElement.Elements()) {
				World.Dungeon dgLevel = new World.Dungeon();
				
				// A size value matching no case leaves size at the enum's default value.
				switch(dungeonElement.Attribute("size").Value) {
				case "tiny":
					dgLevel.size = coDungeonGenerator.enDungeonSize.Tiny;
					break;
				case "small":
					dgLevel.size = coDungeonGenerator.enDungeonSize.Small;
					break;
				case "medium":
					dgLevel.size = coDungeonGenerator.enDungeonSize.Medium;
					break;
				case "large":
					dgLevel.size = coDungeonGenerator.enDungeonSize.Large;
					break;
				case "huge":
					dgLevel.size = coDungeonGenerator.enDungeonSize.Huge;
					break;
				}

				// A missing twists attribute and any unrecognised value both give Minor.
				if(dungeonElement.Attribute("twists") != null) {
					switch(dungeonElement.Attribute("twists").Value) {
					case "straight":
						dgLevel.twists = coDungeonGenerator.enTwists.Straight;
						break;
					case "minor":
					default:
						dgLevel.twists = coDungeonGenerator.enTwists.Minor;
						break;
					case "major":
						dgLevel.twists = coDungeonGenerator.enTwists.Major;
						break;
					}
				} else {
					dgLevel.twists = coDungeonGenerator.enTwists.Minor;
				}

				dgLevel.rooms = int.Parse(dungeonElement.Attribute("rooms").Value);
				dgLevel.lightmap = int.Parse(dungeonElement.Attribute("lightmap").Value);
				dgLevel.chests = int.Parse(dungeonElement.Attribute("chests").Value);

				if(dungeonElement.Attribute("seed") != null) {
					dgLevel.fixedSeed = int.Parse(dungeonElement.Attribute("seed").Value);
				} else {
					dgLevel.fixedSeed = -404; // checks if there's a seed
				}

				// If no prefab name matches, exitRoom keeps the value it already had, and that
				// value is still handed to the implementor below.
				for(int j=0; j<exitRooms.Length;j++) {
					if(exitRooms[j] == null) {
						continue;
					}
					if(exitRooms[j].name == dungeonElement.Attribute("exitPrefab").Value) {
						exitRoom = exitRooms[j];						
					}
				}

				GetComponent<coDungeonImplementorDinky>().Exit = exitRoom;

				for(int j=0; j<bossRooms.Length;j++) {
					if(bossRooms[j] == null) {
						continue;
					}
					if(bossRooms[j].name == dungeonElement.Attribute("bossRoom").Value) {
						bossRoom = bossRooms[j];						
					}
				}

				// Unlike Exit, BossRoom is assigned only once some boss room has been found.
				if(bossRoom != null) {
					GetComponent<coDungeonImplementorDinky>().BossRoom = bossRoom;
				}

				// Dungeons without a boss element get an empty name rather than null.
				if(dungeonElement.Element("boss") != null) {
					dgLevel.bossPrefabName = dungeonElement.Element("boss").Value;
				} else {
					dgLevel.bossPrefabName = string.Empty;
				}

				// Enemies
				dgLevel.enemiesType = new List<List<World.Dungeon.Enemy>>();
				foreach(XElement enemyTypeElement in dungeonElement.Element("enemies").Elements()) {
					List<World.Dungeon.Enemy> enemyList = new List<World.Dungeon.Enemy>();
					foreach(XElement enemyElement in enemyTypeElement.Elements()) {
						World.Dungeon.Enemy enemy = new World.Dungeon.Enemy();

						enemy.prefab = enemyElement.Attribute("prefab_name").Value;
						// Without a qt attribute an enemy entry counts as one.
						if(enemyElement.Attribute("qt") != null) {
							enemy.qt = int.Parse(enemyElement.Attribute("qt").Value);
						} else {
							enemy.qt = 1;
						}

						enemyList.Add(enemy);
					}
					dgLevel.enemiesType.Add(enemyList);
				}

				// Stars Data
				dgLevel.startDeaths = new List<int>();
				dgLevel.startRewards = new List<int>();
				foreach(XElement starElement in dungeonElement.Element("stars").Elements()) {
					dgLevel.startDeaths.Add(int.Parse(starElement.Attribute("deaths").Value));
					dgLevel.startRewards.Add(int.Parse(starElement.Attribute("reward").Value));
				}
				
				// Always two entries, so indices 0 and 1 stay valid and read zero when the
				// survival element or one of its attributes is missing.
				dgLevel.survivalRewards = new int[2];
				if(dungeonElement.Element("survival") != null) {
					XElement survivalElement = dungeonElement.Element("survival");
					if(survivalElement.Attribute("gold") != null)
						dgLevel.survivalRewards[0] = int.Parse(survivalElement.Attribute("gold").Value);
					if(survivalElement.Attribute("gem") != null)
						dgLevel.survivalRewards[1] = int.Parse(survivalElement.Attribute("gem").Value);
				}

				// Attributes read here and above without a null check are required: a missing one
				// throws and ends the load.
				dgLevel.completionTime = int.Parse(dungeonElement.Attribute("time").Value);
				dgLevel.enemiesToKill = int.Parse(dungeonElement.Attribute("enemies").Value);
								
				world.dungeons.Add(dgLevel);
			}

			DungeonManager.worlds.Add (world);
		}
	}

	/// <summary>
	/// Replaces DungeonLevelInfo.enemiesPrefabs with one array per enemy group of the selected
	/// dungeon, loading each prefab from Resources under Prefabs by name; a name with no asset
	/// leaves a null entry. Then asks the main camera to preload the boss and enemies and passes it
	/// the current bossRoom.
	/// </summary>
	public void SetEnemiesPrefabs2() {
		DungeonLevelInfo.enemiesPrefabs = new List<GameObject[]>();
		
		foreach(List<World.Dungeon.Enemy> enemies in worlds[indexOfWorld].dungeons[indexOfDungeon].enemiesType) {
			GameObject[] prefabList = new GameObject[enemies.Count];
			for(int j=0; j<enemies.Count;j++) {
				prefabList[j] = Resources.Load("Prefabs/"+enemies[j].prefab, typeof(GameObject)) as GameObject;	
			}

			DungeonLevelInfo.enemiesPrefabs.Add(prefabList);
		}

		Camera.main.SendMessage("PreloadBoss", worlds[indexOfWorld].dungeons[indexOfDungeon].bossPrefabName);
		Camera.main.SendMessage("SetBossAvailable", bossRoom);
		Camera.main.SendMessage("PreloadEnemies");
	}
	
	public void SetChests() {
		Camera.main.SendMessage("InitChests", worlds[indexOfWorld].dungeons[indexOfDungeon].chests);
	}

	public string GetWorldName(int worldIndex) {
		// Loads on demand, so it works before any explicit load, and also keeps the result in
		// worldName.
		LoadWorldsXML ();
		worldName = worlds[worldIndex].name;
		return worldName;
	}
	
	public int GetStarsNeeded(int worldIndex) {
		LoadWorldsXML ();

		starsNeeded = worlds[worldIndex].starsNeeded;
		return starsNeeded;		
	}
	
	public int GetCompletionTime(int worldIndex, int levelIndex) {
		// Unlike the two getters above, this does not load the XML, so worlds must already be
		// filled.
		completionTime = worlds[worldIndex].dungeons[levelIndex].completionTime;
		return completionTime;
	}
	
	void UnlockPortalExitRoom() {
		// Tells every component under the boss room to open its portal; bossRoom must be set.
		bossRoom.BroadcastMessage("SetPortalOpen");
	}

	public void setIndexOfDungeon(int dungeonIndex) {
		indexOfDungeon = dungeonIndex;
	}
	
	public void setIndexOfWorld(int worldIndex) {
		indexOfWorld = worldIndex;
	}
	
	public World findWorld(string worldId) {
		for(int i=0;i<worlds.Count;i++) {
			if(worlds[i].id.Equals(worldId)) {
				return worlds[i];
			}
		}
		// An unknown id yields a default World whose id, name and dungeons are null.
		return new World();
	}

	public int getWorldIndex() {
		return indexOfWorld;
	}

	public int getDungeonIndex() {
		return indexOfDungeon;
	}
	
	public string getWorldId() {
		return worlds[getWorldIndex()].id;
	}
	
	public int GetLevelSave(int level, int worldNumber) {
		
		// Key example: level 2 in a world with id w1 reads level_02_world_w1; a level never saved
		// reads as 0 stars.
		return PlayerPrefs.GetInt("level_0"+level+"_world_" + worlds[worldNumber].id , 0);

	}
	
	public int GetLevelSave(int level, string worldID) {
		
		// Same key as the overload above, but from the id directly, so it needs no loaded worlds.
		return PlayerPrefs.GetInt("level_0"+level+"_world_" + worldID , 0);

		
	}
	
	public void GetLevelCompletionTime() {
		// Does nothing when the scene has no object named _portal.
		GameObject target = GameObject.Find("_portal");
		if(target != null) {
			target.SendMessage("LevelCompletionTimeReceiver", worlds[indexOfWorld].dungeons[indexOfDungeon].completionTime);
		}
	}
	
	public void GetLevelEnemiesToKill() {
		GameObject target = GameObject.Find("_portal");
		if(target != null) {
			target.SendMessage("LevelEnemiesToKillReceiver", worlds[indexOfWorld].dungeons[indexOfDungeon].enemiesToKill);
		}		
	}
	
	public void SaveLevelStars(int stars) {
		
		// Stars only ever go up: an equal or lower result leaves the profile, gems and save
		// untouched.
		int currentDungeonStars = GetLevelSave(indexOfDungeon, getWorldId());
		// Comparing higher stars between previous play and current
		if(currentDungeonStars >= stars) {
			return;
		} else {

			Profile.AddLevelStatPoints(indexOfDungeon, getWorldId (), stars);
			
			//Add the gems to the profile
			if(Constants.OI_VERSION)
			{
				// One gem reward per newly earned star: going from 1 to 3 stars adds the table
				// values at indices 1 and 2.
				for (int i = currentDungeonStars; i < stars; i++)
				{
					//Give the user this amount of gems for each star
					Profile.AddGem(Constants.OI_VERSION_STAR_GEM_VALUE[i], true);
				}
			}
			
			// Written under the key GetLevelSave reads, then flushed with Save.
			PlayerPrefs.SetInt("level_0"+indexOfDungeon+"_world_" + getWorldId(), stars);
			PlayerPrefs.Save();
		}
	}

}
