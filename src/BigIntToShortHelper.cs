/*
 * Turns a BigInteger into a short display string with a unit label. BigToShortString walks the
 * powers of a thousand from the largest down and picks the first one the number strictly exceeds.
 * It hands the number, that unit, a label and a separator to GetString, which prints the whole
 * count of units, one truncated decimal digit, the separator and the label. ShortType chooses
 * abbreviated or full labels. Numbers of 1000 or less, including zero and negatives, come back as
 * plain digits.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class BigIntToShortHelper
    {
        /// <summary>
        /// 数值高达 十三 位以上    
        /// 小数点后一位 加缩写单位（sep:调整行间距）(Long/short)
        /// </summary>
        public enum ShortType
        {
            /// <summary>
            /// ShortLine selects abbreviations such as "K" or "Non"; LongLine selects full names
            /// such as "Thousand" or "Nonillion".
            /// </summary>
            ShortLine,
            LongLine
        }

        /// <summary>
        /// Each field holds a power of ten built from a decimal string, from 10^30 down to 10^3 in
        /// steps of 10^3.
        /// </summary>
        private static BigInteger m_Nonillion = new BigInteger("1000000000000000000000000000000");
        private static BigInteger m_Octillion = new BigInteger("1000000000000000000000000000");
        private static BigInteger m_Septillion = new BigInteger("1000000000000000000000000");
        private static BigInteger m_Sextillion = new BigInteger("1000000000000000000000");
        private static BigInteger m_Quintillion = new BigInteger("1000000000000000000");
        private static BigInteger m_Quadrillion = new BigInteger("1000000000000000");
        private static BigInteger m_Trillion = new BigInteger("1000000000000");
        private static BigInteger m_Billion = new BigInteger("1000000000");
        private static BigInteger m_Million = new BigInteger("1000000");
        private static BigInteger m_Thousand = new BigInteger("1000");

        public static string BigToShortString(BigInteger num, string seq = "\n", ShortType showtype = ShortType.ShortLine)
        {
            // The tests use strict greater-than, so a number exactly equal to a unit drops to the
            // next one down: 1,000,000 gives "1000.0K", not "1.0M". For 1,234,567 with ShortLine,
            // the million is exceeded, so there is 1 whole unit and the remainder 234,567 divided
            // by 100,000 gives 2, making "1.2M".
            if (num > m_Nonillion)              
            {
                if(showtype == ShortType.ShortLine)
                {
                    return GetString(num, m_Nonillion, "Non",seq);
                }
                else
                {
                    return GetString(num, m_Nonillion, "Nonillion", seq);
                }
            }
            else if (num > m_Octillion)
            {
                if (showtype == ShortType.ShortLine)
                {
                    return GetString(num, m_Octillion, "Oct", seq);
                }
                else
                {
                    return GetString(num, m_Octillion, "Octillion", seq);
                }
            }
            else if (num > m_Septillion)
            {
                if (showtype == ShortType.ShortLine)
                {
                    return GetString(num, m_Septillion, "Sep", seq);
                }
                else
                {
                    return GetString(num, m_Septillion, "Septillion", seq);
                }
            }
            else if (num > m_Sextillion)
            {
                if (showtype == ShortType.ShortLine)
                {
                    return GetString(num, m_Sextillion, "Sex", seq);
                }
                else
                {
                    return GetString(num, m_Sextillion, "Sextillion", seq);
                }
            }
            else if (num > m_Quintillion)
            {
                if (showtype == ShortType.ShortLine)
                {
                    return GetString(num, m_Quintillion, "Quin", seq);
                }
                else
                {
                    return GetString(num, m_Quintillion, "Quintillion", seq);
                }
            }
            else if (num > m_Quadrillion)
            {
                if(showtype == ShortType.ShortLine)
                {
                    return GetString(num, m_Quadrillion, "Qua", seq);
                }
                else
                {
                    return GetString(num, m_Quadrillion, "Quadrillion", seq);
                }
            }
            else if (num > m_Trillion)               
            {
                if (showtype == ShortType.ShortLine)
                {
                    // From trillion down, the short labels get an empty separator and sit right
                    // after the digits ("1.2T"). The short labels from quadrillion up, and every
                    // long label, get seq, which by default puts the label on a new line.
                    return GetString(num, m_Trillion, "T", string.Empty);
                }
                else
                {
                    return GetString(num, m_Trillion, "Trillion", seq);
                }
            }
            else if (num > m_Billion)                
            {
                if (showtype == ShortType.ShortLine)
                {
                    return GetString(num, m_Billion, "B", string.Empty);
                }
                else
                {
                    return GetString(num, m_Billion, "Billion", seq);
                }
            }
            else if (num > m_Million)             
            {
                if (showtype == ShortType.ShortLine)
                {
                    return GetString(num, m_Million, "M", string.Empty);
                }
                else
                {
                    return GetString(num, m_Million, "Million", seq);
                }
            }
            else if (num > m_Thousand)                
            {
                if (showtype == ShortType.ShortLine)
                {
                    return GetString(num, m_Thousand, "K", string.Empty);
                }
                else
                {
                    return GetString(num, m_Thousand, "Thousand", seq);
                }
            }
            else
            {
                return num.ToString();
            }
        }

        /// <summary>
        /// The decimal digit is the first digit of the remainder, truncated rather than rounded:
        /// 1999 with unit 1000 gives "1.9". unit must be at least 10 so unit / 10 is not zero.
        /// </summary>
        private static string GetString(BigInteger num, BigInteger unit, string sympol,string seg = "\n")
        {
            // The format places seg between the digits and the label, so the default "\n" puts the
            // label on its own line. The parsed quotient is always a single digit from 0 to 9,
            // because the remainder is below unit.
            return string.Format("{0}.{1}{2}{3}",num / unit,int.Parse((num % unit / (unit / 10)).ToString()),seg,sympol);
        }

    }
}
