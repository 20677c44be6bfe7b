using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// A module added to the game's manager object; <see cref="OnComAwake"/> runs from its Awake.
    /// </summary>
    public abstract class AbstractModule : MonoBehaviour
    {
        private void Awake()
        {
            OnComAwake();
        }

        protected virtual void OnComAwake()
        {
        }
    }
}
