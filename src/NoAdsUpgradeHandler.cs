/*
 * A prestige-priced upgrade that also switches on no-ads mode once the purchased level has been
 * added.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class NoAdsUpgradeHandler : PrestigesUpgradeHandler
    {
        public override void ClickButton(int levelCount = 1)
        {
            base.ClickButton(levelCount);
            AdsMgr.S.isNoAdsMode = true;
        }
    }
}
