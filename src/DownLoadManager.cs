/*
 * Downloads a file over WWW, caches it under the temporary cache path, and reports the result
 * through EventManager. A caller splits a typed URL with AnalysisURLType, asks CheckDownload for
 * either the cached file URL or a platform-specific remote URL, and then runs DownloadFile as a
 * coroutine with that URL. When saving, CheckDownload must come first, because it sets the file
 * that CreateFile writes. During the download, progress is shown on sliders owned by scene objects
 * in the "slam" and "3D" scenes; success raises DOWNLOAD_OVER with the shared param, and failure
 * raises DOWNLOAD_ERROR.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DownLoadManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points at the most recently awoken DownLoadManager.
    /// </summary>
    public static DownLoadManager instance;
    [HideInInspector]
    public string modleName;

    FileInfo file;
    string localUrl;
    string saveUrl;
    Object currentModel;
    /// <summary>
    /// One EventParam reused for every DOWNLOAD_OVER; because dispatch waits for LateUpdate,
    /// handlers see the file type as it stands at dispatch time.
    /// </summary>
    AR.EventParam param;

    /// <summary>
    /// Kept after a download finishes, so its bytes and assetBundle stay readable until the next
    /// DownloadFile call unloads and disposes it.
    /// </summary>
    public WWW bundle;

    private void Awake()
    {
        param = new AR.EventParam();
        instance = this;
        localUrl = Application.temporaryCachePath + "/TempAb";
    }

    public FileType AnalysisURLType(string url, out string splitUrl)
    {
        string[] strs = url.Split(',');
        switch (strs[0])
        {
            case "Video":
                // Replace strips every occurrence of the prefix, not only the leading one.
                splitUrl = url.Replace("Video,", null);
                return FileType.VIDEO;
            case "Model":
                splitUrl = url.Replace("Model,", null);
                return FileType.MODEL;
            default:
                splitUrl = url;
                return FileType.MODEL;
        }
    }

    /// <summary>
    /// The cache key is only the last path segment, so two URLs ending in the same name share one
    /// cached file. This also sets file, which CreateFile later writes to.
    /// </summary>
    public bool CheckDownload(string urlPath, FileType type, out string realUrl)
    {
        modleName = GetFileName(urlPath);
        saveUrl = localUrl + '/' + modleName;
        file = new FileInfo(saveUrl);
        Debug.Log(saveUrl);
        if (File.Exists(saveUrl))
        {
            realUrl = "file://" + saveUrl;
            return true;
        }
        else
        {
            switch (type)
            {
                case FileType.MODEL:
                    // An uncached model gets a platform folder appended: Android uses the android
                    // folder and every other platform uses the ios folder; other file types keep
                    // the URL unchanged.
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        realUrl = urlPath + "/android/model";
                    }
                    else if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        realUrl = urlPath + "/ios/model";
                    }
                    else
                    {
                        realUrl = urlPath + "/ios/model";
                        Debug.Log(realUrl);
                    }
                    break;
                default:
                    realUrl = urlPath;
                    break;
            }
        }
        return false;
    }

    /// <summary>
    /// The URL's last path segment.
    /// </summary>
    private string GetFileName(string url)
    {
        string[] strs = url.Split('/');
        return strs[strs.Length - 1];

    }

    #region 下载
    /// <summary>
    /// Any bundle still loaded from the previous download is unloaded first, keeping its loaded
    /// objects, and that request is disposed, so a new request can replace it.
    /// </summary>
    public IEnumerator DownloadFile(string urlPath, bool _needSave, FileType type)
    {
        try
        {
            if (bundle is WWW)
            {
                if (bundle.assetBundle != null)
                {
                    // Unload(false) frees the bundle but leaves objects already loaded from it in
                    // memory.
                    bundle.assetBundle.Unload(false);
                }
                bundle.Dispose();
                bundle = null;
            }

        }
        catch (System.Exception e)
        {
            // A failure while releasing the old request is logged, and the new download still
            // starts.
            Debug.Log(e.ToString());
        }

        bundle = new WWW(urlPath);
        while (!bundle.isDone)
        {
            if (SceneManager.GetActiveScene().name == "slam")
            {
                DownLoad.instance.slider.gameObject.SetActive(true);
                DownLoad.instance.slider.fillAmount = bundle.progress;
                // Progress is truncated to a whole percent, so 0.456 shows as "45%".
                DownLoad.instance.textSlider.text = (int)(bundle.progress * 100) + "%";

            }
            else if (SceneManager.GetActiveScene().name == "3D")
            {

                showModel.instance.slider.gameObject.SetActive(true);
                showModel.instance.slider.fillAmount = bundle.progress;
                showModel.instance.textSlider.text = (int)(bundle.progress * 100) + "%";

            }
            yield return null;
        }
        yield return bundle;
        if (bundle.error != null)//下载出错
        {
            if (SceneManager.GetActiveScene().name == "slam" || SceneManager.GetActiveScene().name == "3D")
            {
                // Outside the "slam" and "3D" scenes, a failed download raises no event.
                AR.EventManager.Instance.InvokeEvent(AR.EventTypeEnum.DOWNLOAD_ERROR, null);

            }
        }
        else
        {
            if (SceneManager.GetActiveScene().name == "slam")
            {
                DownLoad.instance.slider.fillAmount = 1;
                DownLoad.instance.textSlider.text = "100%";
                yield return new WaitForSeconds(0.1f);
                DownLoad.instance.slider.gameObject.SetActive(false);
            }
            else if (SceneManager.GetActiveScene().name == "3D")
            {
                showModel.instance.slider.fillAmount = 1;
                showModel.instance.textSlider.text = "100%";
                yield return new WaitForSeconds(1f);
                // Marks the model as loaded; HideSlider runs only if _isLoadImg is already set as
                // well.
                showModel.instance._isLoadModel = true;
                if (showModel.instance._isLoadImg)
                {
                    showModel.instance.HideSlider();
                }

            }

            if (_needSave)
            {
                // Writes to the file chosen by the last CheckDownload call and overwrites any file
                // already there.
                CreateFile(bundle.bytes);
            }

            param.SetFileType(type);
            AR.EventManager.Instance.InvokeEvent(AR.EventTypeEnum.DOWNLOAD_OVER, param);
        }
    }
    #endregion

    #region 创建文件

    private void CreateFile(byte[] bytes)
    {
        // Creates the TempAb folder on the first save.
        if (!Directory.Exists(file.DirectoryName))
            Directory.CreateDirectory(file.DirectoryName);
        Stream s = file.Create();
        s.Write(bytes, 0, bytes.Length);
        s.Close();
        s.Dispose();
    }
    #endregion
}
