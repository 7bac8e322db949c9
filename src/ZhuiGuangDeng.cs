using UnityEngine;

public class ZhuiGuangDeng : MonoBehaviour
{
    public GameObject go;
    private void Update()
    {
        var a = go.transform.rotation.eulerAngles;
        // Copies pitch and yaw of go but keeps roll at zero.
        transform.localRotation = Quaternion.Euler(a.x, a.y, 0);
    }
}
