// The host's part: the four scenes that Unity would load (objects, wired fields, blank placeholder
// art), and the start as the native app makes it.
using System.Linq;
using Android;
using EasyAR;
using Lean.Touch;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Scenes
{
    /// <summary>
    /// The current scene's Canvas object, set by MainCamera and used by Ui as the parent of every
    /// UI element, so a scene must call MainCamera before Ui.
    /// </summary>
    static GameObject canvas;

    // Registers the scenes, loads "boot" and hands it the native app's language.
    public static void Start(string language, string modelUrl)
    {
        // Kept in static fields until UnityActivity.loadModel later sends them to the DownLoad
        // object.
        UnityActivity.Language = language;
        UnityActivity.ModelUrl = modelUrl;
        // LoadScene looks the builder up by these keys, so the names must match the strings passed
        // to it.
        Engine.Scenes["boot"] = Boot;
        Engine.Scenes["slam"] = Slam;
        Engine.Scenes["cloud"] = Cloud;
        Engine.Scenes["3D"] = ThreeD;
        SceneManager.LoadScene("boot");
        // LoadScene runs the builder before returning, so Manager already exists here; Find would
        // give null for an inactive Manager.
        GameObject.Find("Manager").GetComponent<LanguageManager>().ChangeLanguage(language);
    }

    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
    {
        // The object is activated or deactivated before the component is added; while a scene is
        // being built, Awake is held back until LoadScene activates the new roots.
        var o = new GameObject(name);
        o.transform.SetParent(parent?.transform);
        o.SetActive(active);
        return o.AddComponent<T>();
    }

    // A UI element on the canvas: centre and size in pixels.
    static T Ui<T>(string name, float x, float y, float w, float h, bool active = true) where T : Graphic
    {
        var g = Add<T>(name, canvas, active);
        // Positions are in screen pixels: on a 1080×1920 screen, (540, 960) is the centre and
        // (980, 1820) is near the top-right corner.
        g.transform.position = new Vector3(x, y, 0);
        g.size = new Vector2(w, h);
        return g;
    }

    /// <summary>
    /// Three textures in the order zh-Hans, en, zh-Hant, named for example "helpInfo-en".
    /// </summary>
    static Texture[] Art(string what) => new[] { "zh-Hans", "en", "zh-Hant" }.Select(l => new Texture { name = what + "-" + l }).ToArray();

    static Camera MainCamera(float pitch, float yaw, float roll)
    {
        var camera = Add<Camera>("Main Camera");
        camera.transform.rotation = Quaternion.Euler(pitch, yaw, roll);
        // Each scene that calls this gets a fresh canvas, replacing the one the field held from
        // the previous scene.
        canvas = Add<Canvas>("Canvas").gameObject;
        return camera;
    }

    static void Boot()
    {
        // Boot creates only this one object, which carries the DontDestory component and the four
        // managers that later code finds by the name Manager.
        var manager = Add<DontDestory>("Manager").gameObject;
        manager.AddComponent<AR.EventManager>();
        manager.AddComponent<DownLoadManager>();
        manager.AddComponent<LanguageManager>();
        manager.AddComponent<LoadScene>();
    }

    static void Slam()
    {
        var camera = MainCamera(10, 30, 0);
        Add<EventSystem>("EventSystem");
        Add<LeanTouch>("LeanTouch");
        // Black covers the whole 1080×1920 screen from the start; Backdrop, the same size, starts
        // inactive and becomes Help.black.
        var black = Ui<Image>("Black", 540, 960, 1080, 1920);
        black.color = Color.black;
        var backdrop = Ui<Image>("Backdrop", 540, 960, 1080, 1920, false);
        backdrop.color = Color.black;

        var help = Ui<Image>("Help", 980, 1820, 120, 120).gameObject.AddComponent<Help>();
        help.gameObject.AddComponent<Button>();
        // HelpOpen sits at the screen centre and HelpClose at the help button, both as roots with
        // no components.
        help.open = new GameObject("HelpOpen").transform;
        help.open.position = new Vector3(540, 960, 0);
        help.close = new GameObject("HelpClose").transform;
        help.close.position = help.transform.position;
        // The help panel carries its four pages and its OK button.
        var panel = Ui<RawImage>("HelpPanel", 980, 1820, 900, 1400);
        // The panel starts at scale zero and at the help button's position.
        panel.transform.localScale = Vector3.zero;
        help.helpInfo = panel.transform;
        help.black = backdrop.gameObject;
        help.back = Ui<Image>("Back", 100, 1820, 120, 120, false).gameObject;
        help.back.AddComponent<Button>();

        var rotate = Ui<Image>("RotateChange", 980, 200, 160, 160).gameObject.AddComponent<RotateChange>();
        rotate.r = new[] { new Sprite { name = "rotate" }, new Sprite { name = "move" } };
        rotate.Rtx = Ui<Image>("RotateHint", 540, 500, 600, 200, false).gameObject;
        rotate.Mtx = Ui<Image>("MoveHint", 540, 500, 600, 200, false).gameObject;
        // Each hint's HideGesturePrompt is pointed at the other hint.
        rotate.Rtx.AddComponent<HideGesturePrompt>().other = rotate.Mtx;
        rotate.Mtx.AddComponent<HideGesturePrompt>().other = rotate.Rtx;
        rotate.gameObject.AddComponent<Button>();

        var shot = Ui<Image>("Screenshot", 540, 200, 160, 160).gameObject.AddComponent<Screenshotforand>();
        shot.gameObject.AddComponent<Button>();
        shot.ui = canvas.GetComponent<Canvas>();
        shot.save = Ui<Image>("SavePrompt", 540, 960, 400, 100, false).gameObject;

        var slider = Ui<Image>("Slider", 540, 960, 600, 40);
        var error = Ui<Image>("DownloadError", 540, 960, 800, 400, false).gameObject;
        // The error object starts both inactive and at scale zero.
        error.transform.localScale = Vector3.zero;

        var d = Add<DownLoad>("DownLoad");
        d.CurrentCamera = camera;
        d.black = black.gameObject;
        d.FirstHelp = help;
        d.back = help.back.GetComponent<Button>();
        // The help, rotate and screenshot buttons, in that order.
        d.allObject = new[] { help.GetComponent<Button>(), rotate.GetComponent<Button>(), shot.GetComponent<Button>() };
        d.slider = slider;
        d.textSlider = slider.gameObject.AddComponent<Text>();
        d.downloadEorror = error;
        // downloadError and Btn_downloadError are two Text components on the same object, so
        // GetComponent<Text> there returns only downloadError.
        d.downloadError = error.AddComponent<Text>();
        d.Btn_downloadError = error.AddComponent<Text>();
        d.helpInfoImg = panel;
        // HelpPanel now holds five RawImage components that share one transform; helpInfoImg is
        // the first of them.
        d.takePhotoImg = panel.gameObject.AddComponent<RawImage>();
        d.gestureRotateImg = panel.gameObject.AddComponent<RawImage>();
        d.gestureMoveImg = panel.gameObject.AddComponent<RawImage>();
        d.btn_Ok = panel.gameObject.AddComponent<RawImage>();
        d.helpInfo = Art("helpInfo");
        d.takePhoto = Art("takePhoto");
        d.gestureRotate = Art("gestureRotate");
        d.gestureMove = Art("gestureMove");
        d.button_Ok = Art("buttonOk");

        var t = Add<tiaozhuanSLAM>("tiaozhuanSLAM");
        t.text = Ui<Text>("NetworkText", 540, 1600, 0, 0);
        // tiaozhuanSLAM gets the very objects and arrays given to DownLoad, so both scripts act on
        // the same UI.
        t.black = d.black;
        t.downloadError = d.downloadError;
        t.Btn_downloadError = d.Btn_downloadError;
        t.helpInfoImg = d.helpInfoImg;
        t.takePhotoImg = d.takePhotoImg;
        t.gestureRotateImg = d.gestureRotateImg;
        t.gestureMoveImg = d.gestureMoveImg;
        t.helpInfo = d.helpInfo;
        t.takePhoto = d.takePhoto;
        t.gestureRotate = d.gestureRotate;
        t.gestureMove = d.gestureMove;
    }

    static void Cloud()
    {
        var camera = MainCamera(20, 45, 15);
        Add<EventSystem>("EventSystem");
        var t = Add<tiaozhuanCloud>("tiaozhuanCloud");
        t.saveinfo = Art("saveinfo");
        t.save = Ui<RawImage>("SaveInfo", 540, 300, 400, 100);
        t.Network = Ui<Text>("NetworkText", 540, 1600, 0, 0);
        Add<EasyCloudBehaviour>("EasyCloud").saomiao = Ui<Image>("ScanPrompt", 540, 960, 600, 600).gameObject;

        var video = Add<VideoPlayer>("Video");
        // Five seconds long, three units in front of the origin, with its MeshRenderer disabled at
        // first.
        video.length = 5;
        video.transform.position = new Vector3(0, 0, 3);
        video.gameObject.AddComponent<MeshRenderer>().enabled = false;
        var controller = video.gameObject.AddComponent<VideoController>();
        // Both start inactive and are roots, not on the canvas.
        controller.objClose = Add<SpriteRenderer>("VideoClose", null, false).gameObject;
        controller.objButton = Add<SpriteRenderer>("VideoButton", null, false);
        controller.sprPause = new Sprite { name = "pause" };
        controller.sprPlay = new Sprite { name = "play" };
        Add<ZhuiGuangDeng>("Spotlight").go = camera.gameObject;
    }

    static void ThreeD()
    {
        // Called only for the canvas it creates; the camera itself is not kept.
        MainCamera(0, 0, 0);
        var show = Add<showModel>("showModel");
        show.slider = Ui<Image>("Slider", 540, 960, 600, 40);
        // The slider's text is a component on the slider's own object.
        show.textSlider = show.slider.gameObject.AddComponent<Text>();
    }
}
