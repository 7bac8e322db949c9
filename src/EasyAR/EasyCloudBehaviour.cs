using UnityEngine;

namespace EasyAR
{
    /// <summary>
    /// The cloud scene's recognizer; saomiao is its scan prompt.
    /// </summary>
    public class EasyCloudBehaviour : MonoBehaviour
    {
        public static EasyCloudBehaviour instance;
        public GameObject saomiao;

        void Awake()
        {
            instance = this;
        }
    }
}
