/*
 * Drives an instant-play table through seating, winner banner, turn timer, one dice move, a seat
 * switch and a table reload, with no server. The table is built by calling its own setup methods
 * through reflection with hand-built JSON, in the order InitDefaultPlayerDictionaries, InitMyData,
 * SetupMe, then UpdatePlayerData per other player. Turns are forced by writing the private turnUid
 * field and calling UpdatePlayerTurn.
 */
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;

public class TableTests : SceneTest
{
    /// <summary>
    /// Looks the method up among public and non-public instance members and invokes it on the
    /// current Table, returning its result boxed.
    /// </summary>
    static object Call(string method, params object[] args)
    {
        return typeof(GameViewController).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(Table, args);
    }

    /// <summary>
    /// The field is written before UpdatePlayerTurn is called, so a turn can be given to any uid
    /// without a turn message.
    /// </summary>
    static void Turn(string uid)
    {
        typeof(GameViewController).GetField("turnUid", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Table, uid);
        Call("UpdatePlayerTurn", false);
    }

    /// <summary>
    /// The uid also fills the name, and the state goes in as its enum number. Values are joined
    /// unescaped, so ids must hold no quote or backslash.
    /// </summary>
    static string Seat(string uid, int pos, PlayerState state)
    {
        return "{\"uid\":\"" + uid + "\",\"pos\":" + pos + ",\"ps\":" + (int)state +
            ",\"name\":\"" + uid + "\",\"pic\":\"\",\"php\":0,\"phw\":0,\"pcl\":0,\"pcw\":0,\"ftue\":0}";
    }

    [Fact]
    public void SeatsRotateAroundMeAndTurnsRunTheTimer()
    {
        GameManager.Instance.SetUser(new User { uid = "me", ChipsCur = 500 });
        GameManager.Instance.StartCoroutine(GameManager.Instance.PlayInstant());
        RunUntil(() => Table != null);
        JsonData players = JsonMapper.ToObject("[" + Seat("me", 2, PlayerState.PLAYER_STATE_BLIND) + "," +
            Seat("u3", 3, PlayerState.PLAYER_STATE_SEEN) + "," + Seat("u0", 0, PlayerState.PLAYER_STATE_PACKED) + "," +
            Seat("u1", 1, PlayerState.PLAYER_STATE_LEFT) + "]");
        Call("InitDefaultPlayerDictionaries");
        Call("InitMyData", players);
        Call("SetupMe", players);
        // Index 0 is "me", already seated by SetupMe, so only the other three entries go through
        // UpdatePlayerData.
        for (int i = 1; i < players.Count; i++) Call("UpdatePlayerData", players[i], false);
        Host.Frame();
        Call("UpdateGameData", JsonMapper.ToObject("{\"gid\":\"g1\",\"ba\":100,\"bea\":0,\"mc\":0,\"tp\":5000000000,\"pot\":0,\"state\":3," +
            "\"tbp\":0,\"trp\":3,\"cid\":\"c1\",\"gt\":\"instant\",\"players\":{\"Plrs\":[]}}"), false);
        // The pot 5000000000 is above int.MaxValue (2147483647), so this checks it comes through
        // whole.
        Assert.Equal(5000000000.0, Table.TotalPot);

        Assert.Equal(2, Table.playerMe.seatPos);
        // With me at position 2, each other position maps to slot (pos - 2 + 4) % 4: 3 gives 1, 0
        // gives 2, 1 gives 3.
        Assert.Same(Table.playerOther1, Table.GetPlayer("u3"));
        Assert.Same(Table.playerOther2, Table.GetPlayer("u0"));
        Assert.Same(Table.playerOther3, Table.GetPlayer("u1"));
        Assert.Equal(3, Table.GetPlayersOnTable().Count);
        Assert.Equal(3u, Table.GetActivePlayerCount());
        Assert.Equal(2u, Table.GetNumberOfActivePlayers());
        Assert.Equal(3u, Table.GetNumberOfPlayers(players));

        Table.SendMessageToAllPlayers(Message.MESSAGE_GAME_WINNER, JsonMapper.ToObject("{\"XtraData\":{\"uid\":\"u3\",\"cc\":900},\"Data\":{}}"));
        Assert.Equal("WINNER", Table.playerOther1.playerBannerStatus.text);
        Assert.False(Table.playerOther1.winAnimationDone);
        Table.SendMessageWinAnimationDone(1);
        Assert.True(Table.playerOther1.winAnimationDone);
        Table.CollectBootAmount();

        Turn("me");
        Assert.Equal(1f, ((PlayerMe)Table.playerMe).GetAnimationState());
        Assert.True(Table.playerMe.playerTimer.gameObject.activeSelf);
        Table.ResetPlayerTimer(false);
        Assert.False(Table.playerMe.playerTimer.gameObject.activeSelf);
        Table.ResetPlayerTimer(true);
        Assert.True(Table.playerMe.playerTimer.gameObject.activeSelf);

        Assert.True(Corner(0).diceIndicators[0].interactable);
        Table.DiceRoll();
        Host.Run(1);
        Assert.Equal(1, Corner(0).diceNumbers[0].number);
        Table.MovePiece();
        Host.Run(1);
        Assert.Equal(1, Corner(0).piece[0].position);
        Turn("u3");
        // Only corner 1, u3's, should have its dice on.
        Assert.Equal(new[] { false, true, false, false }, System.Array.ConvertAll(new[] { 0, 1, 2, 3 }, s => Corner(s).diceIndicators[0].interactable));

        Table.SendSwitchRequest();
        Assert.Null(Table.GetPlayer("u3"));
        Assert.Empty(Host.Errors);

        GameViewController old = Table;
        old.StartCoroutine(old.CheckAndReloadNewTable("private", false));
        // The reload counts as done only once Table is a different instance from the one saved
        // above.
        RunUntil(() => Table != null && Table != old);
    }
}
