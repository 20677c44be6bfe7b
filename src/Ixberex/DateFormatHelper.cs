namespace Ixberex
{
    /// <summary>
    /// Times for display.
    /// </summary>
    public static class DateFormatHelper
    {
        /// <summary>Seconds as "mm:ss" (minutes go past 59 rather than adding hours).</summary>
        public static string FormatTime(int seconds)
        {
            return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
        }
    }
}
