/*
 * Registers UI panel entries in UIDataTable, pairing each enum ID with a resource path under a
 * shared prefix. RegisterStaticPanel is a static entry point for the logo and in-game panels, with
 * AB mode set to false. OnComAwake registers common, guide, SDK and a few game panels, with AB
 * mode set to true. Both paths call InitUIPath first, so the prefixes are set whichever runs
 * first.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class UIDataModule : AbstractModule
	{
        public UIDataModule()
        {
        }

        public static void RegisterStaticPanel() 
	    {
	        InitUIPath();

	        // Each batch sets the mode immediately before its AddPanelData calls.
	        UIDataTable.SetABMode(false);
            UIDataTable.AddPanelData<UIID>(UIID.LogoPanel, null, "LogoPanel/LogoPanel", true, 0);
            UIDataTable.AddPanelData<UIID>(UIID.GamingPanel, null, "GamePanel/GamingPanel", true, 1);
            UIDataTable.AddPanelData<UIID>(UIID.WaveAnimPanel, null, "GamePanel/WaveAnimPanel", true, 1);
            UIDataTable.AddPanelData<UIID>(UIID.PrestigePanel, null, "GamePanel/PrestigePanel", true, 1);
            UIDataTable.AddPanelData<UIID>(UIID.SettingPanel, null, "GamePanel/SettingPanel", true, 1);
            UIDataTable.AddPanelData<UIID>(UIID.GiftPanel, null, "GamePanel/GiftPanel", true, 1);
            UIDataTable.AddPanelData<UIID>(UIID.BoostPanel, null, "GamePanel/BoostPanel", true, 1);
            UIDataTable.AddPanelData<UIID>(UIID.ContinuePanel, null, "GamePanel/ContinuePanel", true, 1);
            UIDataTable.AddPanelData<UIID>(UIID.SkillUpgradePanel, null, "GamePanel/SkillUpgradePanel", true, 1);
            UIDataTable.AddPanelData<UIID>(UIID.OfflineRewardPanel, null, "GamePanel/OfflineRewardPanel", true, 1);
            UIDataTable.AddPanelData<UIID>(UIID.SpeedUpPanel, null, "GamePanel/SpeedUpPanel", true, 1);
            UIDataTable.AddPanelData<UIID>(UIID.FreeForceSkillPanel, null, "GamePanel/FreeForceSkillPanel", true, 1);
            UIDataTable.AddPanelData<UIID>(UIID.RangTipsPanel, null, "GamePanel/RangTipsPanel", true, 1);
            UIDataTable.AddPanelData<UIID>(UIID.CoinsBankPanel, null, "GamePanel/CoinsBankPanel", true, 1);
        }

        /// <summary>
        /// Sets the prefixes before registering, because the registered paths are relative to them.
        /// </summary>
        protected override void OnComAwake()
		{
            InitUIPath();

            RegisterAllPanel();
		}

		/// <summary>
		/// Both prefixes are format strings whose {0} placeholder stands for a panel's relative
		/// path, such as "Common/MsgBoxPanel".
		/// </summary>
		private static void InitUIPath()
		{
			//设置路径
			PanelData.PREFIX_PATH = "Resources/UI/Panels/{0}";
			PageData.PREFIX_PATH = "Resources/UI/Panels/{0}";
		}

	    /// <summary>
	    /// Registers entries keyed by three enum types, EngineUI, SDKUI and UIID, through the
	    /// generic AddPanelData.
	    /// </summary>
	    private void RegisterAllPanel()
	    {

		    UIDataTable.SetABMode(true);
            UIDataTable.AddPanelData<EngineUI>(EngineUI.FloatMessagePanel, null, "Common/FloatMessagePanel", true, 1);
            UIDataTable.AddPanelData<EngineUI>(EngineUI.MsgBoxPanel, null, "Common/MsgBoxPanel", true, 1);
            UIDataTable.AddPanelData<EngineUI>(EngineUI.HighlightMaskPanel, null, "Guide/HighlightMaskPanel", true, 0);
            UIDataTable.AddPanelData<EngineUI>(EngineUI.GuideHandPanel, null, "Guide/GuideHandPanel", true, 0);
            UIDataTable.AddPanelData<EngineUI>(EngineUI.MaskPanel, null, "Common/MaskPanel", true, 1);
            UIDataTable.AddPanelData<EngineUI>(EngineUI.ColorFadeTransition, null, "Common/ColorFadeTransition", true, 1);
            // AdDisplayer is the only entry in this module that passes false for the fourth
            // argument.
            UIDataTable.AddPanelData<SDKUI>(SDKUI.AdDisplayer, null, "Common/AdDisplayer", false, 1);
            UIDataTable.AddPanelData<SDKUI>(SDKUI.OfficialVersionAdPanel, null, "OfficialVersionAdPanel", true, 0);
            UIDataTable.AddPanelData<UIID>(UIID.GuideWordsPanel, null, "GamePanel/GuideWordsPanel", true, 0);
            UIDataTable.AddPanelData<UIID>(UIID.WorldUIPanel, null, "GamePanel/WorldUIPanel", true, 1);
            UIDataTable.AddPanelData<UIID>(UIID.LoadingPanel, null, "GamePanel/LoadingPanel", true, 1);
            UIDataTable.AddPanelData<UIID>(UIID.RatePanel, null, "GamePanel/RatePanel", true, 1);
	    }
	}
}
