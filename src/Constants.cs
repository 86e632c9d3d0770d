/// <summary>
/// The game's switches, keys, ids, amounts and limits. Switches and amounts are static fields so a
/// test or build can change them.
/// </summary>
public static class Constants
{
	public enum GAME_MODE
	{
		STORY_MODE,
		SURVIVAL,
		TOURNAMENT,
		TIMEATTACK,
		TIME_CHALLENGE,
		INFINITY,
		LEAGUE,
		HARDCORE,
		GATEKEEPER,
		GUARDIAN,
		PVP,
		NEXTPEER,
	}

	public enum IAP_VERSIONS
	{
		DEFAULT,
		NO_GEM_VERSION,
		GEM_PRODUCT,
	}

	// Build switches
	public static bool DEBUG = false;
	/// <summary>Gems are earned from stars and not sold.</summary>
	public static bool OI_VERSION = true;
	public static bool PERIODIC_ADS = true;
	public static bool FREE_GOLDBUTTON = true;
	public static bool ADS_BUTTON = true;
	public static bool ACHIEVEMENT_DEBUG = false;
	public static bool QUESTS_DEBUG = false;
	public static bool SERVICES_MENU_DEBUG = false;
	public static IAP_VERSIONS IAP_VERSION = IAP_VERSIONS.DEFAULT;

	// Session state
	public static GAME_MODE gameMode = GAME_MODE.STORY_MODE;
	public static bool tutorialItemEquiped = false;
	public static bool tutorialSkillEquiped = false;

	// PlayerPrefs keys
	public const string FIRST_GAME_KEY = "FIRST_GAME";
	public const string TUTORIAL_KEY = "TUTORIAL_STEP";
	public const string TOURNAMENT_COMPLETED_GAMES_KEY = "TOURNAMENT_COMPLETED_GAMES";
	public const string TOURNAMENT_DRAW_LOCKED_KEY = "TOURNAMENT_DRAW_LOCKED";
	public const string TOURNAMENT_DRAWN_ITEM_BASE_KEY = "TOURNAMENT_DRAWN_ITEM_";

	// Service ids
	public const string GOOGLE_ANALYTICS_ANDROID_ID = "YOUR_GOOGLE_ANALYTICS_ANDROID_ID";
	public const string LEADERBOARD_MONSTERKILL_ID = "YOUR_LEADERBOARD_MONSTERKILL_ID";
	public const string LEADERBOARD_GOLDCOLECTED_ID = "YOUR_LEADERBOARD_GOLDCOLECTED_ID";
	public const string HZTAG_REWARDED = "rewarded_video";
	public const string URL_IOS = "https://apps.apple.com/app/YOUR_APP_ID";

	// Analytics names
	public const string ANALYTICS_CAT_LEVEL = "Level";
	public const string ANALYTICS_ACT_LEVEL_CHOSEN = "Level Chosen";
	public const string ANALYTICS_CAT_TOURNAMENT = "Tournament";
	public const string ANALYTICS_ACT_TOURNAMENT_STARTED = "Tournament Started";
	public const string ANALYTICS_ACT_TOURNAMENT_COMPLETED = "Tournament Completed";
	public const string FLURRY_LEVEL_CHOSEN = "Level Chosen";
	public const string FLURRY_START_LEVEL = "Start Level";

	// Amounts and costs
	/// <summary>Seconds per free chest; 0 or less turns free chests off.</summary>
	public static int FREE_CHEST_SPAN = 4 * 60 * 60;
	public static int VUNGLE_GOLD_REWARD = 50;
	public static int TUTORIAL_GOLD_AMOUNT = 500;
	public static int TUTORIAL_GEM_AMOUNT = 5;
	/// <summary>Gems for the first, second and third star of a level.</summary>
	public static int[] OI_VERSION_STAR_GEM_VALUE = { 1, 2, 3 };
	public static int SurvivalReqStars = 24;
	public static int SURVIVAL_STARTING_WAVE = 1;
	public static int TOURNAMENT_GAMES_TO_SPECIAL_REWARD = 5;
	public static ItemCost TOURNAMENT_WINNER_REWARD = new ItemCost(500, ItemCost.CURRENCY_TYPE.Coin);
	public static ItemCost TOURNAMENT_OTHERS_REWARD = new ItemCost(100, ItemCost.CURRENCY_TYPE.Coin);
	public static ItemCost TOURNAMENT_SPECIAL_REWARD = new ItemCost(10, ItemCost.CURRENCY_TYPE.Gem);
	public static ItemCost TOURNAMENT_REDRAW_COST = new ItemCost(100, ItemCost.CURRENCY_TYPE.Coin);
	/// <summary>Paid in coins: leaving the tournament store refunds it as gold.</summary>
	public static ItemCost TOURNAMENT_UPGRADE_COST = new ItemCost(150, ItemCost.CURRENCY_TYPE.Coin);

	// Presentation
	public static float HIT_FLASH_DURATION = 0.1f;
	public static float ASPECT_RATIO_3_4 = 0.75f;

	// Limits
	public const int MAX_WORLDS = 4;
	public const int MAX_LEVELS = 8;
	public const int MAX_EQUIPPABLE_SKILLS = 4;
	public const int MAX_ITEM_LEVEL = 5;
	public const int MAX_UPGRADABLE_STATS = 4;
	public const int MAX_SKILL_STATS_TO_SHOW_ON_DETAIL = 4;
	public const int MAX_SKILL_STATS_TO_SHOW_ON_UPGRADE = 5;

	/// <summary>Seconds as "m:ss", e.g. 75 gives "1:15".</summary>
	public static string TimeToString(float seconds)
	{
		int total = (int)seconds;
		return (total / 60) + ":" + (total % 60).ToString("00");
	}
}
