using UnityEngine;

public enum Message
{
	MESSAGE_SUCCESS=0,
	MESSAGE_ERROR =1,
	/// <summary>
	/// Only the first two codes are fixed. Each later code is its predecessor plus one, so
	/// MESSAGE_NO_USER is 2, and inserting or reordering members shifts every code after it.
	/// </summary>
	MESSAGE_NO_USER,
	MESSAGE_USER_FOUND,
	MESSAGE_USER_CREATED,
	MESSAGE_JOIN_GAME,
	MESSAGE_INVALID_PLAYER,
	MESSAGE_INVALID_GAME,
	MESSAGE_PLAYER_JOINED,
	MESSAGE_PLAYER_LEFT,
	MESSAGE_GAME_STARTING,
	MESSAGE_GAME_PROGRESS,
	MESSAGE_GAMEACTION_ROLLDICE,
	MESSAGE_GAMEACTION_MOVEPIECE,
	MESSAGE_GAME_CLOSING,
	MESSAGE_GAME_CHANGETURN,
	MESSAGE_GAMEACTION_ERROR_ROLLDICE,
	MESSAGE_GAME_BROADCAST,
	MESSAGE_GAME_NOCHIPS,
	MESSAGE_GAME_NOPLAYERS,
	MESSAGE_GAME_OVER,
	MESSAGE_GAMEACTION_CHAT,
	MESSAGE_GAME_INIT,
	MESSAGE_GAMEACTION_SELECTSEAT,
	MESSAGE_GAMEACTION_SELECTSEAT_ERROR,
	MESSAGE_GAME_WINNER,
	MESSAGE_GAME_WAITING,
	MESSAGE_INVALID_SESSION,
	MESSAGE_SUCCESS_ADDCHIPS,
	MESSAGE_ERROR_ADDCHIPS,
	MESSAGE_USER_EXISTS,
	MESSAGE_GAME_USERUPDATE,
	MESSAGE_LEADERBOARD_UPDATED,
	MESSAGE_GAME_NOT_FOUND,
	MESSAGE_CREATE_GAME_ERROR,
	MESSAGE_INVALID_GAME_ID,
	MESSAGE_GAME_UPDATE_SETTINGS,
	MESSAGE_GAME_FULL,
	MESSAGE_PLAYERS_DATA,
	MESSAGE_SUCCESS_WITH_WARNING,
	MESSAGE_NOPENDING_ORDER,
	MESSAGE_PLAYER_BACKGROUND,
	MESSAGE_SWITCH_TABLE,
	MESSAGE_WS_CREATE,
	MESSAGE_WS_CREATE_SUCCESS,
	MESSAGE_WS_CREATE_FAIL,
	MESSAGE_LEAVE_GAME_CONNECTED
}

public enum GameState
{
	GAME_STATE_NOTSTARTED=0, 
	GAME_STATE_WAITING, 
	GAME_STATE_STARTING, 
	GAME_STATE_PROGRESS, 
	GAME_STATE_CLOSING,
	GAME_STATE_DEALER_GUIDE
}

public enum InviteState
{
	/// <summary>
	/// Starts at 1, so default(InviteState), which is 0, matches no named state.
	/// </summary>
	INVITE_NONE=1,
	INVITE_NOW, INVITE_LATER,
	INVITE_PUSH_NOTIFICATION,
	INVITE_MIGRATION_WAIT
}

public enum InitActionState
{
	INIT, 
	PENDING, 
	FIN
}

public enum GameEvent
{
	INIT,
	LEVEL_CHANGED,
	INSURANCE_EXPIRY,
	MRT_UPDATE,
	DISPLAY_INSURANCE,
	DISPLAY_STARTERPACK,
	USER_UPDATE,
	GAME_UPDATE,
	STARTER_PACK_BLINK
}

public enum GameFlags
{
	GAME_FLAG_SHOWN_LOBBY_LCB=0,
	GAME_FLAG_SHOWN_GAME_LCB,
	GAME_FLAG_SHOWN_VARIATION_LCB,
	GAME_FLAG_SET_SESSION_START_CHIPS,
	GAME_FLAG_LOBBY_ENTRY_NOT_FIRST,
	GAME_FLAG_IN_LCB_MODE
}

public enum GameChangeAnimState
{
	GAME_CHANGE_ANIM_NONE=0,		// No animation done 
	GAME_CHANGE_ANIM_WINWAIT,		// Wait for win animation (and turn reset.
	GAME_CHANGE_ANIM_CHAT_START,	// Start Game Change animation
	GAME_CHANGE_ANIM_NEW_START,		// Seats Reassigned anim
	GAME_CHANGE_ANIM_INFOWAIT,		// Wait for 2 secs
	GAME_CHANGE_ANIM_DEAL_CARDS,	// start deals cards for new variation 
	GAME_CHANGE_ANIM_DEAL_CARDSWAIT,// wait for cards to be dealt
	GAME_CHANGE_ANIM_FINAL_CHAT_START, // start chat anim.
	GAME_CHANGE_ANIM_END			// done
};

public enum LoginType
{
  /// <summary>
  /// ANON is 0, so an unset LoginType reads as ANON.
  /// </summary>
  ANON=0,
  FB
};

public enum MenuStates
{
	MAINMENU=0,
	OFFLINEMENU=1,
	PRIVATEMENU=2
}

public enum OORTrigger
{
	NONE,
	CHAAL,
	BLIND,
	SHOW,
	SIDESHOW,
	TIP,
	GIFT,
	FLEXI,
	BOOT,
	PLAY
};

public enum Events {
	INSTALL,
	DAY1,
	DAY2,
	DAY7,
	RATE,
	LEVELUP,
	CHECKOUT,
	PURCHASED,
	FTUE_DONE
}

public enum CustomDimensions {
	MONETIZATION,
	ENGAGEMENT,
	RETENTION,
	INSTALL_DATE,
	LEVEL
}

public enum CustomMetrics {
	CHIPS_BOUGHT=1,				// Chips directly bought with money (including reset)
	CHIPS_EARNED_LCB,			// Chips becoming avail thru LCB 
	CHIPS_WON,					// Chips won in games
	CHIPS_LOST,					// Chips lost in games
	DAILY_BONUS,				// Daily Bonus 
	GAMES_PLAYED,				// Total Games Played
	GAME_WON,					// Total Games Won
	GAME_LOST,					// Total Games Lost
	CHIPS_SPENT_NON_GAME,		// speding chips on notes, nudge, sng, session etc.
	/// <summary>
	/// Values jump from 9 to 11 and then to 14, so 10, 12 and 13 name no metric.
	/// CHIPS_SPENT_NON_GAME is 9 only by counting up from CHIPS_BOUGHT=1, so inserting a member
	/// before it renumbers it.
	/// </summary>
	TOTAL_IAP_PURCHASE_VALUE=11,// Total IAP purchase value 
	LCB_INVITES_SENT=14			// Inviations sent thru LCB link 
}
