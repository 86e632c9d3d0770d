/*
 * Looks up how much an upgradable value is worth at a given level. The value comes either from an
 * item's per-level buff table or from a skill's getters and its caster and enemy buff tables.
 * Awake fills four static lookup tables: three map stat kinds to plain, caster-buff and enemy-buff
 * upgrade kinds, and one maps upgrade kinds to icon names. These tables stay empty until an
 * instance of this component has woken. Most lookups in both GetAmountByType overloads go through
 * FindAmountFromBuffArray, which reads the amount for the level from the first matching entry, and
 * StatAmountChanges compares two such reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemUpgrade : MonoBehaviour
{
    /// <summary>
    /// Kinds of upgradable value: the first five are read from an item's buffsByLevel, and the rest
    /// from a skill, through its getters or its casterBuffs and enemyBuffs arrays.
    /// </summary>
    public enum UpgradeType
    {
        Armor,
        Damage,
        HP,
        Mana,
        SkillPower,
        SkillDamage,
        SkillManaCost,
        SkillDuration,
        VampirismHP,
        CasterBuffDamage,
        CasterBuffHP,
        CasterBuffMana,
        CasterBuffArmor,
        CasterBuffSkillPower,
        EnemyBuffDamage,
        EnemyBuffHP,
        EnemyBuffMana,
        EnemyBuffArmor,
        EnemyBuffSkillPower,
    }
    /// <summary>
    /// Static, so all instances share these tables; they are filled in Awake and are empty before
    /// then. The three tables map the same five stat kinds to the plain, caster-buff and enemy-buff
    /// upgrade kinds.
    /// </summary>
    public static Dictionary<StatType, UpgradeType> statBuffsDct = new Dictionary<StatType, UpgradeType>();
    public static Dictionary<StatType, UpgradeType> casterBuffsDct = new Dictionary<StatType, UpgradeType>();
    public static Dictionary<StatType, UpgradeType> enemyBuffsDct = new Dictionary<StatType, UpgradeType>();

    /// <summary>
    /// Icon name per upgrade kind; several kinds share one icon, for example SkillManaCost,
    /// CasterBuffMana and EnemyBuffMana all use the same mana icon as Mana.
    /// </summary>
    public static Dictionary<UpgradeType, string> statIconsDct = new Dictionary<UpgradeType, string>();

    /// <summary>
    /// Uses indexer assignment rather than Add, so a second instance waking rewrites the same
    /// entries instead of throwing on duplicate keys.
    /// </summary>
    void Awake()
    {
        // Stat buffs
        statBuffsDct[StatType.Armor] = UpgradeType.Armor;
        statBuffsDct[StatType.AttackDamage] = UpgradeType.Damage;
        statBuffsDct[StatType.HP] = UpgradeType.HP;
        statBuffsDct[StatType.Mana] = UpgradeType.Mana;
        statBuffsDct[StatType.SkillPower] = UpgradeType.SkillPower;

        // Caster buffs
        casterBuffsDct[StatType.AttackDamage] = UpgradeType.CasterBuffDamage;
        casterBuffsDct[StatType.HP] = UpgradeType.CasterBuffHP;
        casterBuffsDct[StatType.Mana] = UpgradeType.CasterBuffMana;
        casterBuffsDct[StatType.Armor] = UpgradeType.CasterBuffArmor;
        casterBuffsDct[StatType.SkillPower] = UpgradeType.CasterBuffSkillPower;
        
        // Enemy buffs
        enemyBuffsDct[StatType.AttackDamage] = UpgradeType.EnemyBuffDamage;
        enemyBuffsDct[StatType.HP] = UpgradeType.EnemyBuffHP;
        enemyBuffsDct[StatType.Mana] = UpgradeType.EnemyBuffMana;
        enemyBuffsDct[StatType.Armor] = UpgradeType.EnemyBuffArmor;
        enemyBuffsDct[StatType.SkillPower] = UpgradeType.EnemyBuffSkillPower;

        // Icons
        statIconsDct[UpgradeType.Armor] = "stats_armor";
        statIconsDct[UpgradeType.Damage] = "stats_damage";
        statIconsDct[UpgradeType.HP] = "stats_hp";
        statIconsDct[UpgradeType.Mana] = "stats_mana";
        statIconsDct[UpgradeType.SkillPower] = "stats_skills";
        statIconsDct[UpgradeType.SkillDamage] = "stats_skilldamage";
        statIconsDct[UpgradeType.SkillManaCost] = "stats_mana";
        statIconsDct[UpgradeType.SkillDuration] = "stats_duration";
        statIconsDct[UpgradeType.VampirismHP] = "stats_vampirism";
        statIconsDct[UpgradeType.CasterBuffDamage] = "stats_damage";
        statIconsDct[UpgradeType.CasterBuffHP] = "stats_hp";
        statIconsDct[UpgradeType.CasterBuffMana] = "stats_mana";
        statIconsDct[UpgradeType.CasterBuffArmor] = "stats_armor";
        statIconsDct[UpgradeType.CasterBuffSkillPower] = "stats_skills";
        statIconsDct[UpgradeType.EnemyBuffDamage] = "stats_damage";
        statIconsDct[UpgradeType.EnemyBuffHP] = "stats_hp";
        statIconsDct[UpgradeType.EnemyBuffMana] = "stats_mana";
        statIconsDct[UpgradeType.EnemyBuffArmor] = "stats_armor";
        statIconsDct[UpgradeType.EnemyBuffSkillPower] = "stats_skills";
    }

    /// <summary>
    /// Item overload: only the five plain stat kinds are handled, each by looking up the matching
    /// StatType in buffs.buffsByLevel; any other kind returns 0 without logging.
    /// </summary>
    public float GetAmountByType(UpgradeType type, ItemBuffs buffs, int level)
    {
        switch (type)
        {
            case UpgradeType.Armor:
                return FindAmountFromBuffArray(buffs.buffsByLevel, StatType.Armor, level);
            case UpgradeType.Damage:
                return FindAmountFromBuffArray(buffs.buffsByLevel, StatType.AttackDamage, level);
            case UpgradeType.HP:
                return FindAmountFromBuffArray(buffs.buffsByLevel, StatType.HP, level);
            case UpgradeType.Mana:
                return FindAmountFromBuffArray(buffs.buffsByLevel, StatType.Mana, level);
            case UpgradeType.SkillPower:
                return FindAmountFromBuffArray(buffs.buffsByLevel, StatType.SkillPower, level);
        }
		return 0;
    }

    /// <summary>
    /// Skill overload: the three skill kinds come from the skill's own getters and the rest from
    /// casterBuffs or enemyBuffs. The five plain stat kinds fall through to the final return 0 with
    /// no log.
    /// </summary>
    public float GetAmountByType(UpgradeType type, Skill skill, int level)
    {
        switch (type)
        {
            // Skill
            case UpgradeType.SkillDamage:
                return skill.GetSkillDamage(level);
            case UpgradeType.SkillManaCost:
                return skill.GetManaCost(level);
            case UpgradeType.SkillDuration:
                return skill.GetSkillDuration(level);
            case UpgradeType.VampirismHP:
                // Vampirism is matched on ModifierType rather than StatName, so this call uses the
                // StatModifierType overload below.
                return FindAmountFromBuffArray(skill.casterBuffs, StatModifierType.hpVampirism, level);

                // Caster buffs
            case UpgradeType.CasterBuffDamage:
                return FindAmountFromBuffArray(skill.casterBuffs, StatType.AttackDamage, level);
            case UpgradeType.CasterBuffHP:
                return FindAmountFromBuffArray(skill.casterBuffs, StatType.HP, level);
            case UpgradeType.CasterBuffMana:
                return FindAmountFromBuffArray(skill.casterBuffs, StatType.Mana, level);
            case UpgradeType.CasterBuffArmor:
                return FindAmountFromBuffArray(skill.casterBuffs, StatType.Armor, level);
            case UpgradeType.CasterBuffSkillPower:
                return FindAmountFromBuffArray(skill.casterBuffs, StatType.SkillPower, level);
                
                
                // Enemy buffs
            case UpgradeType.EnemyBuffDamage:
                return FindAmountFromBuffArray(skill.enemyBuffs, StatType.AttackDamage, level);
            case UpgradeType.EnemyBuffHP:
                return FindAmountFromBuffArray(skill.enemyBuffs, StatType.HP, level);
            case UpgradeType.EnemyBuffMana:
                return FindAmountFromBuffArray(skill.enemyBuffs, StatType.Mana, level);
            case UpgradeType.EnemyBuffArmor:
                return FindAmountFromBuffArray(skill.enemyBuffs, StatType.Armor, level);
            case UpgradeType.EnemyBuffSkillPower:
                return FindAmountFromBuffArray(skill.enemyBuffs, StatType.SkillPower, level);
        }
		return 0;
    }

    /// <summary>
    /// Returns the amount of the first entry whose StatName equals type; later entries for the same
    /// stat are ignored. A null or empty array, or no match, logs an error and returns 0.
    /// </summary>
    private float FindAmountFromBuffArray(StatModifierByLevel[] buffArray, StatType type, int level)
    {
        bool foundStat = false;
        if (buffArray != null && buffArray.Length > 0)
        {
            for (int i = 0; i < buffArray.Length; i++)
            {
                if (buffArray[i].StatName == type)
                {
                    foundStat = true;
                    // Level is 1-based: level 1 reads Amount[0] and level 5 reads Amount[4]. A
                    // level of 0, or one past the array's length, throws IndexOutOfRangeException
                    // instead of returning 0.
                    return buffArray[i].Amount[(level - 1)];                    
                }
            }
        }

        if (!foundStat)
        {
            Debug.LogError("(ItemUpgrade:FindAmountFromBuffArray) Couldn't find a(n) "+type+ " buff in " + buffArray);
        }

		return 0;
    }

    /// <summary>
    /// Same search as the StatType overload, but it matches on ModifierType, for modifiers such as
    /// hpVampirism that are not keyed by a stat.
    /// </summary>
    private float FindAmountFromBuffArray(StatModifierByLevel[] buffArray, StatModifierType type, int level)
    {
        bool foundStat = false;
        if (buffArray != null && buffArray.Length > 0)
        {
            for (int i = 0; i < buffArray.Length; i++)
            {
                if (buffArray[i].ModifierType == type)
                {
                    foundStat = true;
                    return buffArray[i].Amount[(level - 1)];
                }
            }
        }

        if (!foundStat)
        {
            Debug.LogError("(ItemUpgrade:FindAmountFromBuffArray) Couldn't find a(n) " + type + " buff in " + buffArray);
        }

		return 0;
    }

    /// <summary>
    /// Compares level 1 against MAX_ITEM_LEVEL, so each Amount array used here must hold at least five
    /// values. A kind that falls back to 0 at both levels reads as unchanged.
    /// </summary>
    public bool StatAmountChanges(UpgradeType type, Skill skill)
    {
        // Uses the skill overload, so only the skill kinds can differ here; the five plain stat
        // kinds return 0 at both levels.
        return (GetAmountByType(type, skill, 1) != GetAmountByType(type, skill, Constants.MAX_ITEM_LEVEL));
    }
}
