/*
 * A Unity behaviour that holds the state of one ludo table and keeps its four Player seats in step
 * with JSON game data. Awake registers it with GameManager, which is how other scripts find it.
 * Start fills the seats for a single-player game. UpdateGameData parses a payload through GameTO
 * and copies the pot, state and player counts into fields. It then walks the player list and maps
 * each entry's server seat to a local seat relative to playerMe. Dice and piece actions go to
 * ludoHandler and restart the current player's turn timer through ResetPlayerTimer.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class GameViewController : MonoBehaviour {
    public GameObject gameMenu;
    public LudoGameHandler ludoHandler;

    // Game Controls
    public Toaster toaster;
    public Player playerMe;
    public Player playerOther1;
    public Player playerOther2;
    public Player playerOther3;

    public Button settingBtn;
    /// <summary>
    /// Start indexes this with randomNo.Next(0, 6), so it must keep six entries. OpponentsImages
    /// must hold at least six sprites in the same order.
    /// </summary>
    string[] OpponentsName ={"ANU", "OBAMA", "NAMO", "BHAI", "DON", "VK" };
    System.Random randomNo;
    public GameObject mainMenu;
    public Button chatButton;
    public Button infoButton;
    public Animation levelUpAnim;

    /// <summary>
    /// Set from the cid field of each game payload in UpdateGameData.
    /// </summary>
    protected string cid = string.Empty;

    public List<Sprite> OpponentsImages;

    // [Game Params]
    protected bool ftue = false;
    /// <summary>
    /// Set back to zero by ResetAutoPackCount, which HandleNativeKeys calls by name when the app
    /// pauses.
    /// </summary>
    protected int autoPackCount = 0;
    public bool baseProcessMessage = true;
    protected bool hasPlayerJoined = false;
    protected bool isLossEconomyLogged = false;
    protected bool receivedStartMessage = false;

    protected string gid;
    protected double bootAmount;
    protected int totalRealPlayers;
    protected int totalBotPlayers;
    protected int totalPlayersCount;

    protected double forceShowPercentage;
    protected double flexiCharges;
    protected double extraPot;
    protected bool hasCollectedBootAmount = false;

    /// <summary>
    /// Cleared when UpdateGame closes an expired processing window, and by
    /// HandleInvitesOnHandComplete.
    /// </summary>
    protected bool shouldStopProcessing = false;
    protected bool isFTUEFirst;
    
    int inviteFriendUidsCount = 0;
    protected int isLevelChanged;
    protected bool blockInput = false;

    /// <summary>
    /// Refreshed by onPingRecieved, and by UpdateGame once half of maxPingWaitTime has passed
    /// without one.
    /// </summary>
    protected DateTime lastCheckedTime;
    /// <summary>
    /// Set true by MovePiece and DiceRoll, and false again only by DiceRollAnimationDone.
    /// </summary>
    bool moveInProgress = false;

    public const int MAX_SEAT_POSITION = 4;
    public const int MIN_SEAT_POSITION = 1;

    /// <summary>
    /// Filled only in FTUE games, by parsing the ua string of the game payload.
    /// </summary>
    protected List<UserAction> userActions;
    protected int FtueGameState;
    protected int FtueState;
    protected string levelName;

    protected Dictionary<string, GameObject> gameActionBtnGrp = new Dictionary<string, GameObject>();
    /// <summary>
    /// Milliseconds. UpdateGame checks against half of it, 20000 / 2 = 10000 ms.
    /// </summary>
    protected long maxPingWaitTime = 20000L;

    public enum GameInfoType
    {
        GAME_NO_CHANGE,
        GAME_DEFAULT_START,
        GAME_TYPE_CHANGE,
        GAME_PARAM_INCR,
        GAME_PARAM_DECR,
    }
    private GameInfoType showObjectiveType;
    public GameInfoType ShowObjectiveType
    {
        get
        {
            return showObjectiveType;
        }

        // Logs the old and new values before assigning.
        set
        {
            Utilities.Log("Changing Objective Type from : " + showObjectiveType.ToString() + " to : " + value.ToString());
            showObjectiveType = value;
        }
    }

    protected double totalPot;
    protected double pot;
    public Queue<ChatHistoryData> chatHistoryDataQueue = new Queue<ChatHistoryData>();

    /// <summary>
    /// Holds a GameState value cast to uint, as compared in SetupMe and set in ResetGame.
    /// </summary>
    protected uint state;
    protected string turnUid;
    /// <summary>
    /// The seat whose turn timer runs. Unity's bool test on it is false for null or destroyed
    /// objects.
    /// </summary>
    protected Player curPlayer;
    protected string[] chatMessages;

    protected Queue<JsonData> messageQueue = new Queue<JsonData>();
    /// <summary>
    /// After InitDefaultPlayerDictionaries the order is playerMe, then other1, other2 and other3.
    /// The lookup and count methods walk this list in that order.
    /// </summary>
    protected List<Player> players = new List<Player>();

    protected DateTime gameStartTime;
    protected DateTime gameCloseTime;
    /// <summary>
    /// UpdatePlayerTurn subtracts this from the current time to get the seconds it passes to
    /// StartTurn.
    /// </summary>
    protected DateTime turnTimerStart;
    protected DateTime turnTimerStop;
    protected TimeSpan timeBtwGames;
    protected bool IsInviteHBRunning = false;
    
    protected string gType = string.Empty;
    protected string inviterName = string.Empty;

    /// <summary>
    /// MaxValue means no processing window is open. While one is open, UpdateGame skips each frame
    /// for up to ProcessingTimeout seconds.
    /// </summary>
    protected DateTime ProcessingStartTimer = DateTime.MaxValue;
    protected float ProcessingTimeout = 4f;
    /// <summary>
    /// HandleGameWaiting compares the active player count with this, so by default a lone player
    /// triggers the alone handling.
    /// </summary>
    protected int minimumPlayersOnTable = 1;

    public double TotalPot
    {
        get
        {
            return totalPot;
        }
    }

    public double Pot
    {
        get
        {
            return pot;
        }

    }

    public uint State
    {
        get
        {
            return state;
        }
    }

    public int TotalRealPlayers
    {
        get
        {
            return this.totalRealPlayers;
        }
    }

    public int TotalBotPlayers
    {
        get
        {
            return this.totalBotPlayers;
        }
    }

    public int TotalPlayersCount
    {
        get
        {
            return this.totalPlayersCount;
        }
    }

    public List<Player> Players
    {
        get
        {
            return this.players;
        }
    }

    // Use this for initialization
    void Awake()
    {
        // Registers this instance so GameManager.GetGame returns it; HandleNativeKeys depends on
        // that to reach ResetAutoPackCount and ReloadGame.
        GameManager.Instance.SetGame(this);
        Utilities.Log("Time at game awake "+ Utilities.UnixTimeNow());
        if (GameManager.Instance.GType == GameConstants.GAME_TYPE_OFFLINE)
            return;
    }

    void Start () {
        randomNo = new System.Random();
        // With one human, playerMe and the opposite seat playerOther2 are shown, and the opponent
        // gets a random name and matching picture. For example, if Next returns 3, both the name
        // and the sprite come from index 3.
        if (GameManager.Instance.howManyPlayers == 1)
        {
            playerMe.gameObject.SetActive(true);
            playerMe.statusLbl.text = playerMe.Name;
            playerMe.playerPic.gameObject.SetActive(true);
            int num = randomNo.Next(0, 6);
            playerOther2.gameObject.SetActive(true);
            playerOther2.Name = OpponentsName[num];
            playerOther2.statusLbl.gameObject.SetActive(true);
            playerOther2.statusLbl.text = OpponentsName[num];
            playerOther2.playerPic.GetComponent<Image>().sprite = OpponentsImages[num];
        }
        else
        {
            // Offline games with more than one player show playerMe but hide both profile
            // pictures.
            if (GameManager.Instance.GType == GameConstants.GAME_TYPE_OFFLINE)
            {
                playerMe.gameObject.SetActive(true);
                playerMe.statusLbl.text = playerMe.Name;
                playerMe.playerPic.gameObject.SetActive(false);
                playerOther2.playerPic.gameObject.SetActive(false);
            }
        }
        
    }

    /// <summary>
    /// Loads a prefab from a Resources folder, clones it under parent and copies the prefab's local
    /// position onto the clone. The name is copied so the clone does not carry Unity's "(Clone)"
    /// suffix.
    /// </summary>
    void AddComponentToObject(string prefabName, GameObject parent)
    {
        var prefab = Resources.Load(prefabName) as GameObject;
        var obj = (GameObject)Instantiate(prefab);

        // Setting transform.parent keeps the world position, so the local position is set again
        // afterwards to match the prefab.
        obj.transform.parent = parent.transform;
        obj.transform.localPosition = prefab.transform.localPosition;
        obj.name = prefab.name;
    }

    protected virtual void SetTable()
    {
    }

    /// <summary>
    /// Initialises playerMe from the first entry whose uid matches the logged-in user. With no
    /// match, playerMe is left as it was.
    /// </summary>
    protected void InitMyData(JsonData players)
    {
        for (int i = 0; i < players.Count; i++)
        {
            JsonData player = players[i];
            if (((string)player["uid"]) == GameManager.Instance.GetUser().uid)
            {
                playerMe.Init(player);
                break;
            }
        }
    }

    void SetGameHandlers()
    {
        gameActionBtnGrp.Clear();
    }

    
    /// <summary>
    /// Uses the pieceNumber field rather than a parameter. A value of -1 stops the current timer
    /// without starting it again.
    /// </summary>
    public void MovePiece()
    {
        moveInProgress = true;
        
        ludoHandler.MoveOpponent(pieceNumber);

        ResetPlayerTimer(pieceNumber != -1);
    }

    
    /// <summary>
    /// Passes the stored diceNumber to ludoHandler and always restarts the current player's timer.
    /// </summary>
    public void DiceRoll()
    {
        
        moveInProgress = true;
        
        ludoHandler.DiceRollWithdnum(diceNumber);
        ResetPlayerTimer(true);
    }

    /// <summary>
    /// Default to 1 and are read by MovePiece and DiceRoll.
    /// </summary>
    protected int diceNumber = 1;
    protected int pieceNumber = 1;
    public void DiceRollAnimationDone()
    {
        
        moveInProgress = false;
    }

 
    /// <summary>
    /// Builds the roll message from dnum and playerMe's uid, then restarts the current player's
    /// turn timer.
    /// </summary>
    public void SendDiceRollToServer(int dnum)
    {
        string msg = Utilities.ConstructJsonMessage(Message.MESSAGE_GAMEACTION_ROLLDICE, dnum, playerMe.uid);
        ResetPlayerTimer(true);
    }

    public void SendPieceMoveToServer(int piecenum)
    {
        // Offline games return here, leaving the turn timer running.
        if (GameManager.Instance.GType == GameConstants.GAME_TYPE_OFFLINE)
            return;

        string msg = Utilities.ConstructJsonMessage(Message.MESSAGE_GAMEACTION_MOVEPIECE, piecenum, playerMe.uid);
        ResetPlayerTimer(piecenum != -1);
    }

    /// <summary>
    /// With restart false this only stops the timer. With no current player it does nothing at all.
    /// </summary>
    public void ResetPlayerTimer(bool restart)
    {
        // stop timer for current player
        if (curPlayer)
        {
            curPlayer.StopTurn();

            if (restart)
            {
                curPlayer.StartTurn();
            }
        }
    }
    
    /// <summary>
    /// Waits 2 s, or 0.1 s when delay is false, then starts GameManager.PlayInstant only if the
    /// requested type differs from the table's gType. It must be run through StartCoroutine.
    /// </summary>
    public IEnumerator CheckAndReloadNewTable(string gType, bool delay = true)
    {
        float wait = 2f;
        if (!delay)
        {
            wait = 0.1f;
        }
        yield return new WaitForSeconds(wait);

        Utilities.Log("reloadin to new game type " + gType + " from " + this.gType);
        if (this.gType != gType)
        {
            StartCoroutine(GameManager.Instance.PlayInstant());
        }
    }

    protected void HandlePlayerJoin(JsonData message)
    {
    }

    /// <summary>
    /// One FTUE step, deserialised by UpdateGameData from the ua string. The action field must be
    /// non-null before either Is method is called.
    /// </summary>
    public class UserAction
    {
        public string action;
        public string pre_text;
        public string post_text;
        public string error_text;
        public string post_action;

        public UserAction(){}

        public bool IsRollDice()
        {
            // An action of "*" matches any move, so both IsRollDice and IsMovePiece return true
            // for it. Other actions match by prefix, such as "rolldice" followed by anything.
            if (action.StartsWith("rolldice") || action.Equals("*"))
            {
                return true;
            }
            return false;
        }

        public bool IsMovePiece()
        {
            if (action.StartsWith("movepiece") || action.Equals("*"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Falls back to a fixed message when no error text is given. The other getters fall back
        /// to an empty string.
        /// </summary>
        public string getErrorText()
        {
            if (error_text == null || error_text.Length == 0)
                return "I dont think you should do that";
            return error_text;
        }

        public string getPreText()
        {
            if (pre_text == null || pre_text.Length == 0)
                return string.Empty;

            return pre_text;
        }

        public string getPostText()
        {
            if (post_text == null || post_text.Length == 0)
                return string.Empty;

            return post_text;
        }

        public string getPostAction()
        {
            if (post_action == null || post_action.Length == 0)
                return string.Empty;

            return post_action;
        }
    }

    /// <summary>
    /// Puts playerMe at local seat 0 in all three seat dictionaries and hides the menu. It then
    /// finds the user's own entry to orient the board and update the seat. The indexer writes
    /// overwrite, so repeated calls do not throw.
    /// </summary>
    protected void SetupMe(JsonData players)
    {
        // reset me
        playerMe.UpdateStatus();
        this.DefaultPlayerToPos[playerMe] = 0;
        this.DefaultPlayerNameToPos["player_me"] = 0;
        this.DefaultPosToPlayer[0] = playerMe;
        gameMenu.gameObject.SetActive(false);
        
        if (state == (uint)GameState.GAME_STATE_PROGRESS)
        {
            string waitingMsg = "Game in progress,Please wait for the next hand!";
        }

        for (int i = 0; i < players.Count; i++)
        {
            JsonData player = players[i];
            if (((string)player["uid"]) == GameManager.Instance.GetUser().uid)
            {
                int posn = (int)player["pos"];

                // A pos of -1 leaves the board unrotated, but the player data is still updated.
                if (posn >= 0)
                {
                    ludoHandler.SetUpBoard(posn);
                }
                this.UpdatePlayerData(player, true);
                break;
            }
        }

        Utilities.Log("Setup Me Seat Posn "+ playerMe.seatPos);
        Utilities.Log("Setup me done..");
    }

    public bool IsPrivateGame()
    {
        return GameManager.Instance.IsPrivateGame();
    }

    public void SendJoinGameRequest()
    {
       
    }

    public void onOpen()
    {
        gameStartTime = DateTime.Now;
    }

    public void onMessage(JsonData data)
    {

    }

    /// <summary>
    /// Moves forward the timestamp that UpdateGame measures ping gaps from.
    /// </summary>
    public void onPingRecieved()
    {
        this.lastCheckedTime = DateTime.UtcNow;
    }

    public bool isFTUE()
    {
        return ftue;
    }

    /// <summary>
    /// Clears the per-hand state only. totalPot and the seat data are kept. FtueGameState is reset
    /// only in FTUE games.
    /// </summary>
    protected void ResetGame()
    {
        pot = 0.0;
        state = (uint)GameState.GAME_STATE_NOTSTARTED;
        turnUid = String.Empty;
        curPlayer = null;

        if(isFTUE())
        {
            this.FtueGameState = 0;
        }
    }

    /// <summary>
    /// Fills seats 1 to 3; seat 0 is added by SetupMe. Dictionary.Add throws on a repeated key, so
    /// this may run only once per controller. UpdatePlayerData places other players only after
    /// these entries exist.
    /// </summary>
    protected void InitDefaultPlayerDictionaries()
    {
        players.Add(playerMe);
        players.Add(playerOther1);
        players.Add(playerOther2);
        players.Add(playerOther3);
        this.DefaultPlayerToPos.Add(playerOther1, 1);
        this.DefaultPlayerToPos.Add(playerOther2, 2);
        this.DefaultPlayerToPos.Add(playerOther3, 3);

        this.DefaultPlayerNameToPos.Add("player_other1", 1);
        this.DefaultPlayerNameToPos.Add("player_other2", 2);
        this.DefaultPlayerNameToPos.Add("player_other3", 3);

        this.DefaultPosToPlayer.Add(1, playerOther1);
        this.DefaultPosToPlayer.Add(2, playerOther2);
        this.DefaultPosToPlayer.Add(3, playerOther3);
    }

    protected Dictionary<Player, int> DefaultPlayerToPos = new Dictionary<Player, int>();
    protected Dictionary<int, Player> DefaultPosToPlayer = new Dictionary<int, Player>();
    protected Dictionary<string, int> DefaultPlayerNameToPos = new Dictionary<string, int>();

    /// <summary>
    /// Offline games never run UpdateGame, so no processing or ping timing happens for them.
    /// </summary>
    void Update()
    {
        if (GameManager.Instance.GType != GameConstants.GAME_TYPE_OFFLINE)
            UpdateGame();
    }

    /// <summary>
    /// Lower-case name, so Unity never calls this as a lifecycle message. The real OnDestroy
    /// further down calls it.
    /// </summary>
    void onDestroy()
    {
        // Unity's bool test skips the flag reset when GameManager is null or already destroyed.
        if (GameManager.Instance)
        {
            GameManager.Instance.isInGame = false;
            GameManager.Instance.isFirstMessageRecieved = false;
        }
    }

    /// <summary>
    /// While a processing window is open, the rest of the frame is skipped. For example, with the
    /// window opened at t = 0, frames at 3 s return early, and the frame at 4.1 s closes the
    /// window, clears shouldStopProcessing and falls through to the ping check.
    /// </summary>
    protected virtual void UpdateGame()
    {
        if (ProcessingStartTimer != DateTime.MaxValue)
        {
            var now = System.DateTime.Now;
            if ((now - ProcessingStartTimer).TotalSeconds > ProcessingTimeout)
            {
                ProcessingStartTimer = System.DateTime.MaxValue;
                shouldStopProcessing = false;
            }
            else
            {
                return;
            }
        }


        bool needsPing = false;

        // Because the timestamp moves to now when this fires, the branch runs at most once every
        // 10 seconds without pings.
        if ((DateTime.UtcNow - this.lastCheckedTime).TotalMilliseconds > this.maxPingWaitTime / 2)
        {
            needsPing = true;
            this.lastCheckedTime = System.DateTime.UtcNow;
        }
    }

    /// <summary>
    /// Makes turnUid the running turn. It first finishes playerMe's pending animation, then stops
    /// the previous holder's timer, or picks the previous active player when none is set. Next it
    /// finds the new holder, tells ludoHandler the seat, and starts that player's timer with the
    /// seconds already used.
    /// </summary>
    protected void UpdatePlayerTurn(bool wait)
    {
        String uid = turnUid;
        if (playerMe.IsActiveInGame() && playerMe.GetAnimationState() < 1.0f)
        {
            playerMe.FinishAnimationState();
        }

        // An empty turnUid, as left by ResetGame, ends here before any timer is touched.
        if (String.IsNullOrEmpty(uid))
        {
            return;
        }

        if (curPlayer)
        {
            curPlayer.StopTurn();
        }
        else
        {
            curPlayer = getPreviousActivePlayer(turnUid);
        }

        // Your own turn only counts when you are seated; an unseated playerMe falls through to the
        // search over all seats.
        if (playerMe.uid == uid && playerMe.seatPos != -1)
        {
            GameManager.Instance.UpdateMyTurn();
            ludoHandler.TurnChanged(playerMe.seatPos);
            curPlayer = playerMe;
          
        }
        else
        {
            for (int i = 0; i < players.Count; ++i)
            {
                Player tmpPlayer = players[i];
                if (tmpPlayer.uid == uid)
                {
                    curPlayer = tmpPlayer;
                    break;
                }
            }

            // When no uid matched, curPlayer still holds the player from before the search.
            if (curPlayer)
            {
                ludoHandler.TurnChanged(curPlayer.seatPos);
            }
        }

        if (curPlayer)
        {
            turnTimerStop = DateTime.Now;
            // For example, a timer start at 10:00:00 and a stop at 10:00:03.5 give extra = 3.5
            // seconds.
            float extra = (float) this.turnTimerStop.Subtract(this.turnTimerStart).TotalSeconds;
            // This check keeps the timer off when curPlayer is still the earlier player.
            if (curPlayer.uid == uid)
            {
                curPlayer.StartTurn(extra);
            }
        }
        else
        {
            Utilities.Log("Updating turn for non existing player - " + uid);
        }
    }

    /// <summary>
    /// True when exactly two players are in the blind or seen state, or when pot exceeds
    /// forceShowPercentage times totalPot. For example, 0.5 × 1000 = 500, so a pot of 600 enables
    /// the show button.
    /// </summary>
    protected virtual bool ShouldEnableShowButton()
    {
        if (GetNumberOfActivePlayers() == 2)
            return true;

        if (pot > forceShowPercentage * (this.TotalPot))
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Resets the hand. When the number of remaining players equals minimumPlayersOnTable, it
    /// clears empty seats and, after 2.5 s, turns playerMe into a spectator.
    /// </summary>
    protected virtual void HandleGameWaiting()
    {
        Utilities.Log("OnMessage - waiting ");
        this.ResetGame();
        if (this.GetActivePlayerCount() == this.minimumPlayersOnTable)
        {
            for (int i = 0; i < this.players.Count; i++)
            {
                Player player = this.players[i];
                if (player.uid == string.Empty)
                {
                    player.Reset();
                }
            }
            StartCoroutine(this.TriggerPlayerAloneAnimations(true));
        }
    }

    protected IEnumerator TriggerPlayerAloneAnimations(bool wait = false)
    {
        if (wait)
        {
            yield return new WaitForSeconds(2.5f);
        }
        playerMe.Reset();
        playerMe.State = PlayerState.PLAYER_STATE_SPECTATOR;
        this.UnlockPrivateSettings(true);
        playerMe.UpdateStatus();

        yield return null;
    }

    protected virtual void UnlockPrivateSettings(bool unlock = false)
    {
    }

    /// <summary>
    /// Typed view of a game payload. UpdateGameData copies gid, ba into bootAmount, tp into
    /// totalPot, pot, state, trp, tbp, ftue, FtueState, ua, cid and gt.
    /// </summary>
    class GameTO
    {
        public string gid;
        public double ba;
        public double bea;
        public double mc;
        public double tp;
        public double pot;
        public uint state;
        public int tbp;
        public int trp;
        public string cid;
        public string gt;
        public ExtraOptions ext;

        // ftue related fields.
        public bool ftue;
        public string ua; // users action.
        public int FtueState; // in case of play, every turn different stage.

        public GameTO()
        {
        }

        /// <summary>
        /// ret comes straight from JsonMapper. retPatch is filled by hand with long-safe
        /// conversions and takes the FTUE fields and extra options from ret; retPatch is returned.
        /// </summary>
        public static GameTO ToObject(JsonData gameData)
        {
            // Throws if the JSON doesn't fit GameTO's fields. A long is taken into a double field.
            JsonMapper.RegisterImporter<long, double>(value => value);
            GameTO ret =  JsonMapper.ToObject<GameTO>(gameData.ToJson());

            GameTO retPatch = new GameTO();
            // long int cannot be converted correctly by jsonmapper.
            retPatch.gid = (string)gameData["gid"];
            retPatch.ba = Utilities.GetLongFromJsonData(gameData["ba"]);
            retPatch.bea = Utilities.GetLongFromJsonData(gameData["bea"]);
            retPatch.mc = Utilities.GetLongFromJsonData(gameData["mc"]);

            retPatch.tp = Utilities.GetLongFromJsonData(gameData["tp"]);
            retPatch.pot = Utilities.GetLongFromJsonData(gameData["pot"]);
            // Every key read here must be present with a matching JSON type, or the lookup or cast
            // throws out of UpdateGameData.
            retPatch.trp = (int)gameData["trp"];
            retPatch.tbp = (int)gameData["tbp"];
            // The unchecked int to uint cast wraps negatives, so -1 would become 4294967295.
            retPatch.state = (uint)((int)gameData["state"]);
            retPatch.cid = (string)gameData["cid"];
            retPatch.gt = (string)gameData["gt"];
            retPatch.ext = ret.ext;
            retPatch.ftue = ret.ftue;
            retPatch.ua = ret.ua;
            retPatch.FtueState = ret.FtueState;
            return retPatch;
        }
    }

    /// <summary>
    /// Only filled through the mapped object and copied onto retPatch.ext.
    /// </summary>
    class ExtraOptions
    {
        public double fsp;
        public double fc;
        public double xpot;

        public ExtraOptions()
        {
        }
    }

    /// <summary>
    /// A null or empty payload leaves every field unchanged. Parse errors from GameTO.ToObject are
    /// not caught here. Only a bad ua string in FTUE mode is caught and logged, and userActions
    /// then keeps its earlier value.
    /// </summary>
    protected void UpdateGameData(JsonData gameData, bool init = false)
    {
        if (gameData == null || gameData.ToJson().Length == 0)
        {
            return;
        }

        GameTO gameTO =  GameTO.ToObject(gameData);

        this.gid = gameTO.gid;
        this.bootAmount = gameTO.ba;
        this.totalPot = gameTO.tp;
        this.pot = gameTO.pot;
        this.state = gameTO.state;
        this.totalRealPlayers = gameTO.trp;
        this.totalBotPlayers = gameTO.tbp;
        // For example, 1 bot plus 3 real players gives 4.
        this.totalPlayersCount = this.totalBotPlayers + this.totalRealPlayers;
        this.ftue = gameTO.ftue;
        this.FtueState = gameTO.FtueState;
        if(ftue)
        {
            try
            {
                userActions = JsonMapper.ToObject<List<UserAction>>(gameTO.ua);
            }
            catch(Exception e)
            {
                Utilities.LogException(e);
            }
        }
        this.cid = gameTO.cid;
        this.gType = gameTO.gt;
        this.UpdatePlayersData(gameData["players"]["Plrs"], init);
    }

    /// <summary>
    /// Entries in the left or none state clear their seat, but only while the app is in the
    /// foreground; in the background they are skipped. All other entries update their seat.
    /// </summary>
    private void UpdatePlayersData(JsonData players, bool init = false)
    {
        for (var i = 0; i < players.Count; i++)
        {
            JsonData player = players[i];
            PlayerState ps = (PlayerState)((int)player["ps"]);

            if (ps == PlayerState.PLAYER_STATE_LEFT || ps == PlayerState.PLAYER_STATE_NONE)
            {
                if (!GenericConstants.AppBackground)
                {
                    Player leftPlayer = this.GetPlayer((string)player["uid"]);
                    if (leftPlayer)
                    {
                        leftPlayer.Reset();
                    }
                }
            }
            else
            {
                this.UpdatePlayerData(player, init);
            }
        }
    }

    /// <summary>
    /// Finds the local seat for one server entry. The user's own entry maps to playerMe. Other
    /// entries are rotated so that playerMe stays at local seat 0. Entries with pos -1, or a pos
    /// not in DefaultPosToPlayer, are dropped.
    /// </summary>
    private void UpdatePlayerData(JsonData player, bool init = false)
    {
        Player playerObj = null;

        int seat_pos = (int)player["pos"];

        if (playerMe.uid == (String)player["uid"])
        {
            playerObj = playerMe;
        }
        else
        {
            if (seat_pos == -1)
            {
                Utilities.Log("player pos - 1 -- " + (String)player["uid"]);
                return;
            }


            // The key check uses the raw server pos, but the lookup uses the rotated one.
            if (this.DefaultPosToPlayer.ContainsKey(seat_pos))
            {
                // calculate Seat position accordingly
                seat_pos = (4 - this.playerMe.seatPos + (int)player["pos"]) % 4;

                playerObj = this.DefaultPosToPlayer[seat_pos];
            }
            else
            {
                return;
            }
        }


        // In the background the seat's data is updated with UpdateData; in the foreground
        // UpdateStatus also refreshes its shown status.
        if (GenericConstants.AppBackground)
            playerObj.UpdateData(player);
        else
            playerObj.UpdateStatus(player, init);
    }

    protected virtual void UpdateStatDetails(JsonData data)
    {
       
    }

    /// <summary>
    /// Frees unused assets, builds and logs the switch-table message carrying the user's uid, then
    /// resets every non-null seat. Your own seat also hides its side-show dialog.
    /// </summary>
    public void SendSwitchRequest()
    {
        Resources.UnloadUnusedAssets();

        Dictionary<String, System.Object> data = new Dictionary<String, System.Object> ();
        data.Add("Msg", (int)Message.MESSAGE_SWITCH_TABLE);
        data.Add("Data", playerMe.uid);
        data.Add("XtraData", string.Empty);
        string strData = JsonMapper.ToJson (data);
        Utilities.Log(strData);

        for (int i = 0; i < players.Count; i++)
        {
            Player player = players[i];
            if (player == null)
            {
                continue;
            }
            player.Reset();
            if (playerMe.uid == player.uid)
            {
                this.playerMe.HideSideShowDialog();
            }
        }
    }
    
    /// <summary>
    /// Counts only blind or seen players. GetActivePlayerCount instead counts everyone not left or
    /// none, so a spectator counts there but not here.
    /// </summary>
    public uint GetNumberOfActivePlayers()
    {
        uint activePlayers = 0;
        foreach (Player player in this.players)
        {
            if (player.State == PlayerState.PLAYER_STATE_BLIND ||
                player.State == PlayerState.PLAYER_STATE_SEEN)
            {
                activePlayers++;
            }
        }

        return activePlayers;
    }

    public uint GetActivePlayerCount()
    {
        uint activePlayers = 0;
        foreach (Player player in this.players)
        {
            if (player.State != PlayerState.PLAYER_STATE_LEFT &&
                player.State != PlayerState.PLAYER_STATE_NONE)
            {
                activePlayers++;
            }
        }

        return activePlayers;
    }

    /// <summary>
    /// Applies the same left-or-none rule as GetActivePlayerCount to raw JSON entries rather than
    /// seats.
    /// </summary>
    public uint GetNumberOfPlayers(JsonData players)
    {
        uint count = 0;
        for (var i = 0; i < players.Count; i++)
        {
            JsonData player = players[i];
            PlayerState ps = (PlayerState)((int)player["ps"]);

            if (ps != PlayerState.PLAYER_STATE_LEFT && ps != PlayerState.PLAYER_STATE_NONE)
            {
                count++;
            }
        }

        return count;
    }

    public List<Player> GetPlayersOnTable()
    {
        List<Player> players = new List<Player>();
        foreach (Player player in this.players)
        {
            if (player.IsOnTable())
            {
                players.Add(player);
            }
        }

        // Returns null, not an empty list, when nobody is on the table, so callers must check.
        return (players.Count > 0) ? players : null;
    }

    /// <summary>
    /// Returns the first seat in list order with this uid, or null. An empty uid can match a seat
    /// whose uid is empty.
    /// </summary>
    public Player GetPlayer(string uid)
    {
        foreach (Player player in this.players)
        {
            if (player.uid == uid)
            {
                return player;
            }
        }

        return null;
    }

    /// <summary>
    /// Only seats active in the game receive the action.
    /// </summary>
    public virtual void SendMessageToAllPlayers(Message msg, System.Object data)
    {
        foreach (Player player in this.players)
	    {
            if (player.IsActiveInGame())
            {
                player.DoAction(msg, data);
            }
	    }
    }

    /// <summary>
    /// Resets every seat except playerMe.
    /// </summary>
    protected void SetupPlayers()
    {
        foreach (Player player in players)
        {
            if (player != playerMe)
            {
                player.Reset();    
            }
        }
        Utilities.Log("Setup players done..");
    }

    IEnumerator SelectSeat()
    {
        yield return new WaitForSeconds(GameConstants.GAME_SELECT_SEAT);
        Utilities.Log("auto selecting seat");
        // UnityEngine.Random.Range with ints excludes the upper bound, so the seat is 1, 2 or 3.
        TakeSeat(UnityEngine.Random.Range(1, 4));
    }

    void TakeSeat(int selectedSeat)
    {
        string msg = Utilities.ConstructJsonMessage(Message.MESSAGE_GAMEACTION_SELECTSEAT,
            GameManager.Instance.GetUser().uid, selectedSeat);
    }

    /// <summary>
    /// Uses the raw server pos with no rotation, unlike UpdatePlayerData. Any pos above 0 must be a
    /// key of DefaultPosToPlayer, or the indexer throws.
    /// </summary>
    void UpdateSeat(JsonData players)
    {
        for (int i = 0; i < players.Count; ++i)
        {
            JsonData player = players[i];
            if ((int)player["pos"] > 0)
            {
                Player seatedPlayer = this.DefaultPosToPlayer[(int)player["pos"]];

                seatedPlayer.UpdateStatus(player);
            }
        }
    }

    public virtual string GetWinnerMessage(Player plr, string handName)
    {
        return (plr.Name + " won with a " + handName + " card");
    }

    /// <summary>
    /// Waits WIN_ANIM_DELAY seconds, then passes the message on to DeclareWinner.
    /// </summary>
    protected IEnumerator WinAnimation(JsonData message)
    {
        yield return new WaitForSeconds(GameConstants.WIN_ANIM_DELAY);
        DeclareWinner(message);
    }

    protected virtual void DeclareWinner(JsonData message)
    {
        // The winner's uid comes from XtraData.uid. An unknown uid returns with nothing done.
        Player winner = this.GetPlayer((string)message["XtraData"]["uid"]);
        if (!winner)
        {
            return;
        }
    }

    protected virtual void HandleInvitesOnHandComplete()
    {
        shouldStopProcessing = false;
    }

    /// <summary>
    /// Builds a ring of seated, active players in list order. It returns the one before the target,
    /// which is the player for uid if given and found, or curPlayer otherwise. It returns null when
    /// there is no target.
    /// </summary>
    protected Player getPreviousActivePlayer(string uid = "")
    {
        Player ret = null;

        CircularList<Player> circleList = new CircularList<Player>();
        for (int i = 0; i < players.Count; ++i)
        {
            Player tmpPlayer = players[i];
            if (tmpPlayer.seatPos != -1 && tmpPlayer.IsActiveInGame())
            {
                circleList.Add(tmpPlayer);
            }
        }

        Player plr = curPlayer;

        if (uid.Length > 0 && GetPlayer(uid) != null)
        {
            plr = GetPlayer(uid);
        }

        if (plr != null)
        {
            ret = circleList.FindPrev(x => x.uid == plr.uid);
            // If FindPrev yields the target itself, null is returned, so a player is never its own
            // predecessor.
            if (ret != null && ret.uid == plr.uid)
            {
                return null;
            }
            
        }
        return ret;
    }

    PlayerState GetPreviousBetMode()
    {
        // Blind is the fallback when no previous active player exists.
        PlayerState prevBet = PlayerState.PLAYER_STATE_BLIND;
        // check previous player bet -
        Player plr = getPreviousActivePlayer(string.Empty);
        if (plr != null)
        {
            prevBet = plr.State;
        }
        Utilities.Log("prev bet mode - " + prevBet);
        return prevBet;
    }

    /// <summary>
    /// In the foreground, takes the XtraData amount from playerMe. Only if that succeeds does it
    /// play the action named by Msg and add the amount to pot. The user data in Data is applied in
    /// every case, including in the background.
    /// </summary>
    protected void DoBetAction(JsonData msg, string betState)
    {
        if (!GenericConstants.AppBackground)
        {
            Dictionary<string, System.Object> data = new Dictionary<string, System.Object>();

            double value = Utilities.GetDoubleFromJsonData(msg["XtraData"]);

            if (playerMe.RemoveBetAmount(value))
            {
                playerMe.DoAction((Message)((int)msg["Msg"]), data);
                pot += value;
            }
            else
            {
                // ChipPacket seen but dont have money to pay.
            }

        }
        playerMe.SetUserData(msg["Data"]);
    }

    /// <summary>
    /// Plays the bet animation on every active seat. Your own seat also animates its chip status
    /// from ChipsCur minus bootAmount to ChipsCur, for example 4900 and 5000 with a boot of 100.
    /// The flag ends true only when your own seat was active.
    /// </summary>
    public void CollectBootAmount()
    {
        hasCollectedBootAmount = false;
        foreach (Player player in players)
        {
            if (player.IsActiveInGame())
            {
                player.DoBetAnimation(true);
                if (player.uid == playerMe.uid)
                {
                    Utilities.LogWarning("Collecting boot amount");
                    double userChips = GameManager.Instance.GetUser().ChipsCur;

                    this.playerMe.DoStatusAmountAnim(userChips - this.bootAmount, userChips, true);

                    hasCollectedBootAmount = true;
                }
            }
        }
    }

    public void SendMessageWinAnimationDone(int seatPos)
    {
        // The indexer throws for a seatPos that is not a key. DontRequireReceiver lets seats
        // without SetAnimationDone pass silently.
        Player tmpPlayer = this.DefaultPosToPlayer[seatPos];

		if(tmpPlayer != null && tmpPlayer != playerMe){
			tmpPlayer.gameObject.SendMessage("SetAnimationDone",null,SendMessageOptions.DontRequireReceiver);
		}
    }

    void OnDestroy()
    {
        // Unity's lifecycle calls this, and it forwards to the lower-case method that holds the
        // flag reset.
        onDestroy();
    }

    /// <summary>
    /// Reached by name through SendMessage from HandleNativeKeys on pause, so renaming it breaks
    /// that call.
    /// </summary>
    void ResetAutoPackCount()
    {
        autoPackCount = 0;
    }

    /// <summary>
    /// Reached by name from HandleNativeKeys on resume. It reloads every seat except in offline
    /// games.
    /// </summary>
    void ReloadGame()
    {
        if (GameManager.Instance.GType == GameConstants.GAME_TYPE_OFFLINE)
            return;
        foreach (Player player in players)
        {
            player.Reload();
        }
    }
}
