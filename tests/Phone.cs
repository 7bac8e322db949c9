using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh phone for each test: the engine reset and the storage in a new folder.
public abstract class Phone : IDisposable
{
    /// <summary>
    /// The GUID gives each test its own folder, so files cached by one test are not seen by the
    /// next.
    /// </summary>
    protected readonly string storage = Path.Combine(Path.GetTempPath(), "phone-" + Guid.NewGuid());

    protected Phone()
    {
        Engine.Reset();
        Engine.Storage = storage;
        // Android is the default platform; tests that need another set it themselves.
        Application.platform = RuntimePlatform.Android;
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(storage)) Directory.Delete(storage, true);
    }

    // A model folder holding a bundle; gives its file:// URL.
    protected string Model(string name, string bundle = "model: RotateChan, Lean.Touch.LeanTranslateSmooth")
    {
        // The bundle goes to storage/models/name/android/model, the path DownLoadManager builds
        // for Android from the returned folder URL; the default lists RotateChan and
        // LeanTranslateSmooth as the model's components.
        var dir = Path.Combine(storage, "models", name);
        Directory.CreateDirectory(Path.Combine(dir, "android"));
        File.WriteAllText(Path.Combine(dir, "android", "model"), bundle);
        return "file://" + dir;
    }

    // Boots and opens "slam" on a phone that has seen the help before, and waits for the model.
    protected DownLoad Slam(string url = null, string language = "en", bool seenHelp = true)
    {
        // ShowHelp 1 records that the help has been seen.
        if (seenHelp) { PlayerPrefs.SetInt("ShowHelp", 1); PlayerPrefs.Save(); }
        Scenes.Start(language, url ?? Model("robot"));
        Send("Manager", "jumpSLAM");
        Frames(1);
        // Waits for the slider to hide or the DownloadError dialog to appear, so a failed load
        // also returns instead of running out the frames.
        Until(() => !Find("Slider").activeSelf || Find("DownloadError").activeSelf);
        return DownLoad.instance;
    }

    /// <summary>
    /// Falls back to the first of Engine.Objects with that name when GameObject.Find gives null;
    /// First throws if there is none, failing the test.
    /// </summary>
    protected static GameObject Find(string name) => GameObject.Find(name) ?? Engine.Objects.First(o => o.name == name);
    protected static T Get<T>(string name) => Find(name).GetComponent<T>();
    protected static void Send(string name, string method, string arg = null) => Find(name).SendMessage(method, arg);

    protected static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.Frame();
    }

    /// <summary>
    /// One frame more than the time needs at 30 frames a second: Seconds(0.3f) runs 10 frames,
    /// Seconds(1) 31.
    /// </summary>
    protected static void Seconds(float s) => Frames((int)Math.Ceiling(s * 30) + 1);

    protected static void Until(Func<bool> done)
    {
        // At most 1000 frames, each followed by a 2 ms sleep so that background downloads get
        // time; the final assert fails the test if the condition never held.
        for (int i = 0; i < 1000 && !done(); i++) { Engine.Frame(); Thread.Sleep(2); }
        Assert.True(done());
    }

    protected static void Tap(float x, float y)
    {
        // The touch is held for one frame and released over the next.
        Engine.Touch(x, y);
        Frames(1);
        Engine.Release();
        Frames(1);
    }

    protected static void AssertNear(float expected, float actual, float within = 0.05f) => Assert.InRange(actual, expected - within, expected + within);
}
