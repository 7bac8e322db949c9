/*
 * Loads a model from a downloaded asset bundle and places one copy of it where the user first taps
 * in the scene. Start calls loadModel on the host Android activity, and LoadModel(url) is the
 * public entry that runs the load. It sets help images and error text by the language from
 * lagChange, resets state with Init, disables the buttons, shows progress and starts the download
 * coroutine on DownLoadManager. Results arrive as the DOWNLOAD_OVER or DOWNLOAD_ERROR events,
 * which lead to InstanceModel or DownLoadError.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Lean.Touch;
using UnityEngine.EventSystems;
using AR;

public class DownLoad : MonoBehaviour
{
    public RawImage helpInfoImg, takePhotoImg, gestureRotateImg, gestureMoveImg, btn_Ok;
    /// <summary>
    /// Each array is indexed by language through ChangeImageSlam: 0 for zh-Hans, 1 for en and 2 for
    /// zh-Hant.
    /// </summary>
    public Texture[] helpInfo, takePhoto, gestureRotate, gestureMove,button_Ok;
    public Text downloadError,Btn_downloadError;
    /// <summary>
    /// Language code set by lagChange; any value other than the three LoadModel checks leaves the
    /// previous images and texts in place.
    /// </summary>
    string lag;
    public Image slider;
    public Text textSlider;
    public Dictionary<string, UnityEngine.Object> Urls = new Dictionary<string, UnityEngine.Object>();
    public Help FirstHelp;
    public GameObject black;

    public Camera CurrentCamera;
    public Button[] allObject;
    public GameObject downloadEorror;
    public Button back;
    [HideInInspector]
    public UnityEngine.Object currentModel;

    [HideInInspector]
    public GameObject currentObject;

    /// <summary>
    /// Set in Awake, so the last instance to wake is the one reachable here.
    /// </summary>
    public static DownLoad instance;
    /// <summary>
    /// loaded turns true in InstanceModel and displayed turns true when an object is placed;
    /// OnFingerDown needs loaded and not displayed, so one object is placed per load until Reset or
    /// Init.
    /// </summary>
    bool loaded;
    bool displayed;

    void Start()
    {
        // Reads the static mActivity field of the host activity class and calls its loadModel
        // method with no arguments.
        AndroidJavaClass mainClass = new AndroidJavaClass("com.galvara.arcard.view.activity.UnityActivity");
        AndroidJavaObject mActivity = mainClass.GetStatic<AndroidJavaObject>("mActivity");
        mActivity.Call("loadModel");
    }

    public void lagChange(string language)
    {
        lag = language;
    }

    /// <summary>
    /// i must be a valid index in all five texture arrays.
    /// </summary>
    void ChangeImageSlam(int i)
    {
        btn_Ok.texture = button_Ok[i];
        helpInfoImg.texture = helpInfo[i];
        takePhotoImg.texture = takePhoto[i];
        gestureRotateImg.texture = gestureRotate[i];
        gestureMoveImg.texture = gestureMove[i];
    }

    public void jumpNative()
    {
        AndroidJavaClass mainClass = new AndroidJavaClass("com.galvara.arcard.view.activity.UnityActivity");
        AndroidJavaObject mActivity = mainClass.GetStatic<AndroidJavaObject>("mActivity");
        mActivity.Call("closeUnity");

    }
    void OnEnable()
    {
        LeanTouch.OnFingerDown += OnFingerDown;
        // Registered in OnEnable and removed in OnDisable, so a disabled and re-enabled object
        // handles downloads again.
        EventManager.Register(EventTypeEnum.DOWNLOAD_OVER, InstanceModel);
        EventManager.Register(EventTypeEnum.DOWNLOAD_ERROR, DownLoadError);
    }

    void Awake()
    {
        instance = this;
    }

    void OnDisable()
    {
        EventManager.UnRegister(EventTypeEnum.DOWNLOAD_OVER, InstanceModel);
        EventManager.UnRegister(EventTypeEnum.DOWNLOAD_ERROR, DownLoadError);
        LeanTouch.OnFingerDown -= OnFingerDown;
    }

    /// <summary>
    /// Only the Button components are toggled, so the buttons stay visible but ignore clicks.
    /// </summary>
    void EnableUI(bool b)
    {
        foreach (Button item in allObject)
        {
            item.enabled = b;
        }
    }

    public void LoadModel(string url)
    {
        if (lag == "zh-Hans")
        {
            ChangeImageSlam(0);
            downloadError.text = "网络开小差了，请返回重试吧";
            Btn_downloadError.text = "确定";
            
        }
        else if (lag == "en")
        {
            downloadError.text = "Network error, please return to try again";
            Btn_downloadError.text = "OK";
            ChangeImageSlam(1);
        }
        else if (lag == "zh-Hant")
        {
            ChangeImageSlam(2);
            downloadError.text = "網絡開小差了，請返回重試吧";
            Btn_downloadError.text = "確定";
        }
        // Init runs before the download so the previous object is removed and taps do nothing
        // until the new model arrives.
        Init();
        EnableUI(false);
        slider.gameObject.SetActive(true);
        string finalUrl;
        // AnalysisURLType produces finalUrl, and CheckDownload may replace it; its result picks
        // the second DownloadFile argument, false when it returns true and true otherwise.
        DownLoadManager.instance.AnalysisURLType(url,out finalUrl);
        if (DownLoadManager.instance.CheckDownload(finalUrl, FileType.MODEL, out finalUrl))
        {
            // The coroutine is started on DownLoadManager, so it belongs to that object and not to
            // this one.
            DownLoadManager.instance.StartCoroutine(DownLoadManager.instance.DownloadFile(finalUrl, false, FileType.MODEL));
        }
        else
        {
            DownLoadManager.instance.StartCoroutine(DownLoadManager.instance.DownloadFile(finalUrl, true, FileType.MODEL));
        }
    }

    public void DownLoadError(EventTypeEnum type, EventParam param)
    {
        downloadEorror.SetActive(true);
        // The error panel grows to full scale over 0.2 seconds, and the back button stays disabled
        // while it shows.
        iTween.ScaleTo(downloadEorror, Vector3.one, 0.2f);
        back.enabled = false;
    }

    public void InstanceModel(EventTypeEnum type, EventParam param)
    {
        // Takes the asset named "model" from the bundle DownLoadManager holds; this event only
        // makes sense after that bundle has loaded.
        currentModel = DownLoadManager.instance.bundle.assetBundle.LoadAsset<UnityEngine.Object>("model");
        slider.gameObject.SetActive(false);
        black.SetActive(false);
        EnableUI(true);
        // loaded is set before Checkhelp so placing by tap works whether or not the help panel
        // opens.
        loaded = true;
        Checkhelp();
    }

    void Init()
    {
        currentModel = null;
        slider.fillAmount = 0;
        textSlider.text = "0%";
        DestroyModel();
        loaded = false;
        displayed = false;
        back.enabled = true;
    }
    /// <summary>
    /// Destroys only the placed instance; currentModel, the loaded asset, is kept.
    /// </summary>
    public void DestroyModel()
    {
        Debug.Log("+++++++++DestroyModel");
        Debug.Log(loaded);
        if (currentObject != null)
        {
            Destroy(currentObject);
            currentObject = null;
        }
    }
    /// <summary>
    /// loaded stays true here, so the next tap places a new copy of the same model.
    /// </summary>
    public void Reset()
    {
        DestroyModel();
        displayed = false;
    }

    public void Checkhelp()
    {
        // On first run the key is missing and stored as 0, so help opens and the key becomes 1;
        // later loads skip the help.
        if (!PlayerPrefs.HasKey("ShowHelp"))
        {
            PlayerPrefs.SetInt("ShowHelp", 0);
            PlayerPrefs.Save();
        }
        int s = PlayerPrefs.GetInt("ShowHelp");
        if (s == 0)
        {
            FirstHelp.MoveToOpen();
            back.gameObject.SetActive(true);
            Debug.Log("第一次加载");
            PlayerPrefs.SetInt("ShowHelp", 1);
            PlayerPrefs.Save();
        }
        else
        {
            Debug.Log("不是第一次加载");
        }
    }

    public void OnFingerDown(Lean.Touch.LeanFinger obj)
    {
        // A tap counts only if it is over no UI, checked both through EventSystem and through a
        // raycast at the pointer position.
        if (loaded && !displayed && !EventSystem.current.IsPointerOverGameObject() && !IsPointerOverUIObject())
        {
            // Takes the point 10 units from CurrentCamera along the ray under the finger.
            var worldPoint = obj.GetWorldPosition(10, CurrentCamera);

            DisplayModel(worldPoint);
        }
    }

    public void DisplayModel(Vector3 worldPoint)
    {
        // Set before the coroutine starts so a second tap cannot place another copy.
        displayed = true;
        if (Urls == null)
        {
            Init();
            StartCoroutine(CreateObject(worldPoint));
        }
        else
        {
            StartCoroutine(CreateObject(worldPoint));
        }
    }

    IEnumerator CreateObject(Vector3 worldPoint)
    {
        // The cast requires the loaded asset to be a GameObject.
        currentObject = (GameObject)Instantiate(currentModel);
        currentObject.transform.localPosition = worldPoint;
        // Only the camera's yaw is kept, so the model stays upright and faces the camera's
        // heading: a camera at (30, 120, 5) gives the model (0, 120, 0).
        Vector3 v = new Vector3(0.0f, CurrentCamera.transform.rotation.eulerAngles.y, 0.0f);
        currentObject.transform.rotation = Quaternion.Euler(v);
        // When isRotateX is false, RotateChan is on and LeanTranslateSmooth off, and the reverse
        // when it is true; the model must carry both components.
        if (!RotateChange.isRotateX)
        {
            currentObject.GetComponent<RotateChan>().enabled = true;
            currentObject.GetComponent<LeanTranslateSmooth>().enabled = false;
        }
        else
        {
            currentObject.GetComponent<RotateChan>().enabled = false;
            currentObject.GetComponent<LeanTranslateSmooth>().enabled = true;
        }
        Debug.Log(currentObject);
        yield return new WaitForSeconds(1.0f);
    }

    bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }
}
