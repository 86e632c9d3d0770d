/*
 * Manages ITEM_MAX_SLOTS equipment slots for store items, drawing their icons and counts and
 * applying their stat modifiers and effects to the player. While Time.timeScale is zero, selecting
 * an item equips it into the lowest free slot, or makes the borders glow until a slot button picks
 * one; during play a slot button uses its item. Accessories apply their modifier as soon as they
 * are equipped, while consumables apply theirs on use and decrement a quantity saved to
 * PlayerPrefs. The itemInUse flags lock a slot until Update sees a timed modifier run out or
 * NewGameStarted clears them.
 */
using UnityEngine;

public class ItemSlots : MonoBehaviour {

	/// <summary>
	/// Sizes every per-slot array when the fields initialise, so changing it afterwards does not
	/// resize them.
	/// </summary>
	public static int ITEM_MAX_SLOTS = 3;

	private GameObject playerTarget	= null;
	private GameObject globalsTarget = null;
	private StatController playerStatCtrl;

	[HideInInspector]
	public GameObject closeButton;
	[HideInInspector]
	public GameObject itemSlotsGrid;

	private StoreItem selectedItem;
	private string selectedItemID;
	public TweenPosition panelTween;
	
	private StoreItem[] consumableItems;
	public StoreItem[] equippedItems = new StoreItem[ITEM_MAX_SLOTS];
	[HideInInspector]
	public UISprite[] equippedItemsIcons = new UISprite[ITEM_MAX_SLOTS];
	[HideInInspector]
	public UILabel[] equippedItemsQtLabel = new UILabel[ITEM_MAX_SLOTS];
	[HideInInspector]
	public UISprite[] equippedItemsQtBg = new UISprite[ITEM_MAX_SLOTS];
	
	[HideInInspector]
	public GameObject[] equippedItemsBorder = new GameObject[ITEM_MAX_SLOTS];
	private TweenColor[] equippedItemsBorderTween = new TweenColor[ITEM_MAX_SLOTS];
	
	private GameObject[] instatiatedEffect = new GameObject[ITEM_MAX_SLOTS];
	/// <summary>
	/// True while a slot's whole-level or timed item is active; it blocks reuse and replacement of
	/// that slot.
	/// </summary>
	private bool[] itemInUse = new bool[ITEM_MAX_SLOTS];
	
	/// <summary>
	/// Tracks whether Time.timeScale is non-zero, refreshed each Update; a zero time scale counts
	/// as out of play.
	/// </summary>
	bool inGame;
	
	Color colorActive = new Color(1,1,1);
	Color colorGreyed = new Color(.2f,.2f,.2f);
	Color colorBlack = new Color(.0f,.0f,.0f);
	
	GameObject freeGoldButton;

	private void Awake() {
		panelTween = GetComponent<TweenPosition>();
		
		for (int i = 0;i < ITEM_MAX_SLOTS;i++) {
			// Border objects must already be assigned here, since their TweenColor components are
			// cached from them.
			equippedItemsBorderTween[i] = equippedItemsBorder[i].GetComponent<TweenColor>();
		}
	}

	// Use this for initialization
	void Start () {
		initPlayerTarget();
		
		for (int i = 0;i < itemInUse.Length;i++) {
			itemInUse[i] = false;
			equippedItemsBorderTween[i].enabled = false;
		}
		
		// The panel starts hidden, by way of the main camera object.
		globalsTarget.SendMessage("ShowItemSlots",false);		
	}

	
	void initPlayerTarget() {
		if (playerTarget == null) {
			playerTarget = GameObject.FindWithTag("Player");
		}
		if (globalsTarget == null) {
			globalsTarget = GameObject.Find("_Main Camera");
		}

		if (playerStatCtrl == null) {
			playerStatCtrl = playerTarget.GetComponent<StatController>();
		}
	}
	
	public void NewGameStarted() {
		for (int i = 0;i < ITEM_MAX_SLOTS;i++) {
			// Strips modifiers and effects still active from the last run so they do not carry
			// over.
			if (itemInUse[i]) {
				RemoveModifier(i);
				itemInUse[i] = false;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		// Redraws once on the frame time resumes, so icons switch to their in-play look.
		if (!inGame && Time.timeScale > 0) {
			inGame = true;
			UpdateSlotShow();
		}
		
		inGame = (Time.timeScale == 0) ? false : true;
		
		for (int i = 0;i < ITEM_MAX_SLOTS;i++) {
			// A timed item ends once its modifier's Duration is no longer positive, and the slot
			// can be used again.
			if (itemInUse[i] && equippedItems[i].consumableDuration > 0 && equippedItems[i].consumableModifier.Duration <= 0) {
				itemInUse[i] = false;
				UpdateSlotShow();
			}
		}
		
	}
	
	void Slot1Button() {
		SlotButtons(0);
	}
	
	void Slot2Button() {
		SlotButtons(1);
	}
	
	void Slot3Button() {
		SlotButtons(2);
	}
	
	/// <summary>
	/// Out of play a press equips the pending selection into this slot unless that slot's item is
	/// active; in play it uses the slot's item if there is one.
	/// </summary>
	void SlotButtons(int slot) {
		if (!inGame) {
			if (selectedItem != null) {
				if (itemInUse[slot]) return;
				EquipConsumable(selectedItem,slot);
				selectedItem = null;
				BorderGlow(false);
			}
		}
		else {
			if (equippedItems[slot] != null) {
				UseConsumable(slot);
			}
		}
	}
	
	void CloseButton() {
		globalsTarget.SendMessage("ShowItemSlots",false);		
	}
	
	
	
	public void EquipConsumable(StoreItem item, int slot) {
		
		if (slot < 0 || slot >= ITEM_MAX_SLOTS) {
			Debug.Log("(ItemSlots) Error: Trying to equip an item in an unusable slot(" + slot + ")",this);
			return;
		}
		
		// An active item can't be replaced; any other current item is unequipped first.
		if (equippedItems[slot] != null) {
			if (itemInUse[slot]) return;
			UnequipConsumable(slot);
		}
		
		// An item may occupy only one slot, so any other slot holding it is emptied before it
		// moves here.
		for (int i = 0;i < ITEM_MAX_SLOTS;i++) {
			if (equippedItems[i] == item) UnequipConsumable(i);
		}
		
		equippedItems[slot] = item;		

		// The store-side equip and buy-button refresh are skipped in hardcore, gatekeeper and
		// guardian modes.
		if (
			Constants.gameMode != Constants.GAME_MODE.HARDCORE && 
			Constants.gameMode != Constants.GAME_MODE.GATEKEEPER &&
			Constants.gameMode != Constants.GAME_MODE.GUARDIAN
		) {
			equippedItems[slot].EquipItem(slot,false);
			equippedItems[slot].UpdateBuyButton();
		}
		
		// Accessories act passively, so their modifier starts on equip rather than on use.
		if (item.type == StoreItem.ItemType.Accessory) ActivateModifier(slot);
		
		UpdateSlotShow();
	}
	
	public void AutoEquipConsumable(StoreItem item) {
		int firstFreeSlot = ITEM_MAX_SLOTS;
		
		// Walking down from the last slot leaves firstFreeSlot at the lowest empty index: with
		// slots [A, empty, empty] it ends at 1. An item already in any slot stops the search and
		// stays put.
		for (int i = ITEM_MAX_SLOTS - 1;i >= 0;i--) {
			if (equippedItems[i] == item) {
				BorderGlow(false);
				return;
			}
			
			if (equippedItems[i] == null) {
				firstFreeSlot = i;
			}
		}
		
		if (firstFreeSlot < ITEM_MAX_SLOTS) {
			EquipConsumable(item,firstFreeSlot);
			BorderGlow(false);
		}
		else {
			// With no free slot the borders glow, and the item stays selected for SlotButtons to
			// place.
			BorderGlow(true);
		}
		
	}
	
	public void UnequipConsumable(int slot) {
		if (equippedItems[slot] == null) {
			return;
		}
		
		// Accessories hold an active modifier while equipped, so it is removed before the slot is
		// cleared.
		if (equippedItems[slot].type == StoreItem.ItemType.Accessory) RemoveModifier(slot);
		
		equippedItems[slot].UnEquipItem(false);
		equippedItems[slot] = null;
		UpdateSlotShow();
	}
	
	public void SelectConsumable(StoreItem item) {
		selectedItem = item;
		selectedItemID = selectedItem.itemID;
		globalsTarget.SendMessage("ShowItemSlots",true);
		AutoEquipConsumable(item);
	}
	
	public void UseConsumable(int slot) {
		
		StoreItem itemToUse = equippedItems[slot];
		
		if (itemToUse.consumableCurrentQt > 0) {
			
		
			// Whole-level and timed items can't stack: a second use is refused while the first is
			// active. Instant items skip this check and can be used back to back.
			if (itemToUse.consumableWholeLevel || itemToUse.consumableDuration > 0) {
				
				if (itemInUse[slot]) return;
				itemInUse[slot] = true;
				
			}
			
			ActivateModifier(slot);
			
			itemToUse.consumableCurrentQt--;
		
			if (itemToUse.consumableIsPotion == true) {
				AchievementsManager.instance.AddToKey("PotionsUsedCount", 1, true, true);
				ChallengeManager.instance.AddCount(1, Challenge.CHALLENGE_TYPE.CH_USED_POTIONS);
			}
			else {
			    AchievementsManager.instance.AddToKey("ScrollRuneUsedCount", 1, true, true);
				ChallengeManager.instance.AddCount(1, Challenge.CHALLENGE_TYPE.CH_USED_RUNES);
			}
			
		    // PLAYGAMES EVENT
		    PlayEvents.IncrementItemEvent(
		            (int)itemToUse.type,
		            DemonsUtils.GetItemIndex(itemToUse.itemID),
		            0, //gear upgrade level
		            1  //quantity use case when being used
		        );

			// The new count goes under the item's own key; Save below runs even when nothing was
			// used.
			PlayerPrefs.SetInt(itemToUse.itemQtKey,itemToUse.consumableCurrentQt);
			
		}
		
		PlayerPrefs.Save();
		UpdateSlotShow();
	}
	
	public void ShowSlots(bool show) {
		
		// The button is looked up only while still null, and never in hardcore or guardian mode,
		// where it stays null and is left alone.
		if (freeGoldButton == null && Constants.gameMode != Constants.GAME_MODE.HARDCORE && Constants.gameMode != Constants.GAME_MODE.GUARDIAN)
			freeGoldButton = GameObject.Find("ButtonFreeGemsGold");

		if (show) {
			if (freeGoldButton != null)
				freeGoldButton.SetActive(false);
			
			itemSlotsGrid.SetActive(true);
			closeButton.SetActive(true);
			
			panelTween.Play(true);
		}
		else {
			if (freeGoldButton != null)
				freeGoldButton.SetActive(true);
			
			panelTween.Play(false);
			BorderGlow(false);
		}
		
		UpdateSlotShow();
	}
	
	public void UpdateSlotShow() {
		
		for (int i = 0;i < ITEM_MAX_SLOTS;i++) {	
			
			//defaults to empty
			equippedItemsQtBg[i].alpha = 0;
			equippedItemsQtLabel[i].text = "";
			equippedItemsIcons[i].color = colorBlack;
			
			if (equippedItems[i] != null) {
				
				var item = equippedItems[i];
				// Every equipped itemID needs an entry in the icon dictionary, or this lookup
				// throws.
				equippedItemsIcons[i].spriteName = IconDictionary.consumableID_IconsDct[item.itemID];
				equippedItemsIcons[i].color = colorActive;
				
				if (item.type == StoreItem.ItemType.Consumable) {		
					equippedItemsQtBg[i].alpha = .7f;
					equippedItemsQtLabel[i].text = item.consumableCurrentQt.ToString();
				}
				
				// In play a consumable is greyed when used up or active; out of play only the
				// active state greys it.
				if (inGame) {
					if (item.type == StoreItem.ItemType.Consumable) {
						if (item.consumableCurrentQt <= 0) equippedItemsIcons[i].color = colorGreyed;
						
						if (itemInUse[i]) equippedItemsIcons[i].color = colorGreyed; 
					}
				}
				else {
					if (item.type == StoreItem.ItemType.Consumable) {
						if (itemInUse[i]) equippedItemsIcons[i].color = colorGreyed;
					}
				}
				
			}
			
		}
		
		// In play the close button is hidden and any border glow stops.
		if (inGame) {
			if (closeButton != null) {
				closeButton.SetActive(false);
			}
			BorderGlow(false);
		}
	}
	
	public void ActivateModifier(int slot) {
		Debug.Log("(ActivateModifier) Activating effect of " + equippedItems[slot].itemID);
		
		initPlayerTarget();
		
		if (equippedItems[slot].type == StoreItem.ItemType.Accessory) {
			// Accessories get a fresh modifier built from their level and duration; consumables
			// reuse their stored modifier with Duration reset, so each use restarts its timer.
			equippedItems[slot].consumableModifier = equippedItems[slot].accessoryModifier.TransformToStatModifier(equippedItems[slot].itemLevel,equippedItems[slot].consumableDuration);
		}
		else {
			equippedItems[slot].consumableModifier.Duration = equippedItems[slot].consumableDuration;
		}
		
		playerStatCtrl.AddModifier(equippedItems[slot].consumableModifier);
		
		ActivateEffect(slot);
		
	}
	
	public void RemoveModifier(int slot) {
		
		// Removes the modifier object stored on the slot's item, so the item must not change
		// between activation and removal.
		playerStatCtrl.RemoveModifier(equippedItems[slot].consumableModifier);
		
		RemoveEffect(slot);
		
	}
	
	private void ActivateEffect(int slot) {
		if (equippedItems[slot].consumableEffect != null) {
			instatiatedEffect[slot] = (GameObject) Instantiate(equippedItems[slot].consumableEffect);
			instatiatedEffect[slot].transform.parent = playerTarget.transform;
			instatiatedEffect[slot].transform.localPosition = new Vector3(0,equippedItems[slot].consumableEffectOffsetY,0);
			
			// Consumable effects destroy themselves after the item's duration, or after the
			// particle system's duration for instant items; accessory effects stay until
			// RemoveModifier.
			if (equippedItems[slot].type == StoreItem.ItemType.Consumable) {
				if (equippedItems[slot].consumableDuration > 0) {
					RemoveEffect(slot,equippedItems[slot].consumableDuration);
				}
				else {
					RemoveEffect(slot,instatiatedEffect[slot].GetComponent<ParticleSystem>().duration);
				}
			}
			
		}
		
		if (equippedItems[slot].consumableAudioEffect != null) {
			GetComponent<AudioSource>().PlayOneShot(equippedItems[slot].consumableAudioEffect);
		}
		
	}
	
	private void RemoveEffect(int slot) {
		// A delay of zero destroys the effect without waiting.
		RemoveEffect(slot,0);
	}
	
	private void RemoveEffect(int slot, float timeToRemove) {
		if (instatiatedEffect[slot] != null) Destroy(instatiatedEffect[slot],timeToRemove);
	}
	
	public void BorderGlow(bool play) {
		for (int i = 0;i < ITEM_MAX_SLOTS;i++) {
			if (play) {
				equippedItemsBorderTween[i].Play(true);
			}
			else {
				// Stopping resets each border to white and disables its tween; starting plays
				// every border's tween.
				if (equippedItemsBorder[i] != null) {
					equippedItemsBorder[i].GetComponent<UISprite>().color = colorActive;
					equippedItemsBorderTween[i].enabled = false;
				}
			}
		}	
	}
	
	public int FindEquippedSlot(StoreItem item) {
		for (int i = 0;i < ITEM_MAX_SLOTS;i++) {
			if (equippedItems[i] == item) {
				return i;
			}
		}
		
		// -1 means the item is in no slot.
		return -1;
		
	}
}
