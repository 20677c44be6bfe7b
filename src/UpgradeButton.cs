/*
 * Drives one upgrade button for an UpgradeHandler. SetHandler binds the handler and subscribes to
 * coin, diamond and free-upgrade events and to the handler's price changes. It also picks the
 * ButtonUpdater named in the handler data. Every refresh goes through UpdateUI, which lets that
 * updater draw the button, runs the OnUpdateUI hook and decides whether the bank button shows. A
 * free-upgrade event for this button flies an icon from the scene position to the button, then
 * marks the free level-up available.
 */
using System;
using DG.Tweening;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class UpgradeButton : MonoBehaviour
    {
        public Image m_FlyImgFree = null;
        public Image m_ImgFreeLevelUp = null;
        public Text m_TxtFreeLeveUp = null;
        public Button m_BtnAction = null;
        public Text m_TxtPrice = null;
        /// <summary>
        /// An extra refresh hook run after each UpdateUI, which owners such as list rows use to
        /// redraw their own labels.
        /// </summary>
        public Action OnUpdateUI;

        public Image m_ImgMask;

        public Image m_ImgFill;
        public Button m_GiftADBtn;

        private UpgradeHandler m_Handler;
        private ButtonUpdater m_BtnUpdater = null;
        private int m_Id;

        private void Awake()
        {
            if (m_GiftADBtn != null)
            {
                m_GiftADBtn.onClick.AddListener(OnClickGiftADBtn);
            }
        }


        private void OnClickGiftADBtn()
        {
            // The bank panel opens only when the bank holds coins; otherwise the tap does nothing.
            if (DataClassHandler<GameData>.data.GetBankCoinsNum() > 0)
            {
                UIMgr.S.OpenTopPanel(UIID.CoinsBankPanel);
                UpdateUI();    
            }
        }

        public void SetHandler(UpgradeHandler handler, int id)
        {
            // A child named Mask, if present, overrides the m_ImgMask set in the inspector.
            Transform maskTs = transform.Find("Mask");
            if (maskTs != null)
            {
                m_ImgMask = maskTs.GetComponent<Image>();
            }
            m_Id = id;
            EventSystem.S.Register(EventID.OnCoinsAdd, OnCoinsAdd);
            EventSystem.S.Register(EventID.UpdateRelifeDiamond, UpdateRelifeDiamond);
            EventSystem.S.Register(EventID.FreeUpgradeTrigger, FreeUpgradeTrigger);
            m_BtnAction.onClick.AddListener(ClickBtnUpgrade);
            m_Handler = handler;
            m_Handler.On_ActionUpdatePrice += OnUpdatePrice;

            // The updater must be set before UpdateUI, which calls it unconditionally.
            m_BtnUpdater = ButtonUpdater.GetUpdater(handler.data.buttonUpdater);
            UpdateUI();
        }

        private void OnDestroy()
        {
            EventSystem.S.UnRegister(EventID.OnCoinsAdd, OnCoinsAdd);
            EventSystem.S.UnRegister(EventID.UpdateRelifeDiamond, UpdateRelifeDiamond);
            EventSystem.S.UnRegister(EventID.FreeUpgradeTrigger, FreeUpgradeTrigger);
            // m_Handler stays null if SetHandler was never called.
            if (m_Handler != null)
            {
                m_Handler.On_ActionUpdatePrice -= OnUpdatePrice;
            }
        }

        private void ClickBtnUpgrade()
        {
            m_Handler.ProcessClickAction();
            if (m_ImgFill != null)
            {
                // Stops any running tween on the fill image's transform.
                m_ImgFill.transform.DOKill();
            }
        }

        private void OnUpdatePrice()
        {
            UpdateUI();
        }

        public void UpdateUI()
        {
            m_BtnUpdater.UpdateButtonUI(this, m_Handler);
            if (OnUpdateUI != null)
            {
                OnUpdateUI();
            }

            if (m_GiftADBtn != null)
            {
                // The bank button is shown only when the upgrade cannot be bought right now and
                // the bank holds coins.
                m_GiftADBtn.gameObject.SetActive(!m_Handler.isActionAble && DataClassHandler<GameData>.data.GetBankCoinsNum() > 0);
            }
        }

        private void OnCoinsAdd(int key, params object[] para)
        {
            UpdateUI();
        }

        private void UpdateRelifeDiamond(int key, params object[] para)
        {
            UpdateUI();
        }

        private void FreeUpgradeTrigger(int key, params object[] para)
        {
            // The event arguments are the button id, the item id and a scene position string; only
            // the button matching both ids reacts.
            int id = int.Parse(para[0].ToString());
            int itemId = int.Parse(para[1].ToString());
            if (m_Id == id && m_Handler.Info.m_ItemID == itemId)
            {
                Vector3 sPos = Helper.String2Vector3(para[2].ToString());

                GameExtensions.ScenePosition2UIPosition(GameCamMgr.S.gameplayCamera,
                    UIMgr.S.uiRoot.uiCamera, sPos, m_FlyImgFree.transform);
                m_FlyImgFree.transform.DOMove(transform.position, 0.5f).OnComplete(() =>
                {
                    // The fly icon is parked far off-screen until the next trigger.
                    m_FlyImgFree.transform.position = new Vector3(-10000, -10000, -10000);
                    m_Handler.freeLevelUpAvaliable = true;
                    UpdateUI();
                    if (m_ImgFill != null)
                    {
                        m_ImgFill.fillAmount = 1;
                    }
                });
            }
        }
    }
}
