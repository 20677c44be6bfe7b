using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Opens and closes the panels registered in <see cref="UIDataTable"/>, under the
    /// <see cref="UIRoot"/>. One instance per panel id: a closed panel registered with a cache is
    /// kept (deactivated) and reused, any other is destroyed.
    /// </summary>
    public class UIMgr : TMonoSingleton<UIMgr>
    {
        private readonly Dictionary<int, AbstractPanel> m_Panels = new Dictionary<int, AbstractPanel>();
        private ResLoader m_Loader;
        private UIRoot m_UIRoot;

        public UIRoot uiRoot
        {
            get
            {
                if (m_UIRoot == null)
                {
                    m_UIRoot = FindObjectOfType<UIRoot>();
                }
                return m_UIRoot;
            }
        }

        public override void OnSingletonInit()
        {
            m_Loader = ResLoader.Allocate("UIMgr");
        }

        #region Public

        /// <summary>
        /// Opens the panel above the other panels but under the top ones (or, when it is open
        /// already, raises it and calls its OnPanelOpen again), then calls
        /// <paramref name="callback"/> with it.
        /// </summary>
        public void OpenPanel<T>(T uiID, Action<AbstractPanel> callback = null, params object[] args) where T : IConvertible
        {
            Open(Convert.ToInt32(uiID), false, callback, args);
        }

        /// <summary>
        /// As <see cref="OpenPanel{T}"/>, and puts the panel above all others, where it stays
        /// while panels opened with <see cref="OpenPanel{T}"/> come and go.
        /// </summary>
        public void OpenTopPanel<T>(T uiID, Action<AbstractPanel> callback = null, params object[] args) where T : IConvertible
        {
            Open(Convert.ToInt32(uiID), true, callback, args);
        }

        public void ClosePanelAsUIID<T>(T uiID) where T : IConvertible
        {
            AbstractPanel panel;
            if (m_Panels.TryGetValue(Convert.ToInt32(uiID), out panel))
            {
                ClosePanel(panel);
            }
        }

        #endregion

        #region Internal

        internal AbstractPanel Open(int uiID, bool top, Action<AbstractPanel> callback, object[] args)
        {
            AbstractPanel panel;
            m_Panels.TryGetValue(uiID, out panel);
            bool isOpen = panel != null && panel.isOpen;
            if (panel == null)
            {
                panel = Create(uiID);
                if (panel == null)
                {
                    return null;
                }
            }
            Raise(panel, top);
            if (isOpen)
            {
                panel.ReOpen(args);
            }
            else
            {
                panel.Open(args);
            }
            if (callback != null)
            {
                callback(panel);
            }
            return panel;
        }

        /// <summary>
        /// Puts the panel above the others of its layer: a top panel above all, any other under
        /// the open top panels.
        /// </summary>
        internal void Raise(AbstractPanel panel, bool top)
        {
            panel.isTopPanel = top;
            panel.transform.SetAsLastSibling();
            if (top)
            {
                return;
            }
            Transform root = uiRoot.transform;
            List<Transform> topPanels = new List<Transform>();
            for (int i = 0; i < root.childCount; i++)
            {
                AbstractPanel other = root.GetChild(i).GetComponent<AbstractPanel>();
                if (other != null && other.isOpen && other.isTopPanel)
                {
                    topPanels.Add(other.transform);
                }
            }
            for (int i = 0; i < topPanels.Count; i++)
            {
                topPanels[i].SetAsLastSibling();
            }
        }

        internal void ClosePanel(AbstractPanel panel)
        {
            if (!panel.isOpen)
            {
                return;
            }
            panel.Close();
            if (UIDataTable.Get(panel.uiID).cacheCount > 0)
            {
                panel.gameObject.SetActive(false);
            }
            else
            {
                m_Panels.Remove(panel.uiID);
                Destroy(panel.gameObject);
            }
        }

        #endregion

        private AbstractPanel Create(int uiID)
        {
            PanelData data = UIDataTable.Get(uiID);
            if (data == null)
            {
                Log.e("UIMgr: no panel registered as " + uiID);
                return null;
            }
            GameObject prefab = m_Loader.LoadSync(string.Format(PanelData.PREFIX_PATH, data.path)) as GameObject;
            if (prefab == null)
            {
                return null;
            }
            GameObject go = Instantiate(prefab, uiRoot.transform);
            go.name = prefab.name;
            AbstractPanel panel = go.GetComponent<AbstractPanel>();
            m_Panels[uiID] = panel;
            panel.Init(uiID);
            return panel;
        }
    }
}
