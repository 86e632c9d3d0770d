using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Survival (and tournament) rounds: waves of enemies spawned at the arena's spawn points, one after
/// another; a wave ends when all its enemies are gone, counting the kills and paying its gem prize.
/// </summary>
public class SurvivalManager : MonoBehaviour {

	[System.Serializable]
	public class Wave {
		public int enemies;
		public int gemPrize;
		public bool boss;
	}

	public Wave[] waves;
	public GameObject[] enemyPrefabs;
	public GameObject bossPrefab;
	public Transform[] enemySpawnPoints;
	public Transform bossSpawnPoint;
	public Transform playerSpawnPoint;

	public int currentWave;
	public int totalEnemiesKilled;
	public bool running;

	private List<GameObject> enemies = new List<GameObject>();
	private GameObject boss;

	/// <summary>
	/// Resets the round to its starting wave.
	/// </summary>
	public void PrepareSurvival() {
		running = false;
		currentWave = Constants.SURVIVAL_STARTING_WAVE - 1;
		totalEnemiesKilled = 0;
	}

	public void UnloadEnemies() {
		foreach (GameObject enemy in enemies) {
			if (enemy != null) Destroy(enemy);
		}
		enemies.Clear();
	}

	public void UnloadBoss() {
		if (boss != null) Destroy(boss);
		boss = null;
	}

	/// <summary>
	/// Starts the round at the current wave.
	/// </summary>
	public void Init() {
		running = true;
		SpawnWave();
	}

	public void PositionPlayer() {
		GameObject.FindWithTag("Player").transform.position = playerSpawnPoint.position;
	}

	void Update() {
		if (!running) return;

		// A destroyed enemy reads as null.
		enemies.RemoveAll(enemy => enemy == null);
		if (enemies.Count > 0 || boss != null) return;

		Wave cleared = waves[currentWave];
		totalEnemiesKilled += cleared.enemies + (cleared.boss ? 1 : 0);
		if (cleared.gemPrize > 0) {
			Profile.AddGem(cleared.gemPrize, true);
			GameObject globals = GameObject.Find("_Main Camera");
			if (globals != null)
				globals.SendMessage("UpdateGoldUI");
		}
		currentWave++;
		if (currentWave < waves.Length) {
			SpawnWave();
		} else {
			running = false;
		}
	}

	private void SpawnWave() {
		Wave wave = waves[currentWave];
		for (int i = 0; i < wave.enemies; i++) {
			Transform point = enemySpawnPoints[i % enemySpawnPoints.Length];
			GameObject enemy = (GameObject)Instantiate(enemyPrefabs[i % enemyPrefabs.Length]);
			enemy.transform.position = point.position;
			enemies.Add(enemy);
		}
		if (wave.boss) {
			boss = (GameObject)Instantiate(bossPrefab);
			boss.transform.position = bossSpawnPoint.position;
		}
	}
}
