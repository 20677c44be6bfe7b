/*
 * Shows up to ten energy icons for the current bullet count. Init builds the icons and subscribes
 * to two events. UpdateBullectCount enables the first N icons, a critical-tap event fills all ten,
 * and both subscriptions end in OnDestroy.
 */
using System;
using System.Collections.Generic;
using SydaTia.Game;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class TapProcessController : MonoBehaviour
    {
        [SerializeField] private Image m_ImgPrefab;
        
        private List<Image> m_LstObjBullect = new List<Image>();

        public void Init(GamingPanel panel)
        {
            EventSystem.S.Register(EventID.UpdateBullectCount, UpdateBullectCount);
            EventSystem.S.Register(EventID.CareTypeCriticTap, CareTypeCriticTap);
            // The icons are built from energy_10 down to energy_1, then reversed so index 0 holds
            // energy_1.
            for (int i = 10; i > 0; i--)
            {
                GameObject obj = GameObject.Instantiate(m_ImgPrefab.gameObject, transform);
                Image img = obj.GetComponent<Image>();
                img.sprite = panel.FindSprite("energy_" + i);
                img.enabled = false;
                m_LstObjBullect.Add(img);
            }
            m_LstObjBullect.Reverse();
        }

        private void OnDestroy()
        {
            EventSystem.S.UnRegister(EventID.UpdateBullectCount, UpdateBullectCount);
            EventSystem.S.UnRegister(EventID.CareTypeCriticTap, CareTypeCriticTap);
        }

        private void UpdateBullectCount(int key, params object[] para)
        {
            int bullects = int.Parse(para[0].ToString());
            for (int i = 0; i < m_LstObjBullect.Count; i++)
            {
                // A count of 3 enables indices 0 to 2; counts above 10 enable all icons, and
                // counts of 0 or less enable none.
                m_LstObjBullect[i].enabled = i < bullects;
            }
        }

        private void CareTypeCriticTap(int key, params object[] para)
        {
            UpdateBullectCount(0, new object[]{10});
        }
    }
}
