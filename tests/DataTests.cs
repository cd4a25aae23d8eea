/*
 * Checks the game's data code against fixed inputs: level tables from CSV, the user profile and
 * seat built from short-keyed server JSON, bet accounting, amount formatting in lakhs and crores,
 * the chip tween, the circular list, the server clock and settings, scene switching, device ids
 * and deferred deletion. Each test works through the shared GameManager.Instance, so a user set
 * with SetUser is the one a seat later bets from. Time moves only when a test calls Host.Frame or
 * Host.Run, which is how tweens, timers and scene loads are stepped.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;

public class DataTests : SceneTest
{
    /// <summary>
    /// Tests vary this payload with string Replace, so each replaced text must appear only where it
    /// is meant. Going by the assertions, cc carries ChipsCur, lu carries lastUpdated and flgs the
    /// flag map, and HandsLost is hp minus hw (10 - 4 = 6).
    /// </summary>
    const string UserJson = "{\"uid\":\"u1\",\"na\":\"asha\",\"pi\":\"\",\"lvl\":3,\"cc\":1000,\"cl\":0,\"cw\":500," +
        "\"hw\":4,\"hp\":10,\"gs\":10,\"nid\":0,\"lu\":200,\"mba\":0,\"flgs\":{\"a\":1,\"rateus\":1}}";
    /// <summary>
    /// The uid matches the user given to GameManager, which is why a bet taken through this seat
    /// comes off that user's chips (1000 - 250 = 750).
    /// </summary>
    const string SeatJson = "{\"uid\":\"u1\",\"php\":1,\"phw\":0,\"pcl\":0,\"pcw\":0,\"name\":\"asha\",\"pic\":\"\",\"ps\":2,\"pos\":0,\"ftue\":0}";

    [Fact]
    public void CsvTablesSplitAsDocumentedAndLevelRowsParse()
    {
        List<string[]> rows = new CSVParser().LoadResourcesCSVData("csv/levels");
        // The resource has three rows; row 1 is level 2, so rows[2] holds level 3.
        Assert.Equal(3, rows.Count);
        Assert.Equal(new[] { "2", "5000", "20", "40000", "1000", "Pro" }, rows[1]);
        LevelData level = LevelData.ToObject(rows[2]);
        Assert.Equal(3u, level.level);
        Assert.Equal(90000, level.potLimit);
        Assert.Equal("Ace", level.title);
        // In de-DE the comma is the decimal separator, so reading 1000.5 as 1000.5 shows
        // startingBal is parsed independently of the current culture; the finally block restores
        // the culture for the other tests.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try { Assert.Equal(1000.5, LevelData.ToObject(new[] { "1", "1000.5", "10", "20000", "500", "Rookie" }).startingBal); }
        finally { CultureInfo.CurrentCulture = culture; }

        string file = Path.Combine(Path.GetTempPath(), "ludo-levels.csv");
        // The line "1;2,,3" gives three fields, so both ';' and ',' split and the empty field
        // between two commas is dropped; the blank second line gives an empty row.
        File.WriteAllLines(file, new[] { "1;2,,3", "" });
        rows = new CSVParser().LoadCSVFromLocal(file);
        Assert.Equal(new[] { "1", "2", "3" }, rows[0]);
        Assert.Empty(rows[1]);
        // A file that does not exist gives null, not an empty list.
        Assert.Null(new CSVParser().LoadCSVFromLocal(file + ".missing"));

        // An unknown level gives null both times, yet the private queue holds 7 once, so a
        // repeated lookup does not queue the same level again.
        Assert.Null(GameManager.Instance.GetLevelData(7));
        Assert.Null(GameManager.Instance.GetLevelData(7));
        FieldInfo queued = typeof(GameManager).GetField("fetchingLevelConfig", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.Equal(new List<uint> { 7 }, queued.GetValue(GameManager.Instance));
    }

    [Fact]
    public void UserProfileFillsFromServerJson()
    {
        User user = new User();
        user.Deserialize(JsonMapper.ToObject(UserJson));
        Assert.True(GameManager.Instance.SetUser(user));
        Assert.Same(user, GameManager.Instance.GetUser());
        Assert.Equal("asha", user.name);
        Assert.Equal(1000, user.ChipsCur);
        Assert.Equal(6u, user.HandsLost);
        Assert.True(user.hasRatedUs());
        Assert.Equal("asha", user.Clone().name);
        Assert.Equal("₹1000", user.GetCurChipsToAbreviatedString());

        PlayerMe me = new GameObject("me").AddComponent<PlayerMe>();
        me.Init(JsonMapper.ToObject(SeatJson));
        Assert.True(me.HasBetAmount(250));
        Assert.True(me.RemoveBetAmount(250));
        Assert.Equal(750, user.ChipsCur);
        // The seat capitalises the name it shows.
        Assert.Equal("Asha", me.Name);
        // 5000000000 is past the int range, so ChipsCur must keep a 64-bit value.
        user.Deserialize(JsonMapper.ToObject(UserJson.Replace("\"cc\":1000", "\"cc\":5000000000")));
        Assert.Equal(5000000000, user.ChipsCur);
        // With hw 12 above hp 10, HandsLost is 0 rather than a wrapped unsigned value.
        user.Deserialize(JsonMapper.ToObject(UserJson.Replace("\"hw\":4", "\"hw\":12")));
        Assert.Equal(0u, user.HandsLost);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OlderPayloadsAreDroppedAndFlagsMerge()
    {
        User user = new User();
        user.Deserialize(JsonMapper.ToObject(UserJson));
        // lu 150 is older than the stored 200, so the whole payload is dropped and the name stays
        // unchanged.
        user.Deserialize(JsonMapper.ToObject(UserJson.Replace("\"lu\":200", "\"lu\":150").Replace("asha", "old")));
        Assert.Equal("asha", user.name);
        // A payload with lu 0 is applied although 0 is below 200, and its flags are merged into
        // the existing ones: a and rateus stay, in their order, and b is added after them.
        user.Deserialize(JsonMapper.ToObject(UserJson.Replace("\"lu\":200", "\"lu\":0").Replace("{\"a\":1,\"rateus\":1}", "{\"b\":2}")));
        Assert.Equal(0ul, user.lastUpdated);
        Assert.Equal(new[] { "a", "rateus", "b" }, user.flgs.Keys);
        Assert.Equal(2, user.flgs["b"]);
        // A null flgs empties the map, which also turns hasRatedUs off.
        user.Deserialize(JsonMapper.ToObject(UserJson.Replace("{\"a\":1,\"rateus\":1}", "null")));
        Assert.Empty(user.flgs);
        Assert.False(user.hasRatedUs());
    }

    [Fact]
    public void BetsTakeChipsOnlyWhenCovered()
    {
        User user = new User { ChipsCur = 100 };
        // A zero bet is refused, and so is one above the balance; a bet equal to the whole balance
        // is taken and counted in chipsLost.
        Assert.False(user.RemoveBetAmount(0));
        Assert.False(user.RemoveBetAmount(101));
        Assert.True(user.RemoveBetAmount(100));
        Assert.Equal(0, user.ChipsCur);
        Assert.Equal(100, user.chipsLost);
        GameManager.Instance.SetUser(new User { uid = "u1", ChipsCur = 50 });
        PlayerMe me = new GameObject("me").AddComponent<PlayerMe>();
        me.Init(JsonMapper.ToObject(SeatJson));
        // A negative amount is never covered, and a bet above the user's 50 chips is refused
        // without touching chipsLost.
        Assert.False(me.HasBetAmount(-1));
        Assert.False(me.RemoveBetAmount(60));
        Assert.Equal(0, me.chipsLost);
        // A seat of another player never covers a bet.
        Assert.False(new GameObject("other").AddComponent<PlayerOther>().HasBetAmount(1));
    }

    [Theory]
    [InlineData(950, 5, true, true, "₹950")]
    [InlineData(99999, 5, true, true, "₹99999")]
    [InlineData(2500000, 5, true, true, "₹25L")]
    [InlineData(123456, 5, true, true, "₹1.23L")]
    [InlineData(123456789, 5, true, true, "₹12.34Cr")]
    [InlineData(1999, 3, true, true, "₹1.99K")]
    [InlineData(1999, 3, false, false, "1K")]
    public void AmountsAreAbbreviatedInLakhsAndCrores(double amount, int length, bool rupee, bool decimals, string shown)
    {
        Assert.Equal(shown, Utilities.GetAbbreviatedValueForAmount(amount, length, rupee, decimals));
    }

    [Fact]
    public void FullAmountsUseIndianGrouping()
    {
        // Indian grouping puts the last three digits together and then groups by two: 12,34,567.
        Assert.Equal("12,34,567", new User { ChipsCur = 1234567 }.GetCurChipsToAbreviatedString(true));
    }

    [Fact]
    public void ChipTweenEasesToTheTargetAndListsWrap()
    {
        ChipTweener tween = new ChipTweener(1);
        tween.SetFinalValue(100, 0);
        double last = 0;
        // Each frame the shown amount may only grow and never passes 100; after 15 frames it must
        // be somewhere from 30 to 70, so it eases rather than jumping.
        for (int frame = 0; frame < 15; frame++)
        {
            Host.Frame();
            double shown = tween.GetAmount();
            Assert.InRange(shown, last, 100);
            last = shown;
        }
        Assert.InRange(last, 30, 70);
        Assert.False(tween.IsFinished());
        Host.Run(1);
        Assert.Equal(100, tween.GetAmount());
        Assert.True(tween.IsFinished());

        CircularList<string> list = new CircularList<string>();
        list.Add("a");
        list.Add("b");
        list.Add("c");
        // The list wraps both ways: before the first item comes the last, after the last comes the
        // first; a predicate matching nothing and an index past the end both give null.
        Assert.Equal("c", list.FindPrev(x => x == "a"));
        Assert.Equal("a", list.FindNext(x => x == "c"));
        Assert.Equal("b", list.FindNext(x => x == "a"));
        Assert.Null(list.FindPrev(x => x == "z"));
        Assert.Null(list.Get(3));
    }

    [Fact]
    public void ClockBonusAndSettings()
    {
        GameManager manager = GameManager.Instance;
        // The server time moves with the game clock: 1000 plus 15 simulated seconds reads 1015.
        manager.SetServerTime(1000);
        Host.Run(15);
        Assert.Equal(1015u, manager.GetServerTime());
        manager.DailyBonus = 500;
        Assert.Equal(0, manager.DailyBonus);
        Assert.True(manager.PlayVibration);
        // With the vibration preference off, the turn update logs no vibration but still plays the
        // player sound.
        Utilities.SetPreferenceAsBool("vibration", false);
        Assert.False(manager.PlayVibration);
        Assert.DoesNotContain("vibrates", Logged(manager.UpdateMyTurn));
        Assert.True(SoundManagerScript.playerAudioSource.isPlaying);
        Assert.False(manager.GetFlag("anything"));

        // PlayInstant sets the game type and loads the Game scene within three frames.
        manager.StartCoroutine(manager.PlayInstant());
        Host.RunFrames(3);
        Assert.Equal("instant", manager.GType);
        Assert.Equal("Game", Application.loadedLevelName);
        Assert.NotNull(manager.GetGame());
        manager.isInGame = true;
        // BackToLobby clears the game and isInGame at once, while the Main Menu scene is only
        // loaded on the next frame.
        manager.BackToLobby("lost");
        Assert.Null(manager.GetGame());
        Assert.False(manager.isInGame);
        Host.Frame();
        Assert.Equal("Main Menu", Application.loadedLevelName);
        manager.StartCoroutine(manager.PlayPrivate());
        Host.Frame();
        Assert.Equal("Game", Application.loadedLevelName);
    }

    [Fact]
    public void DeviceInfoForTheAndroidBuild()
    {
        FieldInfo cached = typeof(PlatformGlobals).GetField("clientId", BindingFlags.Static | BindingFlags.NonPublic);
        // clientId is a cached static value where -1 makes it recompute, so it is reset before
        // each device type is tried: a handheld gives 1, a desktop 2.
        cached.SetValue(null, -1);
        SystemInfo.deviceType = DeviceType.Handheld;
        Assert.Equal(1, PlatformGlobals.ClientId);
        cached.SetValue(null, -1);
        SystemInfo.deviceType = DeviceType.Desktop;
        Assert.Equal(2, PlatformGlobals.ClientId);
        SystemInfo.deviceType = DeviceType.Handheld;
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, PlatformGlobals.DeviceId);
        Assert.Equal("android", PlatformGlobals.GetPlatformName());
    }

    [Fact]
    public void DeleteObjectDestroysAtFrameEndOrHidesAtOnce()
    {
        DeleteObject target = new GameObject("target").AddComponent<DeleteObject>();
        target.go = new GameObject("shown");
        // DisableGameObject hides the target at once; DeleteGameObject only destroys it at the end
        // of the frame, so it still compares unequal to null until Host.Frame runs.
        target.DisableGameObject();
        Assert.False(target.go.activeSelf);
        target.DeleteGameObject();
        Assert.True(target.go != null);
        Host.Frame();
        Assert.True(target.go == null);
    }
}
