/*
 * Adds Vector2 extension methods that rotate a vector about the origin. RotateDeg converts degrees
 * to radians and RotateRad applies the standard 2D rotation, so positive angles turn
 * counterclockwise: (1, 0) turned by 90 degrees gives about (0, 1).
 */
using UnityEngine;

namespace SydaTia.Game
{
    public static class Extend
    {
        public static Vector2 RotateDeg(this Vector2 vec, float angleDeg)
        {
            return RotateRad(vec, angleDeg * Mathf.Deg2Rad);
        }

        public static Vector2 RotateRad(this Vector2 vec, float angleRad)
        {
            Vector2 newVec = vec;

            float sin = Mathf.Sin(angleRad);
            float cos = Mathf.Cos(angleRad);

            float x = newVec.x;
            float y = newVec.y;

            // x and y are copied into locals first because both new components need the original
            // values.
            newVec.x = cos * x - sin * y;
            newVec.y = sin * x + cos * y;

            return newVec;
        }
    }
}
