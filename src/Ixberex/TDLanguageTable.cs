using System.Collections.Generic;

namespace Ixberex
{
    /// <summary>
    /// The table <c>language</c> (columns Key, Value): the texts shown for keys.
    /// </summary>
    public static class TDLanguageTable
    {
        private static readonly TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "language");
        private static readonly Dictionary<string, string> m_Texts = new Dictionary<string, string>();

        public static TDTableMetaData metaData
        {
            get { return m_MetaData; }
        }

        /// <summary>
        /// The text of the key, or the key itself (logged) when the table has none.
        /// </summary>
        public static string Get(string key)
        {
            string text;
            if (m_Texts.TryGetValue(key, out text))
            {
                return text;
            }
            Log.w("TDLanguageTable: no text for " + key);
            return key;
        }

        public static void Parse(byte[] fileData)
        {
            KeyValueTable.Parse(fileData, m_Texts);
        }
    }
}
