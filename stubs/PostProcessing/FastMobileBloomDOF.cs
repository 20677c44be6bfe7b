// Stand-in for Fast Mobile Post Processing's bloom and depth-of-field effect (nothing renders headless).
using UnityEngine;

namespace FastMobilePostProcessing
{
    /// <summary>A camera effect; headless there is nothing to draw.</summary>
    public class FastMobileBloomDOF : MonoBehaviour
    {
    }
}
