/*
 * Runs the tournament's random equipment draw: it picks one weapon, armor, consumable and skill
 * from prefab arrays, lets the player pay to redraw or to upgrade single slots, and equips the
 * result on the player. DrawItems rolls the indexes, stores them in PlayerPrefs under a lock key,
 * resolves them to StoreItem components and refreshes the cards and the draw button. When the lock
 * is set, Init reads those keys back so a pending draw survives a reload. The flags hasDrawn and
 * hasUpgraded gate the flow: the first draw is free, later draws are charged, and any upgrade
 * disables drawing.
 */
using UnityEngine;
using System.Collections;

public class EquipDraw : MonoBehaviour
{
    GameObject playerTarget;
    public TournamentStore tournamentStore;
    GameObject globals;
	ItemSlots itemSlots;

    public GameObject[] weapons;
    public GameObject[] armors;
    public GameObject[] consumables;
    public GameObject[] skills;

    /// <summary>
    /// Drawn indexes in slot order weapon, armor, consumable, skill; SetDrawnItems, the PlayerPrefs
    /// keys and upgrades all use this same order.
    /// </summary>
    int[] drawResults = new int[4];
    public bool[] upgrades = new bool[4];

    /// <summary>
    /// Stays set for the whole DrawItems coroutine, including the fade wait, so repeated button
    /// presses cannot start a second draw.
    /// </summary>
    bool isDrawing = false;
    public bool hasDrawn = false;
    StoreItem drawnWeapon;
    StoreItem drawnArmor;
    StoreItem drawnConsumable;
    StoreItem drawnSkill;
    /// <summary>
    /// Becomes true after the first paid upgrade and stays true until PrepareDraw; while it is set,
    /// DrawButton refuses to draw and UpdateDrawButton shows the disabled state.
    /// </summary>
    bool hasUpgraded = false;

    int randomMultiplier = 1000;

    public TournamentItemCard[] itemCards;

    [HideInInspector]
    public UIButtonState drawButton;
    public TweenScale drawButtonTween;
    [HideInInspector]
    public UISprite drawButtonBackground;
    [HideInInspector]
    public UILabel drawButtonLabel;
    [HideInInspector]
    public UILabel drawButtonLabelAgain;
    [HideInInspector]
    public UILabel drawButtonCost;
    [HideInInspector]
    public UISprite drawButtonCurrency;

    public TweenColor fade;

    private void Awake()
    {
        playerTarget = GameObject.FindWithTag("Player");
        globals = GameObject.FindWithTag("MainCamera");
        itemSlots = GameObject.Find("ItemSlots").GetComponent<ItemSlots>();
        fade.enabled = false;
    }

    void Start()
    {

    }

	/// <summary>
	/// Clears the previous draw and its upgrades in memory only; the PlayerPrefs lock and stored
	/// indexes stay as they are, so a later Init can still restore them.
	/// </summary>
	public void PrepareDraw()
	{
		hasDrawn = false;
		drawResults = new int[4];
		hasUpgraded = false;
		upgrades = new bool[4];
		
		drawnWeapon = null;
		drawnArmor = null;
		drawnConsumable = null;
		drawnSkill = null;

		drawButtonTween.enabled = true;
	}

	public void Init()
    {
        // A lock value of 1 means a draw was made and TournamentEnd has not yet cleared it, so the
        // four stored indexes are restored instead of rolling again.
        if (PlayerPrefs.GetInt(Constants.TOURNAMENT_DRAW_LOCKED_KEY, 0) == 1)
        {
            int[] results = new int[4];
            for (int i = 0; i < 4; i++)
            {
                results[i] = PlayerPrefs.GetInt(Constants.TOURNAMENT_DRAWN_ITEM_BASE_KEY + i.ToString());
            }

            SetDrawnItems(results);
            hasDrawn = true;
            tournamentStore.ActivatePlayButton();
        }

        // Upgrades are not read from PlayerPrefs, so the button and card states below reflect only
        // the in-memory upgrades array.
        UpdateDrawButton();
        UpdateItemCards();
        fade.Play(false);

        for (int i = 0; i < itemCards.Length; i++)
        {
            itemCards[i].UpdateUpgradeButton(upgrades[i]);
        }
    }

    //Button Methods
    void DrawButton()
    {
        // Once any slot is upgraded the set is fixed, and a draw already running is not started
        // again.
        if(hasUpgraded || isDrawing) return;
        StartCoroutine(DrawItems());
    }

    public IEnumerator DrawItems()
    {
        isDrawing = true;

        fade.Play(true);
        yield return new WaitForSeconds(fade.duration);
        fade.Play(false);

        // The first draw is free; a redraw runs only if Profile.Charge succeeds, otherwise the
        // buttons and cards are refreshed with the old set.
        if (!hasDrawn || (hasDrawn && Profile.Charge(Constants.TOURNAMENT_REDRAW_COST)))
        {
			drawResults = RandomizeDrawNumbers();

            PlayerPrefs.SetInt(Constants.TOURNAMENT_DRAW_LOCKED_KEY, 1);
            for (int i = 0; i < 4; i++)
            {
                PlayerPrefs.SetInt(Constants.TOURNAMENT_DRAWN_ITEM_BASE_KEY + i.ToString(), drawResults[i]);
            }

			SetDrawnItems(drawResults);
			hasDrawn = true;
			tournamentStore.ActivatePlayButton();
			globals.SendMessage("UpdateGoldUI");
		}

		UpdateDrawButton();
		UpdateItemCards();
        isDrawing = false;
	}

	/// <summary>
	/// Turns the four indexes into StoreItem components: weapon, armor and consumable prefabs hold
	/// it on a child button found by path, while skill prefabs hold it on the root object.
	/// </summary>
	void SetDrawnItems(int[] itemIndexes)
	{
		drawnWeapon = weapons[itemIndexes[0]].transform.Find("card_item_armor/Button_buy").GetComponent<StoreItem>();
        drawnArmor = armors[itemIndexes[1]].transform.Find("card_item_armor/Button_buy").GetComponent<StoreItem>();
        drawnConsumable = consumables[itemIndexes[2]].transform.Find("card_item_potion/Button_buy").GetComponent<StoreItem>();
        drawnSkill = skills[itemIndexes[3]].GetComponent<StoreItem>();
	}

    void UpgradeWeaponButton()
    {
        UpgradeItem(0);
    }

    void UpgradeArmorButton()
    {
        UpgradeItem(1);
    }

    void UpgradeConsumableButton()
    {
        UpgradeItem(2);
    }

    void UpgradeSkillButton()
    {
        UpgradeItem(3);
    }

    /// <summary>
    /// Only indexes 0 to 3 are accepted, and nothing happens before a draw or on a slot that is
    /// already upgraded.
    /// </summary>
    void UpgradeItem(int itemIndex)
    {
        if (itemIndex < 0 || itemIndex > 3) return;
        if (upgrades[itemIndex] || !hasDrawn) return;

        // Each slot of a drawn set can be upgraded once, and the cost is charged only when the
        // slot is not yet upgraded.
        if (Profile.Charge(Constants.TOURNAMENT_UPGRADE_COST))
        {
            upgrades[itemIndex] = true;
            // Setting this disables further redraws of the current set.
            hasUpgraded = true;
            UpdateDrawButton();
            UpdateItemCards();
            itemCards[itemIndex].UpdateUpgradeButton(true);
            globals.SendMessage("UpdateGoldUI");
        }
    }

    public void EquipDrawnItems()
    {
        EquipTournamentItems(drawnWeapon, drawnArmor, drawnConsumable, drawnSkill, upgrades);
    }

    int[] RandomizeDrawNumbers()
    {
        if (Constants.gameMode == Constants.GAME_MODE.TIMEATTACK || Constants.gameMode == Constants.GAME_MODE.TOURNAMENT)
        {
            if (PlayerPrefs.GetInt(Constants.TOURNAMENT_DRAW_LOCKED_KEY, 0) != 1)
            {
                // Only the first roll in time attack or tournament mode seeds the generator,
                // because DrawItems sets the lock after this call; redraws continue the same
                // sequence. The seed is the UTC day of the month plus the hour, so two moments
                // with the same sum give the same first draw.
                int seed = System.DateTime.UtcNow.Day + System.DateTime.UtcNow.Hour;
                Random.InitState(seed);
            }
        }

        // Random.Range with ints excludes its upper bound, so with 5 weapons this picks from 0 to
        // 4998, and integer division by 1000 gives an index from 0 to 4.
        int randomWeaponIndex = Random.Range(0, weapons.Length * randomMultiplier - 1) / randomMultiplier;
        int randomArmorIndex = Random.Range(0, armors.Length * randomMultiplier - 1) / randomMultiplier;
        int randomSkillIndex = Random.Range(0, skills.Length * randomMultiplier - 1) / randomMultiplier;
        int randomConsumableIndex = Random.Range(0, consumables.Length * randomMultiplier - 1) / randomMultiplier;

        // The rolls run in the order weapon, armor, skill, consumable, but the result comes back
        // in slot order, with consumable before skill.
        return new int[] { randomWeaponIndex, randomArmorIndex, randomConsumableIndex, randomSkillIndex };
    }

    public StoreItem[] DrawFreeConsumables()
    {
        // Needs at least two consumables, otherwise the loop below never finds a distinct second
        // index.
        int randomFirstIndex = Random.Range(0, consumables.Length * randomMultiplier - 1) / randomMultiplier;
        int randomSecondIndex = randomFirstIndex;
        while(randomSecondIndex == randomFirstIndex)
        {
            randomSecondIndex = Random.Range(0, consumables.Length * randomMultiplier - 1) / randomMultiplier;
        }

        StoreItem first = consumables[randomFirstIndex].transform.Find("card_item_potion/Button_buy").GetComponent<StoreItem>();
        StoreItem second = consumables[randomSecondIndex].transform.Find("card_item_potion/Button_buy").GetComponent<StoreItem>();
        return new StoreItem[2] { first, second };
    }

    public void EquipFreeConsumables(StoreItem[] consumables)
    {
        consumables[0].consumableCurrentQt += 2;
        consumables[1].consumableCurrentQt += 2;
        itemSlots.EquipConsumable(consumables[0], 0);
        itemSlots.EquipConsumable(consumables[1], 1);
    }

	void EquipTournamentItems(StoreItem weapon, StoreItem armor, StoreItem consumable, StoreItem skill, bool[] upgrades)
    {
		Debug.Log("(EquipTournamentItems)1");

        ItemInfo itemInfo = new ItemInfo();
        itemInfo.itemIndex = weapon.itemIndex;

        // Old stat modifiers are removed before the swap and the new ones added after it, with
        // argument 1 for an upgraded slot and 0 otherwise.
        playerTarget.SendMessage("DeactivateWeaponStatMods", 0, SendMessageOptions.DontRequireReceiver);
        playerTarget.SendMessage("ChangeWeapon", itemInfo);
        playerTarget.SendMessage("ActivateWeaponStatMods", upgrades[0] ? 1 : 0, SendMessageOptions.DontRequireReceiver);

        playerTarget.SendMessage("DeactivateArmorStatMods", 0, SendMessageOptions.DontRequireReceiver);
        playerTarget.SendMessage("ChangeArmor", armor.itemIndex);
        playerTarget.SendMessage("ActivateArmorStatMods", upgrades[1] ? 1 : 0, SendMessageOptions.DontRequireReceiver);

		//Consumable
		consumable.consumableCurrentQt = upgrades[2] ? 3 : 1;
        // The quantity set just above is 3 for an upgraded consumable and 1 otherwise, and it
        // replaces any existing count; the item then goes into consumable slot 0.
        itemSlots.EquipConsumable(consumable, 0);

		//Skill
		Skill equippedSkill = skill.itemObject.GetComponent<Skill>();
        // An upgraded skill is set to level 2, otherwise level 1, and is then placed in skill slot
        // 3 of the player's SkillController.
        equippedSkill.SetSkillLevel(upgrades[3] ? 2 : 1);
		playerTarget.GetComponent<SkillController>().EquipSkill(3, equippedSkill);
    }

    void UpdateItemCards()
    {
        itemCards[0].UpdateCard(drawnWeapon, upgrades[0]);
        itemCards[1].UpdateCard(drawnArmor, upgrades[1]);
        itemCards[2].UpdateCard(drawnConsumable, upgrades[2]);
        itemCards[3].UpdateCard(drawnSkill, upgrades[3]);
    }

    void UpdateDrawButton()
    {
        if (!hasDrawn)  //the first time, player can't pay to redraw, so we won't show the cost or currency; also, since there's no cost, change the label
        {
            drawButton.SetEnable(true);
            drawButton.GetComponent<UIButton>().isEnabled = true;
            drawButtonCost.alpha = 0;
            drawButtonCurrency.alpha = 0;
            drawButtonLabel.transform.localPosition = new Vector3(drawButtonLabel.transform.localPosition.x, 10, drawButtonLabel.transform.localPosition.z);
            drawButtonLabel.text = Localization.Get("STR_DRAW");
        }
        else if (hasUpgraded)
        {
            // After an upgrade the button is disabled, its scale tween is stopped and its scale is
            // reset to one, so it is left at normal size.
            drawButton.SetEnable(false);
            drawButton.GetComponent<UIButton>().isEnabled = false;
            drawButtonCost.alpha = 0;
            drawButtonCurrency.alpha = 0;
            drawButtonLabel.transform.localPosition = new Vector3(drawButtonLabel.transform.localPosition.x, 10, drawButtonLabel.transform.localPosition.z);
            drawButtonLabel.text = Localization.Get("STR_DRAW_DISABLED");
            drawButtonTween.transform.localScale = Vector3.one;
            drawButtonTween.enabled = false;
        }
        else //the player has already drawn, he'll have to pay to redraw; show the cost and currency
        {
            if (drawButton != null)
            {
                drawButton.SetEnable(true);
            }
            drawButtonCost.text = Constants.TOURNAMENT_REDRAW_COST.cost.ToString();
            drawButton.GetComponent<UIButton>().isEnabled = true;
            drawButtonCost.alpha = 1;

            drawButtonCurrency.spriteName = (Constants.TOURNAMENT_REDRAW_COST.currency == ItemCost.CURRENCY_TYPE.Gem) ? "icon_gem" : "icon_coin";
            drawButtonCurrency.alpha = 1;

            // The label moves up from y 10 to 25 to make room for the cost and currency icon,
            // which are now visible.
            drawButtonLabel.transform.localPosition = new Vector3(drawButtonLabel.transform.localPosition.x, 25, drawButtonLabel.transform.localPosition.z);
            drawButtonLabel.text = Localization.Get("STR_DRAW_AGAIN");
        }
    }
}
