/*
 * Drives the world-selection screen. On Start it builds one card per world under an NGUI grid,
 * totals saved stars and shows ads outside the tutorial. On the first LateUpdate it pushes star
 * counts to achievements, works out which world the star total unlocks and saves. SelectWorld and
 * SelectLevel keep the chosen indices and refresh the three-star time label, and the load methods
 * hand those indices to the dungeon objects, regenerate the level and log the choice. The static
 * instance is set in Awake and cleared in OnDestroy.
 */
using UnityEngine;

public class WorldGrid : MonoBehaviour
{
	public static WorldGrid instance;
	GameObject dungeon;
	DungeonManager dManager;
	/// <summary>
	/// One less than the dungeon's world text assets; bounds card creation, star totals and unlock
	/// checks.
	/// </summary>
	int worldCount;
	GameObject newCard;
	public GameObject card;
	public GameObject grid;
	public int selectedWorldIndex = 0;
	/// <summary>
	/// Stays -1 until a level is picked; SelectWorld resets it to 0.
	/// </summary>
	public int selectedLevelIndex = -1;
	/// <summary>
	/// Read back from player prefs before each unlock check and compared with highestUnlockedWorld
	/// to decide whether the unlock popup appears.
	/// </summary>
	int lastHighestUnlockedWorld = 0;
	public int highestUnlockedWorld=0;
	public int totalStars = 0;
	public UILabel selectedWorldName;
	public UILabel selectedWorld3StarsReq;
	public GameObject target;
	Flurry analytics;
	/// <summary>
	/// Start sets this false so the progress and achievement pass runs once, in the next
	/// LateUpdate.
	/// </summary>
	bool highestUnlockedWorldChecked = false;
	
	void Awake()
    {
		instance = this;
    }
	
	// Use this for initialization
	void Start ()
    {
		dungeon = GameObject.Find ("Dungeon");
		dManager = dungeon.GetComponent<DungeonManager>();
		// Five world assets give 4 worlds, so 4 cards and star keys world0 to world3.
		worldCount = dManager.worldsTextAsset.Length - 1;
		target = GameObject.FindGameObjectWithTag ("MainCamera");
		// The Analytics object is optional; when it is absent, analytics stays null and the load
		// methods skip that logging.
		if(GameObject.Find("Analytics") != null) 
			analytics = GameObject.Find("Analytics").GetComponent<Flurry> ();
		if (Constants.DEBUG)
        {
			GameObject.Find ("LabelDebugger").SendMessage ("Deactivate", SendMessageOptions.DontRequireReceiver);
			GameObject.Find ("LabelGoldDebugger").SendMessage ("Init", AchievementsManager.instance.GetKeyValue("GoldColectCount"), SendMessageOptions.DontRequireReceiver);
		}
		PopulateWorlds();
		highestUnlockedWorldChecked = false;
		CalculateTotalStars();
		// With more than one star saved, totalMatches is raised to at least 2: a stored 0 becomes
		// 2, a stored 5 is left alone.
		if(totalStars > 1 && PlayerPrefs.GetInt("totalMatches", 0) < 2)
			PlayerPrefs.SetInt("totalMatches", 2);
		
		// Show ad banner
		if(TutorialController.tutorialOn == false)
		{
			AdsManager.ShowAds();
		}
	}

	
	void OnEnable()
	{
	}

	void OnDestroy()
    {
		instance = null;
	}
	
	void LateUpdate ()
    {
		if(highestUnlockedWorldChecked == false)
        {
			ChallengeManager.instance.CheckProgress();
				
			// Calculate total stars earned in the game for world unlocking & achievements
			CalculateTotalStars();
			AchievementsManager.instance.SetKey("TotalStarsCount", totalStars, makeSave: true, checkValue: true);
			int threeStarsCount = GetThreeStars();
			AchievementsManager.instance.SetKey("ThreeStarsCount", threeStarsCount, makeSave: true, checkValue: true);
	
			// Runs after CalculateTotalStars because it compares each world's star requirement
			// with the fresh totalStars.
			SetHighestUnlockedWorld ();
			AchievementsManager.instance.Save ();
			highestUnlockedWorldChecked = true;
			
			//TUTORIAL
			if(TutorialController.tutorialOn && selectedWorldIndex == 0)
			{
				// Tutorial steps fire only in world 0 for levels 1 to 3; the initial -1 or level 0
				// shows nothing.
				if(selectedLevelIndex ==1)
					TutorialController.instance.ShowTutorial(22);
				if(selectedLevelIndex == 2)
					TutorialController.instance.ShowTutorial(25);
				if(selectedLevelIndex == 3)
					TutorialController.instance.ShowTutorial(9);
			}
			// Flushes the star totals, achievement keys and unlock index written above.
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Sums the keys world0_stars onward for worlds below worldCount, a missing key counting 0,
	/// then stores the sum as totalStars; 12 and 7 saved for worlds 0 and 1 give 19.
	/// </summary>
	public void CalculateTotalStars()
	{
		totalStars = 0;
		for(int worldIndex = 0; worldIndex < worldCount; worldIndex++)
		{
			totalStars += PlayerPrefs.GetInt("world" + worldIndex + "_stars");
		}
		PlayerPrefs.SetInt ("totalStars", totalStars);
	}

	/// <summary>
	/// Counts levels whose saved value is 3 over the fixed MAX_WORLDS by MAX_LEVELS grid, not
	/// worldCount; GetLevelSave takes the level index first, then the world.
	/// </summary>
	public int GetThreeStars()
	{
		int result = 0;
		
		//goes through the worlds (0 - MAX_WORLDS)
		for(int i=0;i<Constants.MAX_WORLDS;i++)
		{
			//goes through levels (0 - MAX_LEVELS)
		   for(int j=0;j<Constants.MAX_LEVELS;j++)
			{
			   result += dManager.GetLevelSave(j,i)==3 ? 1 : 0;
		   }
		}
		
		return result;
	}
	
	void PopulateWorlds()
    {
	    for(int index = 0; index < worldCount; index++)
        {
			newCard = NGUITools.AddChild(grid, card);
			// Names are "0" plus the 1-based index: index 0 gives 01.WorldCard, index 9 gives
			// 010.WorldCard.
			newCard.name = "0" + (index+1) + ".WorldCard";
		}
		// Reposition lays out the new children; the parent's local x is then reset to 0, keeping y
		// and z.
		grid.GetComponent<UIGrid>().Reposition();
		Vector3 pos = transform.parent.localPosition;
		pos.x = 0;
		transform.parent.localPosition = pos;
    }
	
	void SetHighestUnlockedWorld ()
    {
		lastHighestUnlockedWorld = PlayerPrefs.GetInt("highestUnlockedWorld", 0);
		for(int index = 0; index < worldCount; index++)
        {
			// Keeps the highest index whose requirement is met and never lowers the field;
			// requirements 0, 10 and 30 with 25 stars give 1.
			if(dungeon.GetComponent<DungeonManager>().GetStarsNeeded(index) <= totalStars && (index > highestUnlockedWorld))
            {
				highestUnlockedWorld = index;
			}
		}
		
		// Only the top newly reached world is announced, even if several unlock at once.
		if (lastHighestUnlockedWorld < highestUnlockedWorld)
		{
			PopUpManager popupManager = PopUpManager.GetInstance ();
			
			string title = Localization.Get("STR_UNLOCKED_WORLD_TITLE");
			string desc = string.Format(Localization.Get ("STR_UNLOCKED_WORLD_TOOLTIP"), Localization.Get("STR_WORLD_NAME_0" + highestUnlockedWorld));
			
			popupManager.Show (title, desc, PopUpManager.PopUpButtons.Ok, null, null, 0f);
		}

		PlayerPrefs.SetInt ("highestUnlockedWorld", highestUnlockedWorld);
	}
	
	void SetWorldCount ()
    {
		PlayerPrefs.SetInt ("worlds", worldCount);
		PlayerPrefs.Save ();	
	}
	
	public void SelectWorld(int index)
	{
		selectedWorldIndex = index;
		SelectLevel(0); // default first level of world
	}
	
	public void SelectLevel(int index)
	{
		selectedLevelIndex = index;
		
		UpdateReqLabel(selectedWorldIndex, index);
	}

	void UpdateReqLabel(int worldIndex, int levelIndex)
	{
		// Completion time in seconds for the chosen level, formatted into the localized three-star
		// requirement text.
		int seconds = dungeon.GetComponent<DungeonManager>().GetCompletionTime(worldIndex, levelIndex);
		selectedWorld3StarsReq.text = string.Format(Localization.Get("STR_3_STARS_REQ"), Constants.TimeToString(seconds));
	}
	
	public void LoadLevel()
	{
		if(IsLockedLevel(selectedLevelIndex))
		{
			ShowUnlockPopup();
			return;
		}
		
		GameObject dungeonObject = GameObject.Find("Dungeon");
		// Indices must be set before GenerateRuntimeDungeon, and chests are placed only after
		// generation and the camera messages.
		dungeonObject.GetComponent<DungeonManager>().setIndexOfDungeon(selectedLevelIndex);
		dungeonObject.GetComponent<DungeonManager>().setIndexOfWorld(selectedWorldIndex);
		dungeonObject.GetComponent<csRuntimeGenerator>().GenerateRuntimeDungeon();
		// RequireReceiver makes Unity log an error if nothing on the camera handles the message.
		target.SendMessage ("DungeonSetEnemiesPrefabs", SendMessageOptions.RequireReceiver);
		target.SendMessage ("ResetLevelMetrics", SendMessageOptions.RequireReceiver);
		dungeonObject.GetComponent<DungeonManager>().SetChests();
        GameObject.Find("ItemSlots").GetComponent<ItemSlots>().NewGameStarted();

        //level started
        EasyAnalytics.Instance.sendEventWith(Constants.ANALYTICS_CAT_LEVEL, Constants.ANALYTICS_ACT_LEVEL_CHOSEN, "world " + selectedWorldIndex  + " level " + selectedLevelIndex, 1L, true);

        string currentWorldMsg = "world " + selectedWorldIndex  + " level " + selectedLevelIndex;
        // Stored as "world W level L", for example "world 1 level 3".
        PlayerPrefs.SetString("lastloadedlevel", currentWorldMsg);
		if(analytics != null)
        {
			analytics.AddData(Constants.FLURRY_LEVEL_CHOSEN,"world " + selectedWorldIndex + " level " + selectedLevelIndex);
			analytics.SendData(Constants.FLURRY_START_LEVEL);
		}
		
		// Sent to the camera object and all its children.
		target.BroadcastMessage ("ShowStore");
	}

	public void LoadLevelButton()
    {
		if(IsLockedLevel(selectedLevelIndex))
		{
			ShowUnlockPopup();
			return;
		}
		
		// Matches LoadLevel except that this flag is cleared first.
		Profile.levelHasStarted = false;
		GameObject dungeonObject = GameObject.Find("Dungeon");
		dungeonObject.GetComponent<DungeonManager>().setIndexOfDungeon(selectedLevelIndex);
		dungeonObject.GetComponent<DungeonManager>().setIndexOfWorld(selectedWorldIndex);
		dungeonObject.GetComponent<csRuntimeGenerator>().GenerateRuntimeDungeon();
		target.SendMessage ("DungeonSetEnemiesPrefabs", SendMessageOptions.RequireReceiver);
		target.SendMessage ("ResetLevelMetrics", SendMessageOptions.RequireReceiver);
		dungeonObject.GetComponent<DungeonManager>().SetChests();
        GameObject.Find("ItemSlots").GetComponent<ItemSlots>().NewGameStarted();

        //level started
        EasyAnalytics.Instance.sendEventWith(Constants.ANALYTICS_CAT_LEVEL, Constants.ANALYTICS_ACT_LEVEL_CHOSEN, "world " + selectedWorldIndex  + " level " + selectedLevelIndex, 1L, true);

        string currentWorldMsg = "world " + selectedWorldIndex  + " level " + selectedLevelIndex;
        PlayerPrefs.SetString("lastloadedlevel", currentWorldMsg);

		if(analytics != null)
        {
			analytics.AddData(Constants.FLURRY_LEVEL_CHOSEN,"world " + selectedWorldIndex + " level " + selectedLevelIndex);
			analytics.SendData(Constants.FLURRY_START_LEVEL);
		}
		
        target.BroadcastMessage ("ShowStore");
	}

	public bool IsLockedWorld(int index)
	{
		return false;
	}
	
	public bool IsLockedLevel(int index)
	{
		return false;
	}
	
	public void ShowUnlockPopup()
	{
	}
}
