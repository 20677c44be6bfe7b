// Stand-in for Unity's Input (headless): touches injected by the player or a test.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Phase of a touch in the current frame.</summary>
    public enum TouchPhase
    {
        Began,
        Ended
    }

    /// <summary>A finger on the screen in the current frame.</summary>
    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Key codes; no key is ever pressed headless.</summary>
    public enum KeyCode
    {
        A = 97
    }

    /// <summary>
    /// Input of the current frame. An injected touch begins in the next frame and ends in the
    /// one after; the next queued touch begins after that. The touch also counts as mouse button 0.
    /// </summary>
    public static class Input
    {
        private static readonly Queue<Vector2> s_Queue = new Queue<Vector2>();
        private static Touch[] s_Touches = new Touch[0];

        public static bool multiTouchEnabled { get; set; } = true;

        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && s_Touches.Length > 0 && s_Touches[0].phase == TouchPhase.Began;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }

        internal static void Queue(Vector2 screenPosition)
        {
            s_Queue.Enqueue(screenPosition);
        }

        internal static void Advance()
        {
            if (s_Touches.Length > 0 && s_Touches[0].phase == TouchPhase.Began)
            {
                Touch ended = s_Touches[0];
                ended.phase = TouchPhase.Ended;
                s_Touches = new[] { ended };
            }
            else if (s_Queue.Count > 0)
            {
                s_Touches = new[] { new Touch { position = s_Queue.Dequeue(), phase = TouchPhase.Began } };
            }
            else
            {
                s_Touches = new Touch[0];
            }
        }
    }
}
