using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// Shows the price (or MAX when there is no next level), the free level-up mark, and lets the
    /// button be pressed while the upgrade can be taken.
    /// </summary>
    public class PriceButtonUpdater : ButtonUpdater
    {
        public override void UpdateButtonUI(UpgradeButton button, UpgradeHandler handler)
        {
            // Prestige-style prices are -1 past the last level; skills end at MAX_SKILL_LEVEL.
            bool isMax = handler.Price < 0 || (handler is SkillUpgradeHandler && handler.Info.GetItemLevel() >= TDUpgradeItemTable.MAX_SKILL_LEVEL);
            button.m_TxtPrice.text = isMax ? "MAX" : BigIntToShortHelper.BigToShortString(new BigInteger(handler.Price), "\n", BigIntToShortHelper.ShortType.ShortLine);
            button.m_ImgFreeLevelUp.gameObject.SetActive(handler.freeLevelUpAvaliable);
            button.m_TxtFreeLeveUp.gameObject.SetActive(handler.freeLevelUpAvaliable);
            button.m_BtnAction.interactable = handler.isActionAble;
        }
    }
}
