/*
 * Runs one plane slot in the gameplay panel. Init places a scene tower under the slot's UI
 * position, hooks up the speed and power upgrade handlers and subscribes to game events. The
 * handlers' price and level callbacks feed UpdataLevel, which works out the shown level and plane
 * sprite from the two upgrade levels and switches between the buy button and the upgrade buttons.
 * Event handlers check the sent PlaneItem, TowerData or index, so only the matching slot reacts.
 * The skill button either releases a ready skill or opens the skill page.
 */
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class PlaneItem : MonoBehaviour
    {
        /// <summary>
        /// Plane sprite that UpdataLevel swaps; UpdateSmallPlaneState also copies it onto the
        /// partner planes.
        /// </summary>
        [SerializeField] Image m_ImgPlaneIcon;
        [SerializeField] Button m_BtnPlaneIcon;
        /// <summary>
        /// Its UI position becomes the tower's scene position, and UpdatePlaneRotation turns it.
        /// </summary>
        [SerializeField] Transform m_PlaneTrans;
        [SerializeField] UpgradeButton m_BtnPower;
        [SerializeField] UpgradeButton m_BtnSpeed;
        [SerializeField] Button m_BtnSkill;
        [SerializeField] Image m_SkillBtnMask;
        [SerializeField] Text m_TxtLevel;
        [SerializeField] Image m_SkillIcon;
        [SerializeField] Transform m_SkillPagePos;
        [SerializeField] Transform m_SmallPlaneRoot;
        /// <summary>
        /// The two sub anchors give the sub-tower scene positions and are turned by
        /// UpdateSubPlaneRotation.
        /// </summary>
        [SerializeField] Transform m_SubLeft;
        [SerializeField] Transform m_SubRight;
        [SerializeField] GameObject m_SpeedBufferEffect;
        [SerializeField] GameObject m_DamBufferEffect;
        [SerializeField] Button m_BtnBuy;
        [SerializeField] ParticleSystem m_TipsPar;
        [SerializeField] GameObject m_RedPointImg;
        /// <summary>
        /// Guide hand shown by the skill guides and hidden when the skill button is clicked.
        /// </summary>
        [SerializeField] Image m_SkillHandTips;
        [SerializeField] ParticleSystem m_ReloadPar;
        /// <summary>
        /// Template label, kept at alpha 0; UpdateUpgradeTxt clones it for each floating upgrade
        /// label.
        /// </summary>
        [SerializeField] Text m_TxtUpgrade;

        GamingPanel m_Panel;
        TowerData m_Data;
        BigIntUpgradeHandler m_HandlerSpeed;
        BigIntUpgradeHandler m_HandlerPower;
        /// <summary>
        /// Icon name applied last; a change after Init plays the level-up animation.
        /// </summary>
        string m_PlaneIconName;
        /// <summary>
        /// False during Init, so the first UpdataLevel sets the sprite directly with no effect.
        /// </summary>
        bool m_Init;

        /// <summary>
        /// Set once this slot has started the free-plane guide.
        /// </summary>
        bool m_IsInitGuide;

        public TowerData towerData { get { return m_Data; } }

        /// <summary>
        /// Ready when the cooldown rate that PlaneSkillControl reports for the current skill is
        /// zero or less.
        /// </summary>
        public bool isSkillReady { get { return PlaneSkillControl.S.GetPlaneSkillCoolDownRate(this, (SkillType)m_Data.m_CurrentSkill) <= 0; } }

        /// <summary>
        /// Hides the label template by zeroing its alpha and keeping its colour, so clones can
        /// restore full alpha.
        /// </summary>
        public void Init(GamingPanel panel, TowerData data)
        {
            m_TxtUpgrade.color = new Color(m_TxtUpgrade.color.r, m_TxtUpgrade.color.g, m_TxtUpgrade.color.b, 0);
            m_BtnBuy.onClick.AddListener(ClickBuyTower);
            m_BtnPlaneIcon.onClick.AddListener(OnClickSkillBtn);
            m_SpeedBufferEffect.SetActive(false);
            m_DamBufferEffect.SetActive(false);
            m_SmallPlaneRoot.gameObject.SetActive(false);
            EventSystem.S.Register(EventID.OnOpenSmallPlanePartner, UpdateSmallPlaneState);
            EventSystem.S.Register(EventID.UpdatePlaneRotation, UpdatePlaneRotation);
            EventSystem.S.Register(EventID.UpdateSubPlaneRotation, UpdateSubPlaneRotation);
            EventSystem.S.Register(EventID.OnSkillStateChange, UpdatePlaneSkillSelectState);
            EventSystem.S.Register(EventID.OnGuideUnlockSkillRay, OnFirstUnlockRaySkill);
            EventSystem.S.Register(EventID.OnBulletSpeedScale, UpdateSpeedBufferEffect);
            EventSystem.S.Register(EventID.OnDamageRateChange, UpdateDamBufferEffect);
            EventSystem.S.Register(EventID.OnSkillCoolDownUpdate, UpdateSkillCoolDownState);
            EventSystem.S.Register(EventID.OnWaveAdd, OnWaveAdd);
            EventSystem.S.Register(EventID.OnCoinsAdd, OnCoinsAdd);
            EventSystem.S.Register(EventID.OnPlaneLevelUp, SetGuideStep);
            EventSystem.S.Register(EventID.OnSkillUnlock, UpdateRedPoint);
            EventSystem.S.Register(EventID.DisAbleGuideHand, DisAbleGuideHand);
            EventSystem.S.Register(EventID.OnReloadSkillUsed, OnReloadSkillUsed);

            // Converts the UI anchors to scene positions through the gameplay and UI cameras, so
            // the tower and its sub towers sit under the icons.
            Vector3 planePos = GameExtensions.UIPosToScenePos(GameCamMgr.S.gameplayCamera, UIMgr.S.uiRoot.uiCamera, m_PlaneTrans.position);
            Vector3 subLeft = GameExtensions.UIPosToScenePos(GameCamMgr.S.gameplayCamera, UIMgr.S.uiRoot.uiCamera, m_SubLeft.position);
            Vector3 subRight = GameExtensions.UIPosToScenePos(GameCamMgr.S.gameplayCamera, UIMgr.S.uiRoot.uiCamera, m_SubRight.position);
            TowerMgr.S.CreateTower(data, planePos).SetSubTowerPos(subLeft, subRight);

            m_Panel = panel;
            m_Data = data;
            // The handlers are found by key and cast with as, which gives null for any other
            // handler type.
            m_HandlerSpeed = m_Data.GetHandlerByKey("TowerSpeed") as BigIntUpgradeHandler;
            m_HandlerPower = m_Data.GetHandlerByKey("TowerPower") as BigIntUpgradeHandler;
            m_BtnPower.SetHandler(m_HandlerPower, data.m_Index);
            m_BtnSpeed.SetHandler(m_HandlerSpeed, data.m_Index);
            m_BtnSkill.onClick.AddListener(OnClickSkillBtn);
            m_HandlerSpeed.On_ActionUpdatePrice += UpdataLevel;
            m_HandlerPower.On_ActionUpdatePrice += UpdataLevel;
            m_HandlerSpeed.On_ActionUpdateLevel += UpdataLevelShowTxtSpeed;
            m_HandlerPower.On_ActionUpdateLevel += UpdataLevelShowTxtPower;
            // Runs while m_Init is still false, so the icon is set without the level-up effect.
            UpdataLevel();
            UpdatePlaneSkillSelectState(0);
            data.BindingEntity(this);
            PlaneSkillControl.S.RegistSkillUpdate(this);

            // The skill button appears only at tower level 10 or above; SetGuideStep reapplies
            // this on each level up.
            var unlock = m_Data.GetLevel() >= 10;
            m_BtnSkill.gameObject.SetActive(unlock);
            SetRedPointState(false);
            // OnCoinsAdd(0) sets the buy button's interactable state now and can start the
            // free-plane guide at once.
            OnWaveAdd(0);
            OnCoinsAdd(0);
            m_SkillHandTips.gameObject.SetActive(false);
            // Set last, so only icon changes after Init are animated.
            m_Init = true;
        }

        /// <summary>
        /// Plays the reload particles on every slot except the PlaneItem passed in param[0], the
        /// one that used the skill.
        /// </summary>
        void OnReloadSkillUsed(int key, params object[] param)
        {
            if (param != null && param.Length > 0)
            {
                PlaneItem p = param[0] as PlaneItem;
                if (p != this && m_ReloadPar != null)
                {
                    m_ReloadPar.Play();
                }
            }
        }

        /// <summary>
        /// Only the slot whose TowerData is in param[0] shows the ray icon, sized 41x41 like
        /// UpdatePlaneSkillSelectState.
        /// </summary>
        void OnFirstUnlockRaySkill(int key, params object[] param)
        {
            if (param != null && param.Length > 0)
            {
                TowerData p = param[0] as TowerData;
                if (p != m_Data)
                    return;

                m_SkillIcon.sprite = m_Panel.FindSprite(TDUpgradeItemTable.GetIconNameBySkillType(SkillType.Skill_Ray));
                m_SkillIcon.rectTransform().sizeDelta = new Vector2(41, 41);
            }
        }

        void DisAbleGuideHand(int key, params object[] para)
        {
        }


        void OnCoinsAdd(int key, params object[] para)
        {
            // Free first plane. The first time coins reach 10 with the prefs flag unset, 20 gold
            // is added and the buy is clicked after 0.1 s. The flag is written at once, so only the
            // first slot to see the coins takes it. m_IsInitGuide stops this slot from repeating it
            // during the wait.
            if (!m_IsInitGuide)
            {
                if (PlayerInfoMgr.playerCoins >= 10)
                {
                    if (PlayerPrefs.GetInt("PlaneItemGuide_Free_Unlock", 0) == 0)
                    {
                        DataClassHandler<GameData>.data.AddGoldCount(20);
                        PlayerPrefs.SetInt("PlaneItemGuide_Free_Unlock", 1);
                        this.CallWithDelay(() =>
                        {
                            ClickBuyTower();
                        }, 0.1f);
                        m_IsInitGuide = true;
                        UIMgr.S.OpenTopPanel(UIID.RangTipsPanel);
                    }
                }
            }
            // Buying needs 10 coins or more, the same threshold as the guide.
            m_BtnBuy.interactable = PlayerInfoMgr.playerCoins >= 10;
        }

        /// <summary>
        /// Expects param[0] as the PlaneItem and param[1] as the SkillType. A Ray unlock starts the
        /// skill button guide, a Lightning unlock starts the skill page guide, and any unlock for
        /// this slot shows the red point.
        /// </summary>
        void UpdateRedPoint(int key, params object[] param)
        {
            if (param != null && param.Length > 1)
            {
                PlaneItem p = param[0] as PlaneItem;
                SkillType type = (SkillType)param[1];

                if (p == this)
                {
                    if (type == SkillType.Skill_Ray)
                        ShowSkillGuideHand();

                    if (type == SkillType.Skill_Lightning)
                        ShowSkillPageGuide();

                    SetRedPointState(true);
                }
            }
        }

        /// <summary>
        /// The pass flag is written as soon as the hand shows, so this guide appears once. It does
        /// not set m_IsOnSkillBtnGuideStep, so a skill release will not hide the hand.
        /// </summary>
        void ShowSkillPageGuide()
        {
            if (PlayerInfoMgr.IsPassSkillPageGuide())
                return;

            m_SkillHandTips.gameObject.SetActive(true);
            PlayerInfoMgr.PassSkillPageGuide();
        }

        /// <summary>
        /// Marks the guide step so that the next successful release in OnClickSkillBtn hides the
        /// hand.
        /// </summary>
        void ShowSkillGuideHand()
        {
            if (PlayerInfoMgr.IsPassSkillBtnGuide())
                return;

            m_SkillHandTips.gameObject.SetActive(true);
            m_IsOnSkillBtnGuideStep = true;
            PlayerInfoMgr.PassSkillBtnGuide();
        }

        void SetGuideStep(int key, params object[] param)
        {
            m_BtnSkill.gameObject.SetActive(m_Data.GetLevel() >= 10);
        }

        /// <summary>
        /// Skipped when no skill is selected (-1). Otherwise the mask fill follows the cooldown
        /// rate, and the tip particles play when the rate is exactly 0.
        /// </summary>
        void UpdateSkillCoolDownState(int key, params object[] param)
        {
            if (m_Data.m_CurrentSkill == -1)
                return;

            var rate = PlaneSkillControl.S.GetPlaneSkillCoolDownRate(this, (SkillType)m_Data.m_CurrentSkill);
            m_SkillBtnMask.fillAmount = rate;
            if (rate == 0 && m_TipsPar != null)
                m_TipsPar.Play();
        }

        /// <summary>
        /// param[0] must be a boxed float multiplier, because unboxing another numeric type throws,
        /// and param[1] is the PlaneItem. Any value other than 1 shows the effect: 1.5 shows it, 1
        /// hides it.
        /// </summary>
        void UpdateDamBufferEffect(int key, params object[] param)
        {
            if (param != null && param.Length > 1)
            {
                float value = (float)param[0];
                PlaneItem item = param[1] as PlaneItem;
                if (item == this)
                {
                    m_DamBufferEffect.SetActive(value == 1 ? false : true);
                }
            }
        }

        /// <summary>
        /// Same rule as UpdateDamBufferEffect, for the bullet speed multiplier.
        /// </summary>
        void UpdateSpeedBufferEffect(int key, params object[] param)
        {
            if (param != null && param.Length > 1)
            {
                float value = (float)param[0];
                PlaneItem item = param[1] as PlaneItem;
                if (item == this)
                {
                    m_SpeedBufferEffect.SetActive(value == 1 ? false : true);
                }
            }
        }


        /// <summary>
        /// Matches RotationFixInfo.id against this tower's index. DOKill stops earlier tweens, so a
        /// new target replaces one still turning, and each side turns to its own z over 0.3 s.
        /// </summary>
        void UpdateSubPlaneRotation(int key, params object[] param)
        {
            if (param != null && param.Length > 0)
            {
                RotationFixInfo info = (RotationFixInfo)param[0];
                if (info.id == m_Data.m_Index)
                {
                    m_SubLeft.DOKill();
                    m_SubRight.DOKill();
                    m_SubLeft.DORotate(new Vector3(0, 0, info.z1), 0.3f);
                    m_SubRight.DORotate(new Vector3(0, 0, info.z2), 0.3f);
                }
            }
        }

        /// <summary>
        /// param[0] is the visibility bool and param[1] the PlaneItem. GetComponentsInChildren also
        /// returns an Image on the root itself, so every one of them takes the current plane
        /// sprite.
        /// </summary>
        void UpdateSmallPlaneState(int key, params object[] param)
        {
            if (param != null && param.Length > 1)
            {
                PlaneItem item = param[1] as PlaneItem;
                if (item != this)
                    return;

                m_SmallPlaneRoot.gameObject.SetActive((bool)param[0]);
                var images = m_SmallPlaneRoot.GetComponentsInChildren<Image>();
                foreach (var image in images)
                    image.sprite = m_ImgPlaneIcon.sprite;
            }
        }

        void OnWaveAdd(int key, params object[] para)
        {

        }

        /// <summary>
        /// Shown level is total upgrade level minus 3, floored at 0. Speed 2 plus power 2 gives
        /// total 4 and shows "1"; a total of 2 shows "0". TowerMgr gets the unclamped total.
        /// </summary>
        void UpdataLevel()
        {
            var totalLevel = m_HandlerSpeed.Info.GetItemLevel() + m_HandlerPower.Info.GetItemLevel();

            var level = Mathf.Clamp(totalLevel - 3, 0, int.MaxValue); 
            m_TxtLevel.text = level.ToString();
            TowerMgr.S.AddTotalLevel(m_Data.m_Index, totalLevel);

            // After this clamp, the code reads totalLevel only to test for zero and to choose the
            // icon name.
            totalLevel = Mathf.Clamp(totalLevel, 0, 90);

            // Looks up the last unlocked skill data at tower level minus one; if there is none,
            // the default plane icons are used.
            TDSkillConfig unlock = TDUpgradeItemTable.GetLastUnlockSkillData(m_Data.GetLevel() - 1);
            string icon = unlock == null ? "plane_01" : unlock.planeIcon;
            string baseIcon = unlock == null ? "zuo01" : unlock.baseIcon;
            // Total 0 means no plane yet: the empty icon and the buy button show, and the upgrade
            // buttons hide.
            string iconName = totalLevel == 0 ? "p_empty" : icon;
            m_BtnPower.gameObject.SetActive(totalLevel != 0);
            m_BtnSpeed.gameObject.SetActive(totalLevel != 0);
            m_BtnBuy.gameObject.SetActive(totalLevel == 0);
            // After Init, a new icon plays the effect at the icon's scene position, scales up to 4
            // over 0.6 s, swaps the sprite at the peak and scales back to 1 over 0.6 s.
            if (m_PlaneIconName != iconName && m_Init)
            {
                EffectControl.S.PlayEffect("Plane_LevelUpEff", GameExtensions.UIPosToScenePos(GameCamMgr.S.gameplayCamera, UIMgr.S.uiRoot.uiCamera, m_ImgPlaneIcon.transform.position), true);

                DOTween.Sequence().Append(m_ImgPlaneIcon.transform.DOScale(new Vector3(4, 4, 4), 0.6f).OnComplete(() =>
                {
                    Sprite spr = m_Panel.FindSprite(iconName);
                    if (spr != null)
                    {
                        m_ImgPlaneIcon.sprite = spr;
                        m_ImgPlaneIcon.SetNativeSize();
                    }
                    m_Panel.FindSprite(baseIcon);
                })).Append(m_ImgPlaneIcon.transform.DOScale(Vector3.one, 0.6f));
            }
            // During Init the sprite is set at once, without the effect.
            if (!m_Init)
            {
                m_ImgPlaneIcon.sprite = m_Panel.FindSprite(iconName);
                m_ImgPlaneIcon.SetNativeSize();
            }

            m_PlaneIconName = iconName;
        }

        void UpdataLevelShowTxtSpeed(int count)
        {
            UpdateUpgradeTxt(TDLanguageTable.Get("Speed") + " LV+", count);
        }


        void UpdataLevelShowTxtPower(int count)
        {
            UpdateUpgradeTxt(TDLanguageTable.Get("Damage") + " LV+", count);
        }

        /// <summary>
        /// Clones the template under the same parent, makes it opaque and joins label and count
        /// ("Speed LV+" and 3 give "Speed LV+3"). Over 0.6 s it fades and rises to local Y 40, and
        /// then the clone is destroyed.
        /// </summary>
        void UpdateUpgradeTxt(string text, int count)
        {
            var obj = Instantiate(m_TxtUpgrade.gameObject);
            obj.transform.SetParent(m_TxtUpgrade.transform.parent);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = m_TxtUpgrade.transform.localPosition;
            var txt = obj.GetComponent<Text>();
            txt.rectTransform.sizeDelta = m_TxtUpgrade.rectTransform.sizeDelta;
            txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, 1);
            txt.transform.localPosition = m_TxtUpgrade.transform.localPosition;
            txt.text = string.Format("{0}{1}", text, count);
            txt.gameObject.SetActive(true);
            txt.DOFade(0, 0.6f);
            txt.transform.DOLocalMoveY(40, 0.6f).OnComplete(() =>
            {
                txt.gameObject.SetActive(false);
                txt.transform.localPosition = m_TxtUpgrade.transform.localPosition;
                Destroy(obj);
            });

            // The same count is passed on so PlaneSkillControl can check for skill unlocks.
            PlaneSkillControl.S.CheckSkillUnlcok(this, count);
        }

        /// <summary>
        /// At -1 (no skill chosen) the placeholder "Skill_02" is shown, and its size is left alone.
        /// </summary>
        void UpdatePlaneSkillSelectState(int key, params object[] param)
        {
            if (towerData.m_CurrentSkill == -1)
            {
                m_SkillIcon.sprite = m_Panel.FindSprite("Skill_02");
                return;
            }

            SkillType skillType = (SkillType)towerData.m_CurrentSkill;
            m_SkillIcon.sprite = m_Panel.FindSprite(TDUpgradeItemTable.GetIconNameBySkillType(skillType));
            m_SkillIcon.rectTransform().sizeDelta = new Vector2(41, 41);
        }

        /// <summary>
        /// Does nothing at -1. Otherwise it releases through the skill handler for the type and
        /// broadcasts OnSkillReleased with this slot and the type.
        /// </summary>
        public void ReleaseSkill()
        {
            if (m_Data.m_CurrentSkill == -1)
            {
                return;
            }

            var skillType = (SkillType)m_Data.m_CurrentSkill;
            var handler = DataClassHandler<GameData>.data.GetSkillHandler(skillType) as SkillUpgradeHandler;
            handler.ReleaseSkill(this);
            EventSystem.S.Send(EventID.OnSkillReleased, this, skillType);
        }

        /// <summary>
        /// True only while the guide hand from ShowSkillGuideHand is up; the first release clears
        /// it.
        /// </summary>
        bool m_IsOnSkillBtnGuideStep = false;

        /// <summary>
        /// Releases only when the skill is ready and time scale is at least 1. SkillPageRoot sets
        /// the scale to 0.1 while its page is open, so clicks then fall to the else branch. The
        /// plane icon button also calls this.
        /// </summary>
        void OnClickSkillBtn()
        {
            if (isSkillReady && GameTimeMgr.S.timeScale >= 1)
            {
                ReleaseSkill();
                if (m_IsOnSkillBtnGuideStep)
                {
                    m_SkillHandTips.gameObject.SetActive(false);
                    m_IsOnSkillBtnGuideStep = false;
                }
            }
            else
            {
                // The skill page opens only when a skill is already selected; either way the red
                // point and guide hand are hidden.
                if (m_Data.m_CurrentSkill != -1)
                {
                    m_Panel.OpenSkillPage(this, m_SkillPagePos);
                }
                SetRedPointState(false);
                m_SkillHandTips.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shows and hides by tweening scale to 1 or 0 over 0.2 s; the active state is not changed.
        /// </summary>
        void SetRedPointState(bool isOpen)
        {
            m_RedPointImg.transform.DOScale(isOpen ? 1 : 0, 0.2f);
        }

        /// <summary>
        /// Ignored while this tower's total level is 0. para[0] is the index and para[1] the z
        /// angle, both parsed from ToString, so any type with a numeric string works, and a
        /// non-numeric string throws.
        /// </summary>
        void UpdatePlaneRotation(int key, params object[] para)
        {
            if (TowerMgr.S.GetTotalLevel(m_Data.m_Index) == 0)
                return;

            var index = int.Parse(para[0].ToString());
            var z = float.Parse(para[1].ToString());
            if (index == m_Data.m_Index)
            {
                m_PlaneTrans.DOKill();
                m_PlaneTrans.DORotate(new Vector3(0, 0, z), 0.3f);
            }
        }

        /// <summary>
        /// Clicks both handlers with 2, then refreshes the level, icon and both upgrade buttons.
        /// The free-plane guide also calls this after 0.1 s.
        /// </summary>
        void ClickBuyTower()
        {
            m_HandlerSpeed.ClickButton(2);
            m_HandlerPower.ClickButton(2);
            UpdataLevel();
            m_BtnPower.UpdateUI();
            m_BtnSpeed.UpdateUI();
            EventSystem.S.Send(EventID.DisAbleGuideHand);
        }

        /// <summary>
        /// Asks TowerMgr to use the skill of the tower with this slot's index.
        /// </summary>
        void UserSkill()
        {
            TowerMgr.S.UseSkillByTowerId(m_Data.m_Index);
        }
    }
}
