/*
 * Each frame copies go's world pitch and yaw onto this local rotation, dropping roll.
 */
using UnityEngine;

public class ZhuiGuangDeng : MonoBehaviour
{
    public GameObject go;
    private void Update()
    {
        var angles = go.transform.rotation.eulerAngles;
        transform.localRotation = Quaternion.Euler(angles.x, angles.y, 0);
    }
}
