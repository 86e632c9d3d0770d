/*
 * Holds per-world star arrays set in the inspector and, on Start, takes the Dungeon's world-asset
 * count as worldCount.
 */
using UnityEngine;

public class WorldScreen : MonoBehaviour {

	public int worldCount;
	
	public int[] worlds;
	public int[] newDungeonStars;
	public int[] currentDungeonStars;
	public int[] updatedDungeonStars;
	
	public GameObject dungeon;
 
    
	
	void Start()
    {
		dungeon = GameObject.Find("Dungeon");
		worldCount = dungeon.GetComponent<DungeonManager> ().worldsTextAsset.Length;
	}

}
