/*
 * Shows a continue offer with the current wave's HP as a percentage and a fill bar that drains
 * from full to empty over four seconds. When the bar empties, ClickSkip starts the level, which is
 * the same thing the close button does. The close button appears only after two seconds. A
 * rewarded ad that both shows and rewards instead restarts the level. Either path hides the panel,
 * which closes itself once the hide animation ends.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixberex;
using DG.Tweening;

namespace SydaTia.Game
{
    public class ContinuePanel : AbstractAnimPanel
    {
        [SerializeField] private Button m_BtnClose = null;
        [SerializeField] private Button m_BtnContinue = null;
        [SerializeField] private Text m_CurrentPercent = null;
        [SerializeField] private Image m_ImgFill = null;

        protected override void OnUIInit()
        {
            base.OnUIInit();

            m_BtnClose.onClick.AddListener(ClickSkip);
            m_BtnContinue.onClick.AddListener(ClickAdContinue);

        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            m_ImgFill.transform.DOKill();
            // Resetting the fill to full before tweening gives each opening a fresh four-second
            // countdown from 1 to 0.
            m_ImgFill.fillAmount = 1f;

            m_ImgFill.DOFillAmount(0, 4).OnComplete(() =>
            {
                ClickSkip();
            });

            // The close button stays hidden for the first two of the countdown's four seconds and
            // is re-enabled through CallWithDelay.
            m_BtnClose.gameObject.SetActive(false);

            this.CallWithDelay(() =>
            {
                m_BtnClose.gameObject.SetActive(true);
            }, 2);

            // CurrentWaveHpPer is read as a fraction and truncated, so 0.756 becomes 75.6 and
            // shows as 75%.
            m_CurrentPercent.text = string.Format("{0}%", (int)(SpawnMgr.S.CurrentWaveHpPer * 100d));
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            // Closing here means both the skip path and the ad path end with the panel closed.
            CloseSelfPanel();
        }

        private void ClickSkip()
        {
            // Stops the countdown so that, after the close button, its completion does not start
            // the wave a second time.
            m_ImgFill.DOKill();
            LevelMgr.S.LevelStart();
            HideSelfWithAnim();
        }

        private void ClickAdContinue()
        {
            if (!AdsMgr.S.GetAdInterface("Reward0").isAdReady)
            {
                FloatMessage.S.ShowMsg("No AD");
            }

            AdDisplayer.Builder()
                .SetOnAdShowResultCallback(OnAdFinishedEvent)
                .SetForceShow(true)
                .SetPlacementID("MainReward")
                .Show("ContinuePanel");
        }

        private void OnAdFinishedEvent(bool isShowSuccess, bool isRewardSuccess, string rewardID)
        {
            if (isShowSuccess && isRewardSuccess)
            {
                // Killing the fill tween keeps the countdown's completion from also calling
                // LevelStart after ReStartLevel.
                m_ImgFill.DOKill();
                LevelMgr.S.ReStartLevel();
                HideSelfWithAnim();
            }
        }
    }
}
