// Stand-in for the iTween library: MoveTo and ScaleTo ease the target there over the time; a new
// tween of the same kind replaces the old.
using System;
using UnityEngine;

public class iTween : MonoBehaviour
{
    bool scale;
    Vector3 from, to;
    float time, elapsed;

    public static void MoveTo(GameObject target, Vector3 position, float time) => Add(target, false, position, time);
    public static void ScaleTo(GameObject target, Vector3 scale, float time) => Add(target, true, scale, time);

    static void Add(GameObject target, bool scale, Vector3 to, float time)
    {
        foreach (var old in target.GetComponents<iTween>()) if (old.scale == scale) Destroy(old);
        var tween = target.AddComponent<iTween>();
        tween.scale = scale;
        tween.to = to;
        tween.time = time;
        tween.from = scale ? target.transform.localScale : target.transform.position;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float k = Math.Min(1, elapsed / time);
        var v = from + (to - from) * (k * (2 - k));
        if (scale) transform.localScale = v; else transform.position = v;
        if (k >= 1) Destroy(this);
    }
}
