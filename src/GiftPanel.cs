/*
 * Shows a gift coin reward that is granted only by watching a rewarded ad. The amount is computed
 * once when the panel opens and shown in two labels. A successful ad result consumes one gift,
 * adds the coins, spawns coin effects, hides the panel and resets the gift timer. The close button
 * appears after two seconds and only hides the panel, so it grants nothing.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class GiftPanel : AbstractAnimPanel
    {
        [SerializeField] private Button m_BtnDoubleAd;
        [SerializeField] private Button m_BtnClose;
        [SerializeField] private Text m_TxtCoin;
        [SerializeField] private Text m_TxtCoinDouble;

        /// <summary>
        /// The reward is computed on open, and each grant in GetReward multiplies this stored value
        /// rather than recomputing it.
        /// </summary>
        private BigInteger m_RewardCoin;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnDoubleAd.onClick.AddListener(ClickDoubleReward);
            m_BtnClose.onClick.AddListener(HideSelfWithAnim);
        }


        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            m_RewardCoin = new BigInteger(TowerMgr.S.CalGiftRewardCoin(true));
            m_TxtCoin.text = BigIntToShortHelper.BigToShortString(m_RewardCoin, "\n");
            m_TxtCoinDouble.text = string.Format("+{0}", BigIntToShortHelper.BigToShortString(m_RewardCoin,"\n"));
            
            m_BtnClose.gameObject.SetActive(false);
            this.CallWithDelay(() => { m_BtnClose.gameObject.SetActive(true); }, 2f);
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            this.CloseSelfPanel();
        }

        private void ClickDoubleReward()
        {
            if (!AdsMgr.S.GetAdInterface("Reward0").isAdReady)
            {
                FloatMessage.S.ShowMsg("No AD");
            }
            
            AdDisplayer.Builder().SetOnAdShowResultCallback(OnAdFinishedEvent).
                SetForceShow(true).SetPlacementID("MainReward")
                .Show("GiftRewardPanel");
        }
        
        private void OnAdFinishedEvent(bool isShowSuccess, bool isRewardSuccess, string rewardID)
        {
            if (isShowSuccess && isRewardSuccess)
            {
                // Rate 1 grants exactly the amount shown on the panel.
                GetReward(1);
            }
        }

        /// <summary>
        /// rate scales both coins and effects: with rate 2, a reward of 500 would add 1000 coins
        /// and spawn 20 coin effects instead of 10.
        /// </summary>
        private void GetReward(int rate = 1)
        {
            DataClassHandler<GameData>.data.CostGiftCount(1);
            PlayerInfoMgr.AddCoins(m_RewardCoin * rate);
            HideSelfWithAnim();
            SpawnMgr.S.CreateCoins(Vector3.zero, 10 * rate);
            DataClassHandler<GameData>.data.ResetGiftTime();
        }
    }
}
