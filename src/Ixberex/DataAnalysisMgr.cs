// Stand-in for the analytics SDK (headless: nothing to report to). Events are logged.

namespace Ixberex
{
    /// <summary>
    /// The game's analytics events.
    /// </summary>
    public class DataAnalysisMgr : TSingleton<DataAnalysisMgr>
    {
        /// <summary>
        /// An event counted at most once a day per player.
        /// </summary>
        public void CustomEventDailySingle(string eventName)
        {
            Log.i("DataAnalysisMgr: event " + eventName);
        }
    }
}
