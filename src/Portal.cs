using UnityEngine;

/// <summary>
/// The boss room's exit portal ("_portal"): DungeonManager opens it and hands it the level's
/// completion time and enemies to kill.
/// </summary>
public class Portal : MonoBehaviour {

	/// <summary>The way out, a child kept inactive until the portal opens.</summary>
	public GameObject exit;
	public int completionTime;
	public int enemiesToKill;

	void SetPortalOpen() {
		exit.SetActive(true);
	}

	void LevelCompletionTimeReceiver(int time) {
		completionTime = time;
	}

	void LevelEnemiesToKillReceiver(int enemies) {
		enemiesToKill = enemies;
	}
}
