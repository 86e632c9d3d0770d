/*
 * Popup that offers two random consumables in exchange for a rewarded video. Display(true) draws a
 * fresh pair before showing the popup. Watching hides it and, on reward, restocks both consumable
 * slots with the pair, while cancelling just hides it. Both paths raise onActionComplete so the
 * owner can continue.
 */
using System;
using UnityEngine;
using Yoonity;

public class FreeItemsPopup : MonoBehaviour
{
    [SerializeField]
    UIButton m_watchButton;

    [SerializeField]
    UIButton m_watchButton2;

    [SerializeField]
    UIButton m_cancelButton;

    [SerializeField]
    string[] m_items;

    [SerializeField]
    UILabel[] m_labels;

    [SerializeField]
    UISprite[] m_icons;

    ItemSlots itemSlots;

    /// <summary>
    /// Indices into m_items for the two offered consumables, chosen by DrawItems and read by
    /// CreditPowerUps.
    /// </summary>
    int[] items = new int[2];

    public event Action onActionComplete;

    void Start()
    {
        m_watchButton.onClick.Add(new EventDelegate(OnWatchClick));
        m_watchButton2.onClick.Add(new EventDelegate(OnWatchClick));
        m_cancelButton.onClick.Add(new EventDelegate(OnCancelClick));
        itemSlots = GameObject.Find("ItemSlots").GetComponent<ItemSlots>();
    }
    
    public void Display(bool value)
    {
        if (value)
        {
            DrawItems();
        }

        if (gameObject.activeSelf != value)
        {

            gameObject.SetActive(value);
        }
    }
    
    void OnWatchClick()
    {
        Display(false);
        // If no video is available, AdsManager stores no callback, so neither crediting nor
        // onActionComplete happens from this click.
        AdsManager.DisplayRewardVideo(()=>
            {
                // Any exception while crediting is logged, so onActionComplete still fires.
                try
                {
                    CreditPowerUps();
                }
                catch (Exception e)
                {
                    Debug.Log(e.Message + "\n" + e.StackTrace);
                }

                onActionComplete.Fire();
            }, "free_consumables");
    }

    public void OnCancelClick()
    {
        Display(false);

        onActionComplete.Fire();
    }

    void CreditPowerUps()
    {
        // Both consumable slots are emptied first; then each drawn item gets one more unit and is
        // selected.
        itemSlots.UnequipConsumable(0);
        itemSlots.UnequipConsumable(1);

        for(int i=0; i<2; i++)
        {
            string itemID = m_items[items[i]];
            StoreItem storeItem = StoreItem.GetItem(itemID);
            storeItem.AddQuantity(1);
            itemSlots.SelectConsumable(storeItem);
            // The popup is shown once per item, so twice per reward.
            PopUpManager.GetInstance().Show(Localization.Get("STR_MAT_WATCH_VIDEO_TITLE"), Localization.Get("STR_FREE_CONSUMABLE_SUCESS"), PopUpManager.PopUpButtons.OK);
        }
    }

    void DrawItems()
    {
        Debug.Log("DrawItems 1");
        // Reseeds Unity's global random generator with the tick count truncated to int, which also
        // affects every later Random call in the game.
        UnityEngine.Random.InitState((int)DateTime.UtcNow.Ticks);

        // Range(0, 129) yields 0..128, and dividing by 10 gives 0..12; for example, 57 gives 5 and
        // 128 gives 12. Indices 0..11 each get 10 chances and 12 gets 9, so m_items needs at least
        // 13 entries.
        items[0] = UnityEngine.Random.Range(0, 129) / 10;
        items[1] = UnityEngine.Random.Range(0, 129) / 10;

        Debug.Log("DrawItems 2  item1 / item2 : " + items[0] + " / " + items[1]);

        // Redraws the second index until it differs, so the pair is always two distinct items.
        while (items[0] == items[1])
        {
            items[1] = UnityEngine.Random.Range(0, 129) / 10;
        }

        Debug.Log("DrawItems 3");

        m_icons[0].spriteName = IconDictionary.consumableID_IconsDct[m_items[items[0]]];
        m_icons[1].spriteName = IconDictionary.consumableID_IconsDct[m_items[items[1]]];

        Debug.Log("DrawItems 4 : STR_SHOP_CONSUMABLE_" + string.Format("{0:00}", items[0] + 1));
        Debug.Log("DrawItems 4 : STR_SHOP_CONSUMABLE_" + string.Format("{0:00}", items[1] + 1));

        // Keys use the 1-based index padded to two digits, so index 4 gives
        // STR_SHOP_CONSUMABLE_05. Labels 3..5 describe the first item and 6..8 the second, so
        // m_labels needs at least nine entries.
        m_labels[3].text = Localization.Get("STR_SHOP_CONSUMABLE_" + string.Format("{0:00}", items[0] + 1));
        m_labels[4].text = Localization.Get("STR_SHOP_CONSUMABLE_DESC_" + string.Format("{0:00}", items[0] + 1));
        m_labels[5].text = "1";

        m_labels[6].text = Localization.Get("STR_SHOP_CONSUMABLE_" + string.Format("{0:00}", items[1] + 1));
        m_labels[7].text = Localization.Get("STR_SHOP_CONSUMABLE_DESC_" + string.Format("{0:00}", items[1] + 1));
        m_labels[8].text = "1";

        Debug.Log("DrawItems 5");

    }
}
