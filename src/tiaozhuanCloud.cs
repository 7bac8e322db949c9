/*
 * Switches a RawImage texture and a network-error message to match a language code.
 */
using UnityEngine;
using UnityEngine.UI;

public class tiaozhuanCloud : MonoBehaviour
{
    public Texture[] saveinfo;
    public RawImage save;
    public Text Network;

    public void lagChange(string lag)
    {
        // Only "zh-Hans", "en" and "zh-Hant" are handled, mapping to saveinfo indices 0, 1 and 2;
        // any other code leaves the image and the text unchanged.
        if (lag.Equals("zh-Hans"))
        {
            Debug.Log("==============================GET Chinese");
            ChangeImageCloud(0);
            Network.text = "网络异常,请检查您的网络连接";

        }
        else if (lag.Equals("en"))
        {
            Debug.Log("==============================GET English");
            ChangeImageCloud(1);
            Network.text = "Network exception, please check your network connection";
        }
        else if (lag.Equals("zh-Hant"))
        {
            Debug.Log("==============================GET traditionalChinese");
            ChangeImageCloud(2);
            Network.text = "網絡异常，請檢查您的網絡連接";
        }

    }

    private void ChangeImageCloud(int i)
    {

        save.texture = saveinfo[i];
    }

   
}
