// Stand-in for EasyTouch's EasyTouch component (touch-start events only), headless.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    /// <summary>Reads the engine's touches each frame and raises On_TouchStart for each new one.</summary>
    public class EasyTouch : MonoBehaviour
    {
        /// <summary>A handler of On_TouchStart.</summary>
        public delegate void TouchStartHandler(Gesture gesture);

        /// <summary>Raised once for each touch whose phase is Began.</summary>
        public static event TouchStartHandler On_TouchStart;

        private void Update()
        {
            foreach (Touch touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Began && On_TouchStart != null)
                {
                    On_TouchStart(new Gesture(touch.position));
                }
            }
        }
    }
}
