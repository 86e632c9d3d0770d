/*
 * Scrolls a store UIScrollView to category or sequence slots by starting a SpringPanel toward a
 * computed target. Awake caches most category offsets from named scene objects, while the gold and
 * gem offsets are looked up on each call. SnapToSequence keeps a rotating slot index in
 * PlayerPrefs and snaps through the coroutine, which sets the time scale to 1 for the wait and to
 * 0 afterward.
 */
using UnityEngine;
using System.Collections;

public class StoreScroll : MonoBehaviour
{

    UIScrollView panel;
    /// <summary>
    /// Each snap method overwrites this before use.
    /// </summary>
    Vector3 position = new Vector3(-8165.266f, 0, -47.86f);
    
	public GameObject lastItem;
	public GameObject[] iapCards;

    float hardness = 5;
	bool updated;

    public enum SEQUENCES
    {
        fromStore = 5,
        fromGame = 1
    }

	/// <summary>
	/// Snap positions for each button in the store view
	/// </summary>
	float[] snapPositions = new float[7];

	/// <summary>
	/// The slots SnapToSequence snaps to, indexed by the counter stored in PlayerPrefs.
	/// </summary>
	public Transform[] snapSequentialItemsPositions = new Transform[6];
	
	
    #region BUILD-IN EVENTS

	void Awake()
	{
		panel = GetComponent<UIScrollView>();
		// Each offset is 5 minus the item's local x, so an item at x 305 gives a panel x of -300.
		// GameObject.Find returns null for missing or inactive objects, and .transform would then
		// throw.
		snapPositions [2] = (GameObject.Find("000Consumable01").transform.localPosition.x - 5) * -1;
		snapPositions [3] = (GameObject.Find("000Material01").transform.localPosition.x - 5) * -1;
		snapPositions [4] = (GameObject.Find("02Accessory01").transform.localPosition.x - 5) * -1;
		snapPositions [5] = (GameObject.Find("00Weapon00").transform.localPosition.x - 5) * -1;
		snapPositions [6] = (GameObject.Find("01Armor01").transform.localPosition.x - 5) * -1;

		// In the no-gem build the IAP cards are hidden here, and SnapToGold targets the
		// gold-for-gems item instead.
		if (Constants.IAP_VERSION == Constants.IAP_VERSIONS.NO_GEM_VERSION) {
			foreach(GameObject iapCard in iapCards)
			{
				iapCard.SetActive(false);
			}

		}
	}


    #endregion

    public void SnapToGold()
    {

		if (Constants.IAP_VERSION == Constants.IAP_VERSIONS.NO_GEM_VERSION) {
			snapPositions [0] = (GameObject.Find ("04GoldForGems01").transform.localPosition.x - 5) * -1;
						} else {
				snapPositions [0] = (GameObject.Find ("04Gold01").transform.localPosition.x - 5) * -1;
				}
		// Every category snap uses the same y and z; only x changes.
		position = new Vector3 (snapPositions [0], -240, -47.86f);
        SpringPanel.Begin(panel.gameObject, position, hardness);
    }

    public void SnapToGem()
    {
		snapPositions [1] = (GameObject.Find ("05Gems01").transform.localPosition.x - 5) * -1;
		position = new Vector3 (snapPositions [1], -240, -47.86f);
        SpringPanel.Begin(panel.gameObject, position, hardness);
    }

    public void SnapToPotions()
    {
		position = new Vector3 (snapPositions [2], -240, -47.86f);
        SpringPanel.Begin(panel.gameObject, position, hardness);
    }

    public void SnapToElements()
    {
		position = new Vector3 (snapPositions [3], -240, -47.86f);
        SpringPanel.Begin(panel.gameObject, position, hardness);
    }

    public void SnapToPermanentItems()
    {
		position = new Vector3 (snapPositions [4], -240, -47.86f);
        SpringPanel.Begin(panel.gameObject, position, hardness);
    }

    public void SnapToWeapons()
    {
		position = new Vector3 (snapPositions [5], -240, -47.86f);
        SpringPanel.Begin(panel.gameObject, position, hardness);
		}

    public void SnapToArmor()
    {
		position = new Vector3 (snapPositions [6], -240, -47.86f);
        SpringPanel.Begin(panel.gameObject, position, hardness);
    }
    
    /// <summary>
    /// Passing true as parameter will snap to item sequence for gameplay, and false for snapping to item sequence for store
    /// </summary>
    /// <param name="fromGame"></param>
    public void SnapToSequence(bool fromGame)
    {
        var sequence = fromGame ? SEQUENCES.fromGame : SEQUENCES.fromStore;

        // The key is the enum name plus "Sequence", for example "fromStoreSequence", and it
        // defaults to 0.
        var sequenceNumber = PlayerPrefs.GetInt(sequence + "Sequence", 0);
        // The counter runs 0..(int)sequence inclusive, so the store cycles six slots (0-5) and
        // gameplay two (0-1); snapSequentialItemsPositions must hold at least six entries.
        var nextSaveSequence = (sequenceNumber + 1) > (int)sequence ? 0 : (sequenceNumber + 1);
        // The old value is used for this snap and the next one is saved. With 5 stored for the
        // store, slot 5 is shown and 0 is saved.
        PlayerPrefs.SetInt(sequence + "Sequence", nextSaveSequence);

		// Uses the same 5-minus-x rule as Awake.
		position = new Vector3(snapSequentialItemsPositions[sequenceNumber].localPosition.x * -1 + 5, -240, -47.86f);

		StartCoroutine (SnapWithDelay (position, sequence == SEQUENCES.fromStore ? 0.25f : 0));
    }

	/// <summary>
	/// Snap with a delay, if any.
	/// </summary>
	/// <returns>The coroutine enumerator.</returns>
	/// <param name="position">Position.</param>
	/// <param name="delay">Delay</param>
	public IEnumerator SnapWithDelay(Vector3 position, float delay)
	{
		// WaitForSeconds uses scaled time, so the delay would never pass at scale 0.
		Time.timeScale = 1;
		yield return new WaitForSeconds (delay);
		SpringPanel.Begin(gameObject, position, hardness);
		Time.timeScale = 0;
	}
}
