/*
 * A guide step that shows a guide line and waits for an AddWord event whose first argument matches
 * the stored tag. On a match it hides the line, unsubscribes and finishes the step. OnFinish also
 * unsubscribes, which covers a step that ends another way.
 */
using Ixberex;
using System;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// 检查项：1写入文书添加文章 或 2去背调界面讨论和忧伤
    /// </summary>
    public class ShowGuideLineCommand : AbstractGuideCommand
    {
        /// <summary>
        /// 我暂时只需要toggle的下标
        /// </summary>
        private string m_Params;
        private bool m_NeedClose = true;

        public override void SetParam(object[] pv)
        {
            if (pv.Length == 0)
            {
                Log.w("ShowGuideLineCommand Init With Invalid Param.");
                return;
            }
            try
            {
                // Both fields are read from pv[0]. If parsing throws, the exception is logged and
                // m_Params is left unset.
                m_NeedClose = Helper.String2Bool(pv[0].ToString());
                if (pv.Length > 0)
                {
                    m_Params = pv[0].ToString();
                }
            }
            catch (Exception e)
            {
                Log.e(e);
            }
        }

        protected override void OnStart()
        {
            EventSystem.S.Send(EventID.ShowGuideLine, true, m_Params);
            EventSystem.S.Register(EventID.AddWord, OnFinishStep);
        }

        protected override void OnFinish(bool forceClean)
        {
            EventSystem.S.UnRegister(EventID.AddWord, OnFinishStep);
        }

        // 1玩家添加文章 
        // 2玩家进入背景调查界面讨论QD和忧伤
        private void OnFinishStep(int key, params object[] para)
        {
            if (para == null || para.Length <= 0)
            {
                return;
            }
            // Tags are compared as strings: an event argument of 1 matches a stored tag of "1".
            // Events that don't match are ignored, and the step keeps waiting.
            string guideLineTag = para[0].ToString();
            if (guideLineTag == m_Params)
            {
                EventSystem.S.Send(EventID.ShowGuideLine, false);
                EventSystem.S.UnRegister(EventID.AddWord, OnFinishStep);
                FinishStep();
            }
        }
    }
}
