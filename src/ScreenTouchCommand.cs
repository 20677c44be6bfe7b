/*
 * A guide step that finishes on the next screen touch: OnStart subscribes to EasyTouch's
 * touch-start event and OnFinish removes the handler.
 */
using HedgehogTeam.EasyTouch;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class ScreenTouchCommand : AbstractGuideCommand
    {
        public override void SetParam(object[] pv)
        {

        }

        protected override void OnStart()
        {
            EasyTouch.On_TouchStart += OnTouchStart;
        }

        protected override void OnFinish(bool forceClean)
        {
            EasyTouch.On_TouchStart -= OnTouchStart;
        }

        /// <summary>
        /// Any touch anywhere completes the step; the gesture data is not read.
        /// </summary>
        private void OnTouchStart(Gesture ges)
        {
            FinishStep();
        }
    }
}
