/*
 * Samples a multi-stop colour gradient: the colors are spread evenly over 0 to 1, the stop pair
 * that brackets precent is found, and each of r, g, b and a is blended linearly between them.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class ColorGradientHelper
    {
        public static Color CalcualteColor(Color[] colors, float precent)
        {
            // Values of 1 or more return the last colour, since the last stop has no following
            // colour to blend toward.
            if (precent >= 1)
            {
                return colors[colors.Length - 1];
            }

            // With 3 colours the gap is 0.5; precent 0.75 gives index 1, start 0.5 and t 0.5, a
            // half-way mix of colors[1] and colors[2].
            float gap = 1f / (colors.Length - 1);
            int index = (int)(precent / gap);
            if (index >= colors.Length - 1)
            {
                return colors[colors.Length - 1];
            }

            float startPercent = gap * index;

            float t = (precent - startPercent) / gap;

            Color startColor = colors[index];
            Color endColor = colors[index + 1];

            float t1 = 1 - t;
            float r = startColor.r * t1 + endColor.r * t;
            float g = startColor.g * t1 + endColor.g * t;
            float b = startColor.b * t1 + endColor.b * t;
            float a = startColor.a * t1 + endColor.a * t;

            Color resultColor = new Color(r, g, b, a);
            return resultColor;
        }
    }
}
