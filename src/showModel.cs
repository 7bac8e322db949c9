using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "3D" scene's progress: DownLoadManager fills the slider, and the slider hides once both the
/// model and the image have loaded.
/// </summary>
public class showModel : MonoBehaviour
{
    public static showModel instance;
    public Image slider;
    public Text textSlider;
    [HideInInspector]
    public bool _isLoadModel, _isLoadImg;

    void Awake()
    {
        instance = this;
    }

    public void HideSlider()
    {
        slider.gameObject.SetActive(false);
    }
}
