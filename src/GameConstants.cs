/*
 * Shared string, timing and limit constants for the table and menus: status and action labels,
 * out-of-chip messages, game type keys with their display names, invitation text fragments and
 * float delays.
 */
using System.Collections.Generic;

public class GameConstants
{
    public const string BLIND = "Blind";
    public const string PACKED = "Packed";
    public const string SPECTATOR = "Spectator";
    public const string CHAAL = "Chaal";

    public const string JOINING = "Joining";
    public const string INVITE = "Invite";
    public const string TIP = "Tip";
    public const string SHOW = "Show";
    public const string SIDESHOW = "Sideshow";
    public const string FLEXI = "Flexi";
    public const string GIFT = "Gift";
    public const string BOOT = "Boot Amount";

    /// <summary>
    /// The {0} is filled by string.Format; with GIFT it reads "You dont have enough chips for a
    /// Gift!".
    /// </summary>
    public const string GIFT_OOR_MESSAGE = "You dont have enough chips for a {0}!";
    public const string FLEXI_CHANGE_CARD_OOR_MESSAGE = "You dont have enough chips to change your cards!";

    /// <summary>
    /// DEFAULT and INSTANT share the value "instant", so both look up "Regular" in GAME_TYPE_NAMES.
    /// </summary>
    public const string GAME_TYPE_DEFAULT = "instant";
    public const string GAME_TYPE_INSTANT = "instant";
    public const string GAME_TYPE_OFFLINE = "offline";

    /// <summary>
    /// Keys must stay distinct, since a repeated key in this initializer throws when the class is
    /// first used.
    /// </summary>
    public static readonly Dictionary<string, string> GAME_TYPE_NAMES = new Dictionary<string, string>()
    {
        { GAME_TYPE_INSTANT,    "Regular"},
        { GAME_TYPE_OFFLINE,    "Offline"}
    };

    public const float GAME_SELECT_SEAT = 15.0f;

    /// <summary>
    /// Start and end wrap the text placed between them, and each adds a line break at its join.
    /// </summary>
    public const string PRIVATE_STAKE_HIGH_WARNING_START = "The Stakes You Set Are Very High It Could Lead To\n";
    public const string PRIVATE_STAKE_HIGH_WARNING_END = "\nGetting Kicked Out";

    public const double NO_LIMIT_POT = 1.7976931348623158e+307;

    public const float DELAY_COLLECTING_BOOT_AMT = 0.5f;
    public const float DEALING_CARDS_DELAY = 2.0f;
    public const float SIDESHOW_ANIM_DELAY = 2.0f;
    public const float WIN_ANIM_DELAY = 3.0f;

    /// <summary>
    /// These invitation fragments start with a space so they can follow a name directly.
    /// </summary>
    public const string PRIVATE_INVITATION_SKELETON = " has invited you to a Private Table";
    public const string PRIVATE_INVITATION_SKELETON_FB = " has invited you to a Private Table in Ludo";

	public const string INVITATION_SKELETON = " has invited you to a table";
    public const string INVITATION_SKELETON_FB = " has invited you to a table in Ludo";

    public const string DEFAULT_NAME = "PLAYER 1";

    public const string DANCE_ID = "100";
}
