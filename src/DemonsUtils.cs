/// <summary>Small helpers shared by the game's scripts.</summary>
public static class DemonsUtils
{
	/// <summary>The number an item id ends with: "consumable_05" gives 5.</summary>
	public static int GetItemIndex(string itemID)
	{
		return int.Parse(itemID.Substring(itemID.LastIndexOf('_') + 1));
	}
}
