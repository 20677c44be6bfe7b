/*
 * Fades a dimming backdrop: opening resets the image's alpha to zero and tweens it to 0.8 over 0.4
 * seconds, and closing fades it back to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Ixberex
{
    public class MyMaskPanel: AbstractPanel
    {
        [SerializeField] RawImage m_BgImage = null;

        protected override void OnOpen()
        {
            m_BgImage.color = new Color(m_BgImage.color.r, m_BgImage.color.g, m_BgImage.color.b, 0);
            m_BgImage.DOFade(0.8f, 0.4f);
        }

        protected override void OnClose()
        {
            m_BgImage.DOFade(0, 0.4f);
        }
    }

}
