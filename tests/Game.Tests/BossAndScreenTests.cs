/*
 * Drives the game's bosses and UI panels through the game's own managers and records what each one
 * shows. There is one scenario per static method. Each scenario boots the game with Boot and then
 * acts through SpawnMgr, UIMgr or a panel singleton. It advances time with Engine.Run or
 * Engine.Step and appends readings to a list that it joins with newlines; the readings are hit
 * points taken from an enemy's text, counts of live objects, positions and alphas. The Facts never
 * call a scenario directly: Play passes its name to Isolated.Run, and each Fact compares the
 * returned string with the expected lines. The class is in the Isolated collection, so xUnit does
 * not run it in parallel with other classes of that collection.
 */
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
    /// The bosses that the main loop never spawns and the screens that nothing in it opens, called
    /// as a caller would in a game booted in-process. Each game method returns what it saw.
    /// </summary>
    [Collection("Isolated")]
    public class BossAndScreenTests
    {
        #region In the booted game

        /// <summary>Boots the game and lets it start; clear takes the first wave off the field.</summary>
        private static void Boot(bool clear = true)
        {
            // The game's assembly is found through GameMgr. Run(1) advances the booted game so it
            // has started before the scenario acts on it.
            Engine.Boot(typeof(GameMgr).Assembly);
            Engine.Run(1);
            if (clear)
            {
                // Sending DestoryAllEnermy and then stepping once takes the first wave away, so
                // later Live counts see only what the scenario spawned. FreeForceGame and
                // WorldUIGame pass false because they act on that wave's enemies.
                EventSystem.S.Send(EventID.DestoryAllEnermy);
                Engine.Step();
            }
        }

        private static T[] Live<T>() where T : EnermyBase
        {
            // FindObjectsOfType with false returns active objects only. The exact-type filter
            // keeps subclasses out, so Live<EnermyBase>() counts plain enemies but never the boss,
            // and Live<BombSubBoss>() counts bombs alone.
            return UnityEngine.Object.FindObjectsOfType<T>(false).Where(e => e.GetType() == typeof(T)).ToArray();
        }

        private static int Wave
        {
            get { return DataClassHandler<GameData>.data.wave; }
        }

        private static string Hp(EnermyBase enermy)
        {
            // Hit points are read from the enemy's shown text, so every value the Facts compare,
            // such as "41", is the number as displayed.
            return enermy.m_Txt.text;
        }

        private static void Click(AbstractPanel panel, string path)
        {
            Button button = panel.transform.Find(path).GetComponent<Button>();
            // The assert fails with the path as its message if the button is hidden, disabled or
            // not interactable. After that, onClick is invoked directly, without any pointer
            // raycast.
            Assert.True(button.isActiveAndEnabled && button.interactable, path);
            button.onClick.Invoke();
        }

        public static string ArmyGame()
        {
            Boot();
            BossBase boss = SpawnMgr.S.SpwanBoss(BossType.ARMY);
            var seen = new List<string> { Hp(boss) };
            boss.Hit(1);
            EnermyBase[] fan = Live<EnermyBase>();
            Vector3 centre = boss.transform.position;
            // Each minion must lie 1.25 from the boss's centre, within 0.01, and not above the
            // centre. On a lower half-circle, x greater than centre.x + 1.2 can only occur near
            // the arc's right end.
            bool onArc = fan.All(e => Math.Abs((e.transform.position - centre).magnitude - 1.25f) < 0.01f && e.transform.position.y <= centre.y + 0.01f);
            seen.Add(Hp(boss) + " " + fan.Length + " minions, on the lower arc " + onArc + ", one at its right " + fan.Any(e => e.transform.position.x > centre.x + 1.2f));
            foreach (EnermyBase minion in fan)
            {
                minion.Hit(1);
            }
            seen.Add("minions killed, wave " + Wave + ", minions " + Live<EnermyBase>().Length);
            // The Fact expects 35 with no minions after this hit and 25 with 4 new minions after
            // the next one. So a hit of 5 from 40 crosses no split, but a further 10 does.
            boss.Hit(5);
            seen.Add(Hp(boss) + " " + Live<EnermyBase>().Length + " minions");
            boss.Hit(10);
            // fan now holds the second batch of minions. Together with the boss, these are the
            // objects that the last line checks are gone.
            fan = Live<EnermyBase>();
            seen.Add(Hp(boss) + " " + fan.Length + " minions");
            boss.Hit(1000);
            // The 2.1 s run after the lethal hit is the time the Facts give a dead boss to leave
            // the field and complete the wave. Every boss scenario uses the same run.
            Engine.Run(2.1f);
            seen.Add("boss dead, wave " + Wave + ", boss and minions gone " + !fan.Concat(new[] { boss }).Any(e => e.gameObject.activeInHierarchy));
            return string.Join("\n", seen);
        }

        public static string BombGame()
        {
            Boot();
            BossBase boss = SpawnMgr.S.SpwanBoss(BossType.BOOM);
            var seen = new List<string>();
            // After 9.9 s no bomb exists yet. A further 0.2 s, which makes 10.1 s, brings the
            // three bombs the Fact expects.
            Engine.Run(9.9f);
            seen.Add(Hp(boss) + " " + Live<BombSubBoss>().Length + " bombs");
            Engine.Run(0.2f);
            BombSubBoss[] bombs = Live<BombSubBoss>();
            float y = boss.transform.position.y;
            // A bomb counts as below when it sits 0.9 to 2.1 under the boss. Its x must also lie
            // within 40% of SpawnMgr.MaxPoxX of the centre line, with 0.05 of slack.
            bool below = bombs.All(b => b.transform.position.y <= y - 0.9f && b.transform.position.y >= y - 2.1f
                && Math.Abs(b.transform.position.x) <= SpawnMgr.S.MaxPoxX * 0.4f + 0.05f);
            seen.Add(Hp(boss) + " " + bombs.Length + " bombs, 1 to 2 below it " + below);
            foreach (BombSubBoss bomb in bombs)
            {
                bomb.Hit(10);
            }
            seen.Add(Hp(boss) + " bombs exploded, wave " + Wave);
            boss.Hit(10);
            seen.Add(Hp(boss) + " after a shot of 10");
            boss.Hit(1000000);
            Engine.Run(2.1f);
            seen.Add("boss dead, wave " + Wave);
            // This 10.1 s run is longer than one bomb interval. Zero bombs afterwards shows that
            // spawning stopped with the boss.
            Engine.Run(10.1f);
            seen.Add(Live<BombSubBoss>().Length + " bombs 10 s later");
            return string.Join("\n", seen);
        }

        public static string SimpleGame()
        {
            Boot();
            // The wave is set to 9 before the boss spawns. The Fact expects exactly 9 plain
            // enemies after the first hit, counted once two Engine.Step calls have passed.
            DataClassHandler<GameData>.data.wave = 9;
            BossBase boss = SpawnMgr.S.SpwanBoss(BossType.SIMPLE);
            boss.Hit(1);
            Engine.Step();
            Engine.Step();
            return Live<EnermyBase>().Length + " released";
        }

        public static string ClonedGame()
        {
            Boot();
            BossBase boss = SpawnMgr.S.SpwanBoss(BossType.CLONED);
            var seen = new List<string> { Hp(boss) };
            boss.Hit(5);
            float y = boss.transform.position.y;
            int hidden = 0;
            // The loop hits the boss for 5 on frames 0, 20, up to 120, which is seven hits.
            // Because the expected reading stays at 55, none of those hits counts. hidden adds one
            // for each frame in which the renderer is off.
            for (int frame = 0; frame < 140; frame++)
            {
                if (frame % 20 == 0)
                {
                    boss.Hit(5);
                }
                Engine.Step();
                hidden += boss.renderer.enabled ? 0 : 1;
            }
            seen.Add(Hp(boss) + " blinking " + (hidden > 5) + ", still " + (Math.Abs(boss.transform.position.y - y) < 0.1f) + ", clones " + Live<FakeClonedBoss>().Length);
            FakeClonedBoss[] clones = Live<FakeClonedBoss>();
            // This waits at most 30 more frames for the clones to appear, stopping at the first
            // frame in which any are live.
            for (int frame = 0; frame < 30 && clones.Length == 0; frame++)
            {
                Engine.Step();
                clones = Live<FakeClonedBoss>();
            }
            bool below = clones.All(c => c.transform.position.y <= y - 0.9f && c.transform.position.y >= y - 2.1f);
            seen.Add(string.Join(" ", clones.Select(Hp)) + " clones, 1 to 2 below it " + below);
            boss.Hit(5);
            // A hit of 1 takes a clone from 55 to 45, the tenfold damage named in the Fact, while
            // the boss itself takes 5 for a hit of 5.
            clones[0].Hit(1);
            seen.Add(Hp(boss) + " after a shot of 5; clone after a shot of 1: " + Hp(clones[0]));
            foreach (FakeClonedBoss clone in clones)
            {
                clone.Hit(10);
            }
            seen.Add("clones dead " + clones.All(c => !c.gameObject.activeInHierarchy) + ", wave " + Wave);
            boss.Hit(1000);
            Engine.Run(2.1f);
            seen.Add("boss dead, wave " + Wave);
            return string.Join("\n", seen);
        }

        public static string HealedGame()
        {
            Boot();
            BossBase boss = SpawnMgr.S.SpwanBoss(BossType.HEALED);
            // The boss is placed at (0, 5, 0) so that the offsets to the healers are measured from
            // a known centre.
            boss.transform.position = new Vector3(0, 5, 0);
            var seen = new List<string> { Hp(boss) };
            boss.Hit(9);
            HealthSubBoss[] healers = Live<HealthSubBoss>();
            Vector3 centre = boss.transform.position;
            Func<HealthSubBoss, Vector3> offset = h => h.transform.position - boss.transform.position;
            Vector3 first = offset(healers[0]);
            // Each healer must be a child of the boss's transform and lie 2 from it, within 0.01.
            bool around = healers.All(h => h.transform.parent == boss.transform && Math.Abs(offset(h).magnitude - 2) < 0.01f);
            seen.Add(Hp(boss) + " " + healers.Length + " healers around it " + around);
            Engine.Run(0.95f);
            seen.Add(Hp(boss) + " before a second");
            Engine.Run(0.1f);
            // 51 becomes 54 between 0.95 s and 1.05 s. Five healers each heal 1% of 60, which is
            // 0.6, and together they add 3.
            seen.Add(Hp(boss) + " after a second");
            Engine.Run(1.95f);
            Vector3 now = offset(healers[0]);
            // This is the change in the first healer's angle around the boss, in degrees. Adding
            // 360 and taking the remainder brings a negative change into 0 to 360; for example,
            // -330 becomes 30.
            double turned = (Math.Atan2(now.y, now.x) - Math.Atan2(first.y, first.x)) * 180 / Math.PI;
            // The runs of 0.95, 0.1 and 1.95 add up to the 3 s named in the line. An expected 30
            // degrees means 10 degrees each second.
            seen.Add("healer turned " + Math.Round((turned + 360) % 360) + " degrees in 3 s at radius " + offset(healers[0]).magnitude.ToString("0.0"));
            foreach (HealthSubBoss healer in healers)
            {
                healer.Hit(10);
            }
            seen.Add("healers dead " + (Live<HealthSubBoss>().Length == 0) + ", wave " + Wave);
            boss.Hit(1000);
            Engine.Run(2.1f);
            seen.Add("boss dead, wave " + Wave);
            return string.Join("\n", seen);
        }

        public static string FreeForceGame()
        {
            Boot(false);
            UIMgr.S.OpenTopPanel(UIID.FreeForceSkillPanel);
            AbstractPanel panel = UIMgr.S.uiRoot.transform.Find("FreeForceSkillPanel").GetComponent<AbstractPanel>();
            Engine.Run(0.3f);
            EnermyBase[] enemies = Live<EnermyBase>();
            // before is indexed in the same order as enemies, so the Where on the next line
            // compares each enemy with its own starting height.
            float[] before = enemies.Select(e => e.transform.position.y).ToArray();
            Click(panel, "m_BtnAD");
            Engine.Run(1);
            // An enemy counts as pushed when its y rose during the 1 s after the click.
            int pushed = enemies.Where((e, i) => e.transform.position.y > before[i]).Count();
            var seen = new List<string> { "pushed up " + pushed + " of " + enemies.Length + ", panel open " + panel.gameObject.activeSelf };
            Click(panel, "m_BtnClose");
            Engine.Run(0.3f);
            seen.Add("closed " + !panel.gameObject.activeSelf);
            return string.Join("\n", seen);
        }

        public static string GuideWordsGame()
        {
            Boot();
            UIMgr.S.OpenTopPanel(UIID.GuideWordsPanel);
            AbstractPanel panel = UIMgr.S.uiRoot.transform.Find("GuideWordsPanel").GetComponent<AbstractPanel>();
            Engine.Run(0.3f);
            // page lists the names of the active GuideWordItem children, which is the page now
            // showing.
            Func<string> page = () => string.Join(",", panel.GetComponentsInChildren<GuideWordItem>(false).Select(g => g.name));
            // The Fact expects 1 from PlayerPrefs under "ps_lottery_guide", which is set by the
            // time the panel has been open 0.3 s. Without it, GetInt gives 0.
            var seen = new List<string> { page() + " seen " + PlayerPrefs.GetInt("ps_lottery_guide", 0) };
            Click(panel, "Page0/buttonOk");
            seen.Add(page());
            // The close mask advances from Page1 to Page2 just as the OK button did.
            Click(panel, "m_BtnCloseMask");
            seen.Add(page());
            Click(panel, "Page2/buttonOk");
            Engine.Run(0.3f);
            // This compares the panel with null instead of reading activeSelf as the other panels
            // do. The Fact expects True after the last OK.
            seen.Add("closed " + (panel == null));
            return string.Join("\n", seen);
        }

        public static string WorldUIGame()
        {
            Boot(false);
            UIMgr.S.OpenTopPanel(UIID.WorldUIPanel);
            // The ball is the lowest enemy of the wave that was kept by Boot(false).
            EnermyBase ball = Live<EnermyBase>().OrderBy(e => e.transform.position.y).First();
            Transform life = WorldUIPanel.S.transform.Find("m_HandlerLife");
            Transform guide = WorldUIPanel.S.transform.Find("m_HandlerGuide");
            WorldUIPanel.S.SetBallLife(ball.transform, 2);
            WorldUIPanel.S.SetGuide(ball.transform);
            // Subtracting (360, 640) turns the screen point into pixels from the screen centre.
            // RaycastAll uses the same convention, and this offset is the centre for a 720 by 1280
            // screen.
            Vector3 point = Camera.main.WorldToScreenPoint(ball.transform.position) - new Vector3(360, 640);
            Engine.Run(0.5f);
            // A handle counts as over the ball when it lies less than 1 from that point.
            Func<Transform, string> at = t => Vector2.Distance(t.position, point) < 1 ? "over the ball's point" : "elsewhere";
            var seen = new List<string>
            {
                "life " + at(life) + " scale " + life.localScale.x + " markers " + string.Join(",", life.Cast<Transform>().Select(t => t.gameObject.activeSelf ? 1 : 0)),
                "guide " + at(guide) + " hand " + guide.Find("m_Hand").gameObject.activeSelf + " moving " + (guide.Find("m_Hand").localPosition.y < -1),
            };
            WorldUIPanel.S.HideBallLife(false);
            WorldUIPanel.S.HideGuide();
            Engine.Run(0.5f);
            seen.Add("hidden: life scale " + life.localScale.x + " hand " + guide.Find("m_Hand").gameObject.activeSelf + " at " + guide.Find("m_Hand").localPosition.y);
            Image circle = WorldUIPanel.S.transform.Find("m_ImgCircle").GetComponent<Image>();
            // The Fact expects the circle at (140, -340). That is 500 - 360 and 300 - 640, the
            // same centre offset used for the ball's point.
            WorldUIPanel.S.SetCtrlCircle(new Vector2(500, 300));
            Engine.Run(0.3f);
            Vector3 c = circle.transform.position;
            seen.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "circle at ({0:F2}, {1:F2}, {2:F2}) alpha {3}", c.x, c.y, c.z, circle.color.a));
            // The two calls run left to right, the first 56 from the circle and the second 58 from
            // it. The expected False then True puts the release limit between 56 and 58, and only
            // the second call leaves the circle to fade to alpha 0.
            seen.Add("released 56 away " + WorldUIPanel.S.HideCtrlCircle(new Vector2(556, 300)) + ", 58 away " + WorldUIPanel.S.HideCtrlCircle(new Vector2(500, 358)));
            Engine.Run(0.3f);
            seen.Add("circle alpha " + circle.color.a);
            return string.Join("\n", seen);
        }

        public static string MaskAndMessageGame()
        {
            Boot();
            UIMgr.S.OpenPanel(EngineUI.MaskPanel);
            AbstractPanel mask = UIMgr.S.uiRoot.transform.Find("MaskPanel").GetComponent<AbstractPanel>();
            RawImage bg = mask.transform.Find("m_BgImage").GetComponent<RawImage>();
            var alphas = new List<float> { bg.color.a };
            // The mask's background alpha is expected to be 0.0 when opened and 0.8 after 0.5 s.
            // It returns to 0.0 0.5 s after ClosePanelAsUIID, with the panel inactive.
            Engine.Run(0.5f);
            alphas.Add(bg.color.a);
            UIMgr.S.ClosePanelAsUIID(EngineUI.MaskPanel);
            Engine.Run(0.5f);
            alphas.Add(bg.color.a);
            var seen = new List<string> { "mask alpha " + string.Join(" ", alphas.Select(a => a.ToString("0.0"))) + ", shown " + mask.gameObject.activeSelf };
            FloatMessage.S.ShowMsg("Hello");
            Transform message = UIMgr.S.uiRoot.transform.Find("FloatMessagePanel");
            Engine.Run(1);
            FloatMessage.S.ShowMsg("Again");
            // This check comes 2.4 s after "Hello" but 1.4 s after "Again". The expected "Again
            // shown True", followed by hidden 0.2 s later, times the display from the second call:
            // it lasts more than 1.4 s and at most 1.6 s.
            Engine.Run(1.4f);
            seen.Add(message.GetComponentInChildren<Text>().text + " shown " + message.gameObject.activeSelf);
            Engine.Run(0.2f);
            seen.Add("then shown " + message.gameObject.activeSelf);
            return string.Join("\n", seen);
        }

        #endregion

        private static string Play(string method)
        {
            // Runs the named static method of this class through Isolated.Run and returns the
            // string it produced.
            return Isolated.Run<string>(typeof(BossAndScreenTests), method);
        }

        [Fact]
        public void ArmyBossReleasesAFanOfMinionsAtEachSplitAndItsDeathCompletesTheWave()
        {
            Assert.Equal(string.Join("\n",
                "41",
                "40 4 minions, on the lower arc True, one at its right True",
                "minions killed, wave 0, minions 0",
                "35 0 minions",
                "25 4 minions",
                "boss dead, wave 1, boss and minions gone True"), Play(nameof(ArmyGame)));
        }

        [Fact]
        public void BombBossSpawnsThreeBombsEveryTenSecondsWhoseDeathsHurtIt()
        {
            // Each bomb takes a tenth of a tenth of 10% of its 60 hp; shots count a tenth; its death
            // ends the bombs.
            Assert.Equal(string.Join("\n",
                "60 0 bombs",
                "60 3 bombs, 1 to 2 below it True",
                "59 bombs exploded, wave 0",
                "58 after a shot of 10",
                "boss dead, wave 1",
                "0 bombs 10 s later"), Play(nameof(BombGame)));
        }

        [Fact]
        public void SimpleBossReleasesItsWholeShareOfSmallEnemiesAtASplit()
        {
            Assert.Equal("9 released", Play(nameof(SimpleGame)));
        }

        [Fact]
        public void ClonedBossBlinksInvulnerableAtASplitThenFourClonesTakeTenfoldDamage()
        {
            Assert.Equal(string.Join("\n",
                "60",
                "55 blinking True, still True, clones 0",
                "55 55 55 55 clones, 1 to 2 below it True",
                "50 after a shot of 5; clone after a shot of 1: 45",
                "clones dead True, wave 0",
                "boss dead, wave 1"), Play(nameof(ClonedGame)));
        }

        [Fact]
        public void HealedBossBringsFiveCirclingHealersThatEachHealOnePercentAfterASecond()
        {
            Assert.Equal(string.Join("\n",
                "60",
                "51 5 healers around it True",
                "51 before a second",
                "54 after a second",
                "healer turned 30 degrees in 3 s at radius 2.0",
                "healers dead True, wave 0",
                "boss dead, wave 1"), Play(nameof(HealedGame)));
        }

        [Fact]
        public void FreeForceSkillPanelAdReleasesForce()
        {
            string seen = Play(nameof(FreeForceGame));
            // The backreference \1 requires the pushed count to equal the number of enemies. The
            // next assert then rules out 0 of 0.
            Assert.Matches(@"^pushed up (\d+) of \1, panel open True\nclosed True$", seen);
            Assert.DoesNotMatch("^pushed up 0 ", seen);
        }

        [Fact]
        public void GuideWordsPanelAdvancesAPagePerClickAndTheLastCloses()
        {
            Assert.Equal("Page0 seen 1\nPage1\nPage2\nclosed True", Play(nameof(GuideWordsGame)));
        }

        [Fact]
        public void WorldUIPanelShowsLifeAndGuideOverABallAndTheControlCircle()
        {
            Assert.Equal(string.Join("\n",
                "life over the ball's point scale 1 markers 1,1,0",
                "guide over the ball's point hand True moving True",
                "hidden: life scale 0 hand False at 0",
                "circle at (140.00, -340.00, 0.00) alpha 1",
                "released 56 away False, 58 away True",
                "circle alpha 0"), Play(nameof(WorldUIGame)));
        }

        [Fact]
        public void MaskPanelFadesAndFloatMessageShowsForItsTime()
        {
            Assert.Equal(string.Join("\n",
                "mask alpha 0.0 0.8 0.0, shown False",
                "Again shown True",
                "then shown False"), Play(nameof(MaskAndMessageGame)));
        }
    }
}
