/*
 * Keeps one table seat's server-sent data and UI hooks. The abstract Player parses a LitJson
 * player object and handles timers, banners, particle timeouts and picture loading; PlayerMe
 * serves the local user and PlayerOther the remaining seats. Data arrives through UpdateStatus,
 * which calls UpdateData and then Init, and a seatPos other than -1 then shows the seat. DoAction
 * routes game messages to animations: a winner message whose XtraData uid matches shows the banner
 * and, after 1.2 seconds, tweens the chips from the amount minus the game's pot. PlayerMe links to
 * GameManager's user by uid, and its temp state masks State as SEEN.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public abstract class Player : MonoBehaviour
{

    /// <summary>
    /// A value of -1 marks an empty seat; Reload and UpdateStatus set up the seat views only when
    /// it differs, and PlayerOther.Reset puts it back to -1.
    /// </summary>
    public int seatPos = -1;

    /// <summary>
    /// Set only in PlayerMe.Init, once a player object's uid equals GameManager's user uid; it
    /// stays null in PlayerOther, and PlayerMe code that reads chips or the picture from it needs
    /// it set.
    /// </summary>
    protected User meUser;
    public string uid;
    public string name;

    [HideInInspector]
    public string pic;
    [HideInInspector]
    public double betAmt;
    [HideInInspector]
    public double chipsWon;
    [HideInInspector]
    public double chipsLost;
    [HideInInspector]
    public uint handsPlayed;
    [HideInInspector]
    public uint handsWon;
    /// <summary>
    /// Raw state from the server's "ps" value; read it through State, since PlayerMe's accessor can
    /// report another value while in temp state.
    /// </summary>
    [HideInInspector]
    public PlayerState state;

    protected GameObject gift;
    public Image invite_icon;
    public Image playerPicHolder;
    public Image playerPic;
    public Image join_arrow;
    public Text statusLbl;
    public Animator chipsAnim;
    public PlayerTimer playerTimer;
    public GameObject iapParticleEffects;
    public GameObject profilePanel;

    public string playerChatColor;

    public Image playerBanner;
    public Text playerBannerStatus;

    public LudoPlayer ludoplayer;

    Color glowRingYellow = new Color(1.0f, 0.59f, 0.0f, 1.0f);
    public Color glowRingGreen = new Color(0.0f, 0.86f, 0.59f, 1.0f);
    public Color glowRingRed = new Color(1.0f, 0.0f, 0.0f, 1.0f);

    /// <summary>
    /// Starts true; PlayerOther.DoWinAction clears it when this seat wins, and SetAnimationDone
    /// sets it back.
    /// </summary>
    public bool winAnimationDone = true;

    /// <summary>
    /// Init casts the integer "ftue" value straight to this enum, so 0 maps to FTUE_STATE_NONE and
    /// 4 to FTUE_STATE_DONE; any other integer gives an unnamed value without an error.
    /// </summary>
    protected enum FTUEState
    {
        FTUE_STATE_NONE = 0,
        FTUE_STATE_GAME_1,
        FTUE_STATE_GAME_2,
        FTUE_STATE_GAME_BIASED,
        FTUE_STATE_DONE
    } protected FTUEState FtueState;

    protected string playerStatusText = string.Empty;

    public GameObject joinVfxPrefab;
    public GameObject sideshowPendingVfxPrefab;
    public GameObject sideshowWonVfxPrefab;
    public GameObject gameWonVfxPrefab;
    public GameObject particleEffects;
    protected bool isSetup;
    protected bool shouldUpdateStatus = true;
    public uint spectatorTurn;

    #region FSM Functions

    public abstract bool RemoveBetAmount(double amount);
    public abstract bool HasBetAmount(double amount);

    /// <summary>
    /// The type of data depends on msg: PlayerMe expects a dictionary with a "same" flag for a dice
    /// roll and PlayerOther a bare bool; both expect a JsonData for a winner and a string for chat.
    /// </summary>
    public abstract void DoAction(Message msg, object data);
    public abstract void DoWinAction(JsonData input);

    public abstract void UpdateStatus(JsonData player = null, bool init = false);
    public abstract void UpdateData(JsonData player);

    public abstract void Reload();
    public abstract bool IsInitialized();
    public abstract void Reset();

    #endregion

    public abstract void DoStatusAmountAnim(double currentAmount, double prevChipsAmount, bool shouldWait = true);
    protected ChipTweener chipTweener;

    public abstract void SetUserData(JsonData data);
    public abstract void UpdateUserData();

    #region Accessors
    public abstract string Name { get; set; }
    public abstract PlayerState State { get; set; }
    #endregion

    protected Player() { }

    /// <summary>
    /// Forwards the tap to the current game by Unity's SendMessage, naming OnTapPlayer and passing
    /// this GameObject; with no game, the tap is only logged.
    /// </summary>
    void OnClick()
    {
        Utilities.Log("Tapped on " + gameObject.name);
        if (GameManager.Instance.GetGame() == null)
        {
            return;
        }
        GameManager.Instance.GetGame().SendMessage("OnTapPlayer", gameObject);
    }

    public virtual void DoBetAnimation(bool same)
    {
    }

    /// <summary>
    /// If the banner is missing, only an error is logged and the particle timer still starts.
    /// StopParticleAnimation later calls RemoveBanner, which skips a missing banner.
    /// </summary>
    public virtual void DoWinAnimation(uint seconds)
    {
        if (playerBanner != null)
        {
            playerBanner.gameObject.SetActive(true);
            playerBannerStatus.text = "WINNER";
        }
        else
        {
            Utilities.LogError("in player do win animation, banner is null");
        }

        // Schedules gameWonVfxPrefab to be hidden and the banner removed once the given seconds
        // pass.
        StartParticleAnimation(gameWonVfxPrefab, seconds);
    }

    public virtual void DoJoinAnimation(uint seconds)
    {
    }

    /// <summary>
    /// Only schedules the shutdown and never activates the prefab; each call starts its own
    /// coroutine, so two calls each hide it when their own time ends.
    /// </summary>
    protected void StartParticleAnimation(GameObject prefab, uint seconds)
    {
        StartCoroutine(StopParticleAnimation(prefab, seconds));
    }

    /// <summary>
    /// Waits the given seconds, then removes the banner and hides the object; go.gameObject on a
    /// GameObject is the object itself.
    /// </summary>
    protected virtual IEnumerator StopParticleAnimation(GameObject go, uint seconds)
    {
        yield return new WaitForSeconds(seconds);
        RemoveBanner();
        go.gameObject.SetActive(false);
    }

    protected void DoLeaveAnimation(uint seconds)
    {
        StartParticleAnimation(joinVfxPrefab, seconds);
    }

    protected virtual void StopAllAnimations()
    {
    }

    protected virtual void RemoveBanner()
    {
        if (playerBanner != null)
            playerBanner.gameObject.SetActive(false);
    }

    #region Logic Functions


    public void ShowText(string text, float duration = 2.0f)
    {
    }

    /// <summary>
    /// Goes through the overridden Name, so PlayerMe gives its user's name or DEFAULT_NAME and
    /// PlayerOther its own name passed through UppercaseFirst.
    /// </summary>
    protected string GetStatus()
    {
        return Name;
    }

    #endregion

    /// <summary>
    /// A null or empty object leaves every field as it was. Keys are read in order, and a missing
    /// key or a wrong type throws into the catch, which logs it; fields read before that point keep
    /// their new values and the rest keep their old ones.
    /// </summary>
    public virtual void Init(JsonData player)
    {
        if (player == null || player.Count <= 0)
            return;

        try
        {
            // The JSON integer is cast to int and then to uint unchecked, so -1 would become
            // 4294967295.
            handsPlayed = (uint)(int)player["php"];
            handsWon = (uint)(int)player["phw"];
            chipsLost = Utilities.GetDoubleFromJsonData(player["pcl"]);
            chipsWon = Utilities.GetDoubleFromJsonData(player["pcw"]);

            uid = (string)player["uid"];
            name = (string)player["name"];
            pic = (string)player["pic"];
            state = (PlayerState)(int)player["ps"];
            seatPos = (int)player["pos"];
            FtueState = (FTUEState)(int)player["ftue"];
        }
        catch (Exception e)
        {
            Utilities.LogException(e);
        }
    }


    public virtual void StartTurn(float startTime = 0.0f)
    {
        playerTimer.StartTimer(startTime);
    }

    public virtual void StopTurn(bool isBackground = false)
    {
        playerTimer.StopTimer(isBackground);
    }



    /// <summary>
    /// True for BLIND, SEEN, PACKED or SPECTATOR; IsInGame drops SPECTATOR and IsActiveInGame also
    /// drops PACKED. The spectator test reads the field, while the other tests use the State
    /// accessor.
    /// </summary>
    public virtual bool IsOnTable()
    {
        if (State == PlayerState.PLAYER_STATE_BLIND ||
            State == PlayerState.PLAYER_STATE_SEEN ||
            State == PlayerState.PLAYER_STATE_PACKED ||
            state == PlayerState.PLAYER_STATE_SPECTATOR)
            return true;

        return false;
    }

    public virtual bool IsInGame()
    {
        if (State == PlayerState.PLAYER_STATE_BLIND ||
            State == PlayerState.PLAYER_STATE_SEEN ||
            State == PlayerState.PLAYER_STATE_PACKED)
            return true;

        return false;
    }


    public virtual bool IsActiveInGame()
    {
        if (State == PlayerState.PLAYER_STATE_BLIND ||
            State == PlayerState.PLAYER_STATE_SEEN)
            return true;

        return false;
    }


    /// <summary>
    /// Showing starts a picture load only when the image is hidden, so repeated calls don't reload
    /// it; hiding also clears the sprite, so the next show loads it again.
    /// </summary>
    public virtual void ShowPic(bool show)
    {
        if (show)
        {
            if (!playerPic.gameObject.activeSelf)
            {
                Utilities.SetActive(playerPic.gameObject, true);
                StartCoroutine(NetworkUtil.Instance.LoadPicToUITexureWC(pic, PicLoadCallback));
            }
        }
        else
        {
            Utilities.SetActive(playerPic.gameObject, false);
            playerPic.sprite = null;
        }
    }

    /// <summary>
    /// If the cache has no sprite for pic yet, this starts another load with itself as the
    /// callback, repeating until the cache returns one.
    /// </summary>
    private void PicLoadCallback()
    {
        if (NetworkUtil.Instance.GetPicFromTexCache(pic) != null)
        {
            playerPic.sprite = NetworkUtil.Instance.GetPicFromTexCache(pic);
        }
        else
        {
            StartCoroutine(NetworkUtil.Instance.LoadPicToUITexureWC(pic, PicLoadCallback));
        }
    }

    /// <summary>
    /// Prefixes the message with playerChatColor and no separator, so a prefix "P" and the message
    /// "hi" give "Phi".
    /// </summary>
    public string GetFormattedString(string msg)
    {
        return string.Format("{0}{1}", playerChatColor, msg);
    }

    public virtual void PlayerShowIAPAnimation(double amount = 0.0f, Action<double> callback = null )
    {
        shouldUpdateStatus = false;
        StartCoroutine(PlayerShowIAPAnimationAsync(amount, callback));
    }

    /// <summary>
    /// Waits 2 seconds, then 2 more for each check while a GameManager popup is active, calls back
    /// with the amount, waits 1 second and writes GameManager's user chips to this seat's label,
    /// whichever player this is.
    /// </summary>
    IEnumerator PlayerShowIAPAnimationAsync(double amount = 0.0f, Action<double> callback = null )
    {
        yield return new WaitForSeconds(2.0f);
        while(GameManager.Instance.isPopupActive())
            yield return new WaitForSeconds(2.0f);
        if(callback != null )
            callback.Invoke(amount);
        yield return new WaitForSeconds(1.0f);
        statusLbl.text = GameManager.Instance.GetUser().GetCurChipsToAbreviatedString(false);
        shouldUpdateStatus = true;
    }

    public virtual void StartInviteHBAnimation()
    {
    }

    public virtual void StopInviteHBAnimation()
    {
    }

    #region Exposed FSM functions for my player only
    public virtual float GetAnimationState()
    {
        return 1.0f;
    }

    public virtual void FinishAnimationState()
    {
    }

    public virtual void SetTempState()
    {
    }
    public virtual void ResetTempState()
    {
    }
    public virtual bool IsInTempState()
    {
        return false;
    }

    public virtual void HideSideShowDialog()
    {
    }
    #endregion
}

/// <summary>
/// The local user's seat: its chips and name come from the linked GameManager user, and a temp
/// state can override the reported state.
/// </summary>
public class PlayerMe : Player
{
    PlayerTempState tempState;

    public PlayerMe()
    {
    }

    void Start()
    {
        chipTweener = new ChipTweener(1);
    }

    /// <summary>
    /// Needs a linked meUser; a zero or negative amount is refused, and an amount equal to the
    /// chips passes, so 100 chips allow a bet of 100 but not 101.
    /// </summary>
    public override bool HasBetAmount(double amount)
    {
        if (amount > 0.0f && meUser.ChipsCur >= amount)
            return true;
        return false;
    }

    #region FSM functions

    /// <summary>
    /// On success, records the bet for the next dice roll animation and adds it to chipsLost; a
    /// failed removal changes nothing here.
    /// </summary>
    public override bool RemoveBetAmount(double amount)
    {
        if (meUser.RemoveBetAmount(amount))
        {
            betAmt = amount;
            chipsLost += amount;
            return true;
        }
        return false;
    }

    public override void DoWinAction(JsonData data)
    {
        // Only the winning seat reacts; its tween gets the message's Data part, which updates the
        // linked user before the amounts are taken.
        if (uid == (string)data["XtraData"]["uid"])
        {
            Utilities.Log("Iam the winner " + meUser.ChipsCur);
            DoWinAnimation(3);
            StartCoroutine(TweenChipsAsync(true, data["Data"]));
            Utilities.Log("updated user data " + meUser.ChipsCur);
        }
    }

    public override void DoAction(Message msg, object input)
    {
        double chipsBeforeBet = 0.0;

        switch (msg)
        {

            case Message.MESSAGE_GAMEACTION_ROLLDICE:
                var rollData = (Dictionary<string, object>)input;
                DoBetAnimation((bool)rollData["same"]);
                // The previous amount adds the bet back: with 900 chips left after a bet of 100,
                // 900 is passed as the current amount and 1000 as the previous one.
                chipsBeforeBet = meUser.ChipsCur + betAmt;
                DoStatusAmountAnim(meUser.ChipsCur, chipsBeforeBet);

                break;

            case Message.MESSAGE_GAME_WINNER:
                var msgData = (JsonData)input;
                DoWinAction(msgData);
                break;

            case Message.MESSAGE_GAMEACTION_CHAT:
                ShowText((string)input, 2.0f);
                break;
        }
    }
    #endregion

    public override void UpdateData(JsonData player)
    {
        Init(player);
    }

    /// <summary>
    /// Clears the temp state, then, for a seated player, refreshes the status text and picture and
    /// stops the timer in background mode, the animations and the banner.
    /// </summary>
    public override void Reload()
    {
        ResetTempState();
        if (seatPos != -1)
        {
            playerStatusText = GetStatus();
            StartCoroutine(NetworkUtil.Instance.LoadPicToUITexure(meUser.pic, playerPic));
            StopTurn(true);
            StopAllAnimations();
            RemoveBanner();
        }
    }

    public override void UpdateStatus(JsonData player, bool init = false)
    {
        // The state is saved before Init so that, while the temp state is set, server data can't
        // replace it.
        PlayerState curState = state;
        UpdateData(player);

        if (IsInTempState())
            state = curState;

        if (seatPos != -1)
        {
            // Runs only when the object is inactive, so the picture loads once per activation.
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
                statusLbl.gameObject.SetActive(true);
                playerPic.gameObject.SetActive(true);
                StartCoroutine(NetworkUtil.Instance.LoadPicToUITexure(GameManager.Instance.GetUser().pic, playerPic));
            }

            if (init)
            {
                Reset();

            }
        }
    }

    void Update()
    {
    }

    #region data functions
    public override bool IsInitialized()
    {
        return (meUser != null);
    }

    /// <summary>
    /// Links meUser only once; later objects, even with another uid, don't relink it, and an object
    /// for someone else leaves it null.
    /// </summary>
    public override void Init(JsonData player)
    {
        base.Init(player);
        if (meUser == null)
        {
            if (player != null && player.ContainsKey("uid") && (string)player["uid"] == GameManager.Instance.GetUser().uid)
            {
                meUser = GameManager.Instance.GetUser();
            }
        }
    }


    public override void Reset()
    {
        ResetTempState();
        Utilities.Log("Resseting player from state " + state);
        StopTurn(false);
        StopAllAnimations();
    }

    public override void SetUserData(JsonData data)
    {
        if (meUser != null)
        {
            meUser.updateUserData(data);
        }
    }

    /// <summary>
    /// Does nothing until meUser is linked; after that, the picture and name come from
    /// GameManager's user.
    /// </summary>
    public override void UpdateUserData()
    {
        if (meUser != null)
        {
            StartCoroutine(NetworkUtil.Instance.LoadPicToUITexure(GameManager.Instance.GetUser().pic, playerPic));
            name = GameManager.Instance.GetUser().name;
        }
    }

    public override void DoStatusAmountAnim(double currentAmount, double prevChipsAmount, bool shouldWait = true)
    {
        chipTweener.SetFinalValue(currentAmount, prevChipsAmount);
    }

    IEnumerator TweenChipsAsync(bool shouldWait, JsonData data)
    {
        if (shouldWait)
            yield return new WaitForSeconds(1.2f);
        SetUserData(data);
        // The previous amount is the chips after the update minus the game's pot, so 1500 chips
        // with a pot of 500 pass 1000 as the previous amount.
        var prevChipsAmount = (meUser.ChipsCur - GameManager.Instance.GetGame().Pot);
        DoStatusAmountAnim(meUser.ChipsCur, prevChipsAmount, true);
    }

    /// <summary>
    /// Reads the linked user's name, or DEFAULT_NAME before linking; the setter writes the name
    /// field, which this getter doesn't read.
    /// </summary>
    public override string Name
    {
        get
        {
            return this.meUser == null ? GameConstants.DEFAULT_NAME : Utilities.UppercaseFirst(this.meUser.name);
        }
        set
        {
            this.name = value;
        }
    }
    #endregion

    #region Exposed FSM functions for my player only

    public override void SetTempState()
    {
        // While this is set, State reports SEEN and UpdateStatus keeps the state it had before new
        // data arrived.
        tempState = PlayerTempState.PLAYER_TEMPSTATE_1;
    }

    public override void ResetTempState()
    {
        tempState = PlayerTempState.PLAYER_TEMPSTATE_0;
    }

    public override bool IsInTempState()
    {
        if (tempState == PlayerTempState.PLAYER_TEMPSTATE_1)
            return true;
        return false;
    }

    /// <summary>
    /// Reads the clip's own state, so nothing is queued.
    /// </summary>
    public override float GetAnimationState()
    {
        // Needs an Animation component on this object; without the clip, it returns 0.
        if (this.gameObject.GetComponent<Animation>()["player_pack_to_active"] != null)
            return this.gameObject.GetComponent<Animation>()["player_pack_to_active"].normalizedTime;
        return 0.0f;
    }

    public override void FinishAnimationState()
    {
        // Setting the normalized time to 1 jumps the clip to its end.
        if (this.gameObject.GetComponent<Animation>()["player_pack_to_active"] != null)
            this.gameObject.GetComponent<Animation>()["player_pack_to_active"].normalizedTime = 1.0f;
    }

    public override PlayerState State
    {
        get
        {
            // The temp state masks the stored state as SEEN, so IsInGame and IsActiveInGame return
            // true meanwhile.
            if (IsInTempState())
                return PlayerState.PLAYER_STATE_SEEN;
            return state;
        }
        set
        {
            state = value;
        }
    }

    #endregion
}


/// <summary>
/// The seat for a player other than the local user; its data comes only from server objects, and
/// its bet checks always fail.
/// </summary>
public class PlayerOther : Player
{
    /// <summary>
    /// StartInviteHBAnimation and StopInviteHBAnimation only set this flag; RunHBAnim is what plays
    /// or stops the invite icon's animation.
    /// </summary>
    bool startHBAnim = false;
    public bool StartHBAnim
    {
        get
        {
            return startHBAnim;
        }
        set
        {
            startHBAnim = value;
        }
    }
    GameObject flexiGlowComponent;

    public PlayerOther()
    {
    }


    void Start()
    {
        chipTweener = new ChipTweener(1);
    }

    public void SetAnimationDone()
    {
        winAnimationDone = true;
    }

    #region FSM functions
    public override void DoWinAction(JsonData input)
    {
        // The whole message goes to the tween, which reads the winner's chips from the cc value in
        // XtraData.
        if (uid == (string)input["XtraData"]["uid"])
        {
            winAnimationDone = false;

            DoWinAnimation(3);
            StartCoroutine(TweenChipsAsync(true, input));
        }
    }
    #endregion

    #region Game functions
    public override void DoAction(Message msg, object data)
    {
        switch (msg)
        {

            case Message.MESSAGE_GAMEACTION_ROLLDICE:
                // Here the data is a bare bool, unlike the dictionary PlayerMe expects.
                DoBetAnimation((bool)data);
                break;

            case Message.MESSAGE_PLAYER_LEFT:
                // Drops any gift object, then times out the join effect after 3 seconds.
                if (gift != null)
                {
                    Destroy(gift);
                }
                DoLeaveAnimation(3);
                break;

            case Message.MESSAGE_PLAYER_JOINED:
                DoJoinAnimation(5);
                break;

            case Message.MESSAGE_GAME_WINNER:
                var input = (JsonData)data;
                DoWinAction(input);
                break;

            case Message.MESSAGE_GAMEACTION_CHAT:
                ShowText((string)data, 2.0f);
                break;
        }
    }
    #endregion

    #region Game functions

    /// <summary>
    /// Bets are never taken from other players' seats, so both checks fail.
    /// </summary>
    public override bool RemoveBetAmount(double amount)
    {
        return false;
    }

    public override bool HasBetAmount(double amount)
    {
        return false;
    }
    #endregion

    public override void UpdateData(JsonData player)
    {
        Init(player);
    }

    public override void Reload()
    {
        // A seated player gets the picture back and a clean turn; an empty seat shows the invite
        // icon, stops and hides the join arrow, and hides the picture.
        if (seatPos != -1)
        {
            ShowPic(true);
            StopTurn(true);
            StopAllAnimations();
            RemoveBanner();
        }
        else
        {
            Utilities.SetActive(invite_icon.gameObject, true);
            join_arrow.GetComponent<Animation>().Stop();
            join_arrow.gameObject.SetActive(false);

            playerStatusText = GetStatus();

            ShowPic(false);
        }

        playerStatusText = GetStatus();
    }

    public override void UpdateStatus(JsonData player, bool init = false)
    {
        UpdateData(player);

        // With no game, only the data is refreshed and the seat views stay as they are.
        if (GameManager.Instance.GetGame() == null)
        {
            return;
        }

        if (seatPos != -1)
        {
            // The isSetup flag limits the activation and picture load to the first seated update
            // after a Reset.
            if (!isSetup)
            {
                gameObject.SetActive(true);
                ludoplayer.gameObject.SetActive(true);
                ShowPic(true);
                isSetup = true;
            }

            playerStatusText = GetStatus();
            if (init)
            {
                StopTurn(false);
                // On init, the status text becomes the raw name field, skipping the UppercaseFirst
                // that Name applies.
                playerStatusText = name;
            }

        }
    }

    public override void DoStatusAmountAnim(double currentAmount, double prevChipsAmount, bool shouldWait = true)
    {
        chipTweener.SetFinalValue(currentAmount, prevChipsAmount);
    }

    IEnumerator TweenChipsAsync(bool shouldWait, JsonData input)
    {
        if (shouldWait)
            yield return new WaitForSeconds(1.2f);
        var currentAmount = Utilities.GetDoubleFromJsonData(input["XtraData"]["cc"]);
        // A cc of 2000 with a pot of 500 passes 1500 as the previous amount.
        var prevChipsAmount = currentAmount - GameManager.Instance.GetGame().Pot;
        DoStatusAmountAnim(currentAmount, prevChipsAmount, true);
    }

    #region data functions
    public override bool IsInitialized()
    {
        return true;
    }

    /// <summary>
    /// Clears the seat's identity and chip totals and marks it empty with seatPos -1 and state
    /// UNKNOWN, then calls UpdateStatus(null); Init returns at once, and the -1 seat skips setup.
    /// </summary>
    public override void Reset()
    {
        Utilities.Log("Resetting Player with uid : " + uid);
        StopTurn(false);
        StopAllAnimations();
        ShowPic(false);
        isSetup = false;
        uid = string.Empty;
        name = string.Empty;
        seatPos = -1;
        chipsLost = 0;
        chipsWon = 0;
        state = PlayerState.PLAYER_STATE_UNKNOWN;
        UpdateStatus(null);
    }

    public override void SetUserData(JsonData data)
    {
    }

    public override void UpdateUserData()
    {
    }

    public override string Name
    {
        get
        {
            return Utilities.UppercaseFirst(this.name);
        }
        set
        {
            this.name = value;
        }
    }
    #endregion

    // Update is called once per frame
    void Update()
    {
    }

    #region Exposed FSM functions for my player only

    public override void StartInviteHBAnimation()
    {
        StartHBAnim = true;
    }

    void RunHBAnim(bool run)
    {
        // Acts only when the invite icon is active and has an Animation; playing enables the
        // component, and stopping disables it.
        if (invite_icon.gameObject.activeSelf)
        {
            Animation anim = invite_icon.gameObject.GetComponent<Animation>();
            if (anim != null)
            {
                if (run)
                {
                    anim.Play();
                    anim.enabled = true;
                }
                else
                {
                    anim.Stop();
                    anim.enabled = false;
                }
            }
        }
    }

    public override void StopInviteHBAnimation()
    {
        StartHBAnim = false;
    }
    #endregion

    public void UpdateStatusLabel()
    {
        // An unknown state is checked as well as LEFT.
        if (state == PlayerState.PLAYER_STATE_LEFT || state == PlayerState.PLAYER_STATE_UNKNOWN)
        {
            playerStatusText = GetStatus();
        }
    }

    public override PlayerState State
    {
        get
        {
            return state;
        }
        set
        {
            state = value;
        }
    }
}
