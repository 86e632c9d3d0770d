// Stand-in for the runtime dungeon generator asset: builds no rooms; it records each generation and the rooms it was given.
using System.Collections.Generic;
using UnityEngine;

public class coDungeonGenerator
{
	public enum enDungeonSize { Tiny, Small, Medium, Large, Huge }
	public enum enTwists { Straight, Minor, Major }
}

public class coDungeonImplementorDinky : MonoBehaviour
{
	public GameObject Exit;
	public GameObject BossRoom;
}

public class csRuntimeGenerator : MonoBehaviour
{
	// One entry per GenerateRuntimeDungeon call: the exit and boss rooms set on this object's implementor.
	public List<(GameObject exit, GameObject bossRoom)> generations = new List<(GameObject exit, GameObject bossRoom)>();

	public void GenerateRuntimeDungeon()
	{
		coDungeonImplementorDinky implementor = GetComponent<coDungeonImplementorDinky>();
		generations.Add((implementor?.Exit, implementor?.BossRoom));
	}
}
