/*
 * Declares an empty MonoBehaviour that adds no behaviour when attached.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class JumpScene : MonoBehaviour
{
   
}
