/*
 * Offers the coins earned while offline, passed as the first open argument, and pauses game time
 * while the panel is open. Closing or choosing single grants that amount with five coin effects. A
 * rewarded ad grants twice the amount with ten effects and then closes the panel. OnClose clears
 * the stored amount and runs the TimeScale setter again.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class OfflineRewardPanel : AbstractAnimPanel
    {
        [SerializeField] private Button m_BtnClose;
        [SerializeField] private Button m_BtnSingle;
        [SerializeField] private Button m_BtnDouble;
        
        [SerializeField] private Text m_RewardDesLable;          
        [SerializeField] private Text m_TxtDouble; 
        [SerializeField] private Text m_TxtSingle; 

        /// <summary>
        /// -1 means no amount has been supplied, and it is restored on each close.
        /// </summary>
        private long m_RewardCoinsNum = -1;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(OnClickCloseBtn);
            m_BtnDouble.onClick.AddListener(OnClickDoubleBtn);
            m_BtnSingle.onClick.AddListener(OnClickCloseBtn);
        }

        private void OnClickDoubleBtn()
        {
            if (!AdsMgr.S.GetAdInterface("Reward0").isAdReady)
            {
                FloatMessage.S.ShowMsg("No AD");
            }

            AdDisplayer.Builder().SetOnAdShowResultCallback(OnAdFinishedEvent).
                SetForceShow(true).SetPlacementID("MainReward")
                .Show("OffineRewardPanel");
        }
        
        private void OnAdFinishedEvent(bool isShowSuccess, bool isRewardSuccess, string rewardID)
        {
            if (isShowSuccess && isRewardSuccess)
            {
                // An amount of 1500 adds 3000 here, which is the figure shown on the double label.
                PlayerInfoMgr.AddCoins(new BigInteger(m_RewardCoinsNum * 2));
                SpawnMgr.S.CreateCoins(Vector3.zero, 10);
                CloseSelfPanel();
            }
        }

        private void OnClickCloseBtn()
        {
            PlayerInfoMgr.AddCoins(new BigInteger(m_RewardCoinsNum));
            // Both the close and single buttons end here, so dismissing the panel still pays the
            // single amount.
            SpawnMgr.S.CreateCoins(Vector3.zero, 5);
            CloseSelfPanel();
        }

        protected void UpdateUI()
        {
            BigInteger num = new BigInteger(m_RewardCoinsNum);
            m_RewardDesLable.text = BigIntToShortHelper.BigToShortString(num,"\n");
            m_TxtSingle.text = BigIntToShortHelper.BigToShortString(num,"\n");
            m_TxtDouble.text = BigIntToShortHelper.BigToShortString(num*2,"\n");
        }
        
        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // Without arguments, the labels keep their earlier text and the amount stays at its
            // last value.
            if (args != null && args.Length > 0)
            {
                m_RewardCoinsNum = long.Parse(args[0].ToString());
                UpdateUI();    
            }

            m_BtnClose.gameObject.SetActive(false);
            this.CallWithDelay(() => { m_BtnClose.gameObject.SetActive(true); }, 2f);
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            GameTimeMgr.S.timeScale = 0;
        }

        protected override void OnClose()
        {
            m_RewardCoinsNum = -1;
            // Assigning the property its own current value runs its setter again, after OnOpen set
            // the timeScale member to 0.
            GameTimeMgr.S.TimeScale = GameTimeMgr.S.TimeScale; 
            base.OnClose();
        }
    }
}
