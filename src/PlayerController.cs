using UnityEngine;

/// <summary>
/// On the player "warrior_opt": shows the worn weapon and armor, turns their stat bonuses on and
/// off, revives, and draws the life and mana bars.
/// </summary>
public class PlayerController : MonoBehaviour {

	// Indexed by the items' itemIndex.
	public GameObject[] weapons;
	public GameObject[] armors;

	public UISprite lifeBar;
	public UISprite manaBar;
	public UILabel lifeLabel;
	public UILabel manaLabel;

	public int currentWeapon;
	public int currentArmor;

	private StatController statController;

	void Awake() {
		statController = GetComponent<StatController>();
	}

	void ChangeWeapon(ItemInfo info) {
		currentWeapon = info.itemIndex;
		for (int i = 0; i < weapons.Length; i++) {
			weapons[i].SetActive(i == currentWeapon);
		}
	}

	/// <summary>
	/// The old armor is hidden before the new one shows, so Armor's OnDisable does not hide the new
	/// pieces.
	/// </summary>
	void ChangeArmor(int index) {
		currentArmor = index;
		for (int i = 0; i < armors.Length; i++) {
			if (i != currentArmor) armors[i].SetActive(false);
		}
		armors[currentArmor].SetActive(true);
	}

	void ActivateWeaponStatMods(int level) {
		weapons[currentWeapon].GetComponent<ItemBuffs>().ActivateStatMods(level);
	}

	void DeactivateWeaponStatMods(int level) {
		weapons[currentWeapon].GetComponent<ItemBuffs>().DeactivateStatMods(level);
	}

	void ActivateArmorStatMods(int level) {
		armors[currentArmor].GetComponent<ItemBuffs>().ActivateStatMods(level);
	}

	void DeactivateArmorStatMods(int level) {
		armors[currentArmor].GetComponent<ItemBuffs>().DeactivateStatMods(level);
	}

	/// <summary>
	/// Paid revive: life back to full; nothing happens when the player can't pay.
	/// </summary>
	void Revive(ItemCost cost) {
		if (Profile.Charge(cost)) {
			statController.AddStatValue(StatType.LIFE, statController.GetStatMaxValue(StatType.LIFE) - statController.GetStatValue(StatType.LIFE));
			UpdateUIBars();
		}
	}

	/// <summary>
	/// Bars are scaled across by the stat's share of its maximum.
	/// </summary>
	void UpdateUIBars() {
		float life = statController.GetStatValue(StatType.LIFE);
		float maxLife = statController.GetStatMaxValue(StatType.LIFE);
		float mana = statController.GetStatValue(StatType.Mana);
		float maxMana = statController.GetStatMaxValue(StatType.Mana);

		lifeBar.transform.localScale = new Vector3(life / maxLife, 1f, 1f);
		manaBar.transform.localScale = new Vector3(mana / maxMana, 1f, 1f);
		lifeLabel.text = (int)life + "/" + (int)maxLife;
		manaLabel.text = (int)mana + "/" + (int)maxMana;
	}
}
