/*
 * Shows a pop-up page of twelve skill buttons for one PlaneItem, placed at a given anchor. OnInit
 * binds each child of m_InitRoot to a SkillInfoShower entry and sets icons and click handlers in
 * m_SkillOrder order, then parks the page off-screen and closes it. Open fades and scales the page
 * in and slows game time to 0.1. Close, a skill pick or a touch outside the UI restores the time
 * scale and hides the page. m_IsMotioning blocks Open and Close while a tween runs.
 */
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using Ixberex;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// One slot on the page. Once the level is reached the button becomes clickable and the lock
    /// icon and level text hide; the text always holds the required level.
    /// </summary>
    [Serializable]
    public class SkillInfoShower
    {
        public Image lockStateIcon;
        public Button skillBtn;
        public Text unlockLv;

        public void UpdateState(bool isOverLevel, int showLv)
        {
            skillBtn.interactable = isOverLevel;
            lockStateIcon.enabled = !isOverLevel;
            unlockLv.enabled = !isOverLevel;
            unlockLv.text = showLv.ToString();
        }
    }

    public class SkillPageRoot : MonoBehaviour
    {
        /// <summary>
        /// Indexed in step with the m_InitRoot children and m_SkillOrder.
        /// </summary>
        [SerializeField] SkillInfoShower[] m_SkillInfoShower;
        [SerializeField] CanvasGroup m_CanvasGroup;
        [SerializeField] Transform m_InitRoot;

        /// <summary>
        /// Plane the page was opened for; SelectSkill and UpdateSkillState act on its tower data.
        /// </summary>
        PlaneItem m_Plane;
        SkillType[] m_SkillOrder;
        bool m_IsOpen;
        /// <summary>
        /// Set inside the scale tween's OnUpdate, so it becomes true from the tween's first update
        /// and not when the sequence is built.
        /// </summary>
        bool m_IsMotioning;

        public bool isOpen { get { return m_IsOpen; } }

        public void Init(AbstractPanel parent)
        {
            // Each plane level-up refreshes the lock states for the plane the page was last opened
            // for.
            EventSystem.S.Register(EventID.OnPlaneLevelUp, (int key, object[] value) =>
            {
                UpdateSkillState();
            });
            OnInit();
        }

        public void OnInit()
        {
            if (m_SkillInfoShower == null)
            {
                m_SkillInfoShower = new SkillInfoShower[12];
            }
            List<Transform> childList = m_InitRoot.GetChildTrsList();
            // Children of m_InitRoot map to entries by index. The entry order must match
            // m_SkillOrder below.
            for (int i = 0; i < childList.Count; i++)
            {
                Transform t = childList[i];
                SkillInfoShower info = m_SkillInfoShower[i];
                info.unlockLv = t.Find<Text>("LvReq");
                info.skillBtn = t.Find<Button>("SkillIcon");
                info.lockStateIcon = t.Find<Image>("LockIcon");
            }
            // Parks the page off-screen at -1000 on each axis while it is closed.
            transform.position = Vector3.one * -1000;
            m_SkillOrder = new SkillType[]
            {
                SkillType.Skill_TimeHole,
                SkillType.Skill_DamUp,
                SkillType.Skill_Reload,
                SkillType.Skill_HoldDam,
                SkillType.Skill_Trap,
                SkillType.Skill_Force,
                SkillType.Skill_Ice,
                SkillType.Skill_Call,
                SkillType.Skill_SpeedUp,
                SkillType.Skill_ShockWave,
                SkillType.Skill_Ray,
                SkillType.Skill_Lightning
            };
            for (int i = 0; i < m_SkillOrder.Length; i++)
            {
                var index = i;
                // type is declared inside the loop, so each listener keeps its own skill.
                var type = m_SkillOrder[i];
                var name = TDUpgradeItemTable.GetIconNameBySkillType(type);
                m_SkillInfoShower[index].skillBtn.image.sprite = GameplayMgr.S.ResLoader.FindSprite("TowerUpgradeSpritesData", name);
                m_SkillInfoShower[index].skillBtn.onClick.AddListener(() =>
                {
                    SelectSkill(type);
                });

            }

            // A touch that starts outside any UI element closes the page; OnDestroy unsubscribes
            // from this static event.
            EasyTouch.On_TouchStart += OnTouchStart;
            Close();
        }

        void OnDestroy()
        {
            EasyTouch.On_TouchStart -= OnTouchStart;
        }

        void OnTouchStart(Gesture gesture)
        {
            if (!gesture.IsOverUIElement())
            {
                Close();
            }
        }

        /// <summary>
        /// Ignored while a tween runs. If the page is already open, the call only closes it.
        /// Otherwise it moves to posTarget, fades and scales in over 0.1 s and sets time scale to
        /// 0.1 when done; m_IsOpen is set at once.
        /// </summary>
        public void Open(PlaneItem plane, Transform posTarget)
        {
            if (m_IsMotioning)
            {
                return;
            }
            if (m_IsOpen)
            {
                StartCoroutine(WaitForClose(plane, posTarget));
            }
            else
            {
                transform.position = posTarget.position;
                DOTween.Sequence().Join(m_CanvasGroup.DOFade(1, 0.1f)).Join(transform.DOScale(1, 0.1f).OnUpdate(() =>
                {
                    m_IsMotioning = true;
                }).OnComplete(() =>
                {
                    m_IsMotioning = false;
                    GameTimeMgr.S.timeScale = 0.1f;
                }).SetEase(Ease.InOutCirc));
                m_Plane = plane;
                UpdateSkillState();
                m_IsOpen = true;
            }
        }

        /// <summary>
        /// Restores the time scale and closes the page; the end-of-frame wait comes after Close,
        /// and the coroutine ends there.
        /// </summary>
        IEnumerator WaitForClose(PlaneItem planeItem, Transform target)
        {
            GameTimeMgr.S.timeScale = GameTimeMgr.S.TimeScale;
            Close();
            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// Stores the chosen skill on the plane's tower data, then closes the page.
        /// </summary>
        void SelectSkill(SkillType skillType)
        {
            m_Plane.towerData.SetSkillState(skillType);
            Close();
        }

        /// <summary>
        /// Restores time scale from GameTimeMgr's TimeScale value, then fades and scales to 0 over
        /// 0.1 s. Only when that finishes does it park the page and clear m_IsOpen.
        /// </summary>
        void Close()
        {
            if (m_IsMotioning)
            {
                return;
            }
            GameTimeMgr.S.timeScale = GameTimeMgr.S.TimeScale;
            DOTween.Sequence().Join(m_CanvasGroup.DOFade(0, 0.1f)).Join(transform.DOScale(0, 0.1f).OnUpdate(() =>
            {
                m_IsMotioning = true;
            }).OnComplete(() =>
            {
                transform.position = Vector3.one * -1000;
                m_IsOpen = false;
                m_IsMotioning = false;
            }));
        }


        /// <summary>
        /// A tower at level 12 facing a skill that needs level 15 gets a locked slot showing "15";
        /// at level 15 or above the slot unlocks.
        /// </summary>
        void UpdateSkillState()
        {
            if (m_Plane == null)
                return;

            for (int i = 0; i < m_SkillOrder.Length; i++)
            {
                var skillStateInfo = TDUpgradeItemTable.GetDataBySkillType(m_SkillOrder[i]);
                var index = i;
                var isOvrLevel = m_Plane.towerData.GetLevel() >= skillStateInfo.unlockReqLv;
                m_SkillInfoShower[index].UpdateState(isOvrLevel, skillStateInfo.unlockReqLv);
            }
        }
    }

}
