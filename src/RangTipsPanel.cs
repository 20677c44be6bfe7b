/*
 * Tip banner that grows in, shows a line of text, fades and closes itself. OnPanelOpen writes the
 * first argument into the label. OnOpen resets the image to opaque and the root to zero width,
 * then chains the width growth, a delayed fade and CloseSelfPanel.
 */
using UnityEngine;
using DG.Tweening;
using Ixberex;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public  class RangTipsPanel : AbstractAnimPanel
    {

        protected override void OnOpen()
        {
            base.OnOpen();
            // A zero duration makes this an instant jump to full opacity, undoing the fade-out
            // from an earlier showing.
            m_Image.DOFade(1, 0);
            m_RootImg.sizeDelta = new Vector2(0, m_RootImg.sizeDelta.y);
            // Sequence: one second of elastic growth to 650 by 100, a one-second delay, a
            // one-second fade, then close, so the tip stays up for about three seconds.
            m_RootImg.DOSizeDelta(new Vector2(650, 100), 1).SetEase(Ease.OutElastic).OnComplete(() => { 
            
                   m_Image.DOFade(0, 1).SetDelay(1).OnComplete(() =>
                   {
                       this.CloseSelfPanel();
                   });
                
            }) ;
        }

        #region Inspector
        [SerializeField]
        private RectTransform m_RootImg;
        [SerializeField]
        private Image m_Image;
        [SerializeField]
        private Text m_TipsLable;
        #endregion
        #region Protected Function
        protected override void OnPanelOpen(params object[] args)
        {
            // With no arguments, neither the base call nor the label update runs. A first argument
            // that is not a string sets the label text to null through the as cast.
            if (args != null && args.Length > 0)
            {
                base.OnPanelOpen(args);
                m_TipsLable.text = args[0] as string;

            }
        }
        #endregion


    }
}
