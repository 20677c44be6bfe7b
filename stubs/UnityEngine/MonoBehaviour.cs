// Stand-in for Unity's MonoBehaviour and coroutine yield instructions (headless).
using System.Collections;
using UnityEngine.Headless;

namespace UnityEngine
{
    /// <summary>
    /// A scripted component. The engine sends it Unity's messages (Awake, OnEnable, Start,
    /// Update, LateUpdate, OnDisable, OnDestroy, OnTrigger*2D, OnApplication*) by method name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>Start has been sent.</summary>
        internal bool m_Started;

        /// <summary>
        /// Runs a coroutine: at once up to its first yield, then each frame as its yields say.
        /// It stops when the object is deactivated or destroyed. On an inactive object it logs an
        /// error and returns null, as in Unity.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Scene.StartCoroutine(this, routine);
        }

        /// <summary>Stops the coroutine running this very enumerator; a new enumerator stops nothing.</summary>
        public void StopCoroutine(IEnumerator routine)
        {
            Scene.StopCoroutines(this, routine);
        }

        public void StopAllCoroutines()
        {
            Scene.StopCoroutines(this, null);
        }

        internal override void EngineAwake()
        {
            Messages.Send(this, "Awake");
        }

        internal override void EngineEnable()
        {
            Messages.Send(this, "OnEnable");
        }

        internal override void EngineDisable()
        {
            Messages.Send(this, "OnDisable");
        }

        internal override void EngineDestroy()
        {
            Messages.Send(this, "OnDestroy");
        }
    }

    /// <summary>Base of the values a coroutine yields (Unity's YieldInstruction).</summary>
    public class YieldInstruction
    {
    }

    /// <summary>A running coroutine.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator m_Routine;
        internal MonoBehaviour m_Owner;
        internal object m_Wait;
        internal float m_ResumeAt;
        internal int m_LastFrame;
        internal bool m_Done;
    }

    /// <summary>Waits the given seconds of scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>Waits until the end of the frame, after LateUpdate.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
