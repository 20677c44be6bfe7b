using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// Shows the coins bank; a rewarded ad moves the bank into the coins.
    /// </summary>
    public class CoinsBankPanel : AbstractAnimPanel
    {
        [SerializeField] private Text m_TxtBankCoins;
        [SerializeField] private Button m_BtnCollect;
        [SerializeField] private Button m_BtnClose;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnCollect.onClick.AddListener(ClickCollect);
            m_BtnClose.onClick.AddListener(HideSelfWithAnim);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // The bank keeps filling while the panel is open.
            this.RegisterEvent(EventID.OnBankCoinsChange, UpdateBankCoins);
            UpdateBankCoins(0);
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            this.CloseSelfPanel();
        }

        private void UpdateBankCoins(int key, params object[] param)
        {
            m_TxtBankCoins.text = BigIntToShortHelper.BigToShortString(DataClassHandler<GameData>.data.GetBankCoinsNum(), "\n");
        }

        private void ClickCollect()
        {
            AdDisplayer.Builder().SetOnAdShowResultCallback(OnAdFinishedEvent).
                SetForceShow(true).SetPlacementID("MainReward")
                .Show("CoinsBankPanel");
        }

        private void OnAdFinishedEvent(bool isShowSuccess, bool isRewardSuccess, string rewardID)
        {
            if (isShowSuccess && isRewardSuccess)
            {
                // The bank is emptied before the coins are added, so the coin listeners already
                // see an empty bank.
                GameData data = DataClassHandler<GameData>.data;
                BigInteger bank = data.GetBankCoinsNum();
                data.bankCoins = "0";
                PlayerInfoMgr.AddCoins(bank, true);
                EventSystem.S.Send(EventID.OnBankCoinsChange);
                HideSelfWithAnim();
            }
        }
    }
}
