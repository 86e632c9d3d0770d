using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's stats. Each stat has a value and a max, starting from the inspector values; HP and
/// Mana values stay between 0 and their max. Modifiers change them while added: Flat the value,
/// Percent and Max the max, PerSec the value every second. A modifier with a Duration counts it
/// down by Time.deltaTime and is removed when it reaches 0.
/// </summary>
public class StatController : MonoBehaviour
{
	[Serializable]
	public class Stat
	{
		public StatType name;
		public float startingValue;
		public float startingMaxValue;
		[NonSerialized]
		public float value;
		[NonSerialized]
		public float maxValue;

		public Stat(StatType name, float startingValue, float startingMaxValue)
		{
			this.name = name;
			this.startingValue = startingValue;
			this.startingMaxValue = startingMaxValue;
		}
	}

	public Stat[] stats = {
		new Stat(StatType.HP, 100f, 100f),
		new Stat(StatType.Mana, 100f, 100f),
		new Stat(StatType.Armor, 0f, 0f),
		new Stat(StatType.AttackDamage, 10f, 10f),
		new Stat(StatType.SkillPower, 0f, 0f),
	};

	List<StatModifier> m_modifiers = new List<StatModifier>();
	List<StatModifier> m_timed = new List<StatModifier>();
	bool m_initialized;

	// Other components may change stats in their Awake, before this one's, so the current values
	// are set from the starting ones on first use.
	void Init()
	{
		if (m_initialized) return;
		m_initialized = true;
		foreach (Stat stat in stats)
		{
			stat.value = stat.startingValue;
			stat.maxValue = stat.startingMaxValue;
		}
	}

	Stat Find(StatType name)
	{
		Init();
		foreach (Stat stat in stats)
		{
			if (stat.name == name) return stat;
		}
		return null;
	}

	static void Clamp(Stat stat)
	{
		if (stat.name == StatType.HP || stat.name == StatType.Mana)
		{
			stat.value = Mathf.Clamp(stat.value, 0f, stat.maxValue);
		}
	}

	public void AddModifier(StatModifier modifier)
	{
		m_modifiers.Add(modifier);
		if (modifier.Duration > 0)
		{
			m_timed.Add(modifier);
		}
		Apply(modifier, 1f);
	}

	/// <summary>Removes the first added modifier equal to this one and undoes it.</summary>
	public void RemoveModifier(StatModifier modifier)
	{
		int index = m_modifiers.IndexOf(modifier);
		if (index < 0) return;
		StatModifier added = m_modifiers[index];
		m_modifiers.RemoveAt(index);
		RemoveReference(m_timed, added);
		Apply(added, -1f);
	}

	void Apply(StatModifier modifier, float sign)
	{
		Stat stat = Find(modifier.StatName);
		switch (modifier.ModifierType)
		{
		case StatModifierType.Flat:
			stat.value += sign * modifier.Amount;
			break;
		case StatModifierType.Percent:
			stat.maxValue += sign * stat.startingMaxValue * modifier.Amount / 100f;
			break;
		case StatModifierType.Max:
			stat.maxValue += sign * modifier.Amount;
			break;
		}
		Clamp(stat);
	}

	public void AddStatValue(StatType name, float amount)
	{
		Stat stat = Find(name);
		stat.value += amount;
		Clamp(stat);
	}

	public void AddStatMaxValue(StatType name, float amount)
	{
		Stat stat = Find(name);
		stat.maxValue += amount;
		Clamp(stat);
	}

	public float GetStatValue(StatType name)
	{
		return Find(name).value;
	}

	public float GetStatMaxValue(StatType name)
	{
		return Find(name).maxValue;
	}

	public float GetStatStartingValue(StatType name)
	{
		return Find(name).startingValue;
	}

	public float GetStatStartingMaxValue(StatType name)
	{
		return Find(name).startingMaxValue;
	}

	static void RemoveReference(List<StatModifier> list, StatModifier modifier)
	{
		int index = list.FindIndex(m => ReferenceEquals(m, modifier));
		if (index >= 0) list.RemoveAt(index);
	}

	void Update()
	{
		float deltaTime = Time.deltaTime;

		foreach (StatModifier modifier in m_modifiers)
		{
			if (modifier.ModifierType == StatModifierType.PerSec)
			{
				Stat stat = Find(modifier.StatName);
				stat.value += modifier.Amount * deltaTime;
				Clamp(stat);
			}
		}

		foreach (StatModifier modifier in m_timed.ToArray())
		{
			modifier.Duration -= deltaTime;
			if (modifier.Duration <= 0)
			{
				modifier.Duration = 0;
				// Removed by reference: an equal one added later keeps running.
				RemoveReference(m_timed, modifier);
				RemoveReference(m_modifiers, modifier);
				Apply(modifier, -1f);
			}
		}
	}
}
