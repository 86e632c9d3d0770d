/*
 * Drives one level-select button. It reads its level number from its own name and its world number
 * from an ancestor's name, and when clicked while unlocked it loads that level's dungeon. Start
 * points the button's messages at the main camera object. SetButtonActive and SetButtonInactive
 * toggle the lock visuals and the m_active flag that OnClick checks, and AddStars shows up to
 * three earned stars.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour
{
    
  // Use this for initialization
  void Start ()
  {
    // Cached for OnClick, which sends a message to the same object.
    target = GameObject.FindGameObjectWithTag ("MainCamera");
    transform.GetComponent<UIButtonMessage> ().target = target;
    transform.GetComponent<UIButton> ().isEnabled = true;
    setLevelNumber ();
    setWorldNumber ();
  }
    
  // Update is called once per frame
  void Update ()
  {
        
  }
    
  private void setLevelNumber ()
  {
    // Only the second character is read, so the name must carry a single digit there; a name whose
    // second character is '4' gives level 4, and a non-digit makes int.Parse throw
    // FormatException.
    levelName = name.Substring (1,1);
    levelNumber = int.Parse (levelName);
  }
    
  private void setWorldNumber ()
  {
    // The world digit comes from the great-grandparent, so the button has to sit exactly three
    // levels below that object in the hierarchy.
    worldName = transform.parent.parent.parent.name.Substring (1,1);
    worldNumber = int.Parse (worldName);
  }
    
  private void OnClick ()
  {
    // m_active starts false, so clicks do nothing until SetButtonActive runs.
    if (m_active) {

      GameObject dungeonManager = GameObject.Find ("Dungeon");
            
      // Names are 1-based while DungeonManager takes 0-based indices; both indices are set before
      // the dungeon is generated on the next lines.
      dungeonManager.GetComponent<DungeonManager> ().setIndexOfDungeon (levelNumber - 1);
      dungeonManager.GetComponent<DungeonManager> ().setIndexOfWorld (worldNumber - 1);
      dungeonManager.GetComponent<csRuntimeGenerator> ().GenerateRuntimeDungeon ();
      // RequireReceiver makes Unity log an error if nothing on the camera object handles
      // DungeonSetEnemiesPrefabs. SetChests runs only after generation and this message.
      target.SendMessage ("DungeonSetEnemiesPrefabs", SendMessageOptions.RequireReceiver);
            
      dungeonManager.GetComponent<DungeonManager> ().SetChests (); 

      EasyAnalytics.Instance.sendEventWith (Constants.ANALYTICS_CAT_LEVEL,
                    Constants.ANALYTICS_ACT_LEVEL_CHOSEN,
                    "world " + (worldNumber - 1) + " level " + (levelNumber - 1),
                    1,
                    true);

      // Stores the 0-based pair, so world 2 level 3 is saved as "world 1 level 2", the same label
      // that is sent to analytics.
      PlayerPrefs.SetString ("lastloadedlevel", "world " + (worldNumber - 1) + " level " + (levelNumber - 1));

    }
  }

    public void SetButtonInactive()
    {
        NGUITools.SetActive(this.label, false);
        NGUITools.SetActive(this.background_unlocked, false);
        NGUITools.SetActive(this.starsGrid, false);
        NGUITools.SetActive(this.starsGridBlack, false);
        NGUITools.SetActive(this.icon_lock, true);
        // With no function name set, the button no longer calls ShowStore on the camera object.
        transform.GetComponent<UIButtonMessage>().functionName = string.Empty;
        this.m_active = false;
    }

    public void SetButtonActive()
    {
        NGUITools.SetActive(this.label, true);
        NGUITools.SetActive(this.background_unlocked, true);
        NGUITools.SetActive(this.starsGrid, true);
        NGUITools.SetActive(this.starsGridBlack, true);
        NGUITools.SetActive(this.icon_lock, false);
        transform.GetComponent<UIButtonMessage>().functionName = "ShowStore";
        this.m_active = true;
    }
    
    public void AddStars (int numberOfStars)
    {
        // Only counts from 0 to 3 are handled; any other count leaves the star sprites as they
        // were.
        if (numberOfStars == 0) 
        {   
            starsGrid.transform.Find ("01Star").GetComponent<UISprite>().alpha = 0f;
            starsGrid.transform.Find ("02Star").GetComponent<UISprite>().alpha = 0f;
            starsGrid.transform.Find ("03Star").GetComponent<UISprite>().alpha = 0f;
        }
        if (numberOfStars == 1) 
        {   
            starsGrid.transform.Find ("01Star").GetComponent<UISprite>().alpha = 100f;
            starsGrid.transform.Find ("02Star").GetComponent<UISprite>().alpha = 0f;
            starsGrid.transform.Find ("03Star").GetComponent<UISprite>().alpha = 0f;
        }
        if (numberOfStars == 2) 
        {
            starsGrid.transform.Find ("01Star").GetComponent<UISprite>().alpha = 100f;
            starsGrid.transform.Find ("02Star").GetComponent<UISprite>().alpha = 100f;
            starsGrid.transform.Find ("03Star").GetComponent<UISprite>().alpha = 0f;
        }
        if (numberOfStars == 3) 
        {
            starsGrid.transform.Find ("01Star").GetComponent<UISprite>().alpha = 100f;
            starsGrid.transform.Find ("02Star").GetComponent<UISprite>().alpha = 100f;
            starsGrid.transform.Find ("03Star").GetComponent<UISprite>().alpha = 100f;
        }
    }

    private GameObject target;
    private string levelName;
    private string worldName;
    private int levelNumber;
    private int worldNumber;
    private bool m_active;

    public GameObject label;
    public GameObject starsGrid;
    public GameObject starsGridBlack;
    public GameObject background_unlocked;
    public GameObject icon_lock;
}
