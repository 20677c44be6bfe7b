namespace Ixberex
{
    /// <summary>
    /// A float held by the table row classes; converts to and from float.
    /// </summary>
    public struct EFloat
    {
        private float m_Value;

        public static implicit operator EFloat(float value)
        {
            EFloat e;
            e.m_Value = value;
            return e;
        }

        public static implicit operator float(EFloat e)
        {
            return e.m_Value;
        }
    }
}
