// Stand-in for EZ Camera Shake's CameraShakeInstance, headless.
using System;
using UnityEngine;

namespace EZCameraShake
{
    /// <summary>
    /// One shake: smooth noise of the given magnitude, moving faster with more roughness, scaled by
    /// a fade that rises over the fade-in time and falls over the fade-out time.
    /// </summary>
    public class CameraShakeInstance
    {
        #region Fields
        public Vector3 PositionInfluence;
        public Vector3 RotationInfluence;

        /// <summary>The shaker drops the shake once it has faded out.</summary>
        public bool DeleteOnInactive = true;

        private static int s_Count;
        private readonly float m_Magnitude;
        private readonly float m_Roughness;
        private float m_Tick;
        private float m_Fade;
        private float m_FadeInTime;
        private float m_FadeOutTime;
        private bool m_Sustain;
        private bool m_FadeOutWhenIn;
        #endregion

        internal CameraShakeInstance(float magnitude, float roughness)
        {
            m_Magnitude = magnitude;
            m_Roughness = roughness;
            m_Tick = s_Count++ * 37.3f;
        }

        public float ScaleMagnitude { get; set; } = 1;

        public float ScaleRoughness { get; set; } = 1;

        internal bool IsInactive
        {
            get { return !m_Sustain && m_Fade <= 0; }
        }

        /// <summary>Rises to full strength over the time and holds there.</summary>
        public void StartFadeIn(float fadeInTime)
        {
            m_FadeInTime = fadeInTime;
            m_Sustain = true;
            m_FadeOutWhenIn = false;
            if (fadeInTime <= 0)
            {
                m_Fade = 1;
            }
        }

        /// <summary>Falls to nothing over the time.</summary>
        public void StartFadeOut(float fadeOutTime)
        {
            m_FadeOutTime = fadeOutTime;
            m_Sustain = false;
            if (fadeOutTime <= 0)
            {
                m_Fade = 0;
            }
        }

        internal void FadeOutWhenIn(float fadeOutTime)
        {
            m_FadeOutTime = fadeOutTime;
            m_FadeOutWhenIn = true;
        }

        /// <summary>Advances the shake; its offset for this frame.</summary>
        internal Vector3 Step(float dt)
        {
            if (m_Sustain)
            {
                m_Fade = m_FadeInTime > 0 ? Math.Min(1, m_Fade + dt / m_FadeInTime) : 1;
                m_Sustain = !(m_FadeOutWhenIn && m_Fade >= 1);
            }
            else
            {
                m_Fade = m_FadeOutTime > 0 ? Math.Max(0, m_Fade - dt / m_FadeOutTime) : 0;
            }
            m_Tick += dt * m_Roughness * ScaleRoughness;
            float size = m_Magnitude * ScaleMagnitude * m_Fade;
            return new Vector3(Noise(m_Tick, 1) * size, Noise(m_Tick, 2) * size, Noise(m_Tick, 3) * size);
        }

        /// <summary>Smooth value noise in [-0.5, 0.5].</summary>
        private static float Noise(float x, int seed)
        {
            float floor = MathF.Floor(x);
            float f = x - floor;
            float a = Hash((int)floor, seed);
            float b = Hash((int)floor + 1, seed);
            return a + (b - a) * f * f * (3 - 2 * f) - 0.5f;
        }

        private static float Hash(int i, int seed)
        {
            unchecked
            {
                uint h = (uint)i * 374761393u + (uint)seed * 668265263u;
                h = (h ^ (h >> 13)) * 1274126177u;
                return ((h ^ (h >> 16)) & 0xFFFF) / 65535f;
            }
        }
    }
}
