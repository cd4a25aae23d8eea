/*
 * Runs the network code against GameServer, built in process on a free local port, with http_proxy
 * pointing at it so requests to the example host names reach that server. A middleware counts
 * every request, which lets tests check how often a failing download is tried. Tests cover signed
 * posts and their failures, a file download, pictures loaded into images, the cache and files, the
 * retry limit, and the main menu quitting on the server's status; xUnit calls Dispose after each
 * test to stop the server it started.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The network jobs against the game server stand-in, started here on 127.0.0.1.</summary>
public class NetworkTests : SceneTest, IDisposable
{
    /// <summary>
    /// Going by the assertions, the first address serves a 2x2 PNG and the second a body that is
    /// not a picture.
    /// </summary>
    const string Picture = "http://game-server.example:7075/pictures/blank.png";
    const string NotAPicture = "http://gamecontent.example/gamecontent/status.txt";
    WebApplication server;
    int requests;

    void StartServer(string status = "1")
    {
        // Port 0 lets the system choose a free port; the Status value is what decides, in the last
        // test, whether the main menu quits.
        server = GameServer.Build(new[] { "--urls", "http://127.0.0.1:0", "--Status", status });
        // Added before the server starts, so every request passes through the counter.
        server.Use((context, next) => { requests++; return next(context); });
        server.StartAsync().Wait();
        // WWW reads http_proxy for each request, so all later requests go through the server at
        // the address it actually bound.
        Environment.SetEnvironmentVariable("http_proxy", server.Urls.First());
        // The texture cache is static, so it is cleared to keep a picture cached by an earlier
        // test from skipping the download.
        NetworkUtil.textureCache.Clear();
    }

    public void Dispose()
    {
        server.StopAsync().Wait();
    }

    [Fact]
    public void SignedRequestsAreAnsweredAndErrorsHandedOn()
    {
        StartServer();
        GameManager.Instance.SetUser(new User { uid = "u1" });
        string result = null;
        JsonData user = null;
        GameManager.Instance.StartCoroutine(GameManager.Instance.FetchUserDetails("u2", (r, d) => { result = r; user = d; }));
        RunUntil(() => result != null);
        Assert.Equal("success", result);
        Assert.Equal("ravi", (string)user["na"]);

        string file = null;
        GameManager.Instance.StartCoroutine(NetworkUtil.DownloadFile("LevelConfig.csv", "1", (r, text) => file = text));
        RunUntil(() => file != null);
        Assert.StartsWith("1,1000,10,20000,500,Rookie", file);
        Assert.Empty(Host.Errors);

        result = null;
        SortedDictionary<string, string> fields = new SortedDictionary<string, string> { { "uid", "u1" }, { "filename", "LevelConfig.csv" }, { "version", "1" } };
        // This post is answered with a result other than success, and the callback gets null data.
        GameManager.Instance.StartCoroutine(NetworkUtil.DoPost("http://game-server.example:7075/getConfigFile", GameManager.Instance.BuildPostRequest(fields), (r, d) => { result = r; user = d; }));
        RunUntil(() => result != null, 5);
        Assert.NotEqual("success", result);
        Assert.Null(user);

        SortedDictionary<string, string> forged = new SortedDictionary<string, string> { { "udid", PlatformGlobals.DeviceId }, { "guid", "u2" }, { "mh", "forged" } };
        result = null;
        // The forged signature is refused: the result starts with the status code, as WWW builds
        // its error from the code and the reason phrase, such as 403 Forbidden.
        GameManager.Instance.StartCoroutine(NetworkUtil.DoPost("http://game-server.example:7075/getusergamedata", NetworkUtil.BuildPostRequest(forged), (r, d) => { result = r; user = d; }));
        RunUntil(() => result != null);
        Assert.StartsWith("403", result);
        Assert.Null(user);

        // Points the proxy at a loopback port this test does not serve, so the request fails and
        // the failure is handed to the callback.
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
        result = null;
        GameManager.Instance.StartCoroutine(GameManager.Instance.FetchUserDetails("u2", (r, d) => { result = r; user = d; }));
        RunUntil(() => result != null);
        Assert.NotEqual("success", result);
        Assert.Null(user);
    }

    [Fact]
    public void PicturesLoadIntoImagesFromTheCacheAndToFiles()
    {
        StartServer();
        Image image = new GameObject("picture").AddComponent<Image>();
        RemoteImage loader = new GameObject("loader").AddComponent<RemoteImage>();
        // The loader stays active while the picture loads and is hidden once it is done; the
        // sprite's width of 2 comes from the PNG header.
        loader.LoadPicToUITexure(Picture, image);
        Assert.True(loader.gameObject.activeSelf);
        RunUntil(() => image.sprite != null);
        Assert.Equal(2, image.sprite.texture.width);
        Assert.False(loader.gameObject.activeSelf);
        Assert.NotNull(NetworkUtil.Instance.GetPicFromTexCache(Picture));

        PlayerOther seat = new GameObject("seat").AddComponent<PlayerOther>();
        seat.playerPic = new GameObject("seat picture").AddComponent<Image>();
        seat.playerPic.gameObject.SetActive(false);
        seat.pic = Picture;
        // The picture is already cached, so ShowPic sets the sprite without any frame running.
        seat.ShowPic(true);
        Assert.Equal(2, seat.playerPic.sprite.texture.height);

        // The saved file is named by GetImageName, which drops the extension: blank.png is saved
        // as blank.
        string saved = Path.Combine(Application.persistentDataPath, NetworkUtil.GetImageName(Picture));
        File.Delete(saved);
        NetworkUtil.Instance.StartCoroutine(NetworkUtil.Instance.DownloadImage(Picture));
        RunUntil(() => File.Exists(saved));
        Assert.Equal("blank", Path.GetFileName(saved));
    }

    [Fact]
    public void NonPicturesAreRetriedUpToTheLimit()
    {
        StartServer();
        bool loaded = false;
        string log = Logged(() =>
        {
            // A body that is not a picture counts as a failure: it is tried once plus
            // TEXTURE_RETRY_COUNT retries, the callback never runs and nothing is cached.
            NetworkUtil.Instance.StartCoroutine(NetworkUtil.Instance.LoadPicToUITexureWC(NotAPicture, () => loaded = true));
            Host.RunFrames(20);
        });
        Assert.Equal(NetworkUtil.TEXTURE_RETRY_COUNT + 1, log.Split('\n').Count(l => l.Contains("Loading picture from url .. " + NotAPicture)));
        Assert.False(loaded);
        Assert.Null(NetworkUtil.Instance.GetPicFromTexCache(NotAPicture));

        // A missing picture is also requested TEXTURE_RETRY_COUNT + 1 times, counted by the
        // middleware.
        requests = 0;
        NetworkUtil.Instance.StartCoroutine(NetworkUtil.Instance.DownloadImage("http://game-server.example:7075/pictures/missing.png"));
        Host.RunFrames(20);
        Assert.Equal(NetworkUtil.TEXTURE_RETRY_COUNT + 1, requests);
    }

    [Theory]
    [InlineData("0", true)]
    [InlineData("1", false)]
    public void MainMenuQuitsWhenTheStatusSaysSo(string status, bool quits)
    {
        // Status "0" makes the main menu ask to quit within three frames; "1" lets it stay.
        StartServer(status);
        Host.LoadFirstScene("Main Menu");
        Host.RunFrames(3);
        Assert.Equal(quits, Host.QuitRequested);
    }
}
