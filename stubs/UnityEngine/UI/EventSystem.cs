// Stand-in for Unity's EventSystem and UI raycasting (headless).
using System.Collections.Generic;
using UnityEngine.Headless;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>Data of a pointer event.</summary>
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        /// <summary>Screen position in pixels.</summary>
        public Vector2 position { get; set; }
    }

    /// <summary>A UI element under a pointer.</summary>
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    /// <summary>
    /// Finds the UI elements under a screen point. The scene's enabled EventSystem is current;
    /// when there is none, one is made on first use (a UI scene always has one in Unity).
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
        private static EventSystem s_Current;

        public static EventSystem current
        {
            get
            {
                if (!s_Current || !s_Current.isActiveAndEnabled)
                {
                    s_Current = Scene.Components<EventSystem>().Find(e => e.isActiveAndEnabled)
                        ?? new GameObject("EventSystem").AddComponent<EventSystem>();
                }
                return s_Current;
            }
        }

        /// <summary>
        /// Every active, enabled raycast-target Graphic under a Canvas whose rect holds the point,
        /// topmost (last drawn) first. A UI position is in pixels from the screen centre.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            Vector2 p = eventData.position - new Vector2(Screen.width / 2f, Screen.height / 2f);
            foreach (Canvas canvas in Scene.Components<Canvas>())
            {
                Transform parent = canvas.transform.parent;
                if (canvas.isActiveAndEnabled && (parent == null || parent.GetComponentInParent<Canvas>() == null))
                {
                    foreach (Graphic g in canvas.GetComponentsInChildren<Graphic>())
                    {
                        if (g.isActiveAndEnabled && g.raycastTarget && Contains(g.rectTransform, p))
                        {
                            raycastResults.Insert(0, new RaycastResult { gameObject = g.gameObject });
                        }
                    }
                }
            }
        }

        private static bool Contains(RectTransform rt, Vector2 p)
        {
            Vector3 c = rt.position, s = rt.lossyScale;
            Vector2 half = new Vector2(rt.sizeDelta.x * System.Math.Abs(s.x), rt.sizeDelta.y * System.Math.Abs(s.y)) / 2;
            return System.Math.Abs(p.x - c.x) <= half.x && System.Math.Abs(p.y - c.y) <= half.y;
        }
    }
}
