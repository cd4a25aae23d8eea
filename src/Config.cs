/// <summary>
/// Holds compile-time constants for server endpoints, policy pages, the store listing, external
/// service identifiers, tuning resource paths and a sample rate; because these are const values,
/// callers compile them in directly.
/// </summary>
public class Config {
	public const string GAME_REST_ENDPOINT = "http://game-server.example:7075/";
	/// <summary>
	/// Unlike the REST endpoints, this value carries no scheme, only host, port and trailing slash.
	/// </summary>
	public const string GAME_WS_ENDPOINT = "game-server.example:7075/";
	public const string GAME_REST_ENDPOINT_NS = "http://game-server.example:7075/";
	public const string TOS_LINK = "http://127.0.0.1:8080/";
	public const string PRIVACY_POLICY_LINK = "http://127.0.0.1:8080/";
	public const string APP_STORE_URL = "market://details?id=com.tp.tpteenpatti";
	public const string GAME_THRIVE_ID = "";
	public const string GOOGLE_PROJECT_ID = "";
	public const string GOOGLE_STORE_KEY = "";
	public const string LEVEL_TUNING_RESOURCES_URL = "level_data_config/LevelConfig";
	public const string IAP_TUNING_RESOURCES_URL = "iap_data_config/IAPConfig_v1";
	public const int SAMPLE_RATE = 10;
}
