// Stand-in for the ad network SDK (headless: no ads to show). Every rewarded ad is ready, and a
// shown ad is reported shown and rewarded on the next frame.
using System;

namespace Ixberex
{
    /// <summary>
    /// The ad placements of one ad interface.
    /// </summary>
    public class AdInterface
    {
        public bool isAdReady
        {
            get { return true; }
        }
    }

    /// <summary>
    /// The game's access to the ad network.
    /// </summary>
    public class AdsMgr : TSingleton<AdsMgr>
    {
        private readonly AdInterface m_AdInterface = new AdInterface();

        /// <summary>
        /// Set once the player has bought the no-ads upgrade; the game then skips interstitials.
        /// </summary>
        public bool isNoAdsMode;

        public void InitAllAdData()
        {
            Log.i("AdsMgr: ad network stand-in, every rewarded ad is ready");
        }

        public AdInterface GetAdInterface(string name)
        {
            return m_AdInterface;
        }
    }

    /// <summary>
    /// Shows one ad: <c>AdDisplayer.Builder().SetPlacementID(..).SetOnAdShowResultCallback(..).Show(tag)</c>.
    /// </summary>
    public class AdDisplayer
    {
        private string m_PlacementID;
        private Action<bool, bool, string> m_OnResult;

        public static AdDisplayer Builder()
        {
            return new AdDisplayer();
        }

        public AdDisplayer SetPlacementID(string placementID)
        {
            m_PlacementID = placementID;
            return this;
        }

        /// <summary>
        /// The callback gets (shown, rewarded, the tag given to <see cref="Show"/>).
        /// </summary>
        public AdDisplayer SetOnAdShowResultCallback(Action<bool, bool, string> onResult)
        {
            m_OnResult = onResult;
            return this;
        }

        /// <summary>
        /// Show even when the network says no ad is ready (every ad is ready here).
        /// </summary>
        public AdDisplayer SetForceShow(bool forceShow)
        {
            return this;
        }

        /// <summary>
        /// Reports the ad shown and rewarded on the next frame, in unscaled time.
        /// </summary>
        public void Show(string tag)
        {
            Log.i(string.Format("AdDisplayer: ad {0} shown ({1})", m_PlacementID, tag));
            Action<bool, bool, string> onResult = m_OnResult;
            if (onResult != null)
            {
                Timer.S.Post2Really(count => onResult(true, true, tag), 0);
            }
        }
    }
}
