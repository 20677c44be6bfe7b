using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// A component of a pooled object that is told when the object goes back to its pool.
    /// </summary>
    public class PoolObjectComponent : MonoBehaviour
    {
        public virtual void OnReset2Cache()
        {
        }
    }
}
