/*
 * When the player object enters this trigger, plays the screen fade tween forward, moves the
 * player to the boss room's PlayerSpawnPoint child and sets the map camera's height to zero. It
 * then sends BossRoomEnter to the main camera object, plays the fade back and shows tutorial 4.
 * Start must run before the trigger fires, since it caches the objects the coroutine uses,
 * including the boss room DungeonManager has already chosen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossTeleport : MonoBehaviour {

	private GameObject globalsTarget;
	private GameObject mapCamera;
	private GameObject thePlayer;
	private TutorialController tutorialCtrl;

	public GameObject screenFade;
	private UITweener fadeTweener;
	private Collider myCollider;
	private GameObject bossRoom;

	// Use this for initialization
	void Start () {
		globalsTarget = GameObject.Find("_Main Camera");
		mapCamera = GameObject.Find("_MapCamera");
		thePlayer = GameObject.FindWithTag("Player");
		tutorialCtrl = GameObject.Find("Tutorial").GetComponent<TutorialController>();
		screenFade = GameObject.Find("ScreenFade");
		fadeTweener = screenFade.GetComponent<UITweener>();

		if ( myCollider == null )
		{
			myCollider = this.GetComponent<Collider>();
		}

		bossRoom = DungeonManager.instance.bossRoom;
	}

	void OnTriggerEnter( Collider other )
	{
		if ( other.gameObject == thePlayer )
		{
			StartCoroutine(TeleportToBossRoom());
		}
	}

	public IEnumerator TeleportToBossRoom()
	{
		screenFade.SetActive(true);
		fadeTweener.Play(true);
		// Waiting the tween's full duration lets the fade cover the screen before the player is
		// moved, so the jump is hidden.
		yield return new WaitForSeconds(fadeTweener.duration);
		this.thePlayer.transform.position = this.bossRoom.transform.Find("PlayerSpawnPoint").position;
		mapCamera.transform.position = new Vector3 (mapCamera.transform.position.x, 0, mapCamera.transform.position.z);
		globalsTarget.SendMessage("BossRoomEnter");
		fadeTweener.Play(false);
		yield return new WaitForSeconds(fadeTweener.duration);
		tutorialCtrl.ShowTutorial(4);
	}
}
