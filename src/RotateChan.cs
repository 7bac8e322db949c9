/*
 * Spins the object about the world vertical axis with single-finger horizontal drags, and ignores
 * touches over anything the EventSystem raycasts. previousPosition carries the pointer position
 * from one frame to the next.
 */
using UnityEngine;
using Lean.Touch;
using System.Collections.Generic;
using UnityEngine.EventSystems;


public class RotateChan : MonoBehaviour
{

    private Vector3 previousPosition;

    private Vector3 offset;

    void Update()
    {
        if (LeanTouch.Fingers.Count == 1 && !EventSystem.current.IsPointerOverGameObject() && !IsPointerOverUIObject())
        {
            if (Input.GetMouseButtonDown(0))
            {

                previousPosition = Input.mousePosition;
            }

            if (Input.GetMouseButton(0))
            {


                // Drag delta since the last frame. For example, a move of (8, 6) pixels has
                // magnitude 10, which gives 2.5 degrees about Vector3.down.
                offset = Input.mousePosition - previousPosition;

                previousPosition = Input.mousePosition;

              

                // Only the sign of x picks the direction, so a purely vertical drag (x == 0)
                // rotates nothing.
                if (offset.x > 0)

                    transform.Rotate(Vector3.down, offset.magnitude * 0.25f, Space.World);

                if (offset.x < 0)

                    transform.Rotate(Vector3.up, offset.magnitude * 0.25f, Space.World);
            }
        }
    }


    private bool IsPointerOverUIObject()
    {
        PointerEventData pointerEventData = new PointerEventData(EventSystem.current);

        pointerEventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> result = new List<RaycastResult>();

        EventSystem.current.RaycastAll(pointerEventData, result);

        return result.Count > 0;
    }
}
