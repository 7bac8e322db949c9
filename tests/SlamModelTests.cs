/*
 * Drives the SLAM screen of the phone app through a simulated engine. The tests tap, drag and send
 * messages to named objects, then advance frames or seconds. They check model counts, screen
 * positions, rotations, component states and what the UI shows. Placed models are counted by their
 * clone name. Their position is read by projecting through the current camera of the DownLoad
 * singleton.
 */
using System;
using System.IO;
using System.Linq;
using Android;
using Lean.Touch;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SlamModelTests : Phone
{
    /// <summary>
    /// Counts every instance named "model(Clone)", so it measures placements and removals whichever
    /// model was loaded.
    /// </summary>
    static int Models => Engine.Objects.Count(o => o.name == "model(Clone)");

    /// <summary>
    /// Each phase gets its own frame, so press, move and release are handled separately; hold adds
    /// simulated time before the release.
    /// </summary>
    static void Drag(float x, float y, float toX, float toY, float hold = 0)
    {
        Engine.Touch(x, y);
        Frames(1);
        Engine.Move(toX, toY);
        Frames(1);
        Seconds(hold);
        Engine.Release();
        Frames(1);
    }

    /// <summary>
    /// x and y come out in screen pixels, and z is the depth in world units along the camera's
    /// forward axis, which the tests compare with 10.
    /// </summary>
    static Vector3 OnScreen(GameObject o) => DownLoad.instance.CurrentCamera.WorldToScreenPoint(o.transform.position);

    [Fact]
    public void OneTapAwayFromTheUiPlacesOneModelTenUnitsAlongTheRayTurnedToTheCameraYaw()
    {
        Scenes.Start("en", Model("robot"));
        Send("Manager", "jumpSLAM");
        Frames(1);
        // Tapping while the loading slider is still shown places nothing.
        Tap(300, 700);
        Assert.Equal(0, Models);
        Until(() => !Find("Slider").activeSelf);
        Send("Help", "closse");
        // After help is closed, a tap at (980, 200) lands on the UI and still places nothing.
        Tap(980, 200);
        Assert.Equal(0, Models);
        Tap(300, 700);
        // The second tap adds no model, so only one model exists until a reset.
        Tap(500, 900);
        Assert.Equal(1, Models);
        var at = OnScreen(DownLoad.instance.currentObject);
        AssertNear(300, at.x, 0.5f);
        AssertNear(700, at.y, 0.5f);
        AssertNear(10, at.z, 0.01f);
        // Comparing the ToString forms matches the Euler angles at Vector3's display rounding
        // rather than exactly.
        Assert.Equal(new Vector3(0, 30, 0).ToString(), DownLoad.instance.currentObject.transform.rotation.eulerAngles.ToString());
        DownLoad.instance.Reset();
        Send("Help", "Check");
        // Once Check has been sent to Help after the reset, a tap places nothing.
        Tap(300, 700);
        Assert.Equal(0, Models);
    }

    [Fact]
    public void ResetAndAnotherModelRemoveThePlacedModel()
    {
        var d = Slam();
        Tap(300, 700);
        d.Reset();
        Assert.Equal(0, Models);
        Tap(300, 700);
        Assert.Equal(1, Models);
        Find("DownLoad").SetActive(false);
        Find("DownLoad").SetActive(true);
        d.LoadModel(Model("ship"));
        // Loading another model removes the placed one at once, and placing works again only after
        // the slider hides and one more frame passes.
        Assert.Equal(0, Models);
        Until(() => !Find("Slider").activeSelf);
        Frames(1);
        Tap(300, 700);
        Assert.Equal(1, Models);
    }

    [Fact]
    public void SwitchGestureSwapsTheModesComponentsSpriteAndHints()
    {
        var d = Slam();
        Tap(300, 700);
        var model = d.currentObject;
        Assert.True(model.GetComponent<LeanTranslateSmooth>().enabled);
        Assert.False(model.GetComponent<RotateChan>().enabled);
        Send("RotateChange", "SwitchGesture");
        Assert.True(model.GetComponent<RotateChan>().enabled);
        Assert.False(model.GetComponent<LeanTranslateSmooth>().enabled);
        Assert.Equal("move", Get<Image>("RotateChange").sprite.name);
        Assert.True(Find("RotateHint").activeSelf);
        Send("RotateChange", "SwitchGesture");
        Assert.True(model.GetComponent<LeanTranslateSmooth>().enabled);
        Assert.Equal("rotate", Get<Image>("RotateChange").sprite.name);
        Assert.False(Find("RotateHint").activeSelf);
        // The move hint is still shown at 1.4 s after switching back and is gone by 1.6 s.
        Seconds(1.4f);
        Assert.True(Find("MoveHint").activeSelf);
        Seconds(0.2f);
        Assert.False(Find("MoveHint").activeSelf);
        d.Reset();
        // Switching with no model placed leaves isRotateX false, and the next placed model starts
        // in rotate mode.
        Send("RotateChange", "SwitchGesture");
        Assert.False(RotateChange.isRotateX);
        Tap(300, 700);
        Assert.True(d.currentObject.GetComponent<RotateChan>().enabled);
    }

    [Fact]
    public void RotateModeTurnsTheModelAQuarterDegreeAPixelAboutUpButNotOverTheUi()
    {
        var d = Slam();
        Send("RotateChange", "SwitchGesture");
        Tap(300, 700);
        Seconds(1.6f);
        var model = d.currentObject.transform;
        // A 40 px drag to the right takes the yaw from 30 to 20, which is 40 × 0.25 degrees. Two
        // 40 px drags to the left then add 20, reaching 40.
        Drag(300, 1200, 340, 1200);
        Assert.Equal(new Vector3(0, 20, 0).ToString(), model.rotation.eulerAngles.ToString());
        Drag(300, 1200, 260, 1200);
        Drag(300, 1200, 260, 1200);
        Assert.Equal(new Vector3(0, 40, 0).ToString(), model.rotation.eulerAngles.ToString());
        // This drag near the top starts over the UI, so the rotation stays unchanged.
        Drag(540, 200, 580, 200);
        Assert.Equal(new Vector3(0, 40, 0).ToString(), model.rotation.eulerAngles.ToString());
    }

    [Fact]
    public void MoveModeDragsTheModelWithTheFingerAtItsDepth()
    {
        var d = Slam();
        Tap(300, 700);
        // The finger moves (+200, +100) px, so the model moves from (300, 700) to (500, 800) at
        // the same depth of 10. The one-second hold gives the smoothed movement time to settle.
        Drag(300, 1200, 500, 1300, hold: 1);
        var at = OnScreen(d.currentObject);
        AssertNear(500, at.x, 1);
        AssertNear(800, at.y, 1);
        AssertNear(10, at.z, 0.01f);
    }

    [Fact]
    public void ScreenshotWritesAPngOfTheScreenIndexesItAndShowsThePromptForTwoSeconds()
    {
        Slam();
        Send("Screenshot", "Shoot");
        // The canvas is off in the shot frame and back on after it.
        Assert.False(Get<Canvas>("Canvas").enabled);
        var errors = new StringWriter();
        var stderr = Console.Error;
        // Standard error is captured over the capture frame to assert that saving writes nothing
        // there.
        Console.SetError(errors);
        Frames(1);
        Console.SetError(stderr);
        Assert.Equal("", errors.ToString());
        Assert.True(Get<Canvas>("Canvas").enabled);
        Assert.True(Find("SavePrompt").activeSelf);
        var path = MediaScannerConnection.Gallery.Last();
        var png = File.ReadAllBytes(path);
        File.Delete(path);
        Assert.StartsWith("/sdcard/DCIM/ARphoto/Screenshot", path);
        // A PNG stores its width and height as big-endian 32-bit values at bytes 16–19 and 20–23,
        // here 1080 × 1920.
        Assert.Equal(1080, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
        Assert.Equal(1920, png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]);
        // The prompt is still shown at 1.9 s and gone by 2.1 s.
        Seconds(1.9f);
        Assert.True(Find("SavePrompt").activeSelf);
        Seconds(0.2f);
        Assert.False(Find("SavePrompt").activeSelf);
    }

    [Fact]
    public void BothBackButtonsHandControlToTheNativeApp()
    {
        Slam().jumpNative();
        Assert.True(Engine.Quit);
        // Clears the Quit flag before the second route, the tiaozhuanSLAM button, which also shows
        // Black.
        Engine.Reset();
        Slam();
        Send("tiaozhuanSLAM", "jumpNative");
        Assert.True(Find("Black").activeSelf);
        Assert.True(Engine.Quit);
    }
}
