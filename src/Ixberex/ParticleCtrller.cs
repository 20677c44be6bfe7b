using System;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Returns its pooled effect to the pool once every particle system under it has played out
    /// (at once when it has none), then calls <see cref="overCallback"/> once.
    /// <see cref="SetMaxTimeUseless"/> holds the effect until <see cref="ResetMaxTimeUseful"/>.
    /// </summary>
    public class ParticleCtrller : MonoBehaviour
    {
        public Action overCallback;

        private bool m_Held;

        public void SetMaxTimeUseless()
        {
            m_Held = true;
        }

        public void ResetMaxTimeUseful()
        {
            m_Held = false;
        }

        private void Update()
        {
            if (m_Held)
            {
                return;
            }
            ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < systems.Length; i++)
            {
                if (systems[i].IsAlive())
                {
                    return;
                }
            }
            GameObjectPoolMgr.S.Recycle(gameObject);
            Action callback = overCallback;
            overCallback = null;
            if (callback != null)
            {
                callback();
            }
        }
    }
}
