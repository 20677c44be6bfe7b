/*
 * A list row for one prestige upgrade. It colors itself by row parity, shows the upgrade icon, a
 * title with the level and a subtitle with the current gain. It also hands the handler to an
 * UpgradeButton whose refreshes redraw these labels.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
using Helper = Ixberex.Helper;

namespace SydaTia.Game
{
    public class PrestigeItem : IUListItemView
    {
        [SerializeField] private Image m_ImgIcon;
        [SerializeField] private Text m_TxtTitle;
        [SerializeField] private Text m_TxtSub;
        [SerializeField] private UpgradeButton m_UpgradeButton;
        [SerializeField] private Color[] m_Colors;
        [SerializeField] private Image m_CellBg;
        private UpgradeHandler m_Handler;

        public void SetData(UpgradeHandler handler, AbstractPanel parent, int id)
        {
            // Even ids take the first color and odd ids the second, which gives alternating rows.
            m_CellBg.color = id%2==0?m_Colors[0]:m_Colors[1];
            m_ImgIcon.sprite = parent.FindSprite(handler.data.icon);
            m_ImgIcon.SetNativeSize();
            m_Handler = handler;
            UpdateLevel();
            m_UpgradeButton.SetHandler(handler, id);
            m_UpgradeButton.OnUpdateUI = () =>
            {
                UpdateLevel();
            };
        }

        private void UpdateLevel()
        {
            int level = m_Handler.Info.GetItemLevel();
            // valueRate holds one value per level, separated by '|': with "1.5|2|3", level 2 shows
            // 2 and level 0 shows 0.
            string gain = (level > 0)
                ? Helper.String2ListFloat(m_Handler.data.valueRate, "|")[m_Handler.Info.GetItemLevel() - 1].ToString()
                : "0";
            m_TxtTitle.text = string.Format(m_Handler.data.des, m_Handler.Info.GetItemLevel());
            m_TxtSub.text = string.Format(m_Handler.data.subDes, gain);
        }
    }
}
