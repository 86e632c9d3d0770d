using System;

/// <summary>
/// A price or an amount of one currency. A struct, so an unset one (a tutorial step that adds
/// nothing) reads as 0 coins.
/// </summary>
[Serializable]
public struct ItemCost
{
	public enum CURRENCY_TYPE
	{
		Coin = 0,
		COINS = 0,
		GOLD = 0,
		Gem = 1,
		GEM = 1,
		DIAMONDS = 1,
	}

	public int cost;
	public CURRENCY_TYPE currency;

	public ItemCost(int cost, CURRENCY_TYPE currency)
	{
		this.cost = cost;
		this.currency = currency;
	}
}

/// <summary>The forge's upgrade materials (forge stones).</summary>
public class ItemForgeCost
{
	public enum UPGRADE_MATERIAL
	{
		STONE_01,
		STONE_02,
		STONE_03,
	}
}

/// <summary>Which weapon the player shows: sent with ChangeWeapon.</summary>
[Serializable]
public class ItemInfo
{
	public int itemIndex;
}
