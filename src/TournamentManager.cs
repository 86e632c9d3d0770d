/*
 * Drives a tournament session around the survival game. Init resets the survival arena and opens
 * the tournament store on its rewards tab. Replay and TournamentStart move into play, and
 * TournamentEnd pays rewards, advances the persisted completed-game count and returns to the
 * store. The cached store component is set only by Init, so Replay calls Init first while it is
 * null, and TournamentStart reads it before anything else.
 */
using UnityEngine;

public class TournamentManager : MonoBehaviour
{
    public GameObject tournamentStore;
    private TournamentStore tournamentStoreComponent;

    /// <summary>
    /// Loaded from PlayerPrefs in Awake and written back only through SetCompletedGames.
    /// </summary>
    public int completedGames;

    SurvivalManager survivalMgr;
    GameObject player;

    public bool isTournamentReset;

    void Awake()
    {
        player = GameObject.Find("warrior_opt");
        survivalMgr = GameObject.Find("Survival").GetComponent<SurvivalManager>();
        completedGames = PlayerPrefs.GetInt(Constants.TOURNAMENT_COMPLETED_GAMES_KEY, 0);
        isTournamentReset = false;
    }

    void Init()
    {
        survivalMgr.PrepareSurvival();
        survivalMgr.UnloadEnemies();
        survivalMgr.UnloadBoss();
        tournamentStore.GetComponent<TournamentStore>().Init();
        tournamentStore.GetComponent<TournamentStore>().ShowTournamentStoreTab(TournamentStore.TOURNAMENT_STORE_TABS.Rewards);
        tournamentStoreComponent = tournamentStore.GetComponent<TournamentStore>();
    }

    public void Replay()
    {
        if (tournamentStoreComponent == null)
        {
            Init();
        }
        // Switches to the draw tab and starts the store's EquipDrawAndPlay coroutine.
        tournamentStoreComponent.ShowTournamentStoreTab(TournamentStore.TOURNAMENT_STORE_TABS.EquipDraw);
        StartCoroutine(tournamentStoreComponent.EquipDrawAndPlay());
    }

    public void TournamentStart()
    {
        // Sets time back to normal speed before play begins.
        Time.timeScale = 1f;

        Debug.Log("TournamentStart 01");
        tournamentStoreComponent.loadingUI.SetActive(false);

        // Replay runs only while the store object is active.
        if (tournamentStore.activeSelf)
        {
            Debug.Log("TournamentStart 02");
            Replay();
            Debug.Log("TournamentStart 03");
        }

        Debug.Log("TournamentStart 04");
        // Revives the player at a zero coin cost; with RequireReceiver, Unity logs an error if no
        // method handles the message.
        player.SendMessage("Revive", new ItemCost(0, ItemCost.CURRENCY_TYPE.Coin), SendMessageOptions.RequireReceiver);

        Debug.Log("TournamentStart 05");
        EasyAnalytics.Instance.sendEventWith(Constants.ANALYTICS_CAT_TOURNAMENT, Constants.ANALYTICS_ACT_TOURNAMENT_STARTED, null, 1, true);

        Debug.Log("TournamentStart 06");
        survivalMgr.PositionPlayer();
        Debug.Log("TournamentStart 07");
        survivalMgr.Init();
        Debug.Log("TournamentStart 08");
    }

    public void TournamentReset()
    {
        Init();
    }

    public void TournamentEnd()
    {
        // Time attack grants nothing here, while tournament mode pays the no-position reward
        // through GiveRewards(0).
        if (Constants.gameMode == Constants.GAME_MODE.TIMEATTACK)
        {
        }
        else if (Constants.gameMode == Constants.GAME_MODE.TOURNAMENT)
        {
            GiveRewards(0);
        }

        // Clearing the lock means the next EquipDraw Init will not restore the old set, and the
        // next draw seeds the generator again.
        PlayerPrefs.SetInt(Constants.TOURNAMENT_DRAW_LOCKED_KEY, 0);

        SetCompletedGames(completedGames + 1);

        EasyAnalytics.Instance.sendEventWith(Constants.ANALYTICS_CAT_TOURNAMENT, Constants.ANALYTICS_ACT_TOURNAMENT_COMPLETED, null, survivalMgr.totalEnemiesKilled, true);

        isTournamentReset = true;
        Init();
    }

    public void GiveRewards(int finalPosition)
    {
        int reward = 0;
        // A position below 1 counts as offline and pays the others reward without a position; 1
        // pays the winner reward; any other value, such as 3, shows that position with the others
        // reward.
        if (finalPosition < 1) //playing offline
        {
            PopUpManager.GetInstance().Show(Localization.Get("STR_TOURNAMENT_RESULTS"),
                                    string.Format(Localization.Get("STR_TOURNAMENT_OTHERS_NO_POS_POPUP"), Constants.TOURNAMENT_OTHERS_REWARD.cost.ToString()),
                                    PopUpManager.PopUpButtons.OK);
            reward = Constants.TOURNAMENT_OTHERS_REWARD.cost;
        }
        else if (finalPosition == 1)
        {
            PopUpManager.GetInstance().Show(Localization.Get("STR_TOURNAMENT_RESULTS"),
                                        string.Format(Localization.Get("STR_TOURNAMENT_WINNER_POPUP"), Constants.TOURNAMENT_WINNER_REWARD.cost.ToString()),
                                        PopUpManager.PopUpButtons.OK);
            reward = Constants.TOURNAMENT_WINNER_REWARD.cost;
        }
        else
        {
            PopUpManager.GetInstance().Show(Localization.Get("STR_TOURNAMENT_RESULTS"),
                                            string.Format(Localization.Get("STR_TOURNAMENT_OTHERS_POPUP"), finalPosition.ToString(), Constants.TOURNAMENT_OTHERS_REWARD.cost.ToString()),
                                            PopUpManager.PopUpButtons.OK);
            reward = Constants.TOURNAMENT_OTHERS_REWARD.cost;
        }

        // The currency of every payout follows the others reward currency, including in the winner
        // case.
        if (Constants.TOURNAMENT_OTHERS_REWARD.currency == ItemCost.CURRENCY_TYPE.Coin)
        {
            Profile.AddGold(reward, true);
        }
        else
        {
            Profile.AddGem(reward, true);
        }

        if (GameObject.Find("_Main Camera") != null)
        {
            GameObject globals = GameObject.Find("_Main Camera");
            globals.SendMessage("UpdateGoldUI");
        }
    }

    /// <summary>
    /// Keeps the field and PlayerPrefs in step; RewardsScreen calls this to reset the count to 0.
    /// </summary>
    public void SetCompletedGames(int count)
    {
        completedGames = count;
        PlayerPrefs.SetInt(Constants.TOURNAMENT_COMPLETED_GAMES_KEY, completedGames);
    }
}
