/*
 * Stores the chosen language code in a static field and, outside the "boot" scene, raises
 * CHANGE_LANGUAGE with a null parameter.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LanguageManager : MonoBehaviour
{
    public static string Language;

    AR.EventParam param;

    public void ChangeLanguage(string lag)
    {
        Language = lag;
        if (SceneManager.GetActiveScene().name != "boot")
        {
            AR.EventManager.Instance.InvokeEvent(AR.EventTypeEnum.CHANGE_LANGUAGE, null);
        }
    }
}
