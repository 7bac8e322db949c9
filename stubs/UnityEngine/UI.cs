// Stand-in for Unity's UI and event system (UnityEngine.UI, UnityEngine.EventSystems). A Graphic
// covers `size` pixels centred on its position, scaled by its localScale, on a screen-space canvas.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public Vector2 size;

        // Shown: active, enabled, and under no disabled canvas.
        public bool shown
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Canvas>() is Canvas c && !c.enabled) return false;
                return live;
            }
        }

        internal bool Holds(Vector2 p) => shown &&
            Math.Abs(p.x - transform.position.x) * 2 < size.x * transform.localScale.x &&
            Math.Abs(p.y - transform.position.y) * 2 < size.y * transform.localScale.y;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Button : Behaviour { }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : Behaviour
    {
        public static EventSystem current { get; private set; }

        void OnEnable() => current = this;

        /// <summary>
        /// Unity's RaycastAll clears the list first and sorts hits front to back; this stub appends
        /// to the list, in the order of Engine.components.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) =>
            raycastResults.AddRange(Engine.components.OfType<UI.Graphic>()
                .Where(g => g.Holds(eventData.position)).Select(g => new RaycastResult { gameObject = g.gameObject }));

        public bool IsPointerOverGameObject()
        {
            var hits = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = new Vector2(Input.mousePosition.x, Input.mousePosition.y) }, hits);
            return hits.Count > 0;
        }
    }
}
