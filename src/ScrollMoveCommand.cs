/*
 * A guide step that scrolls a located ScrollRect vertically toward a configured value over half a
 * second; it has no completion logic of its own.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class ScrollMoveCommand : AbstractGuideCommand
    {
        private IUINodeFinder m_Finder;
        private float m_Val;

        public override void SetParam(object[] pv)
        {
            if (pv == null || pv.Length <= 0)
            {
                return;
            }
            // pv[0] is taken as the node finder and the optional pv[1] is parsed as the scroll
            // target. With no params, both stay at their defaults.
            m_Finder = pv[0] as IUINodeFinder;
            if (pv.Length > 1)
            {
                m_Val = Helper.String2Float(pv[1].ToString());
            }
        }

        protected override void OnStart()
        {
            // Returns without scrolling if the node is not found or has no ScrollRect.
            RectTransform node = m_Finder.FindNode(false) as RectTransform;
            if (node == null)
            {
                return;
            }
            ScrollRect scroll = node.GetComponent<ScrollRect>();
            if (scroll == null)
            {
                return;
            }
            DoTweenExtend.DoScrollVertical(scroll, m_Val, 0.5f);
        }

        protected override void OnFinish(bool forceClean)
        {

        }
    }
}
