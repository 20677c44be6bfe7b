namespace Ixberex
{
    /// <summary>
    /// Parses a table file's bytes.
    /// </summary>
    public delegate void DTableOnParse(byte[] fileData);

    /// <summary>
    /// A table to load: its name (the file <c>Resources/Config/NAME.txt</c>) and its parser.
    /// </summary>
    public class TDTableMetaData
    {
        private readonly DTableOnParse m_OnParse;
        private readonly string m_TableName;

        public TDTableMetaData(DTableOnParse onParse, string tableName)
        {
            m_OnParse = onParse;
            m_TableName = tableName;
        }

        public DTableOnParse onParse
        {
            get { return m_OnParse; }
        }

        public string tableName
        {
            get { return m_TableName; }
        }
    }
}
