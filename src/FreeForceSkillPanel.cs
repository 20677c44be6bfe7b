/*
 * Offers a free Force skill in return for a rewarded ad. The ad button shows an ad for the
 * MainReward placement. Only when that ad both shows and rewards does the callback take the Force
 * skill handler from game data and release it. The close button just hides the panel with
 * animation, and the panel closes itself after hiding.
 */
using UnityEngine;
using UnityEngine.UI;
using Ixberex;

namespace SydaTia.Game
{
    public class FreeForceSkillPanel : AbstractAnimPanel
    {
        [SerializeField]
        private Button m_BtnAD = null;
        [SerializeField]
        private Button m_BtnClose = null;

        protected override void OnUIInit()
        {
            base.OnUIInit();

            m_BtnAD.onClick.AddListener(OnADBtnClick);
            m_BtnClose.onClick.AddListener(HideSelfWithAnim);
        }

        private void OnADBtnClick()
        {
            if (!AdsMgr.S.GetAdInterface("Reward0").isAdReady)
            {
                FloatMessage.S.ShowMsg("No AD");
            }

            AdDisplayer.Builder()
                .SetOnAdShowResultCallback(OnAdFinishedEvent)
                .SetForceShow(true)
                .SetPlacementID("MainReward")
                .Show("FreeForceSkill");
        }

        private void OnAdFinishedEvent(bool isShowSuccess, bool isRewardSuccess, string rewardID)
        {
            // The handler is cast to SkillForceUpgradeHandler and released with a null argument,
            // and this path leaves the panel open.
            if (isRewardSuccess && isShowSuccess)
            {
                (DataClassHandler<GameData>.data.GetSkillHandler(SkillType.Skill_Force) as SkillForceUpgradeHandler).ReleaseSkill(null);
            }
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }
    }
}
