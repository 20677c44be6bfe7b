/*
 * Steps through a list of guide pages and shows one at a time. Each tap on the background mask or
 * on the visible page's OK button advances to the next page. A tap on the last page hides the
 * panel, which then closes itself.
 */
using System.Collections.Generic;
using SydaTia.Game;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class GuideWordItem :MonoBehaviour
    {
        public Button buttonOk;
        
        public void OnShow()
        {
        }
    }
    
    public class GuideWordsPanel : AbstractAnimPanel
    {
        [SerializeField] private List<GuideWordItem> m_ObjGuides;
        [SerializeField] private Button m_BtnCloseMask;
        /// <summary>
        /// Index of the visible page. It is reset to 0 only on first init, so an open without
        /// arguments starts from the index left by the previous open.
        /// </summary>
        private int m_GuideId;


        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_GuideId = 0;
            m_BtnCloseMask.onClick.AddListener(OnClickGuide);
        }


        protected override void OnPanelOpen(params object[] args)
        {
            if (args != null && args.Length > 0)
            {
                m_GuideId = int.Parse(args[0].ToString());
            }
            ShowGuide();
            PlayerPrefs.SetInt("ps_lottery_guide", 1);
        }

        private void OnClickGuide()
        {
            // With three pages, taps move from 0 to 1 to 2, and a tap while on 2 hides the panel.
            if (m_GuideId < m_ObjGuides.Count-1)
            {
                m_GuideId++;
                ShowGuide();
            }
            else
            {
                OnClickClose();
            }
        }

        private void OnClickClose()
        {
            HideSelfWithAnim();
        }

        private void ShowGuide()
        {
            // Clearing before adding keeps a page that is shown again from calling OnClickGuide
            // twice per tap.
            m_ObjGuides[m_GuideId].buttonOk.onClick.RemoveAllListeners();
            m_ObjGuides[m_GuideId].buttonOk.onClick.AddListener(OnClickGuide);
            for (int i = 0; i < m_ObjGuides.Count; i++)
            {
                m_ObjGuides[i].gameObject.SetActive(i == m_GuideId);
            }
        }
        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            this.CloseSelfPanel();
        }
    }
}
