// Stand-in for Unity's renderers, Camera, ParticleSystem and AudioSource (headless).
using UnityEngine.Headless;

namespace UnityEngine
{
    /// <summary>Something drawn in the scene; headless nothing is drawn.</summary>
    public class Renderer : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                m_Enabled = value;
                Scene.SyncEnabled(this);
            }
        }

        internal override bool enabledSelf { get { return m_Enabled; } }
    }

    /// <summary>Draws a sprite tinted by a colour.</summary>
    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private Color m_Color = Color.white;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    /// <summary>A line through two points (the origin and (0, 0, 1) unless set).</summary>
    public sealed class LineRenderer : Renderer
    {
        [SerializeField]
        private Vector3[] m_Positions = { Vector3.zero, Vector3.forward };

        public int positionCount
        {
            get { return m_Positions.Length; }
        }

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return m_Positions[index];
        }
    }

    /// <summary>A trail behind a moving object; nothing to draw headless.</summary>
    public sealed class TrailRenderer : Renderer
    {
        /// <summary>Removes the trail's points; headless there are none.</summary>
        public void Clear()
        {
        }
    }

    /// <summary>
    /// An orthographic camera over a 720 x 1280 screen: it sees orthographicSize units above
    /// and below its position, and aspect times that to each side.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        [SerializeField]
        private bool m_Orthographic = true;
        [SerializeField]
        private float m_OrthographicSize = 5f;

        /// <summary>The enabled camera tagged MainCamera, or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera cam in Scene.Components<Camera>())
                {
                    if (cam.m_Live && cam.CompareTag("MainCamera"))
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        public bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        /// <summary>Width over height of the screen.</summary>
        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        /// <summary>A world point in screen pixels (z: distance in front of the camera).</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((v.x / (m_OrthographicSize * aspect) + 1) * Screen.width / 2f, (v.y / m_OrthographicSize + 1) * Screen.height / 2f, v.z);
        }

        /// <summary>A screen point (z: distance in front of the camera) in world space.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 local = new Vector3((position.x / Screen.width * 2 - 1) * m_OrthographicSize * aspect, (position.y / Screen.height * 2 - 1) * m_OrthographicSize, position.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>The ray from the near plane through a screen point, along the camera's forward.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0.3f)), transform.forward);
        }
    }

    /// <summary>
    /// A particle effect, headless: Play() starts it (so does enabling it when playOnAwake);
    /// it is alive for startDelay + duration + startLifetime seconds of scaled time, or until it
    /// is disabled when it loops. Play acts on the systems below it too.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        [SerializeField]
        private float m_Duration = 1f;
        [SerializeField]
        private bool m_Loop;
        [SerializeField]
        private float m_StartLifetime = 1f;
        [SerializeField]
        private float m_StartDelay;
        [SerializeField]
        private bool m_PlayOnAwake = true;
        [SerializeField]
        private bool m_Emission = true;
        [SerializeField]
        private float m_RateOverDistance;
        private bool m_Playing;
        private float m_StartTime;

        /// <summary>The main settings; writes go through to the system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool loop
            {
                get { return m_System.m_Loop; }
            }

            public float duration
            {
                get { return m_System.m_Duration; }
                set { m_System.m_Duration = value; }
            }

            public float startDelayMultiplier
            {
                get { return m_System.m_StartDelay; }
            }

            public float startLifetimeMultiplier
            {
                get { return m_System.m_StartLifetime; }
            }
        }

        /// <summary>The emission settings; writes go through to the system.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool enabled
            {
                get { return m_System.m_Emission; }
                set { m_System.m_Emission = value; }
            }

            public float rateOverDistanceMultiplier
            {
                get { return m_System.m_RateOverDistance; }
            }
        }

        public MainModule main { get { return new MainModule(this); } }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        #region Prefab keys

        public float duration
        {
            get { return m_Duration; }
            set { m_Duration = value; }
        }

        public float startLifetime
        {
            get { return m_StartLifetime; }
            set { m_StartLifetime = value; }
        }

        public bool playOnAwake
        {
            get { return m_PlayOnAwake; }
            set { m_PlayOnAwake = value; }
        }

        #endregion

        public bool isPlaying
        {
            get { return m_Playing && (m_Loop || Time.time - m_StartTime < m_StartDelay + m_Duration + m_StartLifetime); }
        }

        /// <summary>This system or one below it is still playing.</summary>
        public bool IsAlive()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                if (ps.isPlaying)
                {
                    return true;
                }
            }
            return false;
        }

        public void Play()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                ps.m_Playing = true;
                ps.m_StartTime = Time.time;
            }
        }

        /// <summary>Removes the particles; headless there are none to remove.</summary>
        public void Clear()
        {
        }

        internal override void EngineEnable()
        {
            if (m_PlayOnAwake)
            {
                m_Playing = true;
                m_StartTime = Time.time;
            }
        }

        internal override void EngineDisable()
        {
            m_Playing = false;
        }
    }

    /// <summary>Plays a clip, silently: it is playing for the clip's length of unscaled time, or until Stop() when it loops.</summary>
    public sealed class AudioSource : Behaviour
    {
        private bool m_Playing;
        private float m_StartTime;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public float volume { get; set; } = 1f;

        public bool isPlaying
        {
            get { return m_Playing && clip != null && (loop || Time.unscaledTime - m_StartTime <= clip.m_Length); }
        }

        public void Play()
        {
            m_Playing = true;
            m_StartTime = Time.unscaledTime;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }
}
