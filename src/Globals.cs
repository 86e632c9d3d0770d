using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// On the game camera "_Main Camera": receives the game's messages for the gold labels, the store,
/// pausing, level starts and the dungeon's boss, enemies and chests.
/// </summary>
public class Globals : MonoBehaviour {

	public UILabel goldLabel;
	public UILabel gemLabel;
	public Store store;
	public ItemSlots itemSlots;
	public GameObject[] chests;

	/// <summary>Seconds played in the current level.</summary>
	public float levelTime;

	public GameObject bossPrefab;
	public GameObject bossRoom;
	public GameObject boss;
	public List<GameObject[]> enemiesPrefabs;

	void Start() {
		UpdateGoldUI();
	}

	void Update() {
		levelTime += Time.deltaTime;
	}

	void UpdateGoldUI() {
		goldLabel.text = Profile.gold.ToString();
		gemLabel.text = Profile.gems.ToString();
	}

	void ShowItemSlots(bool show) {
		itemSlots.ShowSlots(show);
	}

	/// <summary>
	/// Opens the store on the item shop at a level start and stops the game behind it.
	/// </summary>
	void ShowStore() {
		OpenItemStore(false);
	}

	/// <summary>
	/// Opens the item shop during a game (the pause button, the tutorial); "paused" makes the
	/// store's next button resume the game.
	/// </summary>
	void StoreButton() {
		OpenItemStore(true);
	}

	void OpenItemStore(bool fromGame) {
		PlayerPrefs.SetInt("paused", fromGame ? 1 : 0);
		store.gameObject.SetActive(true);
		// Paused first: the item list's snap runs time for its delay, then pauses again.
		Time.timeScale = 0;
		store.ShowItemStore(fromGame);
	}

	void ResumeGame() {
		store.gameObject.SetActive(false);
		Time.timeScale = 1;
	}

	void SimplePause() {
		Time.timeScale = 0;
	}

	void SimpleResume() {
		Time.timeScale = 1;
	}

	void LoadMainMenu() {
		Time.timeScale = 1;
		SceneManager.LoadScene("menu_new");
	}

	/// <summary>
	/// Starts the next dungeon of the world through the world grid, as a level tap does; after the
	/// world's last dungeon it goes back to the menu.
	/// </summary>
	void NextLevel() {
		int next = DungeonManager.indexOfDungeon + 1;
		if (next >= Constants.MAX_LEVELS) {
			LoadMainMenu();
			return;
		}
		WorldGrid.instance.selectedWorldIndex = DungeonManager.indexOfWorld;
		WorldGrid.instance.SelectLevel(next);
		WorldGrid.instance.LoadLevel();
	}

	void DungeonSetEnemiesPrefabs() {
		DungeonManager.instance.SetEnemiesPrefabs2();
	}

	void ResetLevelMetrics() {
		levelTime = 0;
	}

	void PreloadBoss(string bossName) {
		bossPrefab = Resources.Load("Prefabs/" + bossName, typeof(GameObject)) as GameObject;
	}

	void SetBossAvailable(GameObject room) {
		bossRoom = room;
	}

	void PreloadEnemies() {
		enemiesPrefabs = DungeonLevelInfo.enemiesPrefabs;
	}

	/// <summary>
	/// Shows the first count chests of the dungeon and hides the rest.
	/// </summary>
	void InitChests(int count) {
		for (int i = 0; i < chests.Length; i++) {
			chests[i].SetActive(i < count);
		}
	}

	/// <summary>
	/// The player reached the boss room: the dungeon's boss appears there.
	/// </summary>
	void BossRoomEnter() {
		if (bossPrefab != null) {
			boss = (GameObject)Instantiate(bossPrefab);
			boss.transform.position = bossRoom.transform.position;
		}
	}
}
