/*
 * Checks boot and the cloud and 3D scenes through messages to the Manager object: the frame rate
 * and sleep settings, which objects survive a scene switch, the cloud texts and textures per
 * language, the video's prepare, tap, hide and close behaviour, the spotlight following the
 * camera, the download progress in 3D, and the rules DownLoadManager uses to tag, place and cache
 * URLs. Every test boots in English with an empty model URL, on the reset Android engine that
 * Phone's constructor leaves.
 */
using System.IO;
using AR;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class BootCloud3DTests : Phone
{
    /// <summary>
    /// Phone's constructor runs before this body, so Scenes.Start always boots on a freshly reset
    /// engine with the Android platform.
    /// </summary>
    public BootCloud3DTests() => Scenes.Start("en", "");

    [Fact]
    public void BootSetsThePlayerAndSwitchesScenesKeepingTheManager()
    {
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        var manager = Find("Manager");
        Send("Manager", "jumpCLOUD");
        Assert.Equal("cloud", SceneManager.GetActiveScene().name);
        // The Video object is held across the switch so it can be checked afterwards.
        var video = Find("Video");
        Send("Manager", "jump3D");
        Assert.Equal("3D", SceneManager.GetActiveScene().name);
        // Compared with == instead of Assert.Null so that Unity's Object equality, which treats a
        // destroyed object as null, decides; the cloud scene's Video must be gone in 3D.
        Assert.True(video == null);
        Assert.NotNull(GameObject.Find("showModel"));
        Send("Manager", "jumpSLAM");
        Assert.Equal("slam", SceneManager.GetActiveScene().name);
        // After three switches the same Manager object is still found, and both
        // EventManager.Instance and DownLoadManager.instance sit on it.
        Assert.Same(manager, GameObject.Find("Manager"));
        Assert.Same(manager, EventManager.Instance.gameObject);
        Assert.Same(manager, DownLoadManager.instance.gameObject);
    }

    [Fact]
    public void CloudTakesTheThreeLanguagesAndLeavesOthers()
    {
        Send("Manager", "jumpCLOUD");
        var t = Get<tiaozhuanCloud>("tiaozhuanCloud");
        // "de" comes right after "en", so the expected English text and saveinfo-en texture hold
        // whether a language outside the three is ignored or mapped to English.
        foreach (var (code, text) in new[] { ("zh-Hans", "网络异常,请检查您的网络连接"), ("zh-Hant", "網絡异常，請檢查您的網絡連接"),
            ("en", "Network exception, please check your network connection"), ("de", "Network exception, please check your network connection") })
        {
            t.lagChange(code);
            Assert.Equal(text, t.Network.text);
            Assert.Equal("saveinfo-" + (code == "de" ? "en" : code), t.save.texture.name);
        }
    }

    [Fact]
    public void VideoShowsOncePreparedAndTapsPauseAndPlay()
    {
        Send("Manager", "jumpCLOUD");
        var mesh = Get<MeshRenderer>("Video");
        var player = Get<VideoPlayer>("Video");
        var button = Get<SpriteRenderer>("VideoButton");
        // The mesh stays hidden until the player reports prepared: the VideoPlayer stub's OnEnable
        // calls Play, which marks it preparing, and its first Update raises prepareCompleted, so
        // one frame is enough.
        Assert.False(mesh.enabled);
        Frames(1);
        Assert.True(mesh.enabled);
        Frames(3);
        Assert.False(Find("ScanPrompt").activeSelf);
        // VideoController.playTime is expected to mirror the player's clock.
        Assert.Equal(player.time, Get<VideoController>("Video").playTime);
        // OnMouseDown toggles: the first tap pauses and shows the pause sprite and VideoClose, the
        // second resumes, shows the play sprite and hides VideoClose.
        Send("Video", "OnMouseDown");
        Assert.False(player.isPlaying);
        Assert.Equal("pause", button.sprite.name);
        Assert.True(Find("VideoClose").activeSelf);
        Send("Video", "OnMouseDown");
        Assert.True(player.isPlaying);
        Assert.Equal("play", button.sprite.name);
        Assert.False(Find("VideoClose").activeSelf);
        // At 30 frames a second, Seconds(0.9f) runs 28 frames and Seconds(0.2f) 7 more, so the
        // button must still show after 28 frames and be hidden by frame 35.
        Seconds(0.9f);
        Assert.True(button.gameObject.activeSelf);
        Seconds(0.2f);
        Assert.False(button.gameObject.activeSelf);
        // After 5 more seconds (151 frames) the pause sprite, the button and VideoClose are
        // expected again, the same state a pausing tap gives.
        Seconds(5);
        Assert.Equal("pause", button.sprite.name);
        Assert.True(button.gameObject.activeSelf);
        Assert.True(Find("VideoClose").activeSelf);
        // Deactivating the Video object must also hide the button and the mesh.
        Find("Video").SetActive(false);
        Assert.False(button.gameObject.activeSelf);
        Assert.False(mesh.enabled);
    }

    [Fact]
    public void SpotlightFollowsPitchAndYawWithRollZero()
    {
        Send("Manager", "jumpCLOUD");
        // The camera gets pitch 5, yaw 100 and roll 30; after one frame the spotlight must keep
        // pitch and yaw and drop the roll. The angles are compared as ToString text, which rounds
        // to two decimals and so absorbs float error.
        Find("Main Camera").transform.rotation = Quaternion.Euler(5, 100, 30);
        Frames(1);
        Assert.Equal(new Vector3(5, 100, 0).ToString(), Find("Spotlight").transform.rotation.eulerAngles.ToString());
    }

    [Fact]
    public void DownloadIn3DShowsProgressAndHidesTheSliderOnlyOnceTheImageHasLoaded()
    {
        Send("Manager", "jump3D");
        // over counts the DOWNLOAD_OVER events raised by the downloads.
        int over = 0;
        EventManager.Register(EventTypeEnum.DOWNLOAD_OVER, (t, p) => over++);
        var m = DownLoadManager.instance;
        var show = showModel.instance;
        m.StartCoroutine(m.DownloadFile(Model("robot") + "/android/model", false, FileType.MODEL));
        // Read straight after StartCoroutine, before any frame has run.
        Assert.Equal("0%", show.textSlider.text);
        Until(() => show.textSlider.text == "100%");
        // Progress reaching 100% does not yet mean the model is loaded; after 1.1 s more (34
        // frames) _isLoadModel is set and DOWNLOAD_OVER has been raised once, yet the slider stays
        // up while _isLoadImg is false.
        Assert.False(show._isLoadModel);
        Seconds(1.1f);
        Assert.True(show._isLoadModel);
        Assert.True(show.slider.gameObject.activeSelf);
        Assert.Equal(1, over);
        // With _isLoadImg set, a second download of the same bundle must end with the slider
        // hidden and a second DOWNLOAD_OVER.
        show._isLoadImg = true;
        m.StartCoroutine(m.DownloadFile(Model("robot") + "/android/model", false, FileType.MODEL));
        Until(() => !show.slider.gameObject.activeSelf);
        Assert.Equal(2, over);
    }

    [Fact]
    public void UrlRulesTagAndPlatformAndCache()
    {
        var m = DownLoadManager.instance;
        // A "Video," or "Model," prefix picks the type and is cut from the URL; a URL with no
        // prefix counts as a model.
        Assert.Equal(FileType.VIDEO, m.AnalysisURLType("Video,http://h/a.mp4", out var url));
        Assert.Equal("http://h/a.mp4", url);
        Assert.Equal(FileType.MODEL, m.AnalysisURLType("Model,http://h/robot", out url));
        Assert.Equal("http://h/robot", url);
        Assert.Equal(FileType.MODEL, m.AnalysisURLType("http://h/robot", out url));
        Assert.Equal("http://h/robot", url);
        // Not cached, so false: a model URL gets /android/model appended while a video URL is left
        // as it is.
        Assert.False(m.CheckDownload("http://h/robot", FileType.MODEL, out url));
        Assert.Equal("http://h/robot/android/model", url);
        Assert.False(m.CheckDownload("http://h/a.mp4", FileType.VIDEO, out url));
        Assert.Equal("http://h/a.mp4", url);
        // The platform picks the folder: iPhone gives /ios/model.
        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.False(m.CheckDownload("http://h/robot", FileType.MODEL, out url));
        Assert.Equal("http://h/robot/ios/model", url);
        var cached = Path.Combine(Application.temporaryCachePath, "TempAb", "robot");
        Directory.CreateDirectory(Path.GetDirectoryName(cached));
        File.WriteAllText(cached, "");
        Assert.True(m.CheckDownload("http://h/robot", FileType.MODEL, out url));
        Assert.Equal("file://" + cached, url);
    }
}
