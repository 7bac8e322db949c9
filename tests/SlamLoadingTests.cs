/*
 * Checks loading a model in the slam scene: the progress slider and texts in the chosen language,
 * downloads over HTTP from a local HttpListener, writing to and reading from the TempAb cache, the
 * error dialog for missing, 404 and refused sources, when the help panel opens, and how language
 * changes reach the scene. Most tests boot through Phone.Slam, which waits until the slider hides
 * or the error shows.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using AR;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SlamLoadingTests : Phone
{
    /// <summary>
    /// The cache file for a model is named after the last segment of its URL.
    /// </summary>
    string Cached(string name) => Path.Combine(Application.temporaryCachePath, "TempAb", name);

    [Fact]
    public void ModelDownloadsWithProgressInTheLanguageAndIsCached()
    {
        // The help counts as seen, so this first load does not open it.
        PlayerPrefs.SetInt("ShowHelp", 1);
        Scenes.Start("zh-Hans", Model("robot"));
        Send("Manager", "jumpSLAM");
        Frames(1);
        Assert.True(Find("Slider").activeSelf);
        // After the first frame the slider shows 0%, and the Help button stays disabled while
        // loading.
        Assert.Equal("0%", Get<Text>("Slider").text);
        Assert.False(Get<Button>("Help").enabled);
        Until(() => !Find("Slider").activeSelf);
        Assert.Equal("100%", Get<Text>("Slider").text);
        Assert.False(Find("Black").activeSelf);
        // Once loaded, the black cover is hidden, every object in allObject is enabled, and the
        // texts and help images are in Simplified Chinese.
        Assert.All(DownLoad.instance.allObject, b => Assert.True(b.enabled));
        Assert.Equal("网络开小差了，请返回重试吧", DownLoad.instance.downloadError.text);
        Assert.Equal("确定", DownLoad.instance.Btn_downloadError.text);
        Assert.Equal(new[] { "helpInfo-zh-Hans", "takePhoto-zh-Hans", "gestureRotate-zh-Hans", "gestureMove-zh-Hans", "buttonOk-zh-Hans" },
            Find("HelpPanel").GetComponents<RawImage>().Select(i => i.texture.name));
        // The loaded model is named after the bundle's one asset line, "model".
        Assert.Equal("model", ((GameObject)DownLoad.instance.currentModel).name);
        Assert.True(File.Exists(Cached("robot")));
    }

    [Fact]
    public void HttpModelLoadsAnd404ShowsTheError()
    {
        // Fixed port; the listener serves the bundle text only for /cards/robot/android/model and
        // answers 404 to everything else.
        using var server = new HttpListener { Prefixes = { "http://127.0.0.1:18765/" } };
        server.Start();
        Task.Run(() =>
        {
            while (server.IsListening)
            {
                var c = server.GetContext();
                var bytes = System.Text.Encoding.UTF8.GetBytes("model: RotateChan, Lean.Touch.LeanTranslateSmooth");
                if (c.Request.Url.AbsolutePath == "/cards/robot/android/model") c.Response.OutputStream.Write(bytes);
                else c.Response.StatusCode = 404;
                c.Response.Close();
            }
        });
        // CheckDownload appends /android/model to this URL, which is exactly the path the listener
        // serves, and the result is cached as robot.
        var d = Slam("http://127.0.0.1:18765/cards/robot");
        Assert.True(File.Exists(Cached("robot")));
        Assert.NotNull(d.currentModel);
        // ghost gets a 404: the error dialog must show and nothing must be cached under ghost.
        d.LoadModel("http://127.0.0.1:18765/cards/ghost");
        Until(() => Find("DownloadError").activeSelf);
        Assert.False(File.Exists(Cached("ghost")));
    }

    [Fact]
    public void SecondLoadReadsTheCacheAndSavesNothingEvenWithTheSourceGone()
    {
        var d = Slam();
        // The cache write time is kept to prove the second load does not write the file again.
        var saved = File.GetLastWriteTimeUtc(Cached("robot"));
        // With the source folder deleted, only the cache can supply the model.
        Directory.Delete(Path.Combine(storage, "models"), true);
        d.LoadModel("file://" + Path.Combine(storage, "models", "robot"));
        Frames(1);
        Until(() => !Find("Slider").activeSelf);
        Assert.False(Find("DownloadError").activeSelf);
        Assert.NotNull(d.currentModel);
        Assert.Equal(saved, File.GetLastWriteTimeUtc(Cached("robot")));
    }

    [Fact]
    public void MissingOrRefusedModelShowsTheErrorDialogAndCachesNothing()
    {
        var d = Slam("file:///nowhere/ghost");
        Seconds(0.3f);
        Assert.True(Find("DownloadError").activeSelf);
        Assert.Equal(Vector3.one.ToString(), Find("DownloadError").transform.localScale.ToString());
        Assert.False(d.back.enabled);
        Assert.False(File.Exists(Cached("ghost")));
        // LoadModel through SendMessage at a port that refuses connections: back is enabled at
        // once while loading and disabled again once the load fails.
        Send("DownLoad", "LoadModel", "http://127.0.0.1:1/refused");
        Assert.True(d.back.enabled);
        Until(() => !d.back.enabled);
    }

    [Fact]
    public void HelpOpensAfterTheFirstModelEverLoadedOnly()
    {
        // With help not yet seen, the first model ever loaded opens the help, showing Backdrop and
        // Back.
        var d = Slam(seenHelp: false);
        Assert.True(Find("Backdrop").activeSelf);
        Assert.True(Find("Back").activeSelf);
        Send("Help", "closse");
        // A second load after closing the help does not reopen it.
        d.LoadModel(Model("robot"));
        Until(() => !Find("Slider").activeSelf);
        Assert.False(Find("Backdrop").activeSelf);
        // After Engine.Reset, a boot with seenHelp false still keeps the help closed, so the first
        // load is remembered across the reset.
        Engine.Reset();
        Slam(seenHelp: false);
        Assert.False(Find("Backdrop").activeSelf);
    }

    [Fact]
    public void HelpPanelOpensAndCloses()
    {
        Slam();
        // Check opens the help panel; 0.3 s (10 frames) later it must sit at the open position at
        // full scale, with the Help button disabled, Back shown and the backdrop white.
        Send("Help", "Check");
        Seconds(0.3f);
        Assert.False(Get<Button>("Help").enabled);
        Assert.True(Find("Back").activeSelf);
        Assert.Equal(Get<Help>("Help").open.position.ToString(), Find("HelpPanel").transform.position.ToString());
        Assert.Equal(Vector3.one.ToString(), Find("HelpPanel").transform.localScale.ToString());
        Assert.Equal(Color.white, Get<Image>("Backdrop").color);
        // closse hides Backdrop and Back at once; 10 frames later the panel is at the close
        // position at scale zero, the Help button is enabled again and the backdrop colour is
        // black.
        Send("Help", "closse");
        Assert.False(Find("Backdrop").activeSelf);
        Assert.False(Find("Back").activeSelf);
        Seconds(0.3f);
        Assert.True(Get<Button>("Help").enabled);
        Assert.Equal(Get<Help>("Help").close.position.ToString(), Find("HelpPanel").transform.position.ToString());
        Assert.Equal(Vector3.zero.ToString(), Find("HelpPanel").transform.localScale.ToString());
        Assert.Equal(Color.black, Get<Image>("Backdrop").color);
    }

    [Fact]
    public void LanguageChangesInSlamOnTheNextFrameButRaisesNothingInBoot()
    {
        // Boot in French; a ChangeLanguage call in boot must raise no CHANGE_LANGUAGE event to
        // registered handlers.
        Scenes.Start("fr", "");
        int heard = 0;
        EventManager.Register(EventTypeEnum.CHANGE_LANGUAGE, (t, p) => heard++);
        Get<LanguageManager>("Manager").ChangeLanguage("en");
        Frames(1);
        Assert.Equal(0, heard);
        Send("Manager", "jumpSLAM");
        Frames(1);
        // One frame after entering slam the network text reads English.
        Assert.Equal("Network exception, please check your network connection", Get<Text>("NetworkText").text);
        Find("tiaozhuanSLAM").SetActive(false);
        Find("tiaozhuanSLAM").SetActive(true);
        Get<LanguageManager>("Manager").ChangeLanguage("zh-Hant");
        // The new language is not applied at once: the text is still English until the next frame.
        Assert.StartsWith("Network", Get<Text>("NetworkText").text);
        Frames(1);
        Assert.Equal("網絡异常，請檢查您的網絡連接", Get<Text>("NetworkText").text);
        // One frame later the text, the help images and the error button all follow zh-Hant.
        Assert.Equal("gestureMove-zh-Hant", DownLoad.instance.gestureMoveImg.texture.name);
        Assert.Equal("確定", DownLoad.instance.Btn_downloadError.text);
        // fr, outside the three handled languages, leaves the Traditional Chinese text in place.
        Get<LanguageManager>("Manager").ChangeLanguage("fr");
        Frames(1);
        Assert.Equal("網絡异常，請檢查您的網絡連接", Get<Text>("NetworkText").text);
    }
}
