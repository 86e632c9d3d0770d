using UnityEngine;

/// <summary>The player's equipped skills, one per skill slot.</summary>
public class SkillController : MonoBehaviour
{
	public Skill[] equippedSkills = new Skill[Constants.MAX_EQUIPPABLE_SKILLS];

	public void EquipSkill(int slot, Skill skill)
	{
		equippedSkills[slot] = skill;
	}

	public void UnequipSkill(int slot)
	{
		equippedSkills[slot] = null;
	}
}
