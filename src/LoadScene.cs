/*
 * Caps the frame rate at 30, keeps the screen awake, and loads the "slam", "cloud" or "3D" scene
 * on request.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour
{

    private void Awake()
    {
        Application.targetFrameRate = 30;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

    }

    public void jumpSLAM()
    {

        SceneManager.LoadScene("slam");
    }

    public void jumpCLOUD()
    {
        SceneManager.LoadScene("cloud");

    }

    public void jump3D()
    {

        SceneManager.LoadScene("3D");
    }
}
