/*
 * Drives one world card in a world selection strip whose parent carries a WorldGrid. The card
 * compares the stars its world needs, taken from DungeonManager, with WorldGrid.totalStars, then
 * locks or unlocks itself and checks again each frame. The card whose index matches
 * WorldGrid.selectedWorldIndex fills the shared LevelGrid every frame from the saved level values,
 * while the other cards are dimmed. At start, the card matching the saved lastWorldIndex selects
 * itself, scrolls the strip to itself and selects the saved level.
 */
using UnityEngine;

public class WorldCard2 : MonoBehaviour {

	public UIScrollView				draggablePanel;
	public UIGrid					levelGrid;

	public UILabel					worldName;
	public UILabel					totalStarsLabel;
	public WorldGrid				worldGrid;

	public DungeonManager			dungeonMgr;
	public GameObject				dungeon;

	public int						worldCount;
	public int						dungeonCount;
	public int						totalStars;
	public int						worldIndex;

	public GameObject				border;
	public GameObject				background;

	public UISprite 				lockedSprite;
	public UILabel					lockedText;
	public UISprite					starSprite;
	public UISprite					lockedBar;

	public bool						worldUnlocked;
	public int						starsNeeded;
	public int						totalStarsOwned;
	
	private bool					worldSelected;

	public int levelsUnlocked;
	void Start()
	{
	
		draggablePanel = this.transform.parent.parent.GetComponent<UIScrollView>();
		dungeon = GameObject.Find("Dungeon");
		dungeonMgr = dungeon.GetComponent<DungeonManager>();
		// One less than the number of world text assets.
		worldCount = dungeon.GetComponent<DungeonManager>().worldsTextAsset.Length-1;
		worldIndex = int.Parse(this.name.Substring(1,1)) - 1;
		// The WorldGrid on the parent supplies the star total, the selected index and level
		// selection. LevelGrid is one scene object shared by all cards.
		worldGrid = this.transform.parent.GetComponent<WorldGrid>();
		levelGrid = GameObject.Find("LevelGrid").GetComponent<UIGrid>();

		if(dungeon.GetComponent<DungeonManager>().GetStarsNeeded(worldIndex) <= worldGrid.totalStars){
			SetWorldUnlocked(true);
		}else{
			SetWorldUnlocked(false);
		}

		background.GetComponent<UISprite>().spriteName = "world" + (worldIndex+1);

		UpdateWorldInfo();

		//Select last world entered
		if(worldIndex == PlayerPrefs.GetInt("lastWorldIndex",0)){
			SelectedCard();
		}
	}
	/// <summary>
	/// Unlocking raises the star sprite and clears the lock text. Locking shows how many stars are
	/// missing and greys the border and background: needing 10 with 7 owned gives 3, which uses the
	/// plural key, while 1 uses the singular one. A UIButtonScale component must be present.
	/// </summary>
	private void SetWorldUnlocked(bool unlocked){
		if(unlocked){
			worldUnlocked = true;

			lockedSprite.depth = 0;
			lockedText.text = string.Empty;

			totalStarsLabel.text = GetTotalWorldStars().ToString("00/24");

			starSprite.depth = 7;
			lockedBar.depth = 0;
			this.GetComponent<UIButtonScale>().enabled = true;
		}else{
			lockedBar.depth = 6;
			worldUnlocked = false;
			
			lockedSprite.depth = 7;

			int starsMissing = dungeon.GetComponent<DungeonManager>().GetStarsNeeded(worldIndex) - worldGrid.totalStars;
			string starStr = Localization.Get(starsMissing > 1 ? "STR_LOCKED_STARS" : "STR_LOCKED_STAR");
			lockedText.text = string.Format(starStr, starsMissing);
			totalStarsLabel.text = string.Empty;

			starSprite.depth = 0;
			border.GetComponent<UISprite>().color = new Color(0.16f,0.16f,0.16f,1);
			background.GetComponent<UISprite>().color = new Color(0.4f,0.4f,0.4f,1);
			this.GetComponent<UIButtonScale>().enabled = false;
		}
	}
	/// <summary>
	/// Calls SetWorldUnlocked only when the result changes, so the lock text and colours are not
	/// rebuilt every frame.
	/// </summary>
	void Update(){

		//if we have the appropriate stars unlock this card.
		if(dungeon.GetComponent<DungeonManager>().GetStarsNeeded(worldIndex) <= worldGrid.totalStars){
			if(!worldUnlocked){ 
				SetWorldUnlocked(true);
			}
		}else if(worldUnlocked){ 
			SetWorldUnlocked(false);
		}

		// Unlocked cards other than the selected one get the dim colours; the selected card keeps
		// refreshing the level grid.
		if(worldGrid.selectedWorldIndex != worldIndex){
			if(worldUnlocked){
				border.GetComponent<UISprite>().color = new Color(0.6f,0.6f,0.6f,1);
				background.GetComponent<UISprite>().color = new Color(0.4f,0.4f,0.4f,1);				
			}
		}else{
			PopulateGrid ();
		}
	}

	/// <summary>
	/// Only stores the choice and resets the saved level to the first; this handler does not call
	/// SelectedCard.
	/// </summary>
	void OnClick(){
		//On item click, save last index

		if(worldUnlocked){
			PlayerPrefs.SetInt("lastWorldIndex",worldIndex);
			PlayerPrefs.SetInt("lastLevelIndex",0);
			PlayerPrefs.Save();
		}


	}
	
	void OnEnable(){
	}

	public int GetTotalWorldStars(){

		totalStars=0;

		for(int i = 0; i < Constants.MAX_LEVELS; i++){

			totalStars = totalStars + dungeon.GetComponent<DungeonManager>().GetLevelSave (i,worldIndex);

		}

		return totalStars;
	
	}

	/// <summary>
	/// Uses the same unlock rule as WorldCard: level 01 always, then each level whose previous one
	/// has a saved value above zero. The count of active buttons is stored with the star total
	/// under keys built from the world index, for example world0_levelsUnlocked.
	/// </summary>
	public void PopulateGrid(){

		// le o número de níveis liberados do mundo
		this.levelsUnlocked = 0;
		for(int i = 0; i < Constants.MAX_LEVELS; i++){
			if(i==0){
				//First level is always unlocked and has to have its data updated
				levelGrid.transform.Find("0"+(i+1)+".levelButton_0"+(i+1)).Find("Button").GetComponent<LevelButton2>().SetButtonActive();
				levelGrid.transform.Find("0"+(i+1)+".levelButton_0"+(i+1)).Find("Button").GetComponent<LevelButton2>().AddStars (dungeon.GetComponent<DungeonManager>().GetLevelSave (i,worldIndex));
				this.levelsUnlocked++;
			}

			if(i>0){
				
				if(dungeon.GetComponent<DungeonManager>().GetLevelSave (i-1,worldIndex) > 0){
					//Da pra dar unlock
					levelGrid.transform.Find("0"+(i+1)+".levelButton_0"+(i+1)).Find("Button").GetComponent<LevelButton2>().SetButtonActive();
					levelGrid.transform.Find("0"+(i+1)+".levelButton_0"+(i+1)).Find("Button").GetComponent<LevelButton2>().AddStars (dungeon.GetComponent<DungeonManager>().GetLevelSave (i,worldIndex));
					this.levelsUnlocked++;
				}else{
					levelGrid.transform.Find("0"+(i+1)+".levelButton_0"+(i+1)).Find("Button").GetComponent<LevelButton2>().SetButtonInactive();
				}

			}

		}

		PlayerPrefs.SetInt("world"+worldIndex+"_levelsUnlocked",this.levelsUnlocked);
		PlayerPrefs.SetInt("world"+worldIndex+"_stars",GetTotalWorldStars());
		PlayerPrefs.Save();

	}

	/// <summary>
	/// The card's own name label is blanked; the world name is shown through
	/// WorldGrid.selectedWorldName when the card is selected.
	/// </summary>
	private void UpdateWorldInfo(){

		worldName = this.transform.Find("Card").Find("label_world_name").GetComponent<UILabel>();

		if(worldUnlocked){
			totalStarsLabel.text = GetTotalWorldStars().ToString("00/24");
		}

		worldName.text = string.Empty;
	}

	/// <summary>
	/// A world that WorldGrid reports as locked shows its unlock popup instead and leaves the
	/// selection unchanged.
	/// </summary>
	private void SelectedCard(){
		//Only select if we have the drank to do it.
		if(worldUnlocked)
		{
			if(worldGrid.IsLockedWorld(worldIndex)){
				worldGrid.ShowUnlockPopup();
				return;
			}
			worldSelected = true;

			Color selectedColor = Color.white;

			border.GetComponent<UISprite>().color = selectedColor;
			background.GetComponent<UISprite>().color = selectedColor;	

			// After selecting, the strip springs to x = -localPosition.x + Screen.width/4, clamped
			// between -530 and 5, at y -112 with strength 5.
			worldGrid.SelectWorld(worldIndex);

			//Move grid to go to this card
			SpringPanel.Begin(draggablePanel.gameObject, new Vector3(Mathf.Clamp(-transform.localPosition.x + Screen.width/4f, -1060/2, 10/2), -112, draggablePanel.transform.localPosition.z), 5f);

			// The key ends with "0" plus the index, so index 2 reads STR_WORLD_NAME_02.
			worldGrid.selectedWorldName.text = Localization.Get("STR_WORLD_NAME_0" + worldIndex);
			PopulateGrid ();

			// The saved level index, which is 0 after a click on an unlocked card, is passed to
			// WorldGrid.
			int levelIndex = PlayerPrefs.GetInt("lastLevelIndex",0);
			worldGrid.SelectLevel(levelIndex);
		}
	}
}
