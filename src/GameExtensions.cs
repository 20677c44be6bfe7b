using System;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// Time stamps and conversions between the gameplay camera, the screen and the UI camera.
    /// </summary>
    public static class GameExtensions
    {
        #region Time stamps
        /// <summary>
        /// Milliseconds since 1970 by the local clock, as a string.
        /// </summary>
        public static string GetTimeStamp()
        {
            return ((long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalMilliseconds).ToString();
        }

        /// <summary>
        /// Whole seconds from the stamp until now.
        /// </summary>
        public static int GetSecFromTimestamps(string timeStamp)
        {
            return (int)((long.Parse(GetTimeStamp()) - long.Parse(timeStamp)) / 1000);
        }

        /// <summary>
        /// Whole seconds from now until the stamp (negative once it has passed).
        /// </summary>
        public static int GetLeftFromTimestamp(string timeStamp)
        {
            return -GetSecFromTimestamps(timeStamp);
        }
        #endregion

        #region Positions
        /// <summary>
        /// The gameplay point (z 0) under a UI object's world position.
        /// </summary>
        public static Vector3 UIPosToScenePos(Camera sceneCamera, Camera uiCamera, Vector3 uiPos)
        {
            Vector3 pos = sceneCamera.ScreenToWorldPoint(uiCamera.WorldToScreenPoint(uiPos));
            pos.z = 0;
            return pos;
        }

        /// <summary>
        /// Moves a UI object over a gameplay point, keeping its z.
        /// </summary>
        public static void ScenePosition2UIPosition(Camera sceneCamera, Camera uiCamera, Vector3 scenePos, Transform uiTrans)
        {
            ScreenPosition2UIPosition(sceneCamera, uiCamera, sceneCamera.WorldToScreenPoint(scenePos), uiTrans);
        }

        /// <summary>
        /// Moves a UI object over a screen point, keeping its z.
        /// </summary>
        public static void ScreenPosition2UIPosition(Camera sceneCamera, Camera uiCamera, Vector2 screenPos, Transform uiTrans)
        {
            Vector3 pos = uiCamera.ScreenToWorldPoint(screenPos);
            pos.z = uiTrans.position.z;
            uiTrans.position = pos;
        }
        #endregion

        /// <summary>
        /// The signed angle in degrees from one vector to another about an axis (positive when it
        /// turns counter-clockwise seen from the axis' tip).
        /// </summary>
        public static float AngleSigned(this Vector3 from, Vector3 to, Vector3 axis)
        {
            return Mathf.Atan2(Vector3.Dot(axis, Vector3.Cross(from, to)), Vector3.Dot(from, to)) * Mathf.Rad2Deg;
        }
    }
}
