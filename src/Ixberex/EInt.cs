namespace Ixberex
{
    /// <summary>
    /// An int held by the table row classes; converts to and from int.
    /// </summary>
    public struct EInt
    {
        private int m_Value;

        public static implicit operator EInt(int value)
        {
            EInt e;
            e.m_Value = value;
            return e;
        }

        public static implicit operator int(EInt e)
        {
            return e.m_Value;
        }
    }
}
