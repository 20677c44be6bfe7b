/*
 * One row of the skill upgrade list. SetData binds a SkillUpgradeHandler, hooks its callbacks and
 * refreshes the row. UpdateUI fills in the level, name, icon, price and effect text, and enables
 * the buttons by unlock state and max level. The free level-up button shows a rewarded ad. On
 * reward, the handler levels up for free and starts a timer whose ticks update the label and mask
 * through the handler's OnUpdateUI callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixberex;
using System.Linq;

namespace SydaTia.Game
{
    public class SkillListViewCell : IUListItemView
    {
        #region Inspector
        [SerializeField]
        private Image m_SkillIcon;
        [SerializeField]
        private Image m_SkillLvRate;
        [SerializeField]
        private Text m_SkillName;
        [SerializeField]
        private Text m_SkillEffectLable;
        [SerializeField]
        private Text m_PriceLable;
        [SerializeField]
        private UpgradeButton m_UpgradeBtn;
        [SerializeField]
        private Text m_TxtLv;
        [SerializeField]
        private Button m_BtnFreeLvUp;
        [SerializeField]
        private Text m_FreeLvUpTimerLable;
        [SerializeField]
        private Image m_TimerMask;
        [SerializeField]
        private Image m_CellBg;
        [SerializeField]
        private Color[] m_Colors;
        #endregion



        /// <summary>
        /// Assigned by SetData; UpdateUI and the ad callback both read it, so SetData has to run
        /// first.
        /// </summary>
        private SkillUpgradeHandler m_Handler;
        /// <summary>
        /// Supplies sprites by name for the skill icon.
        /// </summary>
        private AbstractPanel m_Parent;
        /// <summary>
        /// Becomes true after the upgrade button's first SetHandler call, so later SetData calls
        /// skip that binding.
        /// </summary>
        private bool m_IsInit = false;


        private void Awake()
        {
            m_BtnFreeLvUp.onClick.AddListener(OnClickFreeLvUp);
            // Mask and label start idle; "05:00" stays in the label until the handler's timer
            // callback writes its own text.
            m_TimerMask.gameObject.SetActive(false);
            m_FreeLvUpTimerLable.text = "05:00";
        }
        private void OnClickFreeLvUp()
        {
            // A Reward0 ad that is not ready only triggers a message. The display request below is
            // built and shown with force show on, under placement MainReward and tag
            // SkillFreeLvUp.
            if (!AdsMgr.S.GetAdInterface("Reward0").isAdReady)
            {
                FloatMessage.S.ShowMsg("No AD");
            }
            AdDisplayer.Builder().SetOnAdShowResultCallback(OnAdFinishedEvent).SetForceShow(true).
                SetPlacementID("MainReward").Show("SkillFreeLvUp");
        }


        /// <summary>
        /// Only a shown and rewarded ad grants the free level. ClickButton(1) applies it without
        /// payment, the UI refreshes, and the mask shows while the handler counts its free timer.
        /// </summary>
        void OnAdFinishedEvent(bool isShowSuccess, bool isRewardSuccess, string rewardID)
        {
            if (isShowSuccess && isRewardSuccess)
            {
                m_Handler.freeLevelUpAvaliable = true;
                m_Handler.ClickButton(1);
                this.UpdateUI();
                m_TimerMask.gameObject.SetActive(true);
                m_Handler.CountFreeTimer();
            }
        }
        private void UpdateUI()
        {
            int level = m_Handler.Info.GetItemLevel();
            // Level 0 shows the localized Unlock text; level 1 and above show text such as "Lv.3".
            m_TxtLv.text = level >= 1 ? string.Format("Lv.{0}", level) : TDLanguageTable.Get("Unlock");
            m_SkillName.text = TDLanguageTable.Get(m_Handler.data.skillName);
            m_SkillIcon.sprite = m_Parent.FindSprite(m_Handler.data.icon);

            var towerDatas = DataClassHandler<GameData>.data.lstTowerData;
            // The skill unlocks once any tower's level reaches its unlockReqLv. With towers at
            // levels 2 and 5 and a requirement of 4, the level-5 tower unlocks it.
            bool isUnlock = towerDatas.FirstOrDefault(plane => plane.GetLevel() >= m_Handler.data.unlockReqLv) != null;

            long nextPrice = m_Handler.Price;

            // The price is shown in short form, with a line break as the separator.
            m_PriceLable.text = BigIntToShortHelper.BigToShortString(new BigInteger(nextPrice), "\n", BigIntToShortHelper.ShortType.ShortLine);

            // A locked skill shows the level it requires and disables both upgrade paths.
            if (!isUnlock)
            {
                m_SkillEffectLable.text = $"{TDLanguageTable.Get("UnlockLevelDes")} {m_Handler.data.unlockReqLv}";
                m_UpgradeBtn.m_BtnAction.interactable = false;
                m_BtnFreeLvUp.interactable = false ;
            }
            else
            {
                float curGrowRate = m_Handler.data.GetCurEffectValueGrowRateByLevel(m_Handler.Info.GetItemLevel());
                float curDurGrowRate = m_Handler.data.GetCurDurGrowRateByLevel(m_Handler.Info.GetItemLevel());

                string descString = string.Empty;
                // When both rates are nonzero, duration and effect appear together: duration 10
                // and effect 5 give "+ : 10%" then "+ : 5%" after their localized labels.
                if (curGrowRate != 0 && curDurGrowRate != 0)
                {
                    descString = TDLanguageTable.Get("DURATION") + " + : {0}%, " + TDLanguageTable.Get("EFFECT") + " + : {1}%";
                    this.m_SkillEffectLable.text = string.Format(descString, curDurGrowRate, curGrowRate);
                }
                else
                {
                    // These two checks are not exclusive. When both rates are zero, the second one
                    // overwrites the first and the label shows effect 0%.
                    if (curGrowRate == 0)
                    {
                        descString = TDLanguageTable.Get("DURATION") + " + : {0}%";
                        this.m_SkillEffectLable.text = string.Format(descString, curDurGrowRate);
                    }
                    if (curDurGrowRate == 0)
                    {
                        descString = TDLanguageTable.Get("EFFECT") + " + : {0}%";
                        this.m_SkillEffectLable.text = string.Format(descString, curGrowRate);
                    }
                }
             
                // A free upgrade only needs the level to be below MAX_SKILL_LEVEL; a paid upgrade
                // also needs the handler's isActionAble.
                m_BtnFreeLvUp.interactable = level < TDUpgradeItemTable.MAX_SKILL_LEVEL;
                m_UpgradeBtn.m_BtnAction.interactable = m_Handler.isActionAble && level < TDUpgradeItemTable.MAX_SKILL_LEVEL;
            }
        }


        public void SetData(SkillUpgradeHandler handler, AbstractPanel parent, int index)
        {
            // Even rows use m_Colors[0] and odd rows use m_Colors[1], so the array needs at least
            // two entries.
            this.m_CellBg.color = index % 2 == 0 ? m_Colors[0] : m_Colors[1];
            m_Handler = handler;
            if (!m_IsInit)
            {
                this.m_UpgradeBtn.SetHandler(m_Handler, 0);
                m_IsInit = true;
            }
            // Both callbacks are reassigned on every call, replacing whatever an earlier binding
            // of this button or handler set.
            m_UpgradeBtn.OnUpdateUI = () => { this.UpdateUI(); };
            m_Handler.OnUpdateUI = () => 
            {
                m_FreeLvUpTimerLable.text = DateFormatHelper.FormatTime(m_Handler.freeLvTimerCount);

                // The mask hides once freeLvTimerCount equals max_Timer.
                if (m_Handler.freeLvTimerCount == m_Handler.max_Timer)
                {
                    m_TimerMask.gameObject.SetActive(false);
                }
            };
            
            // Set before UpdateUI, which needs it to look up the icon sprite.
            m_Parent = parent;
            // The mask shows whenever the timer count differs from max_Timer, the same rule the
            // callback above uses.
            m_TimerMask.gameObject.SetActive(m_Handler.freeLvTimerCount != m_Handler.max_Timer);
            this.UpdateUI();
        }
    }
}
