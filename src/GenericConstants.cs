/*
 * Shared constant values and process-wide static state. The const members are fixed string keys,
 * messages and number thresholds. The static fields, including the Flags and MAGNITUDE
 * dictionaries, are mutable and shared by every reader, so a change made anywhere is seen
 * everywhere.
 */
using System.Collections.Generic;

public class GenericConstants {
	public const string FB_SIGNED_IN = "fb_signed_in";
	public const int FB_INIT_TIMEOUT = 15;
	public const string PREF_REFERRER = "referrer";
	/// <summary>
	/// These keys are static rather than const, so they can be reassigned at run time and are not
	/// inlined into callers.
	/// </summary>
	public static string FIRST_TIME_LOGIN = "FirstTimeLogin";
	public static string FIRST_TIME_LOGIN_LEADERBOARD = "FirstTimeLoginLeaderboard";
    public const string FTUE_FIRST = "FTUE";
	/// <summary>
	/// NetworkUtil declares its own copies of these three values, so editing them here does not
	/// change its request or response handling.
	/// </summary>
	public const string acceptEncoding = "ACCEPT-ENCODING";
	public const string contentEncoding = "CONTENT-ENCODING";
	public const string gzip ="gzip";
	// Keys for special GameManager variables
	public static Dictionary<GameFlags, bool> Flags = new Dictionary<GameFlags, bool> {
		{GameFlags.GAME_FLAG_SET_SESSION_START_CHIPS, true},
		{GameFlags.GAME_FLAG_SHOWN_LOBBY_LCB, false},
		{GameFlags.GAME_FLAG_SHOWN_GAME_LCB, false},
		{GameFlags.GAME_FLAG_SHOWN_VARIATION_LCB, false},
		{GameFlags.GAME_FLAG_LOBBY_ENTRY_NOT_FIRST, false},
		{GameFlags.GAME_FLAG_IN_LCB_MODE, false}
	};

	public const string TAG_USER = "mysql.users";
	public const string TAG_COUNT = "mysql.count";
	public const string TAG_DAU = "mysql.dau";
	public const string TAG_INSTALL = "mysql.install";
	public const string TAG_MESSAGE = "mysql.message";
	public const string TAG_ASSOC = "mysql.associate";
	public const string TAG_ECONOMY = "mysql.economy";
	public const string TAG_PAYMENT = "mysql.payment";

	//make money abbreviations based on this
	public const uint THOUSAND = 1000;
	public const uint LAKH = 100000;
	public const uint CRORE = 10000000;

	public const double NO_LIMIT_POT = 1.7976931348623158E+307; //big potsize

	/// <summary>
	/// These are powers of ten in steps of three, 10^6 through 10^42; each is a key of MAGNITUDE,
	/// paired with its _STR name below.
	/// </summary>
	public const double MILLION = 1.0E6;
	public const double BILLION = 1.0E9;
	public const double TRILLION = 1.0E12;
	public const double QUADRILLION = 1.0E15;
	public const double QUINTILLION = 1.0E18;
	public const double SEXTILLION = 1.0E21;
	public const double SEPTILLION = 1.0E24;
	public const double OCTILLION = 1.0E27;
	public const double NONILLION = 1.0E30;
	public const double DECILLION = 1.0E33;
	public const double UNIDECILLION = 1.0E36;
	public const double DUODECILLION = 1.0E39;
	public const double TREDECILLION = 1.0E42;

	public const string MILLION_STR = "Million";
	public const string BILLION_STR = "Billion";
	public const string TRILLION_STR = "Trillion";
	public const string QUADRILLION_STR = "Quadrillion";
	public const string QUINTILLION_STR = "Quintillion";
	public const string SEXTILLION_STR = "Sextillion";
	public const string SEPTILLION_STR = "Septillion";
	public const string OCTILLION_STR = "Octillion";
	public const string NONILLION_STR = "Nonillion";
	public const string DECILLION_STR = "Decillion";
	public const string UNIDECILLION_STR = "Unidecillion";
	public const string DUODECILLION_STR = "Duodecillion";
	public const string TREDECILLION_STR = "Tredecillion";


	/// <summary>
	/// Maps each of the 13 thresholds to its word, keyed by the exact double value. A lookup must
	/// use these constants, since a computed amount such as 2.5e6 is not a key.
	/// </summary>
	public static Dictionary<double, string> MAGNITUDE = new Dictionary<double, string> {
		{ MILLION, MILLION_STR },
		{ BILLION, BILLION_STR },
		{ TRILLION, TRILLION_STR },
		{ QUADRILLION, QUADRILLION_STR },
		{ QUINTILLION, QUINTILLION_STR },
		{ SEXTILLION, SEXTILLION_STR },
		{ SEPTILLION, SEPTILLION_STR },
		{ OCTILLION, OCTILLION_STR },
		{ NONILLION, NONILLION_STR },
		{ DECILLION, DECILLION_STR },
		{ UNIDECILLION, UNIDECILLION_STR },
		{ DUODECILLION, DUODECILLION_STR },
		{ TREDECILLION, TREDECILLION_STR }
	};

	public static string INSTANT_HB_ANIMATION = "InstantHeartBeat";

	// PlayerPrefs keys
	public const string LATEST_CONTENT_VERSION = "Latest_Client_Content";
	public const string LATEST_IAP_VERSION = "Latest_Client_IAP_Content_v1";
	public const string LATEST_GIFT_VERSION = "Latest_Client_Gift_Content";
	public const string LATEST_GIFT_PRICE_VERSION = "Latest_Client_Gift_Price_Content";
	public static string SERVER_TIME_PREF = "ServerTime";
	public static string RETENTION_PREF = "RetentionSet";

	/// <summary>
	/// User.Deserialize reads this: while it is true, the stats diff and the bonus update are
	/// skipped.
	/// </summary>
	public static bool AppBackground = false;
	public static bool Connected = true;
	/// <summary>
	/// These are plain static defaults rather than constants, so other code may overwrite them
	/// while running.
	/// </summary>
	public static int MaxAutoPack = 2;
	public static int MaxSpectatorTurn = 2;
	public static int DEFAULT_INVITE_COUNT = 50;
	public static int Message_Count = 4;

	public static string SHOW_PRIVATE_STAKE_SETTINGS = "ShowPrivateStakeSettingsFirstTime";

	public const string SHOW_RATEUS_DIALOG = "show_rate_us";
	public const string RATE_US_CANCEL = "rate_us_cancel";
	public const string RATEUS_SESSION_COUNT = "rateus_session_count";
	public const string RATEUS_DONE = "rateus_done";
	public const string RATEUS_FG_SUCCESS = "rateus_success_fg";
	public const string RATEUS_BG_SUCCESS = "rateus_success_bg";

	/// <summary>
	/// Composite format string; {0} is filled with the bonus chip amount.
	/// </summary>
	public const string FB_CONNECT_MESSAGE = "Connect to Facebook And Get {0} Chips As Bonus!";

	public const float LCB_SOUND_DELAY = 1f;
	/// <summary>
	/// The leading space is part of the value.
	/// </summary>
	public const string LUDO_TITLE = " LUDO";

	public const string GAME_START_WAIT_MESSAGE = "Finding other Players ...";
}
