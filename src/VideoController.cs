/*
 * Drives a VideoPlayer on the same object with a tap-to-toggle control. Taps are ignored until
 * prepareCompleted shows the mesh and sets _isConle; after that, each tap pauses or plays the
 * video, swaps the button sprite, and shows the close object only while paused. Reaching the end
 * shows the button again, and disabling the object hides both the button and the mesh.
 */
using UnityEngine;
using UnityEngine.Video;

public class VideoController : MonoBehaviour 
{

    public GameObject objClose;
    public SpriteRenderer objButton;

    public Sprite sprPause;
    public Sprite sprPlay;

    [HideInInspector]
    public bool _isConle;

    [HideInInspector]
    public bool _isPlay;

    VideoPlayer m_videoplayer;
    public double playTime;

    void Start()
    {
        m_videoplayer = transform.GetComponent<VideoPlayer>();
        m_videoplayer.loopPointReached += EndReached;
        m_videoplayer.prepareCompleted += ReadyFinish;
    }

    void Update()
    {
        if (m_videoplayer.isPlaying)
        {
            // Runs every frame during playback, so the EasyCloudBehaviour object stays hidden
            // while the video plays.
            EasyAR.EasyCloudBehaviour.instance.saomiao.SetActive(false);
            playTime = m_videoplayer.time;
        }
    }


    private void OnMouseDown()
    {

        if (_isConle)
        {
            objButton.gameObject.SetActive(true);
            if (m_videoplayer.isPlaying)
            {
                m_videoplayer.Pause();
                objButton.sprite = sprPause;
                _isPlay = false;
                objClose.SetActive(true);
            }
            else
            {
                _isPlay = true;
                m_videoplayer.Play();
                objButton.sprite = sprPlay;
                objClose.SetActive(false);
                // A second later, the button is hidden only if playback is still running by then.
                Invoke("HideButton", 1f);

            }
        }
    }

    void OnDisable()
    {
        objButton.gameObject.SetActive(false);
        transform.GetComponent<MeshRenderer>().enabled = false;
    }

    void HideButton()
    {
        if (m_videoplayer.isPlaying)
            objButton.gameObject.SetActive(false);
    }

    void ReadyFinish(VideoPlayer m_videoplayer)
    {
        transform.GetComponent<MeshRenderer>().enabled = true;
        _isConle = true;
    }

    void EndReached(VideoPlayer m_videoplayer)
    {
        objButton.sprite = sprPause;
        objButton.gameObject.SetActive(true);
        if (_isConle)
        {
            objClose.SetActive(true);

        }
    }
}
