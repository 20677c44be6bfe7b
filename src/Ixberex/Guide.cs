using System;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// The guide module, added at start. The project defines no guide, so it runs none.
    /// </summary>
    public class GuideModule : AbstractModule
    {
    }

    /// <summary>
    /// One step of a guide: set up with <see cref="SetParam"/>, started with
    /// <see cref="OnStart"/>; <see cref="FinishStep"/> ends the step.
    /// </summary>
    public abstract class AbstractGuideCommand
    {
        public abstract void SetParam(object[] pv);

        protected abstract void OnStart();

        protected abstract void OnFinish(bool forceClean);

        /// <summary>
        /// Ends the step: the command finishes.
        /// </summary>
        protected void FinishStep()
        {
            OnFinish(false);
        }
    }

    /// <summary>
    /// A condition that starts a guide: <see cref="Start"/> calls the listener with whether it is
    /// ready; <see cref="Stop"/> ends the listening.
    /// </summary>
    public interface ITrigger
    {
        bool isReady { get; }

        void SetParam(params object[] param);

        void Start(Action<bool, ITrigger> l);

        void Stop();
    }

    /// <summary>
    /// Finds the UI node that a guide step points at.
    /// </summary>
    public interface IUINodeFinder
    {
        Transform FindNode(bool search);
    }
}
