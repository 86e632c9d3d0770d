using System;

public enum StatType
{
	Armor,
	AttackDamage,
	HP,
	Health = HP,
	LIFE = HP,
	Mana,
	SkillPower,
}

public enum StatModifierType
{
	/// <summary>Changes the value by Amount at once.</summary>
	Flat,
	FLAT = Flat,
	/// <summary>Raises the max by Amount percent of the starting max.</summary>
	Percent,
	/// <summary>Raises the max by Amount.</summary>
	Max,
	/// <summary>Changes the value by Amount each second while active.</summary>
	PerSec,
	/// <summary>Heals the caster by Amount percent of the damage it deals.</summary>
	hpVampirism,
}

/// <summary>
/// One change to a stat. Two modifiers with the same stat, type, amount and duration are equal, so
/// a rebuilt copy removes the one that was added.
/// </summary>
[Serializable]
public class StatModifier : ICloneable
{
	public StatType StatName;
	public StatModifierType ModifierType;
	public float Amount;
	/// <summary>Seconds; above 0 the modifier counts down and ends at 0.</summary>
	public float Duration;

	public StatModifier(StatType stat, StatModifierType type, float amount)
	{
		StatName = stat;
		ModifierType = type;
		Amount = amount;
	}

	public object Clone()
	{
		return MemberwiseClone();
	}

	public override bool Equals(object obj)
	{
		StatModifier other = obj as StatModifier;
		return other != null && other.StatName == StatName && other.ModifierType == ModifierType && other.Amount == Amount && other.Duration == Duration;
	}

	public override int GetHashCode()
	{
		return HashCode.Combine(StatName, ModifierType, Amount, Duration);
	}
}

/// <summary>A modifier whose amount depends on the item or skill level.</summary>
[Serializable]
public class StatModifierByLevel
{
	public StatType StatName;
	public StatModifierType ModifierType;
	public float[] Amount;

	/// <summary>The modifier at a level, read as Amount[level].</summary>
	public StatModifier TransformToStatModifier(int level, float duration)
	{
		StatModifier modifier = new StatModifier(StatName, ModifierType, Amount[level]);
		modifier.Duration = duration;
		return modifier;
	}
}
