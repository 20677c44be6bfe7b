// Stand-in for EZ Camera Shake's CameraShaker, headless.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    /// <summary>
    /// Offsets its transform's local position and rotation from where they were at Awake by the sum
    /// of its running shakes; with no shake left the transform is back at rest.
    /// </summary>
    public class CameraShaker : MonoBehaviour
    {
        /// <summary>The shaker that woke last.</summary>
        public static CameraShaker Instance;

        public Vector3 DefaultPosInfluence = new Vector3(0.15f, 0.15f, 0.15f);
        public Vector3 DefaultRotInfluence = new Vector3(1, 1, 1);

        private readonly List<CameraShakeInstance> m_Shakes = new List<CameraShakeInstance>();
        private Vector3 m_RestPosition;
        private Vector3 m_RestRotation;

        private void Awake()
        {
            Instance = this;
            m_RestPosition = transform.localPosition;
            m_RestRotation = transform.localEulerAngles;
        }

        /// <summary>A shake that fades in and holds until StartFadeOut.</summary>
        public CameraShakeInstance StartShake(float magnitude, float roughness, float fadeInTime)
        {
            CameraShakeInstance shake = Add(magnitude, roughness);
            shake.StartFadeIn(fadeInTime);
            return shake;
        }

        /// <summary>A shake that fades in, then at once fades out, and is removed.</summary>
        public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            CameraShakeInstance shake = Add(magnitude, roughness);
            shake.StartFadeIn(fadeInTime);
            shake.FadeOutWhenIn(fadeOutTime);
            return shake;
        }

        private CameraShakeInstance Add(float magnitude, float roughness)
        {
            CameraShakeInstance shake = new CameraShakeInstance(magnitude, roughness);
            shake.PositionInfluence = DefaultPosInfluence;
            shake.RotationInfluence = DefaultRotInfluence;
            m_Shakes.Add(shake);
            return shake;
        }

        private void Update()
        {
            if (m_Shakes.Count == 0)
            {
                return;
            }
            Vector3 position = Vector3.zero;
            Vector3 rotation = Vector3.zero;
            for (int i = m_Shakes.Count - 1; i >= 0; i--)
            {
                CameraShakeInstance shake = m_Shakes[i];
                Vector3 amount = shake.Step(Time.deltaTime);
                position += Multiply(amount, shake.PositionInfluence);
                rotation += Multiply(amount, shake.RotationInfluence);
                if (shake.IsInactive && shake.DeleteOnInactive)
                {
                    m_Shakes.RemoveAt(i);
                }
            }
            transform.localPosition = m_RestPosition + position;
            transform.localEulerAngles = m_RestRotation + rotation;
        }

        private static Vector3 Multiply(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }
    }
}
