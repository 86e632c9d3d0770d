using UnityEngine;

/// <summary>
/// Adds and removes an item's level-scaled stat modifiers on the player's StatController.
/// </summary>
public class ItemBuffs : MonoBehaviour 
{
	public GameObject thePlayer;
	public StatModifier[] buffs;
	public StatModifierByLevel[] buffsByLevel;
	public StatController statController;//Would use static, but it doesn't appear in the inspector

	public int currentLevel;

	void Awake () 
	{
		// Needs an object tagged "Player" that has a StatController.
		thePlayer = GameObject.FindWithTag ("Player");
		statController = thePlayer.GetComponent <StatController>();
	}

	public void SetItemLevel(int level)
	{
		currentLevel = level;
	}

	void OnEnable()
	{

	}

	void OnDisable()
	{

	}

	//Same method for deactivating bonus stats, we opted for using two different methods instead of an extra bool parameter
	public void ActivateStatMods(int level)
	{
		foreach(StatModifierByLevel buff in buffsByLevel)
		{
			statController.AddModifier(buff.TransformToStatModifier(level, 0f).Clone() as StatModifier);

            // Before a level starts, and in time challenge, infinity or league mode, a percent
            // Health buff also adds its amount as flat Health.
            if (!Profile.levelHasStarted || Constants.gameMode == Constants.GAME_MODE.TIME_CHALLENGE || Constants.gameMode == Constants.GAME_MODE.INFINITY || Constants.gameMode == Constants.GAME_MODE.LEAGUE)
            {
                // Health
                if(buff.ModifierType == StatModifierType.Percent && buff.StatName == StatType.Health)
                {
                    statController.AddModifier(new StatModifier(StatType.Health, StatModifierType.Flat, buff.TransformToStatModifier(level, 0f).Amount));
                }
            }

		}
	}

	/// <summary>
	/// Modifiers are rebuilt from the level, so pass the same level used for ActivateStatMods.
	/// </summary>
	public void DeactivateStatMods(int level)
	{
		foreach(StatModifierByLevel buff in buffsByLevel)
		{
            // The flat Health that ActivateStatMods adds in the same cases goes first, while the
            // raised max still holds it.
            if (statController != null && buff.ModifierType == StatModifierType.Percent && buff.StatName == StatType.Health
                && (!Profile.levelHasStarted || Constants.gameMode == Constants.GAME_MODE.TIME_CHALLENGE || Constants.gameMode == Constants.GAME_MODE.INFINITY || Constants.gameMode == Constants.GAME_MODE.LEAGUE))
                statController.RemoveModifier(new StatModifier(StatType.Health, StatModifierType.Flat, buff.TransformToStatModifier(level, 0f).Amount));
            if (statController != null)
                statController.RemoveModifier(buff.TransformToStatModifier(level, 0f).Clone() as StatModifier);
		}
	}
}
