/*
 * Checks the menus and the scene-wide messages: the main and offline menus, Escape and pause
 * handling, toasts, rotating loading messages and the level-up effect. Receiver objects are placed
 * in the scene under chosen names and tags to record what the game sends to tagged or all objects,
 * so each test can check who got which message and in what order. Timings are checked by stepping
 * the clock with Host.Run just short of and just past the expected moment.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Stands for a popup or a tagged listener in a scene: records the messages it gets.</summary>
public class Receiver : MonoBehaviour
{
    /// <summary>
    /// Holds the message names in the order they arrived.
    /// </summary>
    public List<string> received = new List<string>();
    void ClosePopup() { received.Add("ClosePopup"); }
    void UpdateLevel() { received.Add("UpdateLevel"); }
    void UpdateLabel() { received.Add("UpdateLabel"); }
    void OnApplicationQuit() { received.Add("OnApplicationQuit"); }
}

public class MenuTests : SceneTest
{
    /// <summary>
    /// Looked up on every use, so it finds the menu of whichever scene is loaded at the time.
    /// </summary>
    static MainMenuScript Menu { get { return (MainMenuScript)Object.FindObjectOfType(typeof(MainMenuScript)); } }

    static Receiver Tagged(string name, string tag)
    {
        // The tag is set on creation, before the component is added, so lookups by tag find this
        // object.
        GameObject go = new GameObject(name) { tag = tag };
        return go.AddComponent<Receiver>();
    }

    [Fact]
    public void MainMenuOpensTheOfflineMenuMarksTheCountAndGoesBack()
    {
        Assert.True(Menu.MainMenu.activeSelf);
        Assert.False(Menu.OfflineMenu.activeSelf || Menu.PrivateMenu.activeSelf || Menu.backButton.gameObject.activeSelf);
        Assert.True(Host.Tap("Offline"));
        Assert.True(Menu.OfflineMenu.activeSelf);
        // The offline menu starts at two players until a count is chosen.
        Assert.Equal(2, GameManager.Instance.howManyPlayers);
        Assert.True(Host.Tap("4 Players"));
        Assert.Equal(4, GameManager.Instance.howManyPlayers);
        // The three bars and check marks stand for 2, 3 and 4 players, so choosing 4 marks only
        // the third.
        Assert.Equal(new[] { "bar", "bar", "bar selected" }, Menu.buttonBarImage.ConvertAll(i => i.sprite.name));
        Assert.Equal(new[] { false, false, true }, Menu.checkMark.ConvertAll(i => i.gameObject.activeSelf));
        Assert.True(Host.Tap("Close"));
        Assert.True(Menu.MainMenu.activeSelf);
        Assert.False(Menu.OfflineMenu.activeSelf);
        Assert.False(Host.QuitRequested);
        // Quit plays the button sound and asks the application to quit.
        Assert.True(Host.Tap("Quit"));
        Assert.True(SoundManagerScript.buttonAudioSource.isPlaying);
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void EscapeClosesPopupsFirstAndPauseReachesTheTable()
    {
        StartOffline(2);
        // With a Popup-tagged object present, Escape closes that popup instead of quitting.
        Receiver popup = Tagged("Settings Popup", "Popup");
        Host.PressKey(KeyCode.Escape);
        Assert.Equal(new[] { "ClosePopup" }, popup.received);
        Assert.False(Host.QuitRequested);
        // Pausing and resuming the application turn AppBackground on and off without logging
        // errors.
        Host.Pause(true);
        Assert.True(GenericConstants.AppBackground);
        Host.Pause(false);
        Assert.False(GenericConstants.AppBackground);
        Assert.Empty(Host.Errors);
        // With the popup gone, Escape in the main menu no longer has anything to close and quits
        // instead.
        Object.Destroy(popup.gameObject);
        Assert.True(Host.Tap("Lobby"));
        RunUntil(() => Application.loadedLevelName == "Main Menu");
        Assert.False(Host.QuitRequested);
        Receiver listener = new GameObject("Listener").AddComponent<Receiver>();
        Host.PressKey(KeyCode.Escape);
        Assert.True(Host.QuitRequested);
        // The quit message reaches the listening object only after the next frame.
        Host.Frame();
        Assert.Equal(new[] { "OnApplicationQuit" }, listener.received);
    }

    [Fact]
    public void ToastsShowUnderTheirPanelAndCloseInTime()
    {
        // The toast is parented to the Canvas and closes after about 2 seconds: still present at
        // 1.9, gone by 2.1.
        GameManager.Instance.ShowToaster("hello", 1, 2);
        GameObject toast = GameObject.Find("Toast(Clone)");
        Assert.Equal("Canvas", toast.transform.parent.name);
        Assert.Equal("hello", toast.GetComponent<Toaster>().content.text);
        Host.Run(1.9f);
        Assert.True(toast != null);
        Host.Run(0.2f);
        Assert.True(toast == null);

        GameObject panel = new GameObject("PopupPanel");
        // With an object named PopupPanel present and the last argument true, the toast goes under
        // that panel; a second toast replaces the first, which is destroyed by the next frame.
        GameManager.Instance.ShowToaster("first", 1, 5, true);
        GameObject first = GameObject.Find("Toast(Clone)");
        Assert.Same(panel.transform, first.transform.parent);
        GameManager.Instance.ShowToaster("second", 1, 5, true);
        Host.Frame();
        Assert.True(first == null);
        Assert.Equal("second", GameObject.Find("Toast(Clone)").GetComponent<Toaster>().content.text);
    }

    [Fact]
    public void LoadingStatusShowsMessagesInTurn()
    {
        LoadingStatusViewController status = Menu.statusController;
        status.ShowStatus("Loading");
        Assert.True(status.gameObject.activeSelf);
        Assert.Equal("Loading", status.message.text);
        // Messages change every second and stop at the last one: at 4.1 seconds a wrapping
        // rotation would be back on "two" (4 mod 3 = 1), but "three" is still shown.
        status.ShowStatusEvery(new[] { "one", "two", "three" }, 1);
        Assert.Equal("one", status.message.text);
        Host.Run(1.1f);
        Assert.Equal("two", status.message.text);
        Host.Run(3);
        Assert.Equal("three", status.message.text);
        // Connecting to FB hides the centre text; about a second later the status closes and the
        // centre text returns.
        status.showFBlogin();
        Assert.Equal("Connecting to FB", status.message.text);
        Assert.False(status.onlineTextCentre.gameObject.activeSelf);
        Host.Run(1.1f);
        Assert.False(status.gameObject.activeSelf);
        Assert.True(status.onlineTextCentre.gameObject.activeSelf);
    }

    [Fact]
    public void LevelUpEffectShowsThenBroadcasts()
    {
        Receiver level = Tagged("Level Label", "LevelUp");
        Receiver market = Tagged("Market Icon", "MarketPlaceIcon");
        // Nothing is shown unless PlayerLevelledUp is set.
        GameManager.Instance.ShowLevelUpAnimation();
        Assert.Null(GameObject.Find("level_up(Clone)"));
        GameManager.Instance.PlayerLevelledUp = true;
        // The effect is placed under the Canvas, plays the win sound and clears the flag; after
        // 1.1 seconds the LevelUp object has been told to update its level and the MarketPlaceIcon
        // object its label, and by 1.6 seconds the effect is gone.
        GameManager.Instance.ShowLevelUpAnimation();
        GameObject effect = GameObject.Find("level_up(Clone)");
        Assert.Equal("Canvas", effect.transform.parent.name);
        Assert.True(SoundManagerScript.winAudioSource.isPlaying);
        Assert.False(GameManager.Instance.PlayerLevelledUp);
        Host.Run(1.1f);
        Assert.Equal(new[] { "UpdateLevel" }, level.received);
        Assert.Equal(new[] { "UpdateLabel" }, market.received);
        Assert.True(effect != null);
        Host.Run(0.5f);
        Assert.True(effect == null);
    }
}
