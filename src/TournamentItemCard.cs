/*
 * Displays one slot of the tournament draw, either as a placeholder or as the drawn item's name,
 * icon and stats, along with the state of that slot's upgrade button. UpdateCard picks the data
 * source by item type. It reads weapon, armor and consumable names and icons from sibling objects
 * on the item's store card, and skill data from its Skill component. Stat rows are existing
 * children of statList, filled from the front and switched off past the stat count.
 */
using UnityEngine;

public class TournamentItemCard : MonoBehaviour
{
    /// <summary>
    /// Set from the drawn item in UpdateCard; before any item is drawn it names the slot on the
    /// placeholder and decides whether the upgrade star can appear.
    /// </summary>
    public StoreItem.ItemType itemType;
    public GameObject itemCard;
    public UILabel itemNameLabel;
    public UILabel questionLabel;
    public UISprite itemSprite;

    [HideInInspector]
    public UIButtonState upgradeButton;
    [HideInInspector]
    public UILabel upgradeButtonLabel;
    [HideInInspector]
    public UILabel upgradeButtonCost;
    [HideInInspector]
    public UISprite upgradeButtonCurrency;
    [HideInInspector]
    public UISprite upgradeStar;

    public Transform statList;

    public UILabel descriptionLabel;

    public UILabel quantityLabel;

    void Start()
    {

    }

    public void UpdateCard(StoreItem item, bool upgraded)
    {
        // With no item, the card body is hidden and the question label is shown, labelled with the
        // configured item type.
        if (item == null)
        {
            itemCard.SetActive(false);
            questionLabel.alpha = 1;
            itemNameLabel.text = itemType.ToString();
            return;
        }

        itemType = item.type;
        itemCard.SetActive(true);
        questionLabel.alpha = 0;
        
        switch (itemType)
        {
            case StoreItem.ItemType.Weapon:
                // Weapon and armor cards read their name key and thumbnail sprite from objects
                // next to the StoreItem button under its parent.
                itemNameLabel.text = Localization.Get(item.gameObject.transform.parent.Find("label_item_name").GetComponent<UILocalize>().key);
                itemSprite.spriteName = item.gameObject.transform.parent.Find("sprite_item_thumb").GetComponent<UISprite>().spriteName;

                UpdateStats(item.itemObject.GetComponent<ItemBuffs>(), itemType, upgraded);
                break;
            case StoreItem.ItemType.Armor:
                itemNameLabel.text = Localization.Get(item.gameObject.transform.parent.Find("label_item_name").GetComponent<UILocalize>().key);
                itemSprite.spriteName = item.gameObject.transform.parent.Find("sprite_item_thumb").GetComponent<UISprite>().spriteName;

                UpdateStats(item.itemObject.GetComponent<ItemBuffs>(), itemType, upgraded);
                break;
            case StoreItem.ItemType.Consumable:
                itemNameLabel.text = Localization.Get(item.gameObject.transform.parent.Find("label_item_name").GetComponent<UILocalize>().key);
                // Consumables take their icon from a lookup keyed by item ID instead of the store
                // card thumbnail.
                itemSprite.spriteName = IconDictionary.consumableID_IconsDct[item.itemID];

                descriptionLabel.text = Localization.Get(item.gameObject.transform.parent.Find("label_description").GetComponent<UILocalize>().key);

                // The shown count matches EquipTournamentItems, which gives 3 uses when upgraded
                // and 1 otherwise.
                quantityLabel.text = upgraded ? "3" : "1";

                break;
            case StoreItem.ItemType.Skill:
                itemNameLabel.text = Localization.Get(item.itemObject.GetComponent<Skill>().skillID + "_NAME");
                itemSprite.spriteName = item.itemObject.GetComponent<Skill>().skillID;
                
                // Skills use the overload that computes values from the skill level rather than
                // from ItemBuffs.
                UpdateStats(item, upgraded);
                break;
        }
    }

    void UpdateStats(ItemBuffs buffs, StoreItem.ItemType itemType, bool upgraded)
    {
        // Stat rows beyond the buff count are deactivated, and the rows in use are turned back on.
        int length = buffs.buffsByLevel.Length;
        for (int i = 0; i < statList.childCount; i++)
        {
            Transform t = statList.GetChild(i);
            UISprite icon = t.Find("StatIcon").GetComponent<UISprite>();
            UILabel label = t.Find("StatLabel").GetComponent<UILabel>();

            if (i < length)
            {
                t.gameObject.SetActive(true);
                icon.spriteName = IconDictionary.statName_IconsDct[buffs.buffsByLevel[i].StatName];

                // Each buff holds amounts per level; index 1 is used when upgraded and index 0
                // otherwise.
                float amount = buffs.buffsByLevel[i].Amount[upgraded ? 1 : 0];

                switch (buffs.buffsByLevel[i].ModifierType)
                {
                    case StatModifierType.Flat:
                        // Amounts above zero get a plus sign and the first color tag, and amounts
                        // of zero or less get the second tag; the two-digit format turns 5 into
                        // +05 and -3 into -03.
                        label.text = (amount > 0) ? "[3ce900]" + "+" + amount.ToString("00") : "[e90000]" + amount.ToString("00");
                        break;
                    case StatModifierType.Percent:
                        label.text = (amount > 0) ? "[3ce900]" + Localization.Get("STR_MAX_LEVEL") + " " + "+" + amount.ToString() : "[e90000]" + Localization.Get("STR_MAX_LEVEL") + amount.ToString();
                        break;
                    case StatModifierType.PerSec:
                        // Per-second amounts get no color tag, only a plus sign when positive and
                        // a /sec suffix.
                        label.text = (amount > 0) ? "+" + amount.ToString() + "/sec" : amount.ToString() + "/sec";
                        break;
                }
            }
            else
            {
                t.gameObject.SetActive(false);
            }
        }
    }

    void UpdateStats(StoreItem storeItem, bool upgraded)
    {
        int length = storeItem.statsToShow.Length;
        for (int i = 0; i < statList.childCount; i++)
        {
            Transform t = statList.GetChild(i);
            UISprite icon = t.Find("StatIcon").GetComponent<UISprite>();
            UILabel label = t.Find("StatLabel").GetComponent<UILabel>();

            if (i < length)
            {
                t.gameObject.SetActive(true);
                icon.spriteName = ItemUpgrade.statIconsDct[storeItem.statsToShow[i]];
                // Upgraded skills are evaluated at level 2 and others at level 1, through the
                // ItemUpgrade component on the object named _Main Camera.
                string amount = GameObject.Find("_Main Camera").GetComponent<ItemUpgrade>().GetAmountByType(storeItem.statsToShow[i], storeItem.itemObject.GetComponent<Skill>(), upgraded ? 2 : 1).ToString();
                // A duration that formats as exactly 0 is shown as the localized instant text.
                if (storeItem.statsToShow[i] == ItemUpgrade.UpgradeType.SkillDuration && amount == "0")
                {
                    amount = Localization.Get("STR_STAT_DURATION_INSTANT");
                }
                label.text = amount;
            }
            else
            {
                t.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Switches between the buyable state, which shows cost and currency, and the upgraded state,
    /// moving the label from y 12 down to 4 once the cost is hidden.
    /// </summary>
    public void UpdateUpgradeButton(bool upgraded)
    {
        if (!upgraded)
        {
            upgradeButton.SetEnable(true);
            upgradeButtonLabel.text = Localization.Get("STR_UPGRADE").ToUpper();
            upgradeButtonLabel.transform.localPosition = new Vector3(upgradeButtonLabel.transform.localPosition.x, 12, upgradeButtonLabel.transform.localPosition.z);
            upgradeButtonCost.text = Constants.TOURNAMENT_UPGRADE_COST.cost.ToString();
            upgradeButtonCost.alpha = 1;
            upgradeButtonCurrency.spriteName = (Constants.TOURNAMENT_UPGRADE_COST.currency == ItemCost.CURRENCY_TYPE.Coin) ? "icon_coin" : "icon_gem";
            upgradeButtonCurrency.alpha = 1;
            upgradeStar.alpha = 0;
        }
        else
        {
            upgradeButton.SetEnable(false);
            upgradeButtonLabel.transform.localPosition = new Vector3(upgradeButtonLabel.transform.localPosition.x, 4, upgradeButtonLabel.transform.localPosition.z);
            upgradeButtonLabel.text = Localization.Get("STR_UPGRADED").ToUpper();
            upgradeButtonCost.alpha = 0;
            upgradeButtonCurrency.alpha = 0;
            // Consumable upgrades show through their quantity, so only other types light the star.
            if (itemType != StoreItem.ItemType.Consumable)
            {
                upgradeStar.alpha = 1;
            }
        }
    }
}
