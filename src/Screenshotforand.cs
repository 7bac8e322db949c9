/*
 * Takes a screenshot without the UI, saves it on Android as a PNG under /sdcard/DCIM/ARphoto, asks
 * the media scanner to index it, and shows the save notice for two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class Screenshotforand : MonoBehaviour
{
    public Canvas ui;
    public GameObject save;

    public void Shoot()
    {
        StartCoroutine(ShootPhoto());
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++Shoot");
    }

    IEnumerator ShootPhoto()
    {
        // The canvas is hidden and the end of the frame is awaited so the capture holds only the
        // camera view, without the buttons, read while the frame is drawn.
        ui.enabled = false;
        yield return new WaitForEndOfFrame();
        // The file name comes from the local time in the current culture's format; slashes are
        // replaced because they would split the path.
        System.DateTime _now = System.DateTime.Now;
        string times;
        times = _now.ToString();
        times = times.Trim();
        times = times.Replace("/", "-");
        string _fileName = "Screenshot" + times + ".png";
        // On other platforms nothing is saved, yet the notice is still shown.
        if (Application.platform == RuntimePlatform.Android)
        {
            // ReadPixels copies the full screen from the frame just drawn, and RGB24 drops alpha.
            Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            screenShot.Apply();
            byte[] bytes = screenShot.EncodeToPNG();
            // The texture is destroyed once the PNG bytes exist, since only the bytes are needed.
            Destroy(screenShot);
            string paths = "/sdcard/DCIM/ARphoto";
            if (!Directory.Exists(paths))
            {
                Directory.CreateDirectory(paths);
            }
            string Path_save = paths + "/" + _fileName;
            File.WriteAllBytes(Path_save, bytes);

            //刷新相册
            string[] paths1 = { Path_save };
            ScanFile(paths1);
            Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++SaveShoot");
        }
        // The UI returns once capture and save are done; the notice then stays for two seconds.
        save.SetActive(true);
        ui.enabled = true;
        yield return new WaitForSeconds(2);
        save.SetActive(false);
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++ShootPhoto");
    }

    void ScanFile(string[] path)
    {
        using (AndroidJavaClass PlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            AndroidJavaObject context = PlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
            // scanFile is static, so the connection object only gives access to it; null MIME
            // types and callback let the scanner infer the type and report nothing back.
            using (AndroidJavaObject Conn = new AndroidJavaObject("android.media.MediaScannerConnection", context, null))
            {
                Conn.CallStatic("scanFile", context, path, null, null);
            }
        }
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++ScanFile");
    }
}
