/*
 * Shows extra armor meshes and swaps the player's materials while an armor item's component is
 * enabled. Awake finds the player by tag and the body and hair objects under a fixed child path,
 * caching the hair's material. OnEnable shows the armor pieces and applies the armor's body
 * material, and OnDisable hides them again. HitFlash briefly puts hit materials on this object,
 * the body, the hair and each piece, then restores the normal ones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Armor : MonoBehaviour {
	/// <summary>
	/// Static, so every Armor instance shares whichever player was found last.
	/// </summary>
	static GameObject thePlayer;
	StatController statController;

	
	public Material armorMaterial;
	public GameObject[] armorPieces;
	/// <summary>
	/// armorPiecesMaterials and armorPiecesHitMaterials are indexed in step with armorPieces, so
	/// each needs at least as many entries.
	/// </summary>
	public Material[] armorPiecesMaterials;
	public Material[] armorPiecesHitMaterials;
	public Material heroBodyMaterial;
	public Material hitMaterial;
	
	private GameObject heroBody;
	private GameObject heroHair;
	private Material hairMaterial;
	
	
	void Awake () {
		thePlayer = GameObject.FindWithTag ("Player");
		statController = thePlayer.GetComponent <StatController>();
		Transform body = thePlayer.transform.Find("barbarian_01/barbarian");
		Transform hair = thePlayer.transform.Find("barbarian_01/barbarian_hair");

		if(body != null)
		{
			heroBody = body.gameObject;
			heroHair = hair.gameObject;
			// Cached here because HitFlash overwrites the hair material and reads this value to
			// restore it.
			hairMaterial = heroHair.GetComponent<Renderer>().material;
		}
		else
		{
			Debug.Log("Could not find hero body for armor: " + gameObject.name);
		}

	}

	void OnEnable () {
		foreach(GameObject ap in armorPieces)
		{
			ap.SetActive(true);
		}

		if(heroBodyMaterial != null)
		{
			heroBody.GetComponent<Renderer>().material = heroBodyMaterial;
		}
		else
		{
			Debug.Log("heroMaterial is null for armor: " + gameObject.name);
		}
	}
	
	//Called when the item is unequipped or sold. Hides the armor pieces
	void OnDisable () {
		foreach(GameObject ap in armorPieces)
		{
		    if(ap != null)
			ap.SetActive(false);			
		}
	}

	IEnumerator HitFlash() {
		GetComponent<Renderer>().material = hitMaterial;
		heroBody.GetComponent<Renderer>().material = hitMaterial;
		heroHair.GetComponent<Renderer>().material = hitMaterial;

		for(int i = 0; i < armorPieces.Length; i++)
		{
			armorPieces[i].GetComponent<Renderer>().material = armorPiecesHitMaterials[i];
		}
		yield return new WaitForSeconds(Constants.HIT_FLASH_DURATION);
		GetComponent<Renderer>().material = armorMaterial;
		heroBody.GetComponent<Renderer>().material = heroBodyMaterial;
		heroHair.GetComponent<Renderer>().material = hairMaterial;

		for(int i = 0; i < armorPieces.Length; i++)
		{
			armorPieces[i].GetComponent<Renderer>().material = armorPiecesMaterials[i];
		}
	 }

}
