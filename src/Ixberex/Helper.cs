using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Reads values from the strings that tables and event parameters carry.
    /// </summary>
    public static class Helper
    {
        /// <summary>"x,y,z" (z may be left out) to a Vector3.</summary>
        public static Vector3 String2Vector3(string value)
        {
            string[] parts = value.Split(',');
            return new Vector3(String2Float(parts[0]), String2Float(parts[1]), parts.Length > 2 ? String2Float(parts[2]) : 0f);
        }

        /// <summary>Ints separated by <paramref name="separator"/> ("" gives none).</summary>
        public static List<int> String2ListInt(string value, string separator)
        {
            List<int> list = new List<int>();
            foreach (string part in value.Split(separator, StringSplitOptions.RemoveEmptyEntries))
            {
                list.Add(int.Parse(part.Trim(), CultureInfo.InvariantCulture));
            }
            return list;
        }

        /// <summary>Floats separated by <paramref name="separator"/> ("" gives none).</summary>
        public static List<float> String2ListFloat(string value, string separator)
        {
            List<float> list = new List<float>();
            foreach (string part in value.Split(separator, StringSplitOptions.RemoveEmptyEntries))
            {
                list.Add(String2Float(part));
            }
            return list;
        }

        public static float String2Float(string value)
        {
            return float.Parse(value.Trim(), CultureInfo.InvariantCulture);
        }

        /// <summary>"true"/"false" (any case) or a number (not 0: true); anything else throws.</summary>
        public static bool String2Bool(string value)
        {
            int number;
            return int.TryParse(value, out number) ? number != 0 : bool.Parse(value.Trim());
        }
    }
}
