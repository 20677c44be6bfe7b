using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// A panel opened through <see cref="UIMgr"/>: <see cref="OnUIInit"/> once per instance, then
    /// <see cref="OnOpen"/> and <see cref="OnPanelOpen"/> on each open (only OnPanelOpen when it is
    /// opened again while open), <see cref="OnClose"/> on close. Events registered with
    /// <see cref="RegisterEvent{T}"/> and panels opened with <see cref="OpenDependPanel{T}"/> go
    /// with it when it closes.
    /// </summary>
    public abstract class AbstractPanel : MonoBehaviour
    {
        private struct EventEntry
        {
            public int key;
            public OnEvent handler;
        }

        private readonly List<EventEntry> m_Events = new List<EventEntry>();
        private readonly List<int> m_DependPanels = new List<int>();
        private ResLoader m_Loader;
        private int m_UIID;
        private bool m_IsOpen;

        public int uiID
        {
            get { return m_UIID; }
        }

        internal bool isOpen
        {
            get { return m_IsOpen; }
        }

        /// <summary>
        /// Opened with <see cref="UIMgr.OpenTopPanel{T}"/>: stays above the other panels.
        /// </summary>
        internal bool isTopPanel { get; set; }

        #region Public

        public void CloseSelfPanel()
        {
            UIMgr.S.ClosePanel(this);
        }

        /// <summary>
        /// The sprite of that name, anywhere under the resources.
        /// </summary>
        public Sprite FindSprite(string spriteName)
        {
            if (m_Loader == null)
            {
                m_Loader = ResLoader.Allocate(name);
            }
            return m_Loader.FindSprite(name, spriteName);
        }

        #endregion

        #region For subclasses

        protected virtual void OnUIInit()
        {
        }

        protected virtual void OnOpen()
        {
        }

        protected virtual void OnPanelOpen(params object[] args)
        {
        }

        protected virtual void OnClose()
        {
        }

        /// <summary>
        /// Registers the handler until this panel closes.
        /// </summary>
        protected void RegisterEvent<T>(T key, OnEvent handler) where T : IConvertible
        {
            EventEntry entry = new EventEntry();
            entry.key = Convert.ToInt32(key);
            entry.handler = handler;
            m_Events.Add(entry);
            EventSystem.S.Register(entry.key, handler);
        }

        /// <summary>
        /// Opens a panel that closes with this one: under this panel when <paramref name="layer"/>
        /// is negative (a mask behind it), else above it.
        /// </summary>
        protected void OpenDependPanel<T>(T uiID, int layer, params object[] args) where T : IConvertible
        {
            AbstractPanel panel = UIMgr.S.Open(Convert.ToInt32(uiID), isTopPanel, null, args);
            if (panel == null)
            {
                return;
            }
            if (!m_DependPanels.Contains(panel.uiID))
            {
                m_DependPanels.Add(panel.uiID);
            }
            if (layer < 0)
            {
                UIMgr.S.Raise(this, isTopPanel);
            }
        }

        #endregion

        #region Called by UIMgr

        internal void Init(int id)
        {
            m_UIID = id;
            OnUIInit();
        }

        internal virtual void Open(object[] args)
        {
            m_IsOpen = true;
            gameObject.SetActive(true);
            OnOpen();
            OnPanelOpen(args);
        }

        internal virtual void ReOpen(object[] args)
        {
            OnPanelOpen(args);
        }

        internal void Close()
        {
            m_IsOpen = false;
            OnClose();
            for (int i = 0; i < m_Events.Count; i++)
            {
                EventSystem.S.UnRegister(m_Events[i].key, m_Events[i].handler);
            }
            m_Events.Clear();
            for (int i = 0; i < m_DependPanels.Count; i++)
            {
                UIMgr.S.ClosePanelAsUIID(m_DependPanels[i]);
            }
            m_DependPanels.Clear();
        }

        #endregion
    }
}
