/*
 * Fills the tournament reward panel and pays out the special reward once enough tournament games
 * are completed. Init chooses between a collect button, showing the amount and a gem or gold icon,
 * and a progress line of completed over required games. Collecting grants the currency, resets the
 * game count to zero and calls Init again, so the panel returns to the progress state.
 */
using Yoonity;
using UnityEngine;

public class TournamentRewards : MonoBehaviour {
	
	public UILabel winnerRewardLabel;
	public UILabel othersRewardLabel;
	public UILabel specialTitleLabel;
	public UILabel specialRewardLabel;
	public GameObject specialButton;
	public GameObject specialRewards;
	public UILabel specialButtonAmount;
	public UISprite specialButtonCurrency;
	
	private TournamentManager tournamentMgr;
	private GameObject globals;
	
	private void Awake () {
		tournamentMgr = GameObject.Find("Tournament").GetComponent<TournamentManager>();
		globals = GameObject.FindWithTag("MainCamera");
	}
	
	public void Init () {
		winnerRewardLabel.text = Constants.TOURNAMENT_WINNER_REWARD.cost.ToString();
		othersRewardLabel.text = Constants.TOURNAMENT_OTHERS_REWARD.cost.ToString();
		if (tournamentMgr.completedGames >= Constants.TOURNAMENT_GAMES_TO_SPECIAL_REWARD) {
			specialRewards.SetActive(false);
			specialButton.SetActive(true);
			specialTitleLabel.text = Localization.Get("STR_TOURNAMENT_SPECIAL_REWARD_COLLECT");
			specialButtonAmount.text = Constants.TOURNAMENT_SPECIAL_REWARD.cost.ToString();
			specialButtonCurrency.spriteName = (Constants.TOURNAMENT_SPECIAL_REWARD.currency == ItemCost.CURRENCY_TYPE.GEM) ? "icon_gem":"icon_gold";
		} else {
			specialButton.SetActive(false);
			specialRewards.SetActive(true);
			specialTitleLabel.text = string.Format(Localization.Get("STR_TOURNAMENT_SPECIAL_REWARD"), tournamentMgr.completedGames.ToString(), Constants.TOURNAMENT_GAMES_TO_SPECIAL_REWARD.ToString());
			specialRewardLabel.text = Constants.TOURNAMENT_SPECIAL_REWARD.cost.ToString();
		}
	}
	
	private void SpecialButton () {
		// Repeats the threshold test so the reward cannot be granted from the progress state.
		if (tournamentMgr.completedGames < Constants.TOURNAMENT_GAMES_TO_SPECIAL_REWARD) {
			return;
		}
		
		if (Constants.TOURNAMENT_SPECIAL_REWARD.currency == ItemCost.CURRENCY_TYPE.GEM) {
			Profile.AddGem(Constants.TOURNAMENT_SPECIAL_REWARD.cost, true);
		} else {
			Profile.AddGold(Constants.TOURNAMENT_SPECIAL_REWARD.cost, true);
		}
		globals.SendMessage("UpdateGoldUI");
		
		// Reset before Init, so the redraw sees zero completed games and shows progress again.
		tournamentMgr.SetCompletedGames(0);
		Init();
	}
}
