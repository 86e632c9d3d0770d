using System.Collections.Generic;
using UnityEngine;

/// <summary>The current dungeon's enemy prefabs, one array per enemy group.</summary>
public static class DungeonLevelInfo
{
	public static List<GameObject[]> enemiesPrefabs = new List<GameObject[]>();
}
