using System;
using UnityEngine;

/// <summary>
/// The player's purse and inventory, kept in PlayerPrefs: gold, gems, stat points and forge
/// materials (held in memory from LoadInventory and written by SaveMaterial).
/// </summary>
public static class Profile
{
	const string GOLD_KEY = "gold";
	const string GEMS_KEY = "gems";
	const string STAT_POINTS_KEY = "statPoints";
	const string MATERIAL_KEY = "material_";

	/// <summary>Set once the player leaves the shop into a level; cleared when a level is picked.</summary>
	public static bool levelHasStarted;

	static int[] s_materials = new int[Enum.GetValues(typeof(ItemForgeCost.UPGRADE_MATERIAL)).Length];

	public static int gold { get { return PlayerPrefs.GetInt(GOLD_KEY, 0); } }
	public static int gems { get { return PlayerPrefs.GetInt(GEMS_KEY, 0); } }
	public static int statPoints { get { return PlayerPrefs.GetInt(STAT_POINTS_KEY, 0); } }

	public static void LoadInventory()
	{
		foreach (ItemForgeCost.UPGRADE_MATERIAL material in Enum.GetValues(typeof(ItemForgeCost.UPGRADE_MATERIAL)))
		{
			s_materials[(int)material] = PlayerPrefs.GetInt(MATERIAL_KEY + material, 0);
		}
	}

	/// <summary>Adds gold (a negative n takes it); save also flushes PlayerPrefs.</summary>
	public static void AddGold(int n, bool save)
	{
		PlayerPrefs.SetInt(GOLD_KEY, gold + n);
		if (save) PlayerPrefs.Save();
	}

	public static void AddGem(int n, bool save)
	{
		PlayerPrefs.SetInt(GEMS_KEY, gems + n);
		if (save) PlayerPrefs.Save();
	}

	/// <summary>Takes the cost in its currency; false, taking nothing, when the player has less.</summary>
	public static bool Charge(ItemCost cost)
	{
		if (cost.currency == ItemCost.CURRENCY_TYPE.Gem)
		{
			if (gems < cost.cost) return false;
			AddGem(-cost.cost, true);
		}
		else
		{
			if (gold < cost.cost) return false;
			AddGold(-cost.cost, true);
		}
		return true;
	}

	public static int GetMaterial(ItemForgeCost.UPGRADE_MATERIAL material)
	{
		return s_materials[(int)material];
	}

	public static void AddMaterial(ItemForgeCost.UPGRADE_MATERIAL material, int n)
	{
		s_materials[(int)material] += n;
	}

	public static void SaveMaterial()
	{
		foreach (ItemForgeCost.UPGRADE_MATERIAL material in Enum.GetValues(typeof(ItemForgeCost.UPGRADE_MATERIAL)))
		{
			PlayerPrefs.SetInt(MATERIAL_KEY + material, s_materials[(int)material]);
		}
		PlayerPrefs.Save();
	}

	public static void RemoveStatPoints(int n)
	{
		PlayerPrefs.SetInt(STAT_POINTS_KEY, statPoints - n);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// One stat point per newly earned star: the stars above those already saved for the level.
	/// Call before the level's new stars are saved.
	/// </summary>
	public static void AddLevelStatPoints(int level, string worldId, int stars)
	{
		int savedStars = PlayerPrefs.GetInt("level_0" + level + "_world_" + worldId, 0);
		int newStars = stars - savedStars;
		if (newStars <= 0) return;
		PlayerPrefs.SetInt(STAT_POINTS_KEY, statPoints + newStars);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Reports the player's items to the game services: with equippedOnly just the equipped ones,
	/// else every owned one.
	/// </summary>
	public static void PlayEventsInventory(bool equippedOnly)
	{
		foreach (StoreItem item in StoreItem.AllItems())
		{
			bool report = equippedOnly
				? item.currentState == StoreItem.State.Equipped
				: item.currentState == StoreItem.State.Owned || item.currentState == StoreItem.State.Equipped;
			if (report)
			{
				PlayEvents.IncrementItemEvent((int)item.type, DemonsUtils.GetItemIndex(item.itemID), item.itemLevel, item.type == StoreItem.ItemType.Consumable ? item.consumableCurrentQt : 1);
			}
		}
	}
}
