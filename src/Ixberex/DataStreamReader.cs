using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Ixberex
{
    /// <summary>
    /// Reads a table: tab-separated UTF-8 text whose first row holds the column headers. Rows are
    /// read in order, field by field: <see cref="MoreFieldOnRow"/> moves to the next column that a
    /// field reads (see <see cref="GetFieldIndex"/>), and the Read methods read it. Empty cells read
    /// as 0 or "".
    /// </summary>
    public class DataStreamReader
    {
        private readonly string[] m_Headers;
        private readonly List<string[]> m_Rows = new List<string[]>();
        private int[] m_FieldIndex;
        private int m_Row;
        private int m_Column = -1;

        public DataStreamReader(byte[] fileData)
        {
            string text = Encoding.UTF8.GetString(fileData).TrimStart('\uFEFF');
            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].TrimEnd('\r');
                if (line.Length > 0)
                {
                    m_Rows.Add(line.Split('\t'));
                }
            }
            m_Headers = m_Rows.Count > 0 ? m_Rows[0] : new string[0];
            if (m_Rows.Count > 0)
            {
                m_Rows.RemoveAt(0);
            }
        }

        /// <summary>The number of data rows.</summary>
        public int GetRowCount()
        {
            return m_Rows.Count;
        }

        /// <summary>
        /// For each column, the number of the field that its header names in
        /// <paramref name="headIndex"/>, or -1; columns mapped to -1 are skipped when reading.
        /// </summary>
        public int[] GetFieldIndex(Dictionary<string, int> headIndex)
        {
            m_FieldIndex = new int[m_Headers.Length];
            for (int i = 0; i < m_Headers.Length; i++)
            {
                int field;
                m_FieldIndex[i] = headIndex.TryGetValue(m_Headers[i].Trim(), out field) ? field : -1;
            }
            return m_FieldIndex;
        }

        /// <summary>
        /// The index of the next column to read on the current row, or -1 at the row's end, after
        /// which reading goes on with the next row.
        /// </summary>
        public int MoreFieldOnRow()
        {
            do
            {
                m_Column++;
            }
            while (m_Column < m_Headers.Length && m_FieldIndex[m_Column] == -1);
            if (m_Column < m_Headers.Length)
            {
                return m_Column;
            }
            m_Column = -1;
            m_Row++;
            return -1;
        }

        public int ReadInt()
        {
            string cell = Cell().Trim();
            return cell.Length == 0 ? 0 : int.Parse(cell, CultureInfo.InvariantCulture);
        }

        public float ReadFloat()
        {
            string cell = Cell().Trim();
            return cell.Length == 0 ? 0f : float.Parse(cell, CultureInfo.InvariantCulture);
        }

        public string ReadString()
        {
            return Cell();
        }

        private string Cell()
        {
            string[] row = m_Rows[m_Row];
            return m_Column < row.Length ? row[m_Column] : string.Empty;
        }
    }
}
