using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Button sound: the name of the clip that a click plays by default.
    /// </summary>
    public class SoundButton : MonoBehaviour
    {
        public static string defaultClickSound;
    }
}
