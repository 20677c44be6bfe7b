using System;
using System.Collections.Generic;
using System.Linq;
using Ixberex;
using UnityEngine;
using UnityEngine.Headless;
using UnityEngine.UI;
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
            string[] shortUnits = { "K", "M", "B", "T", "Qua", "Quin", "Sex", "Sep", "Oct", "Non" };
            string[] longUnits = { "Thousand", "Million", "Billion", "Trillion", "Quadrillion", "Quintillion", "Sextillion", "Septillion", "Octillion", "Nonillion" };
            for (int i = 0; i < shortUnits.Length; i++)
            {
                string zeros = new string('0', 3 * i + 3);
                BigInteger justOver = new BigInteger("1999" + zeros.Substring(3));
                // The short form puts the separator only from Qua upwards.
                Assert.Equal("1.9" + (i >= 4 ? "|" : "") + shortUnits[i], BigIntToShortHelper.BigToShortString(justOver, "|"));
                Assert.Equal("1.9|" + longUnits[i], BigIntToShortHelper.BigToShortString(justOver, "|", BigIntToShortHelper.ShortType.LongLine));
                // A power of a thousand is not above its own threshold.
                Assert.Equal(i == 0 ? "1000" : "1000.0" + (i >= 5 ? "|" : "") + shortUnits[i - 1], BigIntToShortHelper.BigToShortString(new BigInteger("1" + zeros), "|"));
            }
            Assert.Equal("1.0K", BigIntToShortHelper.BigToShortString(1001));
            Assert.Equal("1.2\nMillion", BigIntToShortHelper.BigToShortString(1234567, "\n", BigIntToShortHelper.ShortType.LongLine));
            Assert.Equal("1000.0Non", BigIntToShortHelper.BigToShortString(new BigInteger("1" + new string('0', 33)), ""));
            Assert.Equal("-5000", BigIntToShortHelper.BigToShortString(-5000));
        }

        [Theory]
        [InlineData(1, 3, new long[] { 10, 5 }, 25)]
        [InlineData(2, 3, new long[] { 10, 5, 2 }, 31)]
        [InlineData(2, 0, new long[] { 10, 5, 2 }, 10)]
        [InlineData(3, 2, new long[] { 2, 2, 1 }, 20)]
        [InlineData(4, 1, new long[] { 3, 2 }, 35)]
        [InlineData(7, 4, new long[] { 10, 5, 2 }, 31)]
        [InlineData(7, 1, new long[] { 10, 5, 2 }, 10)]
        [InlineData(3, 3, new long[] { 2, 2 }, 0)]
        [InlineData(5, 3, new long[] { 10, 5, 2 }, 0)]
        [InlineData(1, 3, null, 0)]
        public void FormulaCaculatorComputesEachFormulaAndZeroWithoutItsArgs(int type, int lvl, long[] args, long expected)
        {
            BigInteger[] values = args == null ? null : args.Select(a => (BigInteger)a).ToArray();
            Assert.Equal(expected.ToString(), FormulaCaculator.CalcFormulaVal(type, lvl, values).ToString());
        }

        private class CountingCreater : TimeCreater
        {
            public int created;

            public CountingCreater(float time) : base(time)
            {
            }

            public override void Create()
            {
                created++;
            }
        }

        /// <summary>Ticks by 0.01 s until the next Create and returns the time it took.</summary>
        private static float NextPeriod(CountingCreater creater)
        {
            int before = creater.created;
            float time = 0;
            while (creater.created == before && time < 100)
            {
                creater.Tick(0.01f);
                time += 0.01f;
            }
            return time;
        }

        [Fact]
        public void TimeCreaterCreatesEachPeriodJitteredByFivePercent()
        {
            var periods = new List<float>();
            for (int i = 0; i < 200; i++)
            {
                periods.Add(NextPeriod(new CountingCreater(10)));
            }
            Assert.All(periods, p => Assert.InRange(p, 9.5f - 0.02f, 10.5f + 0.02f));
            Assert.True(periods.Max() - periods.Min() > 0.5f, "the period is jittered");

            var creater = new CountingCreater(10);
            creater.Tick(1);
            creater.ResetCreateTime(2);
            // The running countdown is kept; the new time counts from the next reset on.
            Assert.InRange(NextPeriod(creater), 8.5f - 0.02f, 9.5f + 0.02f);
            Assert.InRange(NextPeriod(creater), 1.9f - 0.02f, 2.1f + 0.02f);
            creater.Tick(0.5f);
            creater.Alloe();
            Assert.InRange(NextPeriod(creater), 0.09f, 0.12f);
            Assert.Equal(3, creater.created);
        }

        [Fact]
        public void ColorGradientHelperBlendsBetweenEvenlySpacedStops()
        {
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
            for (int i = 0; i < 500; i++)
            {
                ints.Add(CustomRandomHelper.Range(0, 10, 3));
                floats.Add(CustomRandomHelper.Range(1f, 2f, 0.25f));
            }
            Assert.Equal(new[] { 0, 3, 6, 9 }, ints.OrderBy(v => v));
            Assert.Equal(new[] { 1f, 1.25f, 1.5f, 1.75f, 2f }, floats.OrderBy(v => v));
        }

        [Fact]
        public void RotateDegTurnsCounterClockwise()
        {
            Func<Vector2, string> show = v => string.Format("{0:0.000} {1:0.000}", Math.Round(v.x, 3) + 0.0, Math.Round(v.y, 3) + 0.0);
            Assert.Equal("0.000 1.000", show(new Vector2(1, 0).RotateDeg(90)));
            Assert.Equal("0.500 -0.866", show(new Vector2(1, 0).RotateDeg(-60)));
            Assert.Equal("-2.000 -1.000", show(new Vector2(2, 1).RotateDeg(180)));
        }

        #endregion

        [Fact]
        public void CoinCounterShowsTheSavedCoinsInShortForm()
        {
            var run = new PlayerRun().WithSave(save => save["coins"] = "1999000000000000");
            Assert.Contains("text GamingPanel/m_TxtCoin \"1.9\\nQua\"", PlayerRun.Screen(run.Run("wait 1", "screen")));
        }

        #region Helpers on the engine's objects

        private static Sprite LoadSprite(string name)
        {
            return ResLoader.Allocate("HelperTests").LoadSync(name) as Sprite;
        }

        public static string FrameAnimGame()
        {
            var go = new GameObject("Anim");
            ImageFrameAnim anim = go.AddComponent<ImageFrameAnim>();
            anim.mSprites = new[] { LoadSprite("circle_01"), LoadSprite("circle_02"), LoadSprite("circle_03") };
            anim.mFrameRate = 10;
            anim.mAutoPlay = false;
            Image image = go.GetComponent<Image>();
            var shown = new List<string>();
            anim.cbOnSinglePlayFinished = reverse => shown.Add(reverse ? "done backwards" : "done");
            Action<float> watch = seconds =>
            {
                for (int frame = 0; frame < seconds * 60; frame++)
                {
                    Sprite last = image.sprite;
                    Engine.Step();
                    if (image.sprite != last)
                    {
                        shown.Add(image.sprite.name + " at " + Math.Round(Time.time, 1));
                    }
                }
            };
            watch(0.5f);
            anim.Play();
            watch(0.6f);
            anim.Play(true);
            watch(0.7f);
            anim.mLoop = true;
            anim.Play();
            watch(0.6f);
            anim.ResetAndStop();
            shown.Add("stopped on " + image.sprite.name);
            watch(0.3f);
            return string.Join("\n", shown);
        }

        [Fact]
        public void ImageFrameAnimStepsItsSpritesAtItsFrameRateOnceOrLooping()
        {
            // A step waits until more than 1/10 s has passed and takes a frame of its own (8 frames);
            // forward play starts from the sprite after the shown one, reverse from the last.
            Assert.Equal(string.Join("\n",
                "circle_02 at 0.6",
                "circle_03 at 0.8",
                "done",
                "circle_02 at 1.4",
                "circle_01 at 1.5",
                "done backwards",
                "circle_02 at 2.1",
                "circle_03 at 2.2",
                "circle_01 at 2.3",
                "stopped on circle_01"), Isolated.Run<string>(typeof(HelperTests), nameof(FrameAnimGame)));
        }

        public static string LayoutGame()
        {
            var root = new GameObject("Root");
            root.AddComponent<Canvas>();
            Func<string, GameObject> child = name =>
            {
                var go = new GameObject(name);
                go.transform.SetParent(root.transform, false);
                go.transform.localPosition = new Vector3(7, 3, 0);
                return go;
            };
            Image img = child("Img").AddComponent<Image>();
            img.sprite = LoadSprite("icon_ad");
            Text price = child("Price").AddComponent<Text>();
            price.text = "1234";
            price.fontSize = 50;
            Text label = child("Label").AddComponent<Text>();
            label.text = "Go";
            label.fontSize = 20;
            Func<Vector3, string> show = v => string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", v.x, v.y, v.z);
            UICenterHelper.CenterImageWithText(img, price, 10);
            var seen = new List<string> { show(img.transform.localPosition) + " " + show(price.transform.localPosition) };
            UICenterHelper.CenterTextWithText(label, price, 10);
            seen.Add(show(label.transform.localPosition) + " " + show(price.transform.localPosition));

            BitmapFontScaling scaling = label.gameObject.AddComponent<BitmapFontScaling>();
            Engine.Step();
            // The game sets no font: a Text gets one from its serialized field, as a prefab gives it.
            typeof(Text).GetField("m_Font", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(label, new Font());
            Engine.Step();
            seen.Add("dynamic font scale " + scaling.transform.localScale.x);
            return string.Join("\n", seen);
        }

        [Fact]
        public void UICenterHelperCentresThePairAndBitmapFontScalingLeavesDynamicFonts()
        {
            // Image 1 px, text 100 px, gap 10: the image's centre, then the text's left edge.
            Assert.Equal(string.Join("\n",
                "(-55.00, 3.00, 0.00) (-44.50, 3.00, 0.00)",
                "(-55.00, 3.00, 0.00) (-35.00, 3.00, 0.00)",
                "dynamic font scale 1"), Isolated.Run<string>(typeof(HelperTests), nameof(LayoutGame)));
        }

        public static string TimeEffectGame()
        {
            Engine.Boot(typeof(GameMgr).Assembly);
            Engine.Run(1);
            var scales = new List<float> { Time.timeScale };
            GameTimeMgr.S.PostTimeEffect(2, 0.25f);
            scales.Add(Time.timeScale);
            Engine.Run(1.9f);
            scales.Add(Time.timeScale);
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

        public static string DistortionGame()
        {
            Engine.Boot(typeof(GameMgr).Assembly);
            Engine.Run(1);
            Material mat = UnityEngine.Object.FindObjectOfType<Distortion>().mat;
            var seen = new List<float> { mat.GetFloat("_R") };
            EventSystem.S.Send(EventID.OnTimerSkillReleased);
            Engine.Run(1);
            seen.Add(mat.GetFloat("_R"));
            EventSystem.S.Send(EventID.OnTimerSkillReleased);
            seen.Add(mat.GetFloat("_R"));
            Engine.Run(1.95f);
            seen.Add(mat.GetFloat("_R"));
            Engine.Run(0.1f);
            seen.Add(mat.GetFloat("_R"));
            return string.Join(" ", seen.Select(v => v.ToString("0.0")));
        }

        [Fact]
        public void DistortionRampsOnTheTimeSkillAndSnapsBack()
        {
            string[] values = Isolated.Run<string>(typeof(HelperTests), nameof(DistortionGame)).Split(' ');
            Assert.Equal("0.0", values[0]);
            Assert.InRange(float.Parse(values[1]), 0.5f, 2.9f);
            // A new release completes the running ramp (which resets it) and starts from 0.
            Assert.Equal(new[] { "0.0", "3.0", "0.0" }, values.Skip(2));
        }

        #endregion
    }
}
