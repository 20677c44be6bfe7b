/*
 * Wraps System.Numerics.BigInteger in an immutable class. Each operator takes both operands' inner
 * values, applies the library's operation, and wraps the result in a new instance through the
 * private constructor. Ints and longs convert implicitly, so mixed expressions such as price * 2
 * work.
 */
using System.Globalization;

namespace Ixberex
{
    /// <summary>
    /// A whole number of any size (coins, prices), immutable; the arithmetic is
    /// System.Numerics.BigInteger's. Ints and longs convert to it implicitly.
    /// </summary>
    public class BigInteger
    {
        private readonly System.Numerics.BigInteger m_Value;

        /// <summary>
        /// From digits, or a whole number in exponent form as a float prints it ("1E+10").
        /// </summary>
        public BigInteger(string value)
        {
            // NumberStyles.Float allows whitespace, a sign and an exponent, so "1E+10" parses to
            // 10000000000; this overload reads the number with the current culture.
            m_Value = System.Numerics.BigInteger.Parse(value, NumberStyles.Float);
        }

        public BigInteger(long value)
        {
            m_Value = value;
        }

        /// <summary>
        /// Lets the operators wrap a library result directly, with no narrowing through long.
        /// </summary>
        private BigInteger(System.Numerics.BigInteger value)
        {
            m_Value = value;
        }

        public static implicit operator BigInteger(int value)
        {
            return new BigInteger(value);
        }

        public static implicit operator BigInteger(long value)
        {
            return new BigInteger(value);
        }

        public static BigInteger operator +(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.m_Value + b.m_Value);
        }

        public static BigInteger operator *(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.m_Value * b.m_Value);
        }

        public static BigInteger operator /(BigInteger a, BigInteger b)
        {
            // Division truncates toward zero: 7 / 2 is 3 and -7 / 2 is -3; a zero divisor throws
            // DivideByZeroException.
            return new BigInteger(a.m_Value / b.m_Value);
        }

        public static BigInteger operator %(BigInteger a, BigInteger b)
        {
            // The remainder takes the dividend's sign: -7 % 2 is -1.
            return new BigInteger(a.m_Value % b.m_Value);
        }

        public static bool operator <(BigInteger a, BigInteger b)
        {
            return a.m_Value < b.m_Value;
        }

        public static bool operator >(BigInteger a, BigInteger b)
        {
            return a.m_Value > b.m_Value;
        }

        public static bool operator <=(BigInteger a, BigInteger b)
        {
            return a.m_Value <= b.m_Value;
        }

        public static bool operator >=(BigInteger a, BigInteger b)
        {
            return a.m_Value >= b.m_Value;
        }

        public override string ToString()
        {
            return m_Value.ToString();
        }
    }
}
