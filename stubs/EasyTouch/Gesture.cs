// Stand-in for EasyTouch's Gesture, headless.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace HedgehogTeam.EasyTouch
{
    /// <summary>A touch as EasyTouch reports it.</summary>
    public class Gesture
    {
        /// <summary>Screen position in pixels.</summary>
        public Vector2 position;

        /// <summary>True when a UI graphic lies under the touch.</summary>
        public bool isOverGui;

        internal Gesture(Vector2 screenPosition)
        {
            position = screenPosition;
            isOverGui = IsOverUIElement();
        }

        /// <summary>True when the UI's raycast finds a graphic under the touch.</summary>
        public bool IsOverUIElement()
        {
            EventSystem eventSystem = EventSystem.current;
            if (eventSystem == null)
            {
                return false;
            }
            PointerEventData data = new PointerEventData(eventSystem);
            data.position = position;
            List<RaycastResult> results = new List<RaycastResult>();
            eventSystem.RaycastAll(data, results);
            return results.Count > 0;
        }

        /// <summary>The world point under the touch, z units in front of the main camera.</summary>
        public Vector3 GetTouchToWorldPoint(float z)
        {
            return Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, z));
        }
    }
}
