/*
 * Holds the const table's values: the metadata hands Parse to the table loader, which refills the
 * dictionary, and each query looks up key.ToString(), so an enum member finds the row with its
 * name.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Ixberex
{
    /// <summary>
    /// The table <c>const</c> (columns Key, Value): values by the name of an enum member.
    /// </summary>
    public static class TDConstTable
    {
        private static readonly TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "const");
        private static readonly Dictionary<string, string> m_Values = new Dictionary<string, string>();

        public static TDTableMetaData metaData
        {
            get { return m_MetaData; }
        }

        public static string QueryString<T>(T key, string defaultValue = "")
        {
            string value;
            return m_Values.TryGetValue(key.ToString(), out value) ? value : defaultValue;
        }

        public static int QueryInt<T>(T key)
        {
            string value;
            // A missing key gives 0, but a value that is present and not a number throws.
            return m_Values.TryGetValue(key.ToString(), out value) ? int.Parse(value, CultureInfo.InvariantCulture) : 0;
        }

        public static float QueryFloat<T>(T key)
        {
            string value;
            return m_Values.TryGetValue(key.ToString(), out value) ? float.Parse(value, CultureInfo.InvariantCulture) : 0;
        }

        /// <summary>
        /// Each call replaces every value held before.
        /// </summary>
        public static void Parse(byte[] fileData)
        {
            KeyValueTable.Parse(fileData, m_Values);
        }
    }
}
