/*
 * Drives one level button on a world select grid: it locks or unlocks itself, shows up to three
 * stars, and keeps its highlight in step with the selected level index held by a WorldGrid. Each
 * frame, Update compares the button's one-based levelIndex with the grid's zero-based
 * selectedLevelIndex and turns a colour tween on or off. Click first selects the level through the
 * grid, and pressing the already selected button asks the grid to load it. SetButtonActive and
 * SetButtonInactive set m_active, which gates both selection and clicks.
 */
using UnityEngine;

public class LevelButton2 : MonoBehaviour
{
    private GameObject target;

    private string levelName;
    private string worldName;
    private int levelNumber;
    private int worldNumber;
    /// <summary>
    /// Defaults to false, so until SetButtonActive runs, the button can be neither selected nor
    /// clicked.
    /// </summary>
    private bool m_active;
    private bool selected;
    public GameObject worldGrid;
    public GameObject label;
    public GameObject starsGrid;
    public GameObject starsGridBlack;
    public GameObject icon_lock;
    public GameObject border;
    public GameObject background;
    /// <summary>
    /// One-based position of the level; every comparison with the grid subtracts one, so levelIndex
    /// 3 matches selectedLevelIndex 2.
    /// </summary>
    public int levelIndex;

    private Flurry analytics;
    private WorldGrid grid;
    private TweenColor tweenColor;

    void Start()
    {
        if (GameObject.Find("Analytics") != null) {
            analytics = GameObject.Find("Analytics").GetComponent<Flurry>();
        }

        target = GameObject.FindGameObjectWithTag("MainCamera");

        tweenColor = background.gameObject.GetComponent<TweenColor>();
        grid = worldGrid.GetComponent<WorldGrid>();

        setLevelNumber();
        setWorldNumber();

        // Looked up by path rather than through grid, so this highlight at start needs an object
        // named 01PanelWorlds with a UIGrid child.
        if (levelIndex - 1 == GameObject.Find("01PanelWorlds").transform.Find("UIGrid").GetComponent<WorldGrid>().selectedLevelIndex && m_active) {
            selected = true;
            GameObject.Find("01PanelWorlds").transform.Find("UIGrid").GetComponent<WorldGrid>().SelectLevel(levelIndex - 1);
        }
    }

    void Update()
    {
        if (levelIndex - 1 == grid.selectedLevelIndex && m_active) {
            selected = true;
            grid.SelectLevel(levelIndex - 1);
            tweenColor.enabled = true;
        } else {
            // Resets the background to a fixed grey every frame while not selected, and the tween
            // is switched off so it cannot change it again.
            background.GetComponent<UISprite>().color = new Color(0.56f, 0.56f, 0.56f, 1);
            selected = false;
            tweenColor.enabled = false;
        }
    }

    private void setLevelNumber()
    {
    }

    private void setWorldNumber()
    {
        worldNumber = grid.selectedWorldIndex;
    }

    public void Click()
    {
        if (m_active) {
            // Stores the zero-based index on every click of an active button, before deciding
            // whether to select or load.
            PlayerPrefs.SetInt("lastLevelIndex", levelIndex - 1);
            PlayerPrefs.Save();
            // Two-step click: the first press only selects, and a press on the already selected
            // button loads the level.
            if (!selected) {
                grid.SelectLevel(levelIndex - 1);
                background.gameObject.GetComponent<TweenColor>().enabled = true;
            } else if (selected) {
                grid.LoadLevel();
            }
        }
    }

    public void SetButtonInactive()
    {
        NGUITools.SetActive(label, false);
        NGUITools.SetActive(icon_lock, true);
        NGUITools.SetActive(starsGrid, false);
        NGUITools.SetActive(starsGridBlack, false);
        GetComponent<UIButton>().isEnabled = false;
        m_active = false;
    }

    public void SetButtonActive()
    {
        NGUITools.SetActive(label, true);
        NGUITools.SetActive(icon_lock, false);
        NGUITools.SetActive(starsGrid, true);
        NGUITools.SetActive(starsGridBlack, true);
        GetComponent<UIButton>().isEnabled = true;
        m_active = true;
    }

    public void AddStars(int numberOfStars)
    {
        // Values outside 0 to 3 match no branch and leave the star sprites as they were.
        if (numberOfStars == 0) {
            starsGrid.transform.Find("01Star").GetComponent<UISprite>().alpha = 0;
            starsGrid.transform.Find("02Star").GetComponent<UISprite>().alpha = 0;
            starsGrid.transform.Find("03Star").GetComponent<UISprite>().alpha = 0;
        }
        if (numberOfStars == 1) {
            starsGrid.transform.Find("01Star").GetComponent<UISprite>().alpha = 100;
            starsGrid.transform.Find("02Star").GetComponent<UISprite>().alpha = 0;
            starsGrid.transform.Find("03Star").GetComponent<UISprite>().alpha = 0;
        }
        if (numberOfStars == 2) {
            starsGrid.transform.Find("01Star").GetComponent<UISprite>().alpha = 100;
            starsGrid.transform.Find("02Star").GetComponent<UISprite>().alpha = 100;
            starsGrid.transform.Find("03Star").GetComponent<UISprite>().alpha = 0;
        }
        if (numberOfStars == 3) {
            starsGrid.transform.Find("01Star").GetComponent<UISprite>().alpha = 100;
            starsGrid.transform.Find("02Star").GetComponent<UISprite>().alpha = 100;
            starsGrid.transform.Find("03Star").GetComponent<UISprite>().alpha = 100;
        }
    }
}
