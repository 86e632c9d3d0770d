using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A store card's buy button: one weapon, armor, consumable, accessory, skill or forge stone. Its
/// state is saved under the item id as the state's name, its level under id + "_level", a
/// consumable's quantity under itemQtKey and the equipped slot under itemSlotKey. Items register
/// by id in their Start; a skill's id is its Skill's skillID.
/// </summary>
public class StoreItem : MonoBehaviour
{
	public enum ItemType
	{
		Weapon,
		Armor,
		Consumable,
		Accessory,
		Skill,
		ForgeStone,
	}

	public enum State
	{
		Locked,
		LockedAndNextInQueue,
		Owned,
		Equipped,
	}

	static Dictionary<string, StoreItem> s_items = new Dictionary<string, StoreItem>();

	public string itemID;
	public ItemType type;
	/// <summary>Which weapon or armor the player shows for this item.</summary>
	public int itemIndex;
	/// <summary>The weapon or armor (with its ItemBuffs), or the skill (with its Skill).</summary>
	public GameObject itemObject;
	public ItemCost cost;
	/// <summary>The state before anything was saved.</summary>
	public State defaultState = State.Locked;
	public State currentState;
	public int itemLevel;
	[HideInInspector]
	public string itemQtKey;
	[HideInInspector]
	public string itemSlotKey;

	[Header("Consumable")]
	public int consumableCurrentQt;
	public float consumableDuration;
	public StatModifier consumableModifier;
	public bool consumableWholeLevel;
	public bool consumableIsPotion;
	public GameObject consumableEffect;
	public float consumableEffectOffsetY;
	public AudioClip consumableAudioEffect;

	[Header("Accessory and forge stone")]
	public StatModifierByLevel accessoryModifier;
	public ItemForgeCost.UPGRADE_MATERIAL forgeStoneType;

	[Header("Skill")]
	public ItemUpgrade.UpgradeType[] statsToShow = new ItemUpgrade.UpgradeType[0];
	public List<ItemUpgrade.UpgradeType> statsToUpgrade = new List<ItemUpgrade.UpgradeType>();
	/// <summary>Entry n is the price from level n to n + 1.</summary>
	public ItemCost[] upgradeCost = new ItemCost[Constants.MAX_ITEM_LEVEL];

	[Header("UI")]
	public UILabel itemNameTarget;
	/// <summary>Shows the price, or equip / equipped.</summary>
	public UILabel buyButtonLabel;
	public UISprite currencySprite;
	/// <summary>Shows a consumable's quantity or a forge stone's count.</summary>
	public UILabel qtLabel;
	public GameObject selectedGlow;

	int m_tutorialSlot = -1;

	string LevelKey { get { return itemID + "_level"; } }

	/// <summary>The started item with this id, or null.</summary>
	public static StoreItem GetItem(string id)
	{
		StoreItem item;
		s_items.TryGetValue(id, out item);
		return item;
	}

	public static List<StoreItem> AllItems()
	{
		return new List<StoreItem>(s_items.Values);
	}

	void Start()
	{
		if (type == ItemType.Skill)
		{
			itemID = itemObject.GetComponent<Skill>().skillID;
		}
		itemQtKey = itemID + "_qt";
		itemSlotKey = itemID + "_slot";

		currentState = (State)Enum.Parse(typeof(State), PlayerPrefs.GetString(itemID, defaultState.ToString()));
		itemLevel = PlayerPrefs.GetInt(LevelKey, itemLevel);
		consumableCurrentQt = PlayerPrefs.GetInt(itemQtKey, consumableCurrentQt);

		s_items[itemID] = this;

		switch (type)
		{
		case ItemType.Skill:
			itemObject.GetComponent<Skill>().SetSkillLevel(itemLevel);
			// The skill store draws the selected skill's button itself.
			break;
		case ItemType.Weapon:
		case ItemType.Armor:
			// The saved gear is put on the player of each new scene.
			if (currentState == State.Equipped)
			{
				ApplyToPlayer(itemLevel);
			}
			UpdateBuyButton();
			break;
		default:
			UpdateBuyButton();
			UpdateQtLabels();
			break;
		}
	}

	void OnDestroy()
	{
		StoreItem registered;
		if (itemID != null && s_items.TryGetValue(itemID, out registered) && registered == this)
		{
			s_items.Remove(itemID);
		}
	}

	/// <summary>
	/// The buy button: a consumable or forge stone is bought one more time; locked gear or a skill
	/// is bought, then equipped; owned gear or a skill is equipped. Nothing is taken when the price
	/// can't be paid.
	/// </summary>
	public void BuyItem()
	{
		switch (type)
		{
		case ItemType.Consumable:
			if (!Profile.Charge(cost)) return;
			AddQuantity(1);
			UpdateGoldUI();
			EquipItem();
			break;
		case ItemType.ForgeStone:
			if (!Profile.Charge(cost)) return;
			Profile.AddMaterial(forgeStoneType, 1);
			Profile.SaveMaterial();
			UpdateGoldUI();
			UpdateQtLabels();
			break;
		default:
			if (currentState == State.Equipped) return;
			if (currentState == State.Owned)
			{
				EquipItem();
				return;
			}
			if (!Profile.Charge(cost)) return;
			if (type == ItemType.Skill && itemLevel < 1)
			{
				SetLevel(1);
			}
			SetState(State.Owned);
			UpdateGoldUI();
			EquipItem();
			break;
		}
		UpdateBuyButton();
	}

	/// <summary>
	/// Raises a skill one level, paying upgradeCost[itemLevel]; only an owned skill below the
	/// max level.
	/// </summary>
	public void UpgradeItem()
	{
		if (currentState != State.Owned && currentState != State.Equipped) return;
		if (itemLevel >= Constants.MAX_ITEM_LEVEL) return;
		if (!Profile.Charge(upgradeCost[itemLevel])) return;

		SetLevel(itemLevel + 1);
		UpdateGoldUI();

		if (type == ItemType.Skill)
		{
			StoreSkill storeSkill = FindInParents<StoreSkill>();
			if (itemLevel < Constants.MAX_ITEM_LEVEL)
			{
				storeSkill.ShowUpgradeSkillPanel();
			}
			else
			{
				storeSkill.ShowDetailSkillPanel();
			}
		}
	}

	/// <summary>
	/// Gear goes on the player in place of the equipped one; a consumable or accessory goes into
	/// the first free item slot; a skill into the first free skill slot.
	/// </summary>
	public void EquipItem()
	{
		switch (type)
		{
		case ItemType.Weapon:
		case ItemType.Armor:
			StoreItem previous = FindEquipped(type);
			int previousLevel = itemLevel;
			if (previous != null)
			{
				previousLevel = previous.itemLevel;
				previous.SetState(State.Owned);
				previous.UpdateBuyButton();
			}
			SetState(State.Equipped);
			ApplyToPlayer(previousLevel);
			UpdateBuyButton();
			break;
		case ItemType.Consumable:
		case ItemType.Accessory:
			GameObject.Find("ItemSlots").GetComponent<ItemSlots>().SelectConsumable(this);
			break;
		case ItemType.Skill:
			FindInParents<StoreSkill>().AutoEquipSkill(gameObject);
			break;
		}
	}

	/// <summary>
	/// Marks the item equipped in a slot and saves it (the item slots or the skill store put it
	/// there). A tutorial equip saves nothing: it only puts the gear or the skill on the player,
	/// until UnEquipItem(true).
	/// </summary>
	public void EquipItem(int slot, bool tutorial)
	{
		if (tutorial)
		{
			switch (type)
			{
			case ItemType.Weapon:
			case ItemType.Armor:
				StoreItem equipped = FindEquipped(type);
				ApplyToPlayer(equipped != null ? equipped.itemLevel : itemLevel);
				break;
			case ItemType.Skill:
				Skill skill = itemObject.GetComponent<Skill>();
				skill.SetSkillLevel(Math.Max(1, itemLevel));
				GameObject.FindWithTag("Player").GetComponent<SkillController>().EquipSkill(slot, skill);
				m_tutorialSlot = slot;
				break;
			}
			return;
		}

		SetState(State.Equipped);
		PlayerPrefs.SetInt(itemSlotKey, slot);
		PlayerPrefs.Save();
		UpdateBuyButton();
	}

	public void EquipItemTutorial(int slot)
	{
		EquipItem(slot, true);
	}

	/// <summary>
	/// Marks the item owned again. A tutorial unequip takes a tutorial skill off the player; gear
	/// is put back by whoever equips the next.
	/// </summary>
	public void UnEquipItem(bool tutorial)
	{
		if (tutorial)
		{
			if (type == ItemType.Skill && m_tutorialSlot >= 0)
			{
				Skill skill = itemObject.GetComponent<Skill>();
				SkillController skillController = GameObject.FindWithTag("Player").GetComponent<SkillController>();
				if (skillController.equippedSkills[m_tutorialSlot] == skill)
				{
					skillController.UnequipSkill(m_tutorialSlot);
				}
				skill.SetSkillLevel(itemLevel);
				m_tutorialSlot = -1;
			}
			return;
		}

		SetState(State.Owned);
		UpdateBuyButton();
	}

	/// <summary>Shows the price while the item can be bought, else equip or equipped.</summary>
	public void UpdateBuyButton()
	{
		bool showPrice = type == ItemType.Consumable || type == ItemType.ForgeStone
			|| currentState == State.Locked || currentState == State.LockedAndNextInQueue;

		if (buyButtonLabel != null)
		{
			if (showPrice)
			{
				buyButtonLabel.text = cost.cost.ToString();
			}
			else
			{
				buyButtonLabel.text = Localization.Get(currentState == State.Equipped ? "STR_EQUIPPED" : "STR_EQUIP");
			}
		}
		if (currencySprite != null)
		{
			currencySprite.spriteName = cost.currency == ItemCost.CURRENCY_TYPE.Gem ? "icon_gem" : "icon_coin";
			currencySprite.alpha = showPrice ? 1 : 0;
		}
	}

	/// <summary>Reloads a consumable's saved quantity and shows it, or a forge stone's count.</summary>
	public void UpdateQtLabels()
	{
		if (type == ItemType.Consumable)
		{
			consumableCurrentQt = PlayerPrefs.GetInt(itemQtKey, consumableCurrentQt);
		}
		if (qtLabel != null)
		{
			qtLabel.text = (type == ItemType.ForgeStone ? Profile.GetMaterial(forgeStoneType) : consumableCurrentQt).ToString();
		}
	}

	/// <summary>Adds to a consumable's quantity and saves it.</summary>
	public void AddQuantity(int n)
	{
		consumableCurrentQt += n;
		PlayerPrefs.SetInt(itemQtKey, consumableCurrentQt);
		PlayerPrefs.Save();
		UpdateQtLabels();
	}

	public void SelectedGlowActive(bool active)
	{
		if (selectedGlow != null)
		{
			selectedGlow.SetActive(active);
		}
	}

	void SetState(State state)
	{
		currentState = state;
		PlayerPrefs.SetString(itemID, state.ToString());
		PlayerPrefs.Save();
	}

	void SetLevel(int level)
	{
		itemLevel = level;
		PlayerPrefs.SetInt(LevelKey, level);
		PlayerPrefs.Save();
		if (type == ItemType.Skill)
		{
			itemObject.GetComponent<Skill>().SetSkillLevel(level);
		}
	}

	/// <summary>
	/// Puts this weapon or armor on the player: the old one's stat mods (at its level) off, the
	/// model changed, this one's stat mods on.
	/// </summary>
	void ApplyToPlayer(int previousLevel)
	{
		GameObject player = GameObject.FindWithTag("Player");
		if (type == ItemType.Weapon)
		{
			ItemInfo itemInfo = new ItemInfo();
			itemInfo.itemIndex = itemIndex;
			player.SendMessage("DeactivateWeaponStatMods", previousLevel, SendMessageOptions.DontRequireReceiver);
			player.SendMessage("ChangeWeapon", itemInfo);
			player.SendMessage("ActivateWeaponStatMods", itemLevel, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			player.SendMessage("DeactivateArmorStatMods", previousLevel, SendMessageOptions.DontRequireReceiver);
			player.SendMessage("ChangeArmor", itemIndex);
			player.SendMessage("ActivateArmorStatMods", itemLevel, SendMessageOptions.DontRequireReceiver);
		}
	}

	StoreItem FindEquipped(ItemType itemType)
	{
		foreach (StoreItem item in s_items.Values)
		{
			if (item != this && item.type == itemType && item.currentState == State.Equipped)
			{
				return item;
			}
		}
		return null;
	}

	T FindInParents<T>() where T : Component
	{
		Transform t = transform;
		while (t.GetComponent<T>() == null)
		{
			t = t.parent;
		}
		return t.GetComponent<T>();
	}

	static void UpdateGoldUI()
	{
		GameObject mainCamera = GameObject.Find("_Main Camera");
		if (mainCamera != null)
		{
			mainCamera.SendMessage("UpdateGoldUI", SendMessageOptions.DontRequireReceiver);
		}
	}
}
