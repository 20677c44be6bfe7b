using System;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// The daily sign-in record kept in the save: the days played after the first (-1 for no
    /// record) and the last day counted.
    /// </summary>
    public class SignData
    {
        public int passDay = -1;
        public string lastDay;

        /// <summary>
        /// Starts the record today.
        /// </summary>
        public void StartRecord()
        {
            passDay = 0;
            lastDay = Today();
        }

        /// <summary>
        /// On a new day since the last one counted, raises passDay and reports it.
        /// </summary>
        public void CheckPassDay()
        {
            string today = Today();
            if (today == lastDay)
            {
                return;
            }
            lastDay = today;
            passDay++;
            DataAnalysisMgr.S.CustomEventDailySingle("PassDay_" + passDay);
        }

        /// <summary>
        /// Today's date by the local clock, as the save keeps days.
        /// </summary>
        internal static string Today()
        {
            return DateTime.Now.ToString("yyyy-MM-dd");
        }
    }
}
