/*
 * Plays the game through scripted runs and checks what it shows. Seen reads a run's printed output
 * back: it splits it into screens, finds an element's value by path, lists field objects with
 * their position and text, and builds saves and command scripts for PlayerRun. Each PlayTests case
 * seeds a save, runs commands such as wait, tap, click, screen and quit, then asserts on the
 * parsed screens, the log and the saved JSON. PlayIsolatedTests instead put each scenario in a
 * public static method that drives Engine frame by frame and returns a string or int. Its Fact
 * runs that method through Isolated.Run, so every scenario gets a freshly booted game and its own
 * data path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Headless;
using UnityEngine.UI;
using Ixberex;
using Xunit;

namespace SydaTia.Game.Tests
{
    /// <summary>What the player's `screen` prints, read back: texts, values and field objects.</summary>
    internal static class Seen
    {
        /// <summary>
        /// Matches a whole line such as `object Enermy (1.25, -3.50) "16"`: group 1 is the name,
        /// groups 2 and 3 are signed decimal coordinates, and group 4 is the optional quoted text,
        /// which is empty when the quotes are absent.
        /// </summary>
        private static readonly Regex s_Object = new Regex("^object (\\S+) \\((-?[\\d.]+), (-?[\\d.]+)\\)(?: \"(.*)\")?$");

        /// <summary>
        /// A newline is put in front of the output so that a screen block at its very start is
        /// counted too. Each index up to that count is then read back with PlayerRun.Screen.
        /// </summary>
        public static List<string[]> All(string output)
        {
            int count = Regex.Matches("\n" + output, "\nscreen ").Count;
            return Enumerable.Range(0, count).Select(i => PlayerRun.Screen(output, i)).ToList();
        }

        /// <summary>The quoted text (or the value of a fill or slider) of the element whose path ends with path.</summary>
        public static string Value(string[] screen, string path)
        {
            // The first line wins if it has at least three space-separated words and its second
            // word ends with path. A short path can therefore match a longer one, so tests pass
            // enough of the path to pick a single element.
            string line = screen.FirstOrDefault(l => l.Split(' ').Length > 2 && l.Split(' ')[1].EndsWith(path));
            // Everything after the second space is kept, so values with spaces survive; `text
            // GamingPanel/m_TxtAnim "Wave 3"` gives Wave 3 once the quotes are trimmed. Null means
            // no line matched.
            return line == null ? null : line.Substring(line.IndexOf(' ', line.IndexOf(' ') + 1) + 1).Trim('"');
        }

        /// <summary>
        /// A plain substring test on every line, so it can look for a path alone or for a kind and
        /// a path, such as "button GamingPanel/m_BtnSos".
        /// </summary>
        public static bool Has(string[] screen, string part)
        {
            return screen.Any(l => l.Contains(part));
        }

        /// <summary>The field objects of that name: position and text ("" for none).</summary>
        public static List<(float x, float y, string text)> Objects(string[] screen, string name)
        {
            // The coordinates are parsed with the invariant culture, so the decimal point reads
            // the same under any current culture. The name must match exactly, unlike the suffix
            // match in Value.
            return screen.Select(l => s_Object.Match(l)).Where(m => m.Success && m.Groups[1].Value == name)
                .Select(m => (float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture), m.Groups[4].Value))
                .ToList();
        }

        /// <summary>The numbers that the enemies show (their hp left).</summary>
        public static List<int> Hp(string[] screen)
        {
            // Enemies with no text are skipped; int.Parse throws if an enemy's text is not a whole
            // number.
            return Objects(screen, "Enermy").Where(o => o.text.Length > 0).Select(o => int.Parse(o.text)).ToList();
        }

        /// <summary>A player run on a new save changed by edit, with the free-plane guide already passed.</summary>
        public static PlayerRun Seeded(Action<JsonObject> edit, bool guidePassed = true)
        {
            // The edited save is handed to PlayerRun before the prefs file is written into the
            // same run's data path, and both exist before any command runs.
            PlayerRun run = new PlayerRun().WithSave(edit);
            // With guidePassed the prefs hold PlaneItemGuide_Free_Unlock = 1; otherwise they are
            // an empty object, so the free-plane guide appears.
            File.WriteAllText(Path.Combine(run.DataPath, "PlayerPrefs.json"), guidePassed ? "{\"PlaneItemGuide_Free_Unlock\": 1}" : "{}");
            return run;
        }

        /// <summary>Sets the speed and power levels of a plane slot in a save.</summary>
        public static void Plane(JsonObject save, int slot, int speed, int power)
        {
            // In a plane's upgrade list, entry 0 is the speed level and entry 1 the power level.
            JsonArray upgrades = save["lstTowerData"][slot]["lstUpgrades"].AsArray();
            upgrades[0]["m_ItemLevel"] = speed;
            upgrades[1]["m_ItemLevel"] = power;
        }

        /// <summary>The commands repeated n times.</summary>
        public static string[] Repeat(int n, params string[] commands)
        {
            // The same command array is repeated and flattened: Repeat(2, "wait 0.1", "screen")
            // gives wait 0.1, screen, wait 0.1, screen; n = 0 gives none.
            return Enumerable.Repeat(commands, n).SelectMany(c => c).ToArray();
        }

        public static string[] Script(params object[] parts)
        {
            // Strings and string arrays are flattened in order; any other part fails at the string
            // cast. Script("wait 3", Repeat(2, "tap 0 1")) gives wait 3, tap 0 1, tap 0 1.
            return parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray();
        }
    }

    /// <summary>The game's main jobs played by the player: start, taps, enemies, waves, losing, planes, commander, boss wave, saves.</summary>
    public class PlayTests
    {
        [Fact]
        public void StartRunsTheProcessShowsTheLogoThenThePanelAndTheFirstWave()
        {
            PlayerRun run = new PlayerRun();
            // Screens at 0 s, 0.2 s and 0.4 s of the run, read back as s[0], s[1] and s[2].
            List<string[]> s = Seen.All(run.Run("screen", "wait 0.2", "screen", "wait 0.2", "screen"));

            // Only presence in the log is checked, not the order in which the startup nodes ran.
            foreach (string node in new[] { "InitEnvironmentNode", "LoadTableNode", "InitModuleNode", "LoginNode" })
            {
                Assert.Contains("ExecuteNode:" + node, run.Log);
            }
            Assert.Contains("loaded table upgradeItem", run.Log);
            // Ten of the smallest (no number on them) above the top of the screen (6.4).
            var first = Seen.Objects(s[0], "Enermy");
            Assert.Equal(10, first.Count);
            Assert.All(first, e => Assert.True(e.y > 6.4f && e.text == ""));
            // The logo is up at 0.2 s and gone by 0.4 s, when the gaming panel shows a coin count
            // of 0 with wave 1 as current and wave 2 as next.
            Assert.True(Seen.Has(s[1], "LogoPanel/Title"));
            Assert.False(Seen.Has(s[2], "LogoPanel"));
            Assert.Equal("0", Seen.Value(s[2], "GamingPanel/m_TxtCoin"));
            Assert.Equal("1", Seen.Value(s[2], "m_TxtWaveCurrent"));
            Assert.Equal("2", Seen.Value(s[2], "m_TxtWaveNext"));
            Assert.True(Seen.Has(s[2], "text GamingPanel/m_TxtGuide_Tap"));
            // With 0 coins every plane slot shows a disabled buy button, level 0 and no speed
            // upgrade.
            for (int i = 0; i < 4; i++)
            {
                Assert.Contains("button GamingPanel/Plane" + i + "/m_BtnBuy (disabled)", s[2]);
                Assert.Equal("0", Seen.Value(s[2], "Plane" + i + "/m_TxtLevel"));
                Assert.False(Seen.Has(s[2], "Plane" + i + "/m_BtnSpeed"));
            }
        }

        [Fact]
        public void TapFiresAtTheNearestEnemyOrStraightUpAndNotOverAButton()
        {
            // The first tap comes at 0.4 s, the second at 4.0 s over the settings button, and the
            // third at the centre right after it, followed by a screen 0.5 s later.
            List<string[]> s = Seen.All(new PlayerRun().Run(
                "wait 0.4", "tap 0 -3.5", "screen",
                "wait 3.6", "tap 3.15 4.4", "screen",
                "tap 0 0", "screen", "wait 0.5", "screen"));

            // No enemy within 10 of the tap: one bullet straight up.
            var up = Seen.Objects(s[0], "BullectTouch");
            Assert.Single(up);
            // Straight up means x stays within 0.05 of the tap's 0 while y has already risen above
            // the tap's -3.5.
            Assert.True(Math.Abs(up[0].x) < 0.05f && up[0].y > -3.5f);
            // Over the settings button: nothing fired.
            Assert.Empty(Seen.Objects(s[1], "BullectTouch"));
            // Five bullets on the nearest enemy, which dies.
            var aimed = Seen.Objects(s[2], "BullectTouch");
            Assert.Equal(5, aimed.Count);
            // Each aimed bullet lies within a Manhattan distance of 1.5 from the centre, close to
            // where the tap was made.
            Assert.All(aimed, b => Assert.True(Math.Abs(b.x) + Math.Abs(b.y) < 1.5f));
            // The wave bar is still empty before the kill and is no longer empty 0.5 s after it.
            Assert.Equal("0.00", Seen.Value(s[1], "m_SliderWaveHp"));
            Assert.NotEqual("0.00", Seen.Value(s[3], "m_SliderWaveHp"));
        }

        [Fact]
        public void EnemiesLoseHpSplitIntoSmallerOnesAndFillTheWaveBar()
        {
            PlayerRun run = Seen.Seeded(save => save["wave"] = 1);
            // Ninety taps at (0, 1), each followed by 0.1 s and a screen, cover 9 s after a 3 s
            // wait.
            List<string[]> s = Seen.All(run.Run(Seen.Script("wait 3", Seen.Repeat(90, "tap 0 1", "wait 0.1", "screen"))));

            // Wave 2: one of size 2 (16 hp), one of size 1 (4 hp) and four of size 0.
            Assert.Contains(s, x => Seen.Hp(x).Contains(16));
            // A hit takes hp off and the number shows what is left.
            Assert.Contains(s, x => Seen.Hp(x).Any(hp => hp >= 5 && hp < 16));
            // The wave only ends once every split piece is dead: the bar is full (60 hp of 60).
            string[] end = s.First(x => Seen.Value(x, "m_TxtAnim") == "Wave 3");
            Assert.Equal("1.00", Seen.Value(end, "m_SliderWaveHp"));
            // By the last screen the kills have moved the commander XP bar off zero.
            Assert.NotEqual("0.00", Seen.Value(s.Last(), "m_ImgCommandLevelProcess"));
        }

        [Fact]
        public void AKillPaysItsHpTimesThePrestigeBonusAndTheBoost()
        {
            PlayerRun run = Seen.Seeded(save =>
            {
                save["prestiges"] = 2;
                // The boost start is stored as a string of Unix milliseconds taken now, so the
                // boost is running when the game starts.
                save["boostTimeStap"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
            });
            List<string[]> s = Seen.All(run.Run("wait 4", "tap 0 0", "wait 0.5", "screen", "wait 1", "screen"));

            // 1 hp x bonus 3 (prestige 2) x boost 10, counted once the coins have flown to the counter.
            Assert.NotEmpty(Seen.Objects(s[0], "FlyCoins"));
            // While the FlyCoins objects are in the air the counter still reads 0; a second later
            // the screen and the saved coins both read 30.
            Assert.Equal("0", Seen.Value(s[0], "GamingPanel/m_TxtCoin"));
            Assert.Equal("30", Seen.Value(s[1], "GamingPanel/m_TxtCoin"));
            Assert.Equal("30", run.Save["coins"].ToString());
        }

        [Fact]
        public void TheLastDeathShowsTheWaveBannerAndTheNextWaveFollows()
        {
            // Plane 0 at speed and power 20 clears the wave with no taps at all.
            PlayerRun run = Seen.Seeded(save => Seen.Plane(save, 0, 20, 20));
            // Sixty-four screens, 0.25 s apart, cover 16 s.
            List<string[]> s = Seen.All(run.Run(Seen.Repeat(64, "wait 0.25", "screen")));

            int banner = s.FindIndex(x => Seen.Value(x, "m_TxtAnim") == "Wave 2");
            // The banner must come after the first screen; on its screen the bar is full and no
            // enemy is left.
            Assert.True(banner > 0);
            Assert.Equal("1.00", Seen.Value(s[banner], "m_SliderWaveHp"));
            Assert.Empty(Seen.Objects(s[banner], "Enermy"));
            // The next wave, sized from its hit budget: sizes 2 and 1 among the smallest.
            string[] next = s.Skip(banner).First(x => Seen.Value(x, "m_TxtWaveCurrent") == "2");
            Assert.Equal("3", Seen.Value(next, "m_TxtWaveNext"));
            Assert.Equal("0.00", Seen.Value(next, "m_SliderWaveHp"));
            Assert.False(Seen.Has(next, "m_TxtGuide_Tap"));
            Assert.Contains(s.Skip(banner), x => Seen.Hp(x).Contains(16));
            Assert.Contains(s.Skip(banner), x => Seen.Hp(x).Contains(4));
        }

        [Fact]
        public void FromWave40EachWaveGivesASpecialCoin()
        {
            // The save holds 39 waves done, so the game shows wave 40, and level-100 planes in
            // every slot finish it quickly.
            PlayerRun run = Seen.Seeded(save =>
            {
                save["wave"] = 39;
                for (int i = 0; i < 4; i++)
                {
                    Seen.Plane(save, i, 100, 100);
                }
            });
            List<string[]> s = Seen.All(run.Run(Seen.Repeat(14, "wait 0.5", "screen")));

            // Within 7 s the Wave 41 banner appears; the save then records 40 waves and one
            // special coin.
            Assert.Contains(s, x => Seen.Value(x, "m_TxtAnim") == "Wave 41");
            Assert.Equal(40, (int)run.Save["wave"]);
            Assert.Equal(1, (int)run.Save["spCoins"]);
        }

        [Fact]
        public void PassingTheBaseLineOffersContinueWhichRestartsWithTheEnemiesLeftAndLapsesAfter4s()
        {
            // A kill, then the offer, taken by a press every 0.25 s (the first one that finds it
            // open), then a second offer left alone.
            List<string[]> s = Seen.All(new PlayerRun().Run(Seen.Script("wait 4", "tap 0 0", "wait 5.8",
                Seen.Repeat(36, "wait 0.25", "screen", "click m_BtnContinue"), Seen.Repeat(100, "wait 0.25", "screen"))));

            // The restart: every enemy back at the top.
            int restart = s.FindIndex(x => Seen.Objects(x, "Enermy").All(e => e.y > 5));
            // The count on the screen just before the restart is the number of enemies left. It
            // must lie between 1 and 9: the opening kill happened, but not every enemy died.
            int left = Seen.Objects(s[restart - 1], "Enermy").Count;
            Assert.InRange(left, 1, 9);
            // Twenty screens, or 5 s, later the panel has gone and the same number of enemies is
            // on the field.
            Assert.False(Seen.Has(s[restart + 20], "ContinuePanel"));
            Assert.Equal(left, Seen.Objects(s[restart + 20], "Enermy").Count);
            // The second offer shows the wave's percent, lapses after 4 s and the wave starts again in full.
            int again = s.FindIndex(restart, x => Seen.Has(x, "ContinuePanel/m_BtnContinue"));
            // The percent is the killed share of the ten enemies: 7 left gives (10 - 7) x 10 =
            // 30%.
            Assert.Equal((10 - left) * 10 + "%", Seen.Value(s[again], "ContinuePanel/m_CurrentPercent"));
            int lapsed = s.FindIndex(again, x => !Seen.Has(x, "ContinuePanel"));
            // The gap between the offer and its lapse is counted in screens of 0.25 s, so 16
            // screens make 4 s.
            Assert.InRange((lapsed - again) * 0.25, 3.75, 4.5);
            // Five seconds after the lapse the whole wave is back: ten enemies and an empty bar.
            Assert.Equal(10, Seen.Objects(s[lapsed + 20], "Enermy").Count);
            Assert.Equal("0.00", Seen.Value(s[lapsed + 20], "m_SliderWaveHp"));
        }

        [Fact]
        public void TheFreePlaneGuideThenBuyingUpgradingAndPlanesFiringByThemselves()
        {
            // Coins are saved as a string, and guidePassed is false, so the free-plane guide runs.
            PlayerRun run = Seen.Seeded(save => save["coins"] = "10", false);
            List<string[]> s = Seen.All(run.Run(Seen.Script(
                "wait 0.5", "screen",
                "click Plane0/m_BtnSpeed/m_BtnAction", "click Plane1/m_BtnBuy", "wait 0.1", "screen", "wait 3.5",
                Seen.Repeat(10, "wait 0.1", "screen"))));

            // 10 coins: 20 added, the first plane bought for 10, the tip shown.
            Assert.Equal("20", Seen.Value(s[0], "GamingPanel/m_TxtCoin"));
            Assert.True(Seen.Has(s[0], "RangTipsPanel/m_RootImg/m_TipsLable"));
            Assert.Equal("1", Seen.Value(s[0], "Plane0/m_TxtLevel"));
            Assert.False(Seen.Has(s[0], "Plane0/m_BtnBuy"));
            // The first speed price is 5 x 1.15 = 5.75, shown as 6.
            Assert.Equal("6", Seen.Value(s[0], "Plane0/m_BtnSpeed/m_BtnAction/m_TxtPrice"));
            Assert.Contains("button GamingPanel/Plane1/m_BtnBuy", s[0]);
            // A speed upgrade for 6 (price 5 x 1.15^level), a second plane for 10.
            Assert.Equal("4", Seen.Value(s[1], "GamingPanel/m_TxtCoin"));
            // The coin check above is 20 - 6 - 10 = 4. The next speed price is 5 x 1.15^2 = 6.61,
            // shown as 7.
            Assert.Equal("2", Seen.Value(s[1], "Plane0/m_TxtLevel"));
            Assert.Equal("7", Seen.Value(s[1], "Plane0/m_BtnSpeed/m_BtnAction/m_TxtPrice"));
            Assert.Equal("Speed LV+1", Seen.Value(s[1], "Plane0/m_TxtUpgrade"));
            Assert.Equal("1", Seen.Value(s[1], "Plane1/m_TxtLevel"));
            Assert.Contains("button GamingPanel/Plane2/m_BtnBuy (disabled)", s[1]);
            // Bullect objects are the planes' own bullets, not the tap's BullectTouch, and they
            // appear with no tap at all.
            Assert.Contains(s.Skip(2), x => Seen.Objects(x, "Bullect").Any());
        }

        [Fact]
        public void APowerUpgradeRaisesThePlanesDamage()
        {
            PlayerRun run = Seen.Seeded(save =>
            {
                save["wave"] = 5;
                save["coins"] = "100";
                // Plane slot 1 gets speed 12 and power 2, so before the upgrade every hit takes a
                // multiple of 10.
                Seen.Plane(save, 1, 12, 2);
            });
            List<string[]> s = Seen.All(run.Run(Seen.Script(Seen.Repeat(6, "wait 0.5", "screen"),
                "click Plane1/m_BtnPower/m_BtnAction", Seen.Repeat(18, "wait 0.5", "screen"))));

            // Power level 2 hits for 10, level 3 for 15 (wave 6 enemies have 100 and 400 hp).
            Assert.All(s.Take(6).SelectMany(Seen.Hp), hp => Assert.Equal(0, hp % 10));
            // After the power upgrade one hit of 15 leaves an odd multiple of 5, for example 100 -
            // 15 = 85.
            Assert.Contains(s.Skip(6).SelectMany(Seen.Hp), hp => hp % 10 == 5);
        }

        [Fact]
        public void NearTheBaseLineTheSosButtonsAdReleasesTheForceSkill()
        {
            // The warning only reads the first enemy that the box finds, so a wave may pass without
            // it: four waves are given, and the button is pressed as soon as a screen shows it.
            List<string[]> s = Seen.All(new PlayerRun().Run(Seen.Script("wait 8.5", Seen.Repeat(300, "wait 0.2", "screen", "click m_BtnSos"))));

            // This is the first screen that shows the SOS button. Its click in the same step is
            // what the checks one second (five screens) later depend on.
            int sos = s.FindIndex(x => Seen.Has(x, "button GamingPanel/m_BtnSos"));
            Assert.True(sos >= 0);
            // One second after the press, neither the button nor the continue offer is shown.
            Assert.False(Seen.Has(s[sos + 5], "m_BtnSos"));
            Assert.False(Seen.Has(s[sos + 5], "ContinuePanel"));
            // Pushed back up instead of falling on.
            Assert.True(Seen.Objects(s[sos + 5], "Enermy").Min(e => e.y) > Seen.Objects(s[sos], "Enermy").Min(e => e.y));
        }

        [Fact]
        public void KillsGiveCommanderXpThatRaisesTheLevel()
        {
            // The XP is stored as a number just below the level-0 threshold.
            PlayerRun run = Seen.Seeded(save => save["commandExp"] = 624.95);
            List<string[]> s = Seen.All(run.Run("wait 4", "screen", "tap 0 0", "wait 0.5", "screen"));

            // Level 0 needs 625 XP; the smallest enemy gives 0.1.
            Assert.Equal("0", Seen.Value(s[0], "m_TxtCommandLevel"));
            // 624.95 + 0.1 = 625.05 reaches 625, so one small kill gives level 1 on screen and in
            // the save, and the progress bar shows 0.00.
            Assert.Equal("1", Seen.Value(s[1], "m_TxtCommandLevel"));
            Assert.Equal("0.00", Seen.Value(s[1], "m_ImgCommandLevelProcess"));
            Assert.Equal(1, (int)run.Save["commandLevel"]);
        }

        [Fact]
        public void TheBossReleasesSmallEnemiesAndItsDeathClearsTheField()
        {
            PlayerRun run = Seen.Seeded(save =>
            {
                // The save holds 9 waves done, so the game opens on wave 10, a boss wave, with
                // level-16 planes in all four slots.
                save["wave"] = 9;
                for (int i = 0; i < 4; i++)
                {
                    Seen.Plane(save, i, 16, 16);
                }
            });
            List<string[]> s = Seen.All(run.Run(Seen.Repeat(30, "wait 0.5", "screen")));

            Assert.Equal("BOSS", Seen.Value(s[0], "m_TxtBoss"));
            // The boss's text is its hp in short form.
            Assert.Equal("4.4K", Seen.Objects(s[0], "Boss1").Single().text);
            // At least one screen shows the boss together with ordinary enemies, the small ones it
            // released.
            Assert.Contains(s, x => Seen.Objects(x, "Boss1").Any() && Seen.Objects(x, "Enermy").Any());
            int banner = s.FindIndex(x => Seen.Value(x, "m_TxtAnim") == "Wave 11");
            Assert.True(banner > 0);
            // On the Wave 11 banner screen neither the boss nor any enemy is left.
            Assert.Empty(Seen.Objects(s[banner], "Boss1").Concat(Seen.Objects(s[banner], "Enermy")));
            Assert.Equal("11", Seen.Value(s.Last(), "m_TxtWaveCurrent"));
        }

        [Fact]
        public void DyingOnABossWaveGoesStraightToTheBanner()
        {
            // With no upgraded planes and no taps, the boss wave is lost, and 36 screens, one
            // second apart, follow it.
            List<string[]> s = Seen.All(Seen.Seeded(save => save["wave"] = 9).Run(Seen.Repeat(36, "wait 1", "screen")));

            Assert.Contains(s, x => Seen.Value(x, "m_TxtAnim") == "Boss coming!");
            // No screen ever shows the continue offer; the run ends with a single boss above y =
            // 4.
            Assert.DoesNotContain(s, x => Seen.Has(x, "ContinuePanel"));
            Assert.True(Seen.Objects(s.Last(), "Boss1").Single().y > 4);
        }

        [Fact]
        public void ProgressSurvivesAQuitAndANewStart()
        {
            PlayerRun run = Seen.Seeded(save =>
            {
                save["wave"] = 12;
                save["coins"] = "100";
                save["prestiges"] = 1;
                save["commandLevel"] = 3;
                save["skillUpgrades"][0]["m_ItemLevel"] = 2;
                save["lstTowerData"][0]["m_CurrentSkill"] = 0;
                Seen.Plane(save, 0, 8, 9);
            });
            // The first run buys plane 1 for 10 coins and quits. The second Run on the same
            // PlayerRun starts a new game that reads what the first one saved.
            run.Run("click Plane1/m_BtnBuy", "quit");
            string[] s = PlayerRun.Screen(run.Run("wait 0.5", "screen"));

            // 100 - 10 = 90 coins. The saved wave 12 is shown as current wave 13.
            Assert.Equal("90", Seen.Value(s, "GamingPanel/m_TxtCoin"));
            Assert.Equal("13", Seen.Value(s, "m_TxtWaveCurrent"));
            // One prestige shows as x2; the coin test reads prestige 2 as a bonus of 3.
            Assert.Equal("x2", Seen.Value(s, "m_TxtBonusCoins"));
            Assert.Equal("3", Seen.Value(s, "m_TxtCommandLevel"));
            Assert.Equal("14", Seen.Value(s, "Plane0/m_TxtLevel"));
            Assert.Equal("1", Seen.Value(s, "Plane1/m_TxtLevel"));
            // Plane 0's skill button is shown because its current skill was set to 0 in the save;
            // both skill values are still in the save afterwards.
            Assert.True(Seen.Has(s, "button GamingPanel/Plane0/m_BtnSkill"));
            Assert.Equal(2, (int)run.Save["skillUpgrades"][0]["m_ItemLevel"]);
            Assert.Equal(0, (int)run.Save["lstTowerData"][0]["m_CurrentSkill"]);
        }
    }

    /// <summary>What the player cannot see: the tap counter and the camera, and saves made while the game runs.</summary>
    [Collection("Isolated")]
    public class PlayIsolatedTests
    {
        private static void Boot()
        {
            // The culture is set before the game boots.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Engine.Boot(typeof(GameMgr).Assembly);
            Engine.Step();
        }

        /// <summary>
        /// The world point is turned into a screen point by the main camera, touched, and then two
        /// frames are stepped.
        /// </summary>
        private static void Tap(float x, float y)
        {
            Engine.Touch(Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)));
            Engine.Step();
            Engine.Step();
        }

        public static string TapCounterAndMaxShot()
        {
            Boot();
            Engine.Run(0.5f);
            // The true flag includes the counter's inactive images, so every pip is found and
            // counted by whether it is enabled.
            Image[] counter = UnityEngine.Object.FindObjectOfType<TapProcessController>().GetComponentsInChildren<Image>(true);
            List<string> seen = new List<string>();
            // Ten taps record 1 to 10 enabled pips.
            for (int i = 0; i < 10; i++)
            {
                Tap(0, -3);
                seen.Add(counter.Count(img => img.enabled).ToString());
            }
            Engine.Run(3);
            Vector3 rest = Camera.main.transform.position;
            // The max shot: five bullets turned towards five different enemies (all are in range
            // and too far to be hit yet), and the camera shakes.
            int alive = UnityEngine.Object.FindObjectsOfType<EnermyBase>(false).Length;
            // The eleventh tap empties the counter and fires the max shot. The check passes only
            // if there are exactly five bullets and as many distinct z angles as the smaller of 5
            // and the enemies alive.
            Tap(0, -1);
            BullectBase[] bullets = UnityEngine.Object.FindObjectsOfType<BullectBase>(false);
            int angles = bullets.Select(b => b.transform.eulerAngles.z).Distinct().Count();
            seen.Add(counter.Count(img => img.enabled) + " " + (bullets.Length == 5 && angles == Math.Min(5, alive)));
            // Any move of the camera from its resting position counts as the shake.
            seen.Add((Camera.main.transform.position != rest).ToString());
            // A normal tap: five bullets at one enemy.
            Engine.Run(1);
            Tap(0, -1);
            bullets = UnityEngine.Object.FindObjectsOfType<BullectBase>(false);
            // One second later an ordinary tap gives 1 pip, five bullets and one shared angle,
            // read as "1 5 1".
            seen.Add(counter.Count(img => img.enabled) + " " + bullets.Length + " " + bullets.Select(b => b.transform.eulerAngles.z).Distinct().Count());
            return string.Join(",", seen);
        }

        [Fact]
        public void EveryEleventhTapIsTheMaxShotAndTheCounterFollows()
        {
            Assert.Equal("1,2,3,4,5,6,7,8,9,10,0 True,True,1 5 1", Isolated.Run<string>(typeof(PlayIsolatedTests), nameof(TapCounterAndMaxShot)));
        }

        public static int StartsAfterTheContinueCloseButton()
        {
            Boot();
            Button close = null;
            // Up to 1200 frames are stepped, one at a time, until an active m_BtnClose exists.
            for (int i = 0; i < 1200 && close == null; i++)
            {
                Engine.Step();
                close = UnityEngine.Object.FindObjectsOfType<Button>(false).FirstOrDefault(b => b.name == "m_BtnClose" && b.isActiveAndEnabled);
            }
            int starts = 0;
            // Each DestoryAllEnermy event is counted as one start of the wave.
            EventSystem.S.Register(EventID.DestoryAllEnermy, (key, param) => starts++);
            // The click is simulated by invoking onClick directly, not by a tap; then 3 s run so
            // that a countdown ending later would also be counted.
            close.onClick.Invoke();
            Engine.Run(3);
            return starts;
        }

        [Fact]
        public void TheContinueCloseButtonStartsTheWaveOnce()
        {
            // Shown 2 s after the offer; the countdown that ends 2 s later must not start it again.
            Assert.Equal(1, Isolated.Run<int>(typeof(PlayIsolatedTests), nameof(StartsAfterTheContinueCloseButton)));
        }

        public static string PlanePriceUnderACommaCulture()
        {
            // A culture whose decimal separator is a comma.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            return Feature.Boot("", 5, 5).lstTowerData[0].GetHandlerByKey("TowerSpeed").Price.ToString();
        }

        [Fact]
        public void PlanePricesReadTheirRateAlikeUnderACommaCulture()
        {
            // Isolated.Run calls the method on this thread, so the culture it sets stays on the
            // thread; it is put back in the finally block.
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                Assert.Equal("10", Isolated.Run<string>(typeof(PlayIsolatedTests), nameof(PlanePriceUnderACommaCulture)));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        public static string SavesWhileRunning()
        {
            Boot();
            string path = Path.Combine(Application.persistentDataPath, "GameData.json");
            // The first entry records whether a save file exists right after boot; the file is
            // then deleted so later saves can be seen.
            List<bool> seen = new List<bool> { File.Exists(path) };
            File.Delete(path);
            // After 58 s there is no save yet; at 61 s there is.
            Engine.Run(58);
            seen.Add(File.Exists(path));
            Engine.Run(3);
            seen.Add(File.Exists(path));
            File.Delete(path);
            // The file is deleted once more, so the last entry shows a save made by the pause
            // alone.
            Engine.Pause(true);
            seen.Add(File.Exists(path));
            return string.Join(",", seen);
        }

        [Fact]
        public void TheGameSavesAtStartEvery60sAndOnFocusLoss()
        {
            Assert.Equal("True,False,True,True", Isolated.Run<string>(typeof(PlayIsolatedTests), nameof(SavesWhileRunning)));
        }
    }
}
