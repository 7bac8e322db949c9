/*
 * Localises the SLAM screen's error texts and guide images on each CHANGE_LANGUAGE event, and
 * hands control back to the Android host. It listens only while enabled, and Awake raises the
 * event once so the current LanguageManager.Language is applied at start. jumpNative covers the
 * screen with the black object and then asks the Java-side activity to close Unity.
 */
using UnityEngine;
using UnityEngine.UI;
using AR;

public class tiaozhuanSLAM : MonoBehaviour
{
    public RawImage helpInfoImg;
    public RawImage takePhotoImg;
    public RawImage gestureRotateImg;
    public RawImage gestureMoveImg;
    public Text text;
    /// <summary>
    /// The four texture arrays are indexed by language (0 simplified Chinese, 1 English, 2
    /// traditional Chinese), so each needs at least three entries.
    /// </summary>
    public Texture[] helpInfo;
    public Texture[] takePhoto;
    public Texture[] gestureRotate;
    public Texture[] gestureMove;
    public GameObject black;
    public Text downloadError;
    public Text Btn_downloadError;

    AndroidJavaObject mActivity;

    private void Awake()
    {
        // The event raised here is handled at the next LateUpdate, after OnEnable has registered,
        // so this object applies the current language straight away.
        EventManager.Instance.InvokeEvent(EventTypeEnum.CHANGE_LANGUAGE, null);
    }

    private void OnEnable()
    {
        EventManager.Register(EventTypeEnum.CHANGE_LANGUAGE, lagChange);
    }

    private void OnDisable()
    {
        // Unregistering in OnDisable pairs with OnEnable, so a re-enabled object hears language
        // changes again.
        EventManager.UnRegister(EventTypeEnum.CHANGE_LANGUAGE, lagChange);
    }

    //change display between Chinese and English
    public void lagChange(EventTypeEnum type, EventParam param)
    {
        // Any other language code matches no case, leaving texts and images as they were.
        switch (LanguageManager.Language)
        {
            case "zh-Hans":
                Debug.Log("==============================GET Chinese");
                text.text = "网络异常,请检查您的网络连接";
                ChangeImageSlam(0);
                downloadError.text = "网络开小差了，请返回重试吧";
                Btn_downloadError.text = "确定";
                break;
            case "en":
                Debug.Log("==============================GET English");
                text.text = "Network exception, please check your network connection";
                ChangeImageSlam(1);
                downloadError.text = "Network error, please return to try again";
                Btn_downloadError.text = "OK";
                break;
            case "zh-Hant":
                Debug.Log("==============================GET traditionalChinese");
                text.text = "網絡异常，請檢查您的網絡連接";
                ChangeImageSlam(2);
                downloadError.text = "網絡開小差了，請返回重試吧";
                Btn_downloadError.text = "確定";
                break;
        }
    }    

    //jump and close unity
    public void jumpNative() {
        black.SetActive(true);

        AndroidJavaClass mainClass = new AndroidJavaClass("com.galvara.arcard.view.activity.UnityActivity");
        // Reads the activity instance from the class's static mActivity field; this call needs an
        // Android player with that class loaded.
        mActivity = mainClass.GetStatic<AndroidJavaObject>("mActivity");
        mActivity.Call("closeUnity");
    }


    /// <summary>
    /// Sets all four guide images to the textures at language index i.
    /// </summary>
    private void ChangeImageSlam(int i)
    {
        helpInfoImg.texture = helpInfo[i];
        takePhotoImg.texture = takePhoto[i];
        gestureRotateImg.texture = gestureRotate[i];
        gestureMoveImg.texture = gestureMove[i];
    }
}
