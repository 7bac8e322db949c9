/*
 * Keeps the GameObject it is attached to alive across scene loads.
 */
using UnityEngine;

public class DontDestory : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }
}
