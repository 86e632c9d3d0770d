using System.Collections.Generic;

/// <summary>
/// Sprite names: of each slot item (consumables and accessories by item id) and of each stat.
/// </summary>
public static class IconDictionary
{
	public static Dictionary<string, string> consumableID_IconsDct = new Dictionary<string, string>();
	public static Dictionary<StatType, string> statName_IconsDct = new Dictionary<StatType, string>();

	/// <summary>Fills both dictionaries; calling it again changes nothing.</summary>
	public static void Init()
	{
		for (int i = 1; i <= 13; i++)
		{
			string id = "consumable_" + i.ToString("00");
			consumableID_IconsDct[id] = "icon_" + id;
		}
		// Accessories sit in the same slots.
		for (int i = 1; i <= 3; i++)
		{
			string id = "accessory_" + i.ToString("00");
			consumableID_IconsDct[id] = "icon_" + id;
		}

		statName_IconsDct[StatType.Armor] = "stats_armor";
		statName_IconsDct[StatType.AttackDamage] = "stats_damage";
		statName_IconsDct[StatType.HP] = "stats_hp";
		statName_IconsDct[StatType.Mana] = "stats_mana";
		statName_IconsDct[StatType.SkillPower] = "stats_skills";
	}
}
