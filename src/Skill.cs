using UnityEngine;

/// <summary>
/// A skill's data by level (1 to Constants.MAX_ITEM_LEVEL, read from index level - 1): damage,
/// mana cost, duration, and the buffs it gives its caster and its targets.
/// </summary>
public class Skill : MonoBehaviour
{
	public string skillID;
	public int skillLevel = 1;

	public float[] damage = new float[Constants.MAX_ITEM_LEVEL];
	public float[] manaCost = new float[Constants.MAX_ITEM_LEVEL];
	public float[] duration = new float[Constants.MAX_ITEM_LEVEL];

	public StatModifierByLevel[] casterBuffs = new StatModifierByLevel[0];
	public StatModifierByLevel[] enemyBuffs = new StatModifierByLevel[0];

	public void SetSkillLevel(int level)
	{
		skillLevel = level;
	}

	public float GetSkillDamage(int level)
	{
		return damage[level - 1];
	}

	public float GetManaCost(int level)
	{
		return manaCost[level - 1];
	}

	public float GetSkillDuration(int level)
	{
		return duration[level - 1];
	}
}
