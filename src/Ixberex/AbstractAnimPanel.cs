using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// A panel that fades in when it opens and fades out on <see cref="HideSelfWithAnim"/>, then
    /// calls <see cref="OnPanelHideComplete"/>; its sub elements (the descendants of a given name)
    /// scale in and out with <see cref="ShowSubElements"/> and <see cref="HideSubElements"/>.
    /// The animations run in unscaled time, so they play while the game's time is frozen.
    /// </summary>
    public abstract class AbstractAnimPanel : AbstractPanel
    {
        private const float PANEL_ANIM_TIME = 0.2f;
        private const float ELEMENT_ANIM_TIME = 0.3f;

        private CanvasGroup m_CanvasGroup;
        private int m_PanelAnimID;
        private bool m_IsHiding;

        #region Public

        /// <summary>
        /// Fades the panel out, then calls <see cref="OnPanelHideComplete"/>. Ignored while
        /// already hiding or closed.
        /// </summary>
        public void HideSelfWithAnim()
        {
            if (m_IsHiding || !isOpen)
            {
                return;
            }
            m_IsHiding = true;
            int animID = ++m_PanelAnimID;
            StartCoroutine(Animate(PANEL_ANIM_TIME, t => canvasGroup.alpha = 1 - t, () =>
            {
                m_IsHiding = false;
                OnPanelHideComplete();
            }, () => animID == m_PanelAnimID && isOpen));
        }

        /// <summary>
        /// Activates the descendants named <paramref name="elementName"/> and scales them in, then
        /// calls <paramref name="onDone"/>.
        /// </summary>
        public void ShowSubElements(string elementName, Action onDone = null)
        {
            List<Transform> elements = FindSubElements(elementName);
            for (int i = 0; i < elements.Count; i++)
            {
                elements[i].localScale = Vector3.zero;
                elements[i].gameObject.SetActive(true);
            }
            StartCoroutine(Animate(ELEMENT_ANIM_TIME, t => SetScale(elements, t), onDone, null));
        }

        /// <summary>
        /// Scales the descendants named <paramref name="elementName"/> out and deactivates them,
        /// then calls <paramref name="onDone"/>.
        /// </summary>
        public void HideSubElements(string elementName, Action onDone = null)
        {
            List<Transform> elements = FindSubElements(elementName);
            StartCoroutine(Animate(ELEMENT_ANIM_TIME, t => SetScale(elements, 1 - t), () =>
            {
                for (int i = 0; i < elements.Count; i++)
                {
                    elements[i].gameObject.SetActive(false);
                    elements[i].localScale = Vector3.one;
                }
                if (onDone != null)
                {
                    onDone();
                }
            }, null));
        }

        #endregion

        protected virtual void OnPanelHideComplete()
        {
        }

        #region Show on open

        internal override void Open(object[] args)
        {
            base.Open(args);
            PlayShowAnim();
        }

        internal override void ReOpen(object[] args)
        {
            base.ReOpen(args);
            // Opened again while hiding: the hide is dropped and the panel shows again.
            if (m_IsHiding)
            {
                PlayShowAnim();
            }
        }

        private void PlayShowAnim()
        {
            m_IsHiding = false;
            int animID = ++m_PanelAnimID;
            canvasGroup.alpha = 0;
            StartCoroutine(Animate(PANEL_ANIM_TIME, t => canvasGroup.alpha = t, null, () => animID == m_PanelAnimID));
        }

        #endregion

        #region Helpers

        private CanvasGroup canvasGroup
        {
            get
            {
                if (m_CanvasGroup == null)
                {
                    m_CanvasGroup = GetComponent<CanvasGroup>();
                    if (m_CanvasGroup == null)
                    {
                        m_CanvasGroup = gameObject.AddComponent<CanvasGroup>();
                    }
                }
                return m_CanvasGroup;
            }
        }

        /// <summary>
        /// Calls <paramref name="step"/> with the progress (0 to 1) each frame for
        /// <paramref name="duration"/> unscaled seconds, then <paramref name="onDone"/>; stops
        /// early once <paramref name="isValid"/> turns false.
        /// </summary>
        private IEnumerator Animate(float duration, Action<float> step, Action onDone, Func<bool> isValid)
        {
            for (float time = 0; time < duration; time += Time.unscaledDeltaTime)
            {
                if (isValid != null && !isValid())
                {
                    yield break;
                }
                step(time / duration);
                yield return null;
            }
            if (isValid != null && !isValid())
            {
                yield break;
            }
            step(1);
            if (onDone != null)
            {
                onDone();
            }
        }

        private List<Transform> FindSubElements(string elementName)
        {
            List<Transform> result = new List<Transform>();
            CollectByName(transform, elementName, result);
            return result;
        }

        private static void CollectByName(Transform parent, string elementName, List<Transform> result)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                if (child.name == elementName)
                {
                    result.Add(child);
                }
                CollectByName(child, elementName, result);
            }
        }

        private static void SetScale(List<Transform> elements, float scale)
        {
            for (int i = 0; i < elements.Count; i++)
            {
                elements[i].localScale = new Vector3(scale, scale, scale);
            }
        }

        #endregion
    }
}
