/*
 * Shop panel. OnUIInit allocates a resource loader once, wires the close button and sets the
 * grid's cell renderer. Each time the panel opens, it shows a mask panel and subscribes to
 * purchase and back events. Closing plays the cancel sound and the hide animation, after which
 * OnPanelHideComplete closes the panel.
 */
using UnityEngine;
using DG.Tweening;
using Ixberex;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class ShopPanel : AbstractAnimPanel
    {
        #region Inspector
        [SerializeField]
        private Button m_BtnClose;
        [SerializeField]
        private Text m_TxtSubTitle;
        [SerializeField]
        private UGridListView m_ItemListView;
         #endregion
         #region Field
        /// <summary>
        /// Created under the name ShopLoader on the first init only; later inits reuse it.
        /// </summary>
        private ResLoader m_Loader;
         #endregion
        #region Unity
        protected override void OnUIInit()
        {
            base.OnUIInit();
            if (m_Loader == null)
                m_Loader = ResLoader.Allocate("ShopLoader");
            m_BtnClose.onClick.AddListener(CloseSlef);
            m_ItemListView.SetCellRenderer(OnCellRenderer);
            
        }
        /// <summary>
        /// 面板每次打开的时候，执行 Show 之后，关闭动画之前
        /// </summary>
        /// <param name="args"></param>
        ///  


        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);

            // Opens EngineUI's mask panel as a panel that depends on this one.
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel, -1);
            RegisterEvent<EventID>(EventID.OnItemPurchased, OnItemPurchased);
            RegisterEvent<EventID>(EventID.OnManagedBack, OnBack);
        }
        /// <summary>
        /// 面板被关闭后执行的动作
        /// </summary>
        protected override void OnClose()
        {
            base.OnClose();
        }
        /// <summary>
        ///  面板隐藏动画播放完成后执行
        /// </summary>
        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }

         
        private void OnCellRenderer(Transform root, int index)
        {


        }
        #endregion
        #region Private
        /// <summary>
        /// 处理一些特殊事件
        /// </summary>
        /// <param name="key"></param>
        /// <param name="param"></param>
        private void OnBack(int key, params object[] param)
        {
            // Back events carry a UI id as their first parameter; events without parameters are
            // ignored.
            if (param != null && param.Length > 0)
            {
                // The id is parsed through ToString, so both int and string ids work, and a
                // non-numeric value throws FormatException. Only the panel whose uiID matches
                // hides itself, so a back event meant for another panel leaves this one open.
                int backUID = int.Parse(param[0].ToString());
                //是否是自己
                if (this.uiID == backUID)
                    this.HideSelfWithAnim();
            }
        }
        /// <summary>
        /// 关闭自己
        /// </summary>
        private void CloseSlef()
        {
            // The cancel sound name comes from the constant table, with an empty string as the
            // default.
            AudioMgr.S.PlaySound(TDConstTable.QueryString(ConstType.SOUND_CANCEL, string.Empty));
            HideSelfWithAnim();
        }
        /// <summary>
        /// 奖励列表点击回调
        /// </summary>
        /// <param name="key"></param>
        /// <param name="param"></param>
        private void OnItemPurchased(int key, params object[] param)
        {

        }
        #endregion




    }
}
