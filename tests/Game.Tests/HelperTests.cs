/*
 * Checks the game's helpers against worked values. The pure helpers (number shortening, formulas,
 * colour gradients, grid draws and vector rotation) are called directly. The timescale effect
 * needs a booted game, so TimeEffectGame runs through Isolated.Run in a fresh load context and
 * hands back its sampled scales as a string. Sharing the "Isolated" collection keeps xUnit from
 * running these tests alongside the other tests that set the process-wide data path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixberex;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

namespace SydaTia.Game.Tests
{
    /// <summary>
    /// The game's helpers compute what their comments say: the pure ones called directly, the
    /// ones that live on the engine's objects and frames in a game of their own.
    /// </summary>
    [Collection("Isolated")]
    public class HelperTests
    {
        #region Pure helpers

        [Fact]
        public void BigIntToShortHelperWritesOneTruncatedDecimalAndTheUnitAboveEachStrictThreshold()
        {
            // The two unit lists run in step: index i names 10^(3i+3), so "K" and "Thousand" both
            // stand for 10^3.
            string[] shortUnits = { "K", "M", "B", "T", "Qua", "Quin", "Sex", "Sep", "Oct", "Non" };
            string[] longUnits = { "Thousand", "Million", "Billion", "Trillion", "Quadrillion", "Quintillion", "Sextillion", "Septillion", "Octillion", "Nonillion" };
            for (int i = 0; i < shortUnits.Length; i++)
            {
                // zeros has 3i+3 digits and justOver drops three of them, so for i = 1 it is
                // 1999000, just over a million, which reads as 1.9M with the decimal truncated.
                // The exact power 1000000 is not over its threshold, so it stays 1000.0K, and for
                // i = 0 plain 1000 gets no unit at all.
                string zeros = new string('0', 3 * i + 3);
                BigInteger justOver = new BigInteger("1999" + zeros.Substring(3));
                // The short form puts the separator only from Qua upwards.
                Assert.Equal("1.9" + (i >= 4 ? "|" : "") + shortUnits[i], BigIntToShortHelper.BigToShortString(justOver, "|"));
                Assert.Equal("1.9|" + longUnits[i], BigIntToShortHelper.BigToShortString(justOver, "|", BigIntToShortHelper.ShortType.LongLine));
                // A power of a thousand is not above its own threshold.
                Assert.Equal(i == 0 ? "1000" : "1000.0" + (i >= 5 ? "|" : "") + shortUnits[i - 1], BigIntToShortHelper.BigToShortString(new BigInteger("1" + zeros), "|"));
            }
            // A value one above the threshold still shows its truncated decimal: 1.0K.
            Assert.Equal("1.0K", BigIntToShortHelper.BigToShortString(1001));
            Assert.Equal("1.2\nMillion", BigIntToShortHelper.BigToShortString(1234567, "\n", BigIntToShortHelper.ShortType.LongLine));
            // 10^33 is past the last unit, so it stays in nonillions as 1000.0.
            Assert.Equal("1000.0Non", BigIntToShortHelper.BigToShortString(new BigInteger("1" + new string('0', 33)), ""));
            Assert.Equal("-5000", BigIntToShortHelper.BigToShortString(-5000));
        }

        /// <summary>
        /// Rows are type, level, arguments and expected value. The last three expect zero: type 3
        /// with only two arguments, type 5, and null arguments.
        /// </summary>
        [Theory]
        [InlineData(1, 3, new long[] { 10, 5 }, 25)]
        [InlineData(2, 3, new long[] { 10, 5, 2 }, 31)]
        [InlineData(3, 2, new long[] { 2, 2, 1 }, 20)]
        [InlineData(4, 1, new long[] { 3, 2 }, 35)]
        [InlineData(4, 1000, new long[] { 3, 2 }, 2008012008005)]
        [InlineData(3, 2, new long[] { 1, 17, 0 }, 129140163)]
        [InlineData(7, 4, new long[] { 10, 5, 2 }, 31)]
        [InlineData(3, 3, new long[] { 2, 2 }, 0)]
        [InlineData(5, 3, new long[] { 10, 5, 2 }, 0)]
        [InlineData(1, 3, null, 0)]
        public void FormulaCaculatorComputesEachFormulaAndZeroWithoutItsArgs(int type, int lvl, long[] args, long expected)
        {
            BigInteger[] values = args == null ? null : args.Select(a => (BigInteger)a).ToArray();
            Assert.Equal(expected.ToString(), FormulaCaculator.CalcFormulaVal(type, lvl, values).ToString());
        }

        [Fact]
        public void ColorGradientHelperBlendsBetweenEvenlySpacedStops()
        {
            // The stops sit at 0, 0.5 and 1. So 0.25 is halfway from red to green, and 0.75 is
            // halfway from green to blue with alpha falling from 1 to 0.5. Inputs past 1 clamp to
            // the last stop.
            Color[] colors = { new Color(1, 0, 0, 1), new Color(0, 1, 0, 1), new Color(0, 0, 1, 0) };
            Func<Color, string> show = c => string.Format("{0:0.00} {1:0.00} {2:0.00} {3:0.00}", c.r, c.g, c.b, c.a);
            Assert.Equal("1.00 0.00 0.00 1.00", show(ColorGradientHelper.CalcualteColor(colors, 0)));
            Assert.Equal("0.50 0.50 0.00 1.00", show(ColorGradientHelper.CalcualteColor(colors, 0.25f)));
            Assert.Equal("0.00 1.00 0.00 1.00", show(ColorGradientHelper.CalcualteColor(colors, 0.5f)));
            Assert.Equal("0.00 0.50 0.50 0.50", show(ColorGradientHelper.CalcualteColor(colors, 0.75f)));
            Assert.Equal("0.00 0.00 1.00 0.00", show(ColorGradientHelper.CalcualteColor(colors, 0.9999999f)));
            Assert.Equal("0.00 0.00 1.00 0.00", show(ColorGradientHelper.CalcualteColor(colors, 1.5f)));
        }

        [Fact]
        public void CustomRandomHelperDrawsEveryStepOfTheGridAndNothingElse()
        {
            var ints = new HashSet<int>();
            var floats = new HashSet<float>();
            // With 500 draws over at most five values, a grid step that never turns up is
            // vanishingly unlikely.
            for (int i = 0; i < 500; i++)
            {
                ints.Add(CustomRandomHelper.Range(0, 10, 3));
                floats.Add(CustomRandomHelper.Range(1f, 2f, 0.25f));
            }
            // 10 lies off the grid of steps of 3 and is never drawn, while the float grid includes
            // its upper bound 2.
            Assert.Equal(new[] { 0, 3, 6, 9 }, ints.OrderBy(v => v));
            Assert.Equal(new[] { 1f, 1.25f, 1.5f, 1.75f, 2f }, floats.OrderBy(v => v));
        }

        [Fact]
        public void RotateDegTurnsCounterClockwise()
        {
            // Adding 0.0 turns a rounded -0 into +0, so it never prints as -0.000.
            Func<Vector2, string> show = v => string.Format("{0:0.000} {1:0.000}", Math.Round(v.x, 3) + 0.0, Math.Round(v.y, 3) + 0.0);
            Assert.Equal("0.000 1.000", show(new Vector2(1, 0).RotateDeg(90)));
            // Negative angles turn clockwise: (cos 60, -sin 60) = (0.5, -0.866).
            Assert.Equal("0.500 -0.866", show(new Vector2(1, 0).RotateDeg(-60)));
            Assert.Equal("-2.000 -1.000", show(new Vector2(2, 1).RotateDeg(180)));
        }

        #endregion

        #region Helpers on the engine's objects

        /// <summary>
        /// Public and static so Isolated.Run can find it by name and invoke it with no instance; it
        /// returns the five sampled timescales joined into one string.
        /// </summary>
        public static string TimeEffectGame()
        {
            Engine.Boot(typeof(GameMgr).Assembly);
            Engine.Run(1);
            var scales = new List<float> { Time.timeScale };
            // The 0.25 scale applies at once, before any frame runs, and after 1.9 s of the 2 s
            // duration it still holds.
            GameTimeMgr.S.PostTimeEffect(2, 0.25f);
            scales.Add(Time.timeScale);
            Engine.Run(1.9f);
            scales.Add(Time.timeScale);
            // At 2.5 s the effect is over but the scale is still easing back, so the test checks
            // only a range; three seconds later it is back at 1.00.
            Engine.Run(0.6f);
            scales.Add(Time.timeScale);
            Engine.Run(3);
            scales.Add(Time.timeScale);
            return string.Join(" ", scales.Select(s => s.ToString("0.00")));
        }

        [Fact]
        public void PostTimeEffectSlowsTimeForItsDurationThenEasesBack()
        {
            string[] scales = Isolated.Run<string>(typeof(HelperTests), nameof(TimeEffectGame)).Split(' ');
            Assert.Equal(new[] { "1.00", "0.25", "0.25" }, scales.Take(3));
            Assert.InRange(float.Parse(scales[3]), 0.3f, 0.95f);
            Assert.Equal("1.00", scales[4]);
        }

        #endregion
    }
}
