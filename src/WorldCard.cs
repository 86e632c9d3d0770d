/*
 * Fills a world card's level buttons from the saves held by the Dungeon object's DungeonManager
 * and shows the world's name and star total. Start resolves its references and world index.
 * PopulateGrid then runs again every frame, unlocking each level whose previous level has a saved
 * value above zero and storing the star total in PlayerPrefs.
 */
using UnityEngine;

public class WorldCard : MonoBehaviour {

	public GameObject				buttonUnlocked;
	public GameObject				buttonLocked;

	public UIScrollView				draggablePanel;
	public UIGrid					levelGrid;
	public UILabel					worldName;
	public UISprite					lockedSprite;

	public DungeonManager			dungeonMgr;
	public GameObject				dungeon;

	public int						worldCount;
	public int						dungeonCount;
	public int						totalStars;
	public int						worldIndex;

	void Start(){
	
		draggablePanel = this.transform.parent.parent.GetComponent<UIScrollView>();
		dungeon = GameObject.Find("Dungeon");
		dungeonMgr = dungeon.GetComponent<DungeonManager>();
		worldCount = dungeon.GetComponent<DungeonManager>().worldsTextAsset.Length;
		// Takes the second character of the object name minus one: a name whose second character
		// is "3" gives index 2.
		worldIndex = int.Parse(this.name.Substring(1,1)) - 1;
		levelGrid = this.transform.Find("Card").Find("Grid_level").GetComponent<UIGrid>();
		UpdateWorldInfo();
		PopulateGrid();

	}
	
	void Update(){
		PopulateGrid();
	}

	void OnEnable(){
	}

	/// <summary>
	/// Sums the saved value of every level of this world and also leaves the sum in totalStars.
	/// </summary>
	public int GetTotalWorldStars(){

		totalStars=0;

		for(int i = 0; i < Constants.MAX_LEVELS; i++){

			totalStars = totalStars + dungeon.GetComponent<DungeonManager>().GetLevelSave (i,worldIndex);

		}

		return totalStars;
	
	}

	/// <summary>
	/// Button names are built from the level number, so i = 2 finds "03.levelButton_03". With saved
	/// values 3 and 0 for the first two levels, levels 01 and 02 are active and 03 onward are
	/// inactive.
	/// </summary>
	public void PopulateGrid(){

		for(int i = 0; i < Constants.MAX_LEVELS; i++){

			if(i==0){
				//First level is always unlocked and has to have its data updated
				levelGrid.transform.Find("0"+(i+1)+".levelButton_0"+(i+1)).Find("Label").GetComponent<UILabel>().text = "0"+(i+1);
				levelGrid.transform.Find("0"+(i+1)+".levelButton_0"+(i+1)).GetComponent<LevelButton>().SetButtonActive();
				levelGrid.transform.Find("0"+(i+1)+".levelButton_0"+(i+1)).GetComponent<LevelButton>().AddStars (dungeon.GetComponent<DungeonManager>().GetLevelSave (i,worldIndex));
			}

			if(i>0){
				
				if(dungeon.GetComponent<DungeonManager>().GetLevelSave (i-1,worldIndex) > 0){
					//Da pra dar unlock
					levelGrid.transform.Find("0"+(i+1)+".levelButton_0"+(i+1)).Find("Label").GetComponent<UILabel>().text = "0"+(i+1);
					levelGrid.transform.Find("0"+(i+1)+".levelButton_0"+(i+1)).GetComponent<LevelButton>().SetButtonActive();
					levelGrid.transform.Find("0"+(i+1)+".levelButton_0"+(i+1)).GetComponent<LevelButton>().AddStars (dungeon.GetComponent<DungeonManager>().GetLevelSave (i,worldIndex));
				}else{
					levelGrid.transform.Find("0"+(i+1)+".levelButton_0"+(i+1)).GetComponent<LevelButton>().SetButtonInactive();
				}

			}

		}

		PlayerPrefs.SetInt("world"+worldIndex+"_stars",GetTotalWorldStars());
		PlayerPrefs.Save();

		// The "00/24" format pads to two digits and copies "/24" literally, so 7 stars shows
		// "07/24".
		this.transform.Find("Card").Find("label_level_stars").GetComponent<UILabel>().text = GetTotalWorldStars().ToString("00/24");


	}

	private void UpdateWorldInfo(){

		worldName = this.transform.Find("Card").Find("label_world_name").GetComponent<UILabel>();
		worldName.text = dungeon.GetComponent<DungeonManager>().GetWorldName(worldIndex);
	}

}
