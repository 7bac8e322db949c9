// Stand-in for the Lean Touch library (namespace Lean.Touch): one finger, fed from Input, and the
// smooth one-finger translate.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
    public class LeanFinger
    {
        public Vector2 ScreenPosition, LastScreenPosition;

        public Vector3 GetWorldPosition(float distance, Camera camera = null) =>
            (camera ?? Camera.main).ScreenToWorldPoint(new Vector3(ScreenPosition.x, ScreenPosition.y, distance));
    }

    [DefaultExecutionOrder(-100)]
    public class LeanTouch : MonoBehaviour
    {
        public static List<LeanFinger> Fingers = new List<LeanFinger>();
        public static event Action<LeanFinger> OnFingerDown;

        void Update()
        {
            var p = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            // At most one finger exists here, fed from Input's mouse position and button, whereas
            // the real LeanTouch tracks every touch on the screen.
            if (!Input.GetMouseButton(0)) Fingers.Clear();
            else if (Fingers.Count == 0)
            {
                var finger = new LeanFinger { ScreenPosition = p, LastScreenPosition = p };
                Fingers.Add(finger);
                OnFingerDown?.Invoke(finger);
            }
            else
            {
                Fingers[0].LastScreenPosition = Fingers[0].ScreenPosition;
                Fingers[0].ScreenPosition = p;
            }
        }
    }

    // Moves the object with a one-finger drag across the screen at its depth, eased toward the finger.
    public class LeanTranslateSmooth : MonoBehaviour
    {
        public float Dampening = 10;
        Vector3 remaining;

        void Update()
        {
            var camera = Camera.main;
            if (LeanTouch.Fingers.Count == 1)
            {
                var finger = LeanTouch.Fingers[0];
                float depth = camera.WorldToScreenPoint(transform.position).z;
                remaining = remaining + finger.GetWorldPosition(depth, camera)
                    - camera.ScreenToWorldPoint(new Vector3(finger.LastScreenPosition.x, finger.LastScreenPosition.y, depth));
            }
            var step = remaining * (1 - MathF.Exp(-Dampening * Time.deltaTime));
            transform.position = transform.position + step;
            remaining = remaining - step;
        }
    }
}
