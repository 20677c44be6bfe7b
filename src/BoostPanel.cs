/*
 * Offers a boost in exchange for a rewarded ad. The opener passes a callback, and the ad button
 * requests an ad through AdDisplayer. When the ad is both shown and rewarded, the panel stamps the
 * boost start time into GameData, saves it, hides itself and runs the callback. The close button
 * stays hidden for the first two seconds, and once the hide animation ends the panel closes
 * itself.
 */
using System;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class BoostPanel : AbstractAnimPanel
    {
        [SerializeField] private Button m_BtnAd ;
        [SerializeField] private Button m_BtnClose ;
        /// <summary>
        /// Set from the first open argument and invoked only after a rewarded ad succeeds.
        /// </summary>
        private Action m_CallBack;
        protected override void OnUIInit()
        {
            base.OnUIInit();
            this.m_BtnAd.onClick.AddListener(ClickAd);
            this.m_BtnClose.onClick.AddListener(HideSelfWithAnim);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // Callers must pass at least one argument, which is the Action to run when the boost
            // is granted.
            m_CallBack = args[0] as Action;
            m_BtnClose.gameObject.SetActive(false);
            this.CallWithDelay(() => { m_BtnClose.gameObject.SetActive(true); }, 2f);
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            this.CloseSelfPanel();
        }

        private void ClickAd()
        {
            if (!AdsMgr.S.GetAdInterface("Reward0").isAdReady)
            {
                FloatMessage.S.ShowMsg("No AD");
            }
            
            AdDisplayer.Builder().SetOnAdShowResultCallback(OnAdFinishedEvent).
                SetForceShow(true).SetPlacementID("MainReward")
                .Show("BoostRewardPanel");
        }
        
        private void OnAdFinishedEvent(bool isShowSuccess, bool isRewardSuccess, string rewardID)
        {
            if (isShowSuccess && isRewardSuccess)
            {
                HideSelfWithAnim();
                DataClassHandler<GameData>.data.boostTimeStap = GameExtensions.GetTimeStamp();
                DataClassHandler<GameData>.data.UpdateBoostTime();
                DataClassHandler<GameData>.Save(false); 
                m_CallBack();
            }
        }
    }
}
