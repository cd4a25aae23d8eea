/*
 * Holds application state that outlives scene changes: the current user, game type, server clock,
 * cached level data, init-action states and settings, reached through a lazily found singleton.
 * Awake marks the object to survive scene loads, so every scene sees the same instance. Request
 * helpers add device, time and token fields to a sorted parameter set and then a hash field before
 * handing it to NetworkUtil. Coroutines switch to the Game or Main Menu scene; LoadLobby polls the
 * initActions states first, and LoadPendingInitActions later arms timeouts that set the flag read
 * through LoadInitActions. Broadcast helpers reach tagged scene objects by message name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

/*
	This is where we store the application state.
	This information should be common to all scenes
*/
public class GameManager:MonoBehaviour
{
	public Toaster toaster;
    /// <summary>
    /// Tracks only the toast shown with fblogin set, so a new one of that kind can close the
    /// previous one.
    /// </summary>
    Toaster toGlobal;
    static GameManager instance = null;  // Singleton 
	public bool isAnimating=false;
	
	private User user = null;
	
    private const float INIT_ACTION_MAX_DURATION = 5f;
    private bool shouldLoadInitActions = false;
    /// <summary>
    /// In seconds; each pending init action started by LoadPendingInitActions re-arms
    /// shouldLoadInitActions after this delay.
    /// </summary>
    private const float PENDING_ACTION_TIMEOUT = 20f; //after lobby load, timeout for pending actions
	public bool isFirstMessageRecieved = false;
	
	[HideInInspector]
	public bool enableCrossPromoBubble = false;
     
    [HideInInspector] 
    public int CrossPromoTotal = 0;
    
    [HideInInspector] 
    public bool isFirebaseDataFetched = false;
    
    [HideInInspector]
    public int howManyPlayers = 1;

    public bool isInGame = false;

    public string LoginError = "";
    private string appToken = "";
    private string deviceToken = "TEST2";
    DateTime startPollTimer;
    /// <summary>
    /// Levels requested through GetLevelData that had no cached entry, each recorded once.
    /// </summary>
    private List<uint> fetchingLevelConfig = new List<uint>();
    private Dictionary<uint, LevelData> levelConfig = new Dictionary<uint, LevelData>();
    
    [HideInInspector]
    public Dictionary<int, InitActionState> initActions = new Dictionary<int,InitActionState>();
    
    private float pollTimeDiff = 30;
    private string gameId = "";
    bool isCGP = true;
    
    [HideInInspector] //since it is only read in dialog scene
    public string CrossPromoImage = "";
    
    [HideInInspector] //since it is only read in dialog scene
    public string CrossPromoURL = "";
    
    /*Profile page/settings page constants
     * note - saving preferences is different for IOS and android
    */
    private string gType = "";
    private bool playVibration = true;
    //--
    
    private string lobbyError = "";
    
	/// <summary>
	/// Unknown names read as false through GetFlag.
	/// </summary>
	private Dictionary<string,bool> flags = new Dictionary<string,bool>();  // For live randomizing the game flags.

	// Define Singleton
	public static GameManager Instance
	{
		get {
			if (instance == null)
			{
			    // The found instance is cached; if none exists the getter logs a warning, returns
			    // null and searches again on the next call.
			    GameManager tmp = (GameManager)FindObjectOfType(typeof(GameManager));
				
				if (tmp != null) {
                    instance = tmp;
                }
                else Utilities.LogWarning("GameManager is not attached to a gameobject");
            }
			
			return instance;
		}
	}
    private bool playerLevelledUp;
	public bool PlayerLevelledUp{
		get{
			return playerLevelledUp;
		}
		set{
			playerLevelledUp = value;
		}
	}
	
    private ulong startTime = 0;
    /// <summary>
    /// serverTime is the value last passed to SetServerTime and startTime the local realtime, in
    /// whole seconds, at that call.
    /// </summary>
    private ulong serverTime = 0;
    private double dailyBonus = 0;
    public double migrateBonusGranted = 0;

    public ulong GetServerTime()
    {
        // Adds local elapsed seconds to the last server time, for example SetServerTime(1000) at
        // realtime 50 and a read at realtime 80 gives 1000-50+80 = 1030.
        return serverTime - startTime + (ulong)Time.realtimeSinceStartup;
    }

    public void SetServerTime(ulong st)
    {
        serverTime = st;
        startTime = (ulong)Time.realtimeSinceStartup;
    }

    public string GameId {
        get {
            return gameId;
        }
        set {
            gameId = value;
        }
    }

    public bool CGP {
        get {
            return isCGP;
        }
        set {
            isCGP = value;
        }
    }

    public double DailyBonus {
        get {
            return this.dailyBonus;
        }
        set {
            // Any assigned value resets the bonus to zero; only CheckForDailyBonus stores a
            // non-zero bonus.
            this.dailyBonus = 0;
        }
    }

    private void CheckForDailyBonus(double db) {
        // Zero or negative amounts leave both the stored bonus and the chips unchanged; a positive
        // one needs user to be set.
        if (db > 0) {
            this.dailyBonus = db;
            
            //deduct from user chips.
            if(user.ChipsCur > dailyBonus) {
                user.ChipsCur -= dailyBonus;
            } else {
                user.ChipsCur = 0;
            }
        }
    }

    
    // Use this for initialization
	void Start()
	{
	}
	
	void Awake()
	{
		// Keeps this object and its state alive across every later scene load.
		DontDestroyOnLoad (this);
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.targetFrameRate = 30;
	}
	
	
	// Update is called once per frame
	void Update()
	{
    }
	
	void onDestroy()
	{
		
	}
	
	public DateTime ResetPollTimer{
		set{
			startPollTimer = value;
		}
	}

    public void InitGame(JsonData jData)
    {

    }

    #region USER
    public User GetUser()
    {
        return this.user;
    }

    public bool SetUser(User newUser)
    {
        this.user = newUser;
        return true;
    }
    #endregion
    
    public string DeviceToken {
		get {
			return deviceToken;
		}
		set {
			deviceToken = value;
		}
	}
    
	//Gametype - private, public
	public string GType{
		get
		{
			return gType;
		}
		set{
			gType = value;
		}
	}
	
	GameViewController game;

    public bool fSwitch;
	
	public GameViewController GetGame(){
		return this.game;
	}
	
	public void SetGame(GameViewController newGame){
		game = newGame;
	}
    
    //----networking
    
    public string BuildURL(string baseUrl, string method, SortedDictionary<string,string> qs){
        // Writes into the caller's dictionary, so the same instance comes back with udid, et,
        // optional apptoken and mh added.
        qs["udid"] = PlatformGlobals.DeviceId;
        qs["et"] = Utilities.UnixTimeNow(60).ToString();
        if(!String.IsNullOrEmpty(appToken)){
            qs["apptoken"] = appToken;
        }
        // mh is set last so the dictionary passed to GetHash already holds every other field; the
        // key text is built from the device id.
        qs["mh"] = NetworkUtil.GetHash(qs,qs["udid"] + "Ludo" + qs["udid"]);
        
        return NetworkUtil.BuildURL(baseUrl, method,qs);
    }
    
    /// <summary>
    /// Fills the same fields in the same order as BuildURL but returns a form for a POST body.
    /// </summary>
    public WWWForm BuildPostRequest(SortedDictionary<string,string> qs){
        qs["udid"] = PlatformGlobals.DeviceId;
        qs["et"] = Utilities.UnixTimeNow(60).ToString();
        if(!String.IsNullOrEmpty(appToken)){
            qs["apptoken"] = appToken;
        }
        qs["mh"] = NetworkUtil.GetHash(qs,qs["udid"] + "Ludo" + qs["udid"]);
        
        return NetworkUtil.BuildPostRequest(qs);
    }
    
    //--
    
    public void ShowToaster(string msg, float duration = 1, float closeAfter = 2, bool fblogin = false) {

        // Falls back to Canvas when no PopupPanel exists; with neither, root is null and the
        // SetParent call throws.
        GameObject root = GameObject.Find("PopupPanel");
        if (!root)
        {   
            root = GameObject.Find("Canvas");
        }
    
        GameObject go = (GameObject)Instantiate(toaster.gameObject);
        go.transform.SetParent(root.transform, true);
        // Ordinary toasts are untracked and may stack, while fblogin toasts replace one another
        // through toGlobal.
        if(fblogin == false)
        {
            Toaster t = go.GetComponent<Toaster>();
            t.ShowToaster(msg, duration, closeAfter);
            go.transform.localScale = new Vector3(0.55f, 0.55f, 0);
        }
        else
        {
            if(toGlobal != null)
            {
                toGlobal.CloseToaster();
                toGlobal = null;
            }
            
            toGlobal = go.GetComponent<Toaster>();
            toGlobal.ShowToaster(msg, duration, closeAfter);
            go.transform.localScale = new Vector3(0.55f, 0.55f, 0);
        }    
    }
    
    
    #region LEVEL_DATA
    public LevelData GetLevelData(uint level) {
        // Returns null on a cache miss and records the level as requested; repeated misses do not
        // add duplicates.
        if(levelConfig.ContainsKey(level)) {
            return levelConfig[level];
        } else {
            if(!fetchingLevelConfig.Contains(level)) {
                fetchingLevelConfig.Add(level);
            }
         
              return null;
        }
    }
    
    public bool isPopupActive() {

        GameObject[] popups = GameObject.FindGameObjectsWithTag("Popup");
        if (popups.Length > 0)
        {
            return true;
        }
        return false;
     
    }

    public int GetPlayerSeat() {
        // Offline games always use seat 0; other types need a game registered through SetGame.
        if (GType == GameConstants.GAME_TYPE_OFFLINE) {
            return 0;
        } else {
            return game.playerMe.seatPos;
        }
    }
    #endregion

    public IEnumerator PlayInstant() {
        // Waits one frame before changing the game type and starting the scene load.
        yield return null;
        Utilities.Log("in play instant");
        gType = GameConstants.GAME_TYPE_INSTANT;
        this.CGP = true;
        
        AsyncOperation async = SceneManager.LoadSceneAsync("Game");
        async.allowSceneActivation = true;
        
        yield return async;
    }

    public IEnumerator PlayOffline() {
        yield return null;
        Utilities.Log("in play Offline");
        gType = GameConstants.GAME_TYPE_OFFLINE;

        AsyncOperation async = SceneManager.LoadSceneAsync("Game");
        async.allowSceneActivation = true;
        yield return async;    
    }
    
    public IEnumerator PlayPrivate() { 
        
        // Unlike the other Play coroutines, starts loading at once and leaves gType unchanged.
        Utilities.Log ("in play private");
        
            AsyncOperation async = Application.LoadLevelAsync("Game");
            async.allowSceneActivation = true;
            
        yield return null;
    }

    #region INIT_ACTIONS
    public void LoadPendingInitActions()
    {
        // Cleared here and set again only when a PendingActionsTimeout coroutine finishes.
        shouldLoadInitActions = false;
        foreach(KeyValuePair<int,InitActionState> elem in initActions)
        {
            if (elem.Value == InitActionState.PENDING)
            {
                // One timeout coroutine is started per pending entry, so several pending actions
                // start several timers.
                StartCoroutine(PendingActionsTimeout());
                switch(elem.Key)
                {
                    case 0:
                    continue;
                    case 1: //get_user_chips
                    continue;
                }
            }
        }
    }

    private IEnumerator PendingActionsTimeout()
    {
        yield return new WaitForSeconds(PENDING_ACTION_TIMEOUT);
        shouldLoadInitActions = true;
    }

    public bool LoadInitActions {
        get {
            return shouldLoadInitActions;
        }
    }
    #endregion

	public void ShowLevelUpAnimation(){
		if (playerLevelledUp)
			StartCoroutine (ShowLevelUpAnimationAsync());
	}
	
	public IEnumerator ShowLevelUpAnimationAsync(){
			
			GameObject root = GameObject.Find("Canvas");
			// Copying the prefab's local position and scale undoes the adjustment SetParent makes
			// while keeping world position.
			GameObject prefab = Resources.Load ("effects/level_up") as GameObject;
			GameObject go = (GameObject)Instantiate(prefab);
			go.transform.SetParent( root.transform,true);
			go.transform.localPosition = prefab.transform.localPosition;
			go.transform.localScale = prefab.transform.localScale;
			
			SoundManagerScript.winAudioSource.Play();
			
			StartCoroutine(DestroyAfterSeconds(go,1.5f));
			// Cleared straight away so a second ShowLevelUpAnimation call does not replay the
			// effect.
			GameManager.Instance.PlayerLevelledUp = false;
        // The level and marketplace listeners are refreshed one second later, before the effect is
        // destroyed at 1.5 seconds.
        yield return new WaitForSeconds(1f);
        GameManager.Instance.GeneralBroadcaster ("LevelUp", "UpdateLevel");
        GameManager.Instance.GeneralBroadcaster ("MarketPlaceIcon", "UpdateLabel");
	}

    public void GeneralBroadcaster(string tagName,string methodName){
        
        GameObject[] listeners = GameObject.FindGameObjectsWithTag (tagName);

        foreach(GameObject listener in listeners){
            if(listener){
                // Reaches the tagged object and its children; DontRequireReceiver avoids errors
                // where no component has the method.
                listener.gameObject.BroadcastMessage(methodName,null,SendMessageOptions.DontRequireReceiver);
            }
        }
    }
	
	IEnumerator DestroyAfterSeconds (GameObject go, float time) {
		yield return new WaitForSeconds (time);
		Destroy (go);
	}
	
	public bool IsPrivateGame(){
		return false;
	}
//----NEW POPUPS AND UTILITIES------
	
	public void ShowProfileDialog(string userId = "")
	{
        if (isPopupActive ())
            return;
	}

    private void DisplayLevelDetails(){
    }
	
	//----SETTINGS----
	public bool PlayVibration{
		get{
            // The stored preference wins; the field only serves as the default when nothing has
            // been saved.
            return Utilities.GetPreferenceAsBool("vibration", playVibration);
		}
		set{
            Utilities.SetPreferenceAsBool("vibration", value);
            playVibration = value;
		}
	}
    
	public void UpdateMyTurn(){
		if (PlayVibration){
            Handheld.Vibrate();
		}
		
		SoundManagerScript.playerAudioSource.Play();
	}
	
	public bool UpdateLobbyBalance{
		get{
			return updateLobbyBalance;
		}
		set{
			updateLobbyBalance = value;
		}
	}
	
    private bool isbackToLobby = false;
    
    public bool IsBackToLobby {
        get {
            return isbackToLobby;
        }
        
        set {
            isbackToLobby = value;
        }
    }
    
    private bool updateLobbyBalance = false;
    
    private IEnumerator LoadLobby() {
        // Scans from the highest key down; a state still in INIT either waits or, past the time
        // budget, is forced to PENDING.
        int i = initActions.Count - 1;
        float timeout = 0;
        while(i >= 0)
        {
            Utilities.Log("Checking initactions of " + i + " with state : " + initActions[i].ToString() );
            // Entry 2 holds the loop on itself until it leaves INIT, waiting 0.5 s per pass while
            // adding only 0.25 to timeout, and it is never forced.
            if(i == 2 && initActions[i] == InitActionState.INIT)
            {
                timeout += 0.25f;
                yield return new WaitForSeconds(0.5f);
            }
            else
            {
                if (initActions[i] == InitActionState.INIT)
                {
                    // Passes are counted in 0.25 steps, so after 21 waits timeout is 5.25 and
                    // exceeds the 5 second limit.
                    if (timeout > INIT_ACTION_MAX_DURATION)
                    {
                        shouldLoadInitActions = true;
                        initActions[i] = InitActionState.PENDING;
                        Utilities.Log ("Forcing initactions of " + i + " with state init to pending");
                    }
                    else
                    {
                        yield return new WaitForSeconds(0.25f);
                        timeout += 0.25f;
                        // Setting i to Count before the decrement restarts the scan from the top
                        // after each wait.
                        i = initActions.Count;
                    }
                }
                i--;
            }
        }
        
        
        // Reached once every entry has left INIT or been forced to PENDING.
        SceneManager.LoadScene("Main Menu");
    }

    public void UpdateUserBroadcast(bool showIAP = true)
    {
        GameObject[] users = GameObject.FindGameObjectsWithTag("UserListener"); 

        foreach(GameObject user in users)
        {
            if(user)
            {
                user.gameObject.BroadcastMessage ("UpdateUserData",null,SendMessageOptions.DontRequireReceiver);
                // The IAP animation message goes to the same listeners after the user data update,
                // unless showIAP is false.
                if(showIAP)
                user.gameObject.BroadcastMessage ("ShowIAPAnimationInLobby",null,SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Not an iterator itself: the request fields are built as soon as it is called, and it needs
    /// user to be set.
    /// </summary>
    public IEnumerator FetchUserDetails(string userId, System.Action<string, JsonData> callback)
    {
        string host = Config.GAME_REST_ENDPOINT;
        string method = "getusergamedata";
        SortedDictionary<string, string> dataObj = new SortedDictionary<string, string>();
        dataObj.Add ("ruid", user.uid);
        dataObj.Add ("guid", userId);
        // reduce load on SERVER
        dataObj.Add("short", "1");
        WWWForm inputData = GameManager.Instance.BuildPostRequest(dataObj);
        // Hands back DoPost's enumerator, which the caller must run as a coroutine to send the
        // request.
        return NetworkUtil.DoPost(host + method, inputData, callback, true);
    }
    
    public void BackToLobby(string error = "")
    {
        Utilities.Log("in back to lobby");
        GameManager.Instance.IsBackToLobby = true;
        // An empty argument keeps any earlier lobbyError instead of clearing it.
        if(!error.Equals(string.Empty)) {
            lobbyError = error;
        }
        Application.LoadLevel("Main Menu");
        if(game) {
            // Destroys the registered game component and clears the reference, so GetPlayerSeat
            // needs SetGame again before online use.
            DestroyImmediate(game);
            game = null;
        }
    }

	public bool GetFlag(string flagMember){
		if (flags.ContainsKey (flagMember))
			return flags [flagMember];
		else 
			return false;
	}

    public void CheckLowChipBalance(GameFlags lcbValues) {
    }

    public IEnumerator PlayLCBSound() {
        // Waits three seconds in one-second steps.
        for (int i = 1; i <= 3; i++) {
            yield return new WaitForSeconds(1.0f);
        }
    }
	
	//For mute confirmation dialogue box opening
	public void ShowMuteConfirmationDialog(string uid, bool mute)
	{
		// Uses the same PopupPanel then Canvas lookup as ShowToaster.
		GameObject root = GameObject.Find("PopupPanel");
        if (!root)
        {   
            root = GameObject.Find("Canvas");
        }
	}
}
