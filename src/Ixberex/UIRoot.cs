using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// The UI root: sits on the game root's Canvas object; panels are created under it.
    /// </summary>
    public class UIRoot : MonoBehaviour
    {
        public Camera uiCamera;
    }
}
