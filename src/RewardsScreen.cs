/*
 * Fills in the rewards panel for the current game mode: survival shows the gem prizes of three
 * milestone waves, while the two tournament modes show the winner and others rewards plus progress
 * toward a special reward. Once enough tournament games are completed, the special section becomes
 * a collect button. Its handler pays the reward, resets the completed-game count and runs Init
 * again to redraw the panel.
 */
using UnityEngine;

public class RewardsScreen : MonoBehaviour
{
    public GameObject survivalRewards;
    public GameObject tournamentRewards;

    public UILabel titleLabel;

    //SURVIVAL
    public UILabel wave8Label;
    public UILabel wave8Prize;
    public UILabel wave16Label;
    public UILabel wave16Prize;
    public UILabel wave24Label;
    public UILabel wave24Prize;

    //TOURNAMENT
    public UILabel winnerRewardLabel;
    public UILabel othersRewardLabel;
    public UILabel specialTitleLabel;
    public UILabel specialRewardLabel;
    public GameObject specialButton;
    public GameObject specialRewards;
    public UILabel specialButtonAmount;
    public UISprite specialButtonCurrency;

    SurvivalManager survivalMgr;
    TournamentManager tournamentMgr;
    GameObject globals;

    void Awake()
    {
        survivalMgr = GameObject.Find("Survival").GetComponent<SurvivalManager>();
        tournamentMgr = GameObject.Find("Tournament").GetComponent<TournamentManager>();
        globals = GameObject.FindWithTag("MainCamera");
    }

    public void Init()
    {
        // Both panels are hidden first so that only the one matching the mode is turned back on;
        // any other mode leaves both hidden.
        survivalRewards.SetActive(false);
        tournamentRewards.SetActive(false);
        switch (Constants.gameMode)
        {
            case Constants.GAME_MODE.SURVIVAL:
                survivalRewards.SetActive(true);
                titleLabel.text = Localization.Get("STR_SURVIVAL_REWARDS");
                // Labels show wave numbers relative to the starting wave: with a starting wave of
                // 5, wave 8 reads as 8 - 5 + 1 = 4.
                wave8Label.text = Localization.Get("STR_WAVE") + " " + (8 - Constants.SURVIVAL_STARTING_WAVE + 1);
                wave16Label.text = Localization.Get("STR_WAVE") + " " + (16 - Constants.SURVIVAL_STARTING_WAVE + 1);
                wave24Label.text = Localization.Get("STR_WAVE") + " " + (24 - Constants.SURVIVAL_STARTING_WAVE + 1);
                // The wave list is zero-based, so index 7 is the eighth wave.
                wave8Prize.text = survivalMgr.waves[7].gemPrize.ToString();
                wave16Prize.text = survivalMgr.waves[15].gemPrize.ToString();
                wave24Prize.text = survivalMgr.waves[23].gemPrize.ToString();
                break;
            case Constants.GAME_MODE.TIMEATTACK:
                tournamentRewards.SetActive(true);
                titleLabel.text = Localization.Get("STR_TOURNAMENT_REWARDS");
                winnerRewardLabel.text = Constants.TOURNAMENT_WINNER_REWARD.cost.ToString();
                othersRewardLabel.text = Constants.TOURNAMENT_OTHERS_REWARD.cost.ToString();
                // At or above the threshold the collect button replaces the progress view; below
                // it, the title shows completed games out of the threshold, for example 2 and 5
                // passed to the localized format.
                if (tournamentMgr.completedGames >= Constants.TOURNAMENT_GAMES_TO_SPECIAL_REWARD)
                {
                    specialRewards.SetActive(false);
                    specialButton.SetActive(true);
                    specialTitleLabel.text = Localization.Get("STR_TOURNAMENT_SPECIAL_REWARD_COLLECT");
                    specialButtonAmount.text = Constants.TOURNAMENT_SPECIAL_REWARD.cost.ToString();
                    // Gem rewards use the gem icon, and any other currency uses the gold icon.
                    specialButtonCurrency.spriteName = (Constants.TOURNAMENT_SPECIAL_REWARD.currency == ItemCost.CURRENCY_TYPE.Gem) ? "icon_gem" : "icon_gold";
                }
                else
                {
                    specialButton.SetActive(false);
                    specialRewards.SetActive(true);
                    specialTitleLabel.text = string.Format(Localization.Get("STR_TOURNAMENT_SPECIAL_REWARD"), tournamentMgr.completedGames.ToString(), Constants.TOURNAMENT_GAMES_TO_SPECIAL_REWARD.ToString());
                    specialRewardLabel.text = Constants.TOURNAMENT_SPECIAL_REWARD.cost.ToString();
                }
                break;
            // Same layout and logic as the time attack case.
            case Constants.GAME_MODE.TOURNAMENT:
                tournamentRewards.SetActive(true);
                titleLabel.text = Localization.Get("STR_TOURNAMENT_REWARDS");
                winnerRewardLabel.text = Constants.TOURNAMENT_WINNER_REWARD.cost.ToString();
                othersRewardLabel.text = Constants.TOURNAMENT_OTHERS_REWARD.cost.ToString();
                if (tournamentMgr.completedGames >= Constants.TOURNAMENT_GAMES_TO_SPECIAL_REWARD)
                {
                    specialRewards.SetActive(false);
                    specialButton.SetActive(true);
                    specialTitleLabel.text = Localization.Get("STR_TOURNAMENT_SPECIAL_REWARD_COLLECT");
                    specialButtonAmount.text = Constants.TOURNAMENT_SPECIAL_REWARD.cost.ToString();
                    specialButtonCurrency.spriteName = (Constants.TOURNAMENT_SPECIAL_REWARD.currency == ItemCost.CURRENCY_TYPE.Gem) ? "icon_gem" : "icon_gold";
                }
                else
                {
                    specialButton.SetActive(false);
                    specialRewards.SetActive(true);
                    specialTitleLabel.text = string.Format(Localization.Get("STR_TOURNAMENT_SPECIAL_REWARD"), tournamentMgr.completedGames.ToString(), Constants.TOURNAMENT_GAMES_TO_SPECIAL_REWARD.ToString());
                    specialRewardLabel.text = Constants.TOURNAMENT_SPECIAL_REWARD.cost.ToString();
                }
                break;
        }
    }

    /// <summary>
    /// Handler for the special reward button; it repeats the threshold check, so a press below the
    /// threshold pays nothing.
    /// </summary>
    private void SpecialButton()
    {
        if (tournamentMgr.completedGames < Constants.TOURNAMENT_GAMES_TO_SPECIAL_REWARD)
        {
            return;
        }

        if (Constants.TOURNAMENT_SPECIAL_REWARD.currency == ItemCost.CURRENCY_TYPE.Gem)
        {
            Profile.AddGem(Constants.TOURNAMENT_SPECIAL_REWARD.cost, true);
        }
        else
        {
            Profile.AddGold(Constants.TOURNAMENT_SPECIAL_REWARD.cost, true);
        }

        // Sends UpdateGoldUI to the main camera object so the shown balance includes the payout.
        globals.SendMessage("UpdateGoldUI");

        // Resetting the persisted count to 0 and then calling Init switches the panel back to the
        // progress view, so the reward is collected once each time the threshold is reached.
        tournamentMgr.SetCompletedGames(0);

        Init();
    }
}
