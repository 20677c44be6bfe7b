/*
 * Fills the caller's dictionary from a two-column table file: the reader maps the file's columns
 * to Key (0) or Value (1), and each row's trimmed key is stored with its value.
 */
using System.Collections.Generic;

namespace Ixberex
{
    /// <summary>
    /// Reads a two-column table (Key, Value) into a dictionary, for the const and language tables.
    /// </summary>
    internal static class KeyValueTable
    {
        public static void Parse(byte[] fileData, Dictionary<string, string> values)
        {
            // Clearing first makes a second parse replace the old entries instead of merging with
            // them.
            values.Clear();
            DataStreamReader reader = new DataStreamReader(fileData);
            Dictionary<string, int> headIndex = new Dictionary<string, int>(2);
            headIndex.Add("Key", 0);
            headIndex.Add("Value", 1);
            int[] fieldIndex = reader.GetFieldIndex(headIndex);
            int rowCount = reader.GetRowCount();
            for (int i = 0; i < rowCount; i++)
            {
                string key = null;
                // A row with no value column keeps the empty string as its value.
                string value = string.Empty;
                int column;
                while ((column = reader.MoreFieldOnRow()) != -1)
                {
                    if (fieldIndex[column] == 0)
                    {
                        key = reader.ReadString().Trim();
                    }
                    else
                    {
                        // Any column not mapped to Key is read as the value, untrimmed.
                        value = reader.ReadString();
                    }
                }
                if (!string.IsNullOrEmpty(key))
                {
                    // A later row with the same key overwrites the earlier one.
                    values[key] = value;
                }
            }
        }
    }
}
