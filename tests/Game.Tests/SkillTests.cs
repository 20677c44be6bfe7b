/*
 * Exercises the planes' skills in two ways. SkillPlayerTests starts the player as its own process
 * through PlayerRun on an edited save, then reads the printed screens and the saved file.
 * SkillReleaseTests and SkillUnlockTests hand static methods to Isolated.Run, where SkillField
 * writes a fresh save, boots the engine and steps frames itself. SkillField clicks buttons by the
 * end of their hierarchy path and gathers a Watch of enemy moves, per-frame hp drops, plane 0's
 * shots and newly started bullets. Boot must come first: Start builds on it, and Run only observes
 * frames that it steps itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Ixberex;
using UnityEngine;
using UnityEngine.Headless;
using UnityEngine.UI;
using Xunit;

namespace SydaTia.Game.Tests
{
    /// <summary>
    /// Plane skills through the player: unlock, the skill page, the release and its cool-down, the
    /// skill-upgrade panel. Saves mostly hold wave 10 (enemies of 200 and 800 hp) and a million
    /// coins; planes are given as (speed level, power level, current skill) triples, so (13, 0, 0) is a
    /// level-10 plane with Ray whose bullets hit for 1.
    /// </summary>
    public class SkillPlayerTests
    {
        /// <summary>
        /// Plane triples override the first planes of the save that WithSave makes, and the
        /// remaining planes keep that save's values. The plane levels named in these tests fit
        /// speed + power − 3: for example (7, 5) gives 9, (13, 0) gives 10, and (17, 17) gives 31.
        /// </summary>
        private static PlayerRun Game(string coins, int wave, params int[] planes)
        {
            PlayerRun run = new PlayerRun().WithSave(save =>
            {
                // The save holds coins as a string, and the wave as a number.
                save["coins"] = coins;
                save["wave"] = wave;
                // Integer division counts only whole triples. With six values, i runs over planes
                // 0 and 1, and any trailing partial triple is ignored.
                for (int i = 0; i < planes.Length / 3; i++)
                {
                    JsonNode tower = save["lstTowerData"][i];
                    // Upgrade 0 holds the speed level and upgrade 1 the power level.
                    tower["lstUpgrades"][0]["m_ItemLevel"] = planes[i * 3];
                    tower["lstUpgrades"][1]["m_ItemLevel"] = planes[i * 3 + 1];
                    // The tests pass -1 for a plane that has no skill yet.
                    tower["m_CurrentSkill"] = planes[i * 3 + 2];
                }
            });
            // The free-plane guide is passed, or it would buy plane 0 two more levels.
            File.WriteAllText(Path.Combine(run.DataPath, "PlayerPrefs.json"), "{\"PlaneItemGuide_Free_Unlock\": 1}");
            return run;
        }

        /// <summary>
        /// Reads the fill amount of one plane's skill mask from a screen. A line such as "fill
        /// GamingPanel/Plane0/m_BtnSkill/m_SkillBtnMask 0.5" yields 0.5. Single throws when the
        /// line is missing or appears twice. The tests read 0 as ready and values near 1 as a
        /// cool-down that has just begun.
        /// </summary>
        private static double Mask(string[] screen, int plane)
        {
            string line = screen.Single(l => l.StartsWith("fill GamingPanel/Plane" + plane + "/m_BtnSkill/m_SkillBtnMask "));
            return double.Parse(line.Split(' ')[2], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Plane 0 starts at level 9 with no skill. One speed purchase takes it to level 10, which
        /// should show its skill button already ready and save Ray as its skill.
        /// </summary>
        [Fact]
        public void PlaneReachingLevelTenUnlocksRayAsItsCurrentSkill()
        {
            PlayerRun run = Game("1000000", 10, 7, 5, -1);
            string output = run.Run("wait 1", "screen", "click Plane0/m_BtnSpeed/m_BtnAction", "wait 0.5", "screen", "quit");
            string[] before = PlayerRun.Screen(output), after = PlayerRun.Screen(output, 1);

            Assert.Contains("text GamingPanel/Plane0/m_TxtLevel \"9\"", before);
            Assert.DoesNotContain(before, l => l.Contains("m_BtnSkill"));
            Assert.Contains("text GamingPanel/Plane0/m_TxtLevel \"10\"", after);
            Assert.Contains("button GamingPanel/Plane0/m_BtnSkill", after);
            Assert.Contains("button GamingPanel/m_BtnSkillUpgrade", after);
            Assert.Equal(0, Mask(after, 0));
            // Save parses the file again, so this check sees what the player wrote before it quit.
            Assert.Equal((int)SkillType.Skill_Ray, (int)run.Save["lstTowerData"][0]["m_CurrentSkill"]);
        }

        /// <summary>
        /// Ray is released first. The page is then opened through the plane icon and Ice is picked.
        /// A press of the skill button during Ice's cool-down reopens the page, and a tap at (0, 0)
        /// closes it. At a time scale of 0.1, the 0.7 s counted against Ray's 10 s leaves the mask
        /// near 1 − 0.07 = 0.93.
        /// </summary>
        [Fact]
        public void SkillPageOpensWhileCoolingDownSlowsTimeAndAssignsTheChosenSkill()
        {
            // Plane 0 is level 20 (five skills open), plane 1 level 10; both have Ray, ready.
            PlayerRun run = Game("1000000", 10, 23, 0, 0, 13, 0, 0);
            string output = run.Run("wait 1", "click Plane0/m_BtnSkill", "wait 0.5", "click Plane0/m_BtnPlaneIcon", "wait 1", "screen",
                "click SkillRoot/m_InitRoot/Ice/SkillIcon", "wait 0.5", "screen",
                "click Plane0/m_BtnSkill", "wait 0.5", "screen", "tap 0 0", "wait 0.5", "screen", "quit");
            string[] open = PlayerRun.Screen(output), chosen = PlayerRun.Screen(output, 1);

            // Both enabled and disabled icons are counted, so the 12 found are the whole skill
            // list.
            string[] skills = open.Where(l => l.EndsWith("/SkillIcon") || l.EndsWith("/SkillIcon (disabled)")).ToArray();
            Assert.Equal(12, skills.Length);
            Assert.Equal(6, skills.Count(l => l.EndsWith("(disabled)")));
            Assert.Contains("button GamingPanel/SkillRoot/m_InitRoot/Trap/SkillIcon", open);
            // The page shows HoldDam's required plane level.
            Assert.Contains("text GamingPanel/SkillRoot/m_InitRoot/HoldDam/LvReq \"22\"", open);
            // 1.5 s after the release, Ray's 10 s cool-down shows about 0.7 s gone: time runs at 0.1.
            Assert.InRange(Mask(open, 0), 0.9, 0.96);

            // The chosen screen comes after the Ice pick: the page has closed, Ice's cool-down is
            // full, and plane 1's Ray is still ready.
            Assert.DoesNotContain(chosen, l => l.Contains("SkillRoot"));
            Assert.True(Mask(chosen, 0) >= 0.97, "Ice's 20 s cool-down starts");
            Assert.Equal(0, Mask(chosen, 1));
            // Screen 2 comes after the skill button was pressed during Ice's cool-down, and the
            // page is back. Screen 3 comes after the tap, and the page is gone.
            Assert.Contains(PlayerRun.Screen(output, 2), l => l.Contains("SkillRoot"));
            Assert.DoesNotContain(PlayerRun.Screen(output, 3), l => l.Contains("SkillRoot"));
            Assert.Equal((int)SkillType.Skill_Ice, (int)run.Save["lstTowerData"][0]["m_CurrentSkill"]);
        }

        /// <summary>
        /// Ray's cool-down is 10 s. After 5 s the mask reads about 5 / 10 = 0.5. After 10.1 s in
        /// all it is back to 0. A second press followed by 0.1 s leaves about 1 − 0.1 / 10 = 0.99.
        /// </summary>
        [Fact]
        public void SkillButtonReleasesTheReadySkillAndRestartsItsCoolDown()
        {
            // Wave 1, which plane 0 clears, so that no continue offer covers the second press.
            string output = Game("1000000", 0, 7, 6, 0).Run("wait 1", "screen", "click Plane0/m_BtnSkill", "wait 5", "screen",
                "wait 5.1", "screen", "click Plane0/m_BtnSkill", "wait 0.1", "screen", "quit");

            Assert.Equal(0, Mask(PlayerRun.Screen(output), 0));
            Assert.InRange(Mask(PlayerRun.Screen(output, 1), 0), 0.48, 0.52);
            Assert.Equal(0, Mask(PlayerRun.Screen(output, 2), 0));
            Assert.True(Mask(PlayerRun.Screen(output, 3), 0) >= 0.98);
        }

        /// <summary>
        /// With a 9 s cool-down, 4.5 s after the release the mask reads about 1 − 4.5 / 9 = 0.5.
        /// </summary>
        [Fact]
        public void PrestigeCoolDownUpgradeShortensSkillCoolDowns()
        {
            // Extra_Cooldown level 2 takes its second rate, 0.1: Ray cools down in 9 s.
            PlayerRun run = Game("1000000", 10, 13, 0, 0);
            // The save file already exists at this point, so this WithSave call edits it without
            // starting the player again.
            run.WithSave(save => save["lstPrestigeUpgrades"][0]["m_ItemLevel"] = 2);
            string output = run.Run("wait 1", "click Plane0/m_BtnSkill", "wait 4.5", "screen", "quit");

            Assert.InRange(Mask(PlayerRun.Screen(output), 0), 0.48, 0.52);
        }

        /// <summary>
        /// Plane 1's Ray is released first and is still cooling 0.5 s later, at about 0.95. Plane
        /// 0's Reload then clears plane 1's mask to 0 and starts its own cool-down.
        /// </summary>
        [Fact]
        public void ReloadMakesEveryOtherPlanesSkillsReady()
        {
            // Plane 0 (level 40) has Reload, plane 1 (level 10) Ray.
            string output = Game("1000000", 10, 43, 0, 11, 13, 0, 0).Run("wait 1", "click Plane1/m_BtnSkill", "wait 0.5", "screen",
                "click Plane0/m_BtnSkill", "wait 0.1", "screen", "quit");

            Assert.True(Mask(PlayerRun.Screen(output), 1) > 0.9);
            Assert.Equal(0, Mask(PlayerRun.Screen(output, 1), 1));
            Assert.True(Mask(PlayerRun.Screen(output, 1), 0) >= 0.99, "the user's own cool-down restarts");
        }

        /// <summary>
        /// Of the 60 coins, the unlock takes 50 and leaves 10, which is short of the next price of
        /// 200. The first free press then gives Lv.2 and starts a five-minute timer. The second
        /// press, made while the timer runs, is refused by the mask over the button. Cell1 is saved
        /// at level 9 and, after the script's presses, shows Lv.10 with both buttons disabled.
        /// After the five minutes the timer label reads 05:00 again and a free press gives Lv.3.
        /// </summary>
        [Fact]
        public void SkillUpgradePanelSellsLevelsGivesFreeOnesOnATimerAndEndsAtTen()
        {
            // Four level-31 planes clear every wave of the five minutes (to about wave 21; two prestiges
            // hold the difficulty at 1 up to wave 50), so no continue offer covers the last press, and
            // Reload (level 32) stays locked. Ray's 50 leaves too little for its next price.
            PlayerRun run = Game("60", 0, 17, 17, 0, 17, 17, -1, 17, 17, -1, 17, 17, -1);
            // The save that the first WithSave wrote is edited in place here.
            run.WithSave(save => { save["skillUpgrades"][1]["m_ItemLevel"] = 9; save["prestiges"] = 2; });
            string output = run.Run("wait 1", "click m_BtnSkillUpgrade", "wait 1", "screen",
                "click Cell0/m_UpgradeBtn/m_BtnAction", "wait 0.5", "click Cell0/m_BtnFreeLvUp", "wait 0.5", "click Cell0/m_BtnFreeLvUp",
                "click Cell1/m_BtnFreeLvUp", "wait 1", "screen", "wait 60", "screen", "wait 240", "screen",
                "click Cell0/m_BtnFreeLvUp", "wait 0.5", "screen", "quit");
            string[] list = PlayerRun.Screen(output), bought = PlayerRun.Screen(output, 1);
            const string cell = "SkillUpgradePanel/m_ListView/Cell";

            // The list has one cell per skill, so twelve cells in all.
            Assert.Equal(12, list.Count(l => l.Contains("/m_SkillName ")));
            Assert.Contains("text " + cell + "0/m_SkillName \"Laser Ray\"", list);
            Assert.Contains("text " + cell + "0/m_TxtLv \"Unlock\"", list);
            Assert.Contains("text " + cell + "0/m_UpgradeBtn/m_BtnAction/m_TxtPrice \"50\"", list);
            // Cell 11 stays locked because every plane is at level 31, one level short of 32.
            Assert.Contains("text " + cell + "11/m_SkillEffectLable \"Unlocks at plane level 32\"", list);
            Assert.Contains("button " + cell + "11/m_UpgradeBtn/m_BtnAction (disabled)", list);
            Assert.Contains("button " + cell + "11/m_BtnFreeLvUp (disabled)", list);

            Assert.Contains("text " + cell + "0/m_TxtLv \"Lv.2\"", bought);
            Assert.Contains("text " + cell + "0/m_UpgradeBtn/m_BtnAction/m_TxtPrice \"200\"", bought);
            Assert.Contains("button " + cell + "0/m_UpgradeBtn/m_BtnAction (disabled)", bought);
            Assert.Contains("text " + cell + "0/m_BtnFreeLvUp/m_FreeLvUpTimerLable \"04:59\"", bought);
            Assert.Contains("text " + cell + "1/m_TxtLv \"Lv.10\"", bought);
            Assert.Contains("button " + cell + "1/m_UpgradeBtn/m_BtnAction (disabled)", bought);
            Assert.Contains("button " + cell + "1/m_BtnFreeLvUp (disabled)", bought);
            // Only the prefix "03:5" is checked, so the exact second the frames land on does not
            // matter.
            Assert.Contains(PlayerRun.Screen(output, 2), l => l.StartsWith("text " + cell + "0/m_BtnFreeLvUp/m_FreeLvUpTimerLable \"03:5"));
            Assert.Contains("text " + cell + "0/m_BtnFreeLvUp/m_FreeLvUpTimerLable \"05:00\"", PlayerRun.Screen(output, 3));
            // While the timer runs its mask lies over the free button; once it ends a press gives a level.
            Assert.Contains("error: click Cell0/m_BtnFreeLvUp: covered by SkillUpgradePanel/m_ListView/Cell0/m_TimerMask", run.Log);
            Assert.Contains("text " + cell + "0/m_TxtLv \"Lv.3\"", PlayerRun.Screen(output, 4));
        }
    }

    /// <summary>
    /// What the field did over some frames: every hp drop of a numbered enemy in one frame, how the
    /// seen enemies moved, plane 0's shots and the most bullets that started in one frame.
    /// </summary>
    internal sealed class Watch
    {
        /// <summary>
        /// Holds one entry per enemy per frame in which its hp fell. Several hits that land in the
        /// same frame add up into a single entry.
        /// </summary>
        public readonly List<double> Hits = new List<double>();
        /// <summary>
        /// Counts each enemy-frame pair that was compared, meaning the enemy was seen in both that
        /// frame and the one before.
        /// </summary>
        public int Moves;
        /// <summary>
        /// Counts the compared pairs in which the enemy did not move at all.
        /// </summary>
        public int Still;
        /// <summary>
        /// Counts the compared pairs in which the enemy's y rose.
        /// </summary>
        public int Rises;
        /// <summary>
        /// Sums the distance moved over every compared pair, in world units.
        /// </summary>
        public double Distance;
        /// <summary>
        /// Counts the UpdatePlaneRotation events whose first parameter is 0.
        /// </summary>
        public int Shots;
        /// <summary>
        /// Holds the largest number of bullets found in one frame that were absent from the frame
        /// before.
        /// </summary>
        public int Volley;

        /// <summary>
        /// When no pair was compared, this is 0 / 0 in double arithmetic, which is NaN. NaN then
        /// makes every comparison false.
        /// </summary>
        public double StillShare { get { return (double)Still / Moves; } }
    }

    /// <summary>
    /// A booted game inside <see cref="Isolated.Run"/> on a save of wave 10 with planes given as
    /// (speed level, power level, current skill) triples, clicked and watched frame by frame.
    /// </summary>
    internal static class SkillField
    {
        /// <summary>
        /// Writes the save and the prefs into the folder named by UNITY_PERSISTENT_DATA_PATH, then
        /// boots the engine and steps one frame. The environment variable must already be set when
        /// this runs.
        /// </summary>
        public static void Boot(params int[] planes)
        {
            string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
            var towers = new JsonArray();
            for (int i = 0; i < 4; i++)
            {
                // Slots without a triple get level-0 upgrades and skill -1. Only four slots are
                // ever written.
                bool set = i * 3 < planes.Length;
                towers.Add(new JsonObject
                {
                    ["m_Index"] = i,
                    ["m_CurrentSkill"] = set ? planes[i * 3 + 2] : -1,
                    ["lstUpgrades"] = new JsonArray(new JsonObject { ["m_ItemID"] = 0, ["m_ItemLevel"] = set ? planes[i * 3] : 0 },
                        new JsonObject { ["m_ItemID"] = 1, ["m_ItemLevel"] = set ? planes[i * 3 + 1] : 0 }),
                });
            }
            // Both files are written before Engine.Boot runs, so the booted game starts on wave 10
            // with a million coins.
            File.WriteAllText(Path.Combine(path, "GameData.json"), new JsonObject { ["wave"] = 10, ["coins"] = "1000000", ["lstTowerData"] = towers }.ToJsonString());
            File.WriteAllText(Path.Combine(path, "PlayerPrefs.json"), "{\"PlaneItemGuide_Free_Unlock\": 1}");
            Engine.Boot(typeof(GameMgr).Assembly);
            Engine.Step();
        }

        /// <summary>
        /// Boots plane 0 alone, level 40 with bullets of 1 and the skill, runs 2 s and puts a
        /// numbered enemy at (x, y), where the skill acts.
        /// </summary>
        public static EnermyBase Start(SkillType skill, float x, float y)
        {
            // Speed level 43 and power level 0 give plane 0 level 40.
            Boot(43, 0, (int)skill);
            Engine.Run(2);
            EnermyBase enemy;
            // Steps frame after frame until some active enemy shows a numeric hp above 0.
            while ((enemy = UnityEngine.Object.FindObjectsOfType<EnermyBase>(false).FirstOrDefault(e => Hp(e) > 0)) == null)
            {
                Engine.Step();
            }
            // Only the position changes; the enemy's hp and motion are left as they are.
            enemy.transform.position = new Vector3(x, y, 0);
            return enemy;
        }

        public static Transform Find(string path)
        {
            // Searches inactive objects as well. Matching is on the end of the path, and Single
            // throws unless exactly one transform matches.
            return UnityEngine.Object.FindObjectsOfType<Transform>(true).Single(t => PathOf(t).EndsWith(path));
        }

        public static void Click(string path)
        {
            // The click handlers are called directly, with no hit test. A mask lying over the
            // button therefore cannot block this click, unlike clicks in the player.
            Find(path).GetComponent<Button>().onClick.Invoke();
        }

        private static string PathOf(Transform t)
        {
            // "(Clone)" is stripped so that instantiated objects match the names used in the
            // paths.
            return (t.parent == null ? "" : PathOf(t.parent) + "/") + t.name.Replace("(Clone)", "");
        }

        private static double Hp(EnermyBase e)
        {
            double hp;
            // An enemy whose text is not a number reports -1. Run reads -1 as no hp and records no
            // hit for that frame.
            return double.TryParse(e.m_Txt.text, NumberStyles.Float, CultureInfo.InvariantCulture, out hp) ? hp : -1;
        }

        /// <summary>The enemies on the field (drawn).</summary>
        public static HashSet<EnermyBase> OnField()
        {
            return new HashSet<EnermyBase>(Seen().Keys);
        }

        private static Dictionary<EnermyBase, (Vector3 pos, double hp)> Seen()
        {
            // Only active enemies with an enabled renderer count. Each one maps to its position
            // and hp at the moment of the call.
            return UnityEngine.Object.FindObjectsOfType<EnermyBase>(false).Where(e => e.renderer.enabled)
                .ToDictionary(e => e, e => (e.transform.position, Hp(e)));
        }

        private static HashSet<BullectBase> Bullets()
        {
            return new HashSet<BullectBase>(UnityEngine.Object.FindObjectsOfType<BullectBase>(false));
        }

        /// <summary>
        /// Runs the frames and watches the enemies on the field, or only those given that stay
        /// there (one gone or moved by more than a half unit, so reused from the pool, is dropped).
        /// </summary>
        public static Watch Run(float seconds, HashSet<EnermyBase> only = null)
        {
            var watch = new Watch();
            // The counter is added to the game's event system for the whole run and removed again
            // at the end.
            OnEvent shot = (key, param) => watch.Shots += (int)param[0] == 0 ? 1 : 0;
            EventSystem.S.Register(EventID.UpdatePlaneRotation, shot);
            var last = Seen();
            HashSet<BullectBase> bullets = Bullets();
            // The engine runs at 60 frames per second, so for example 0.3 s is 18 frames and 2.8 s
            // is 168.
            for (int frame = 0; frame < Math.Round(seconds * 60); frame++)
            {
                Engine.Step();
                var now = Seen();
                // An enemy stays in only while it was seen in the previous frame as well. That
                // keeps last[e] present for every enemy checked here.
                only?.RemoveWhere(e => !now.ContainsKey(e) || (now[e].pos - last[e].pos).magnitude > 0.5f);
                // Only enemies present in both frames are compared; an enemy seen for the first
                // time counts from its second frame onward.
                foreach (var seen in now.Where(s => last.ContainsKey(s.Key) && (only == null || only.Contains(s.Key))))
                {
                    var before = last[seen.Key];
                    float moved = (seen.Value.pos - before.pos).magnitude;
                    watch.Moves++;
                    watch.Still += moved == 0 ? 1 : 0;
                    watch.Rises += seen.Value.pos.y > before.pos.y ? 1 : 0;
                    watch.Distance += moved;
                    // A drop counts only when the new hp was read as a number, never a fall to the
                    // -1 that means no hp.
                    if (before.hp > seen.Value.hp && seen.Value.hp >= 0)
                    {
                        watch.Hits.Add(before.hp - seen.Value.hp);
                    }
                }
                last = now;
                HashSet<BullectBase> active = Bullets();
                // A bullet counts as new when it was absent from the previous frame's set.
                watch.Volley = Math.Max(watch.Volley, active.Count(b => !bullets.Contains(b)));
                bullets = active;
            }
            EventSystem.S.UnRegister(EventID.UpdatePlaneRotation, shot);
            return watch;
        }
    }

    /// <summary>
    /// What each skill does when plane 0's skill button releases it, seen frame by frame (the
    /// player's screen shows neither the effects nor which enemy lost what).
    /// </summary>
    [Collection("Isolated")]
    public class SkillReleaseTests
    {
        /// <summary>
        /// Each test body is a static method that returns 0, handed by name to Isolated.Run.
        /// </summary>
        private static void Check(string method)
        {
            Isolated.Run<int>(typeof(SkillReleaseTests), method);
        }

        [Fact]
        public void RayHitsForTenTimesItsDamageValue() { Check(nameof(Ray)); }

        /// <summary>
        /// Ray's 100 is ten times the skill's value of 10. The small margin above 100 leaves room
        /// for bullets of 1 landing in the same frame.
        /// </summary>
        public static int Ray()
        {
            // Closest to the plane (-2.7, -4.7), so the plane aims, and the ray goes, through it.
            SkillField.Start(SkillType.Skill_Ray, -2.7f, -2f);
            // The 0.3 s before the release gives the plane time to aim at the moved enemy.
            SkillField.Run(0.3f);
            SkillField.Click("Plane0/m_BtnSkill");
            Assert.Contains(SkillField.Run(1).Hits, h => h >= 100 && h < 103);
            return 0;
        }

        [Fact]
        public void IceStopsEnemiesForItsDurationAndHurtsThemOnce() { Check(nameof(Ice)); }

        public static int Ice()
        {
            return Freeze(SkillType.Skill_Ice, 5);
        }

        [Fact]
        public void LightningStopsEnemiesForItsDurationAndStrikesAround() { Check(nameof(Lightning)); }

        public static int Lightning()
        {
            return Freeze(SkillType.Skill_Lightning, 10);
        }

        /// <summary>
        /// The watched enemies must stand completely still for 2.8 s after the release and move
        /// again 0.4 s later. That bounds the freeze to between 2.8 s and 3.2 s.
        /// </summary>
        private static int Freeze(SkillType skill, double damage)
        {
            SkillField.Start(skill, 0, 2);
            Assert.True(SkillField.Run(0.5f).StillShare < 0.1);
            // Only those clear of the side edges: a hit's squash widens a circle, and the edge clamp pushes it in.
            HashSet<EnermyBase> onField = new HashSet<EnermyBase>(SkillField.OnField().Where(e => Math.Abs(e.transform.position.x) < 2.3f));
            SkillField.Click("Plane0/m_BtnSkill");
            // Passing onField restricts the watch to the enemies chosen before the release.
            Watch frozen = SkillField.Run(2.8f, onField);
            Assert.True(frozen.Moves > 0);
            Assert.Equal(frozen.Moves, frozen.Still);
            Assert.Contains(frozen.Hits, h => h >= damage && h < damage + 3);
            Engine.Run(0.4f);
            Assert.True(SkillField.Run(0.5f).StillShare < 0.1);
            return 0;
        }

        [Fact]
        public void TimeHoleSlowsEnemiesAndRampsTheScreenDistortion() { Check(nameof(TimeHole)); }

        /// <summary>
        /// Enemies that were on the field at the release must move at 15–45 % of their earlier mean
        /// step. The distortion's _R must be between 1 and 3 a second in, and back to 0 1.5 s after
        /// that.
        /// </summary>
        public static int TimeHole()
        {
            SkillField.Start(SkillType.Skill_TimeHole, 0, 2);
            Material distortion = UnityEngine.Object.FindObjectOfType<Distortion>().mat;
            Watch before = SkillField.Run(1);
            HashSet<EnermyBase> onField = SkillField.OnField();
            SkillField.Click("Plane0/m_BtnSkill");
            Watch slowed = SkillField.Run(1, onField);
            Assert.InRange(slowed.Distance / slowed.Moves / (before.Distance / before.Moves), 0.15, 0.45);
            Assert.Contains(slowed.Hits, h => h >= 5 && h < 8);
            Assert.InRange(distortion.GetFloat("_R"), 1f, 3f);
            Engine.Run(1.5f);
            Assert.Equal(0f, distortion.GetFloat("_R"));
            return 0;
        }

        [Fact]
        public void TrapHoldsAndKeepsHurtingEnemiesInIt() { Check(nameof(Trap)); }

        public static int Trap()
        {
            // The enemy is placed at y 2.5; staying within 2 to 3 shows that the trap holds it.
            EnermyBase enemy = SkillField.Start(SkillType.Skill_Trap, 0, 2.5f);
            SkillField.Click("Plane0/m_BtnSkill");
            // Five or more separate drops of 5 to 7 within 2 s show repeated damage rather than a
            // single hit.
            Assert.True(SkillField.Run(2).Hits.Count(h => h >= 5 && h < 8) >= 5);
            Assert.InRange(enemy.transform.position.y, 2f, 3f);
            return 0;
        }

        [Fact]
        public void ShockWaveHurtsEnemiesAroundIt() { Check(nameof(ShockWave)); }

        public static int ShockWave()
        {
            SkillField.Start(SkillType.Skill_ShockWave, 0, -1);
            SkillField.Click("Plane0/m_BtnSkill");
            // The skill's 20 plus up to two bullet hits in the same frame gives a drop of at least
            // 20 and below 23.
            Assert.Contains(SkillField.Run(2.3f).Hits, h => h >= 20 && h < 23);
            return 0;
        }

        [Fact]
        public void HoldDamHurtsEnemiesInItsField() { Check(nameof(HoldDam)); }

        public static int HoldDam()
        {
            SkillField.Start(SkillType.Skill_HoldDam, 0, 0);
            SkillField.Click("Plane0/m_BtnSkill");
            // The 3 s window gives the field time to deal its 10.
            Assert.Contains(SkillField.Run(3).Hits, h => h >= 10 && h < 13);
            return 0;
        }

        [Fact]
        public void ForcePushesEnemiesUp() { Check(nameof(Force)); }

        /// <summary>
        /// Before the release fewer than a tenth of the compared steps rise. After it, more than
        /// half do.
        /// </summary>
        public static int Force()
        {
            SkillField.Start(SkillType.Skill_Force, 0, 2);
            Watch before = SkillField.Run(0.5f);
            // Moves / 10 is integer division, so for example 57 moves give a limit of 5.
            Assert.True(before.Rises < before.Moves / 10);
            SkillField.Click("Plane0/m_BtnSkill");
            // Circles split off or spawned after the push only fall: watch those it reached.
            Watch pushed = SkillField.Run(1, SkillField.OnField());
            Assert.True(pushed.Rises > pushed.Moves / 2, "risen " + pushed.Rises + " of " + pushed.Moves);
            return 0;
        }

        [Fact]
        public void CallMakesTheSidePlanesFireForItsDuration() { Check(nameof(Call)); }

        public static int Call()
        {
            // One new bullet per frame before the release becomes three with the side planes. They
            // are gone again by 8.1 s after the release.
            SkillField.Start(SkillType.Skill_Call, 0, 2);
            Transform sidePlanes = SkillField.Find("Plane0/m_SmallPlaneRoot");
            Assert.Equal(1, SkillField.Run(0.5f).Volley);
            SkillField.Click("Plane0/m_BtnSkill");
            Assert.Equal(3, SkillField.Run(1).Volley);
            Assert.True(sidePlanes.gameObject.activeSelf);
            Engine.Run(7.1f);
            Assert.False(sidePlanes.gameObject.activeSelf);
            Assert.True(SkillField.Run(0.5f).Volley < 3);
            return 0;
        }

        [Fact]
        public void SpeedUpHalvesTheFireIntervalForItsDuration() { Check(nameof(SpeedUp)); }

        public static int SpeedUp()
        {
            // Shots in the second after the release must be 1.6 to 2.4 times those in the second
            // before it.
            SkillField.Start(SkillType.Skill_SpeedUp, 0, 2);
            GameObject buff = SkillField.Find("Plane0/m_SpeedBufferEffect").gameObject;
            int before = SkillField.Run(1).Shots;
            SkillField.Click("Plane0/m_BtnSkill");
            Assert.InRange(SkillField.Run(1).Shots, before * 1.6, before * 2.4);
            Assert.True(buff.activeSelf);
            Engine.Run(7.1f);
            Assert.False(buff.activeSelf);
            return 0;
        }

        [Fact]
        public void DamUpDoublesTheBulletsDamageForItsDuration() { Check(nameof(DamUp)); }

        /// <summary>
        /// The 0.3 s between the release and the second watch is left out of both counts.
        /// </summary>
        public static int DamUp()
        {
            // Closest to the plane, so the bullets (1 each) go to it.
            SkillField.Start(SkillType.Skill_DamUp, -2.7f, 0);
            Watch before = SkillField.Run(1);
            SkillField.Click("Plane0/m_BtnSkill");
            SkillField.Run(0.3f);
            Watch raised = SkillField.Run(1.5f);
            // Before the release, hits of 1 must outnumber hits of 2. After it, the reverse must
            // hold.
            Assert.True(before.Hits.Count(h => h == 1) > before.Hits.Count(h => h == 2));
            Assert.True(raised.Hits.Count(h => h == 2) > raised.Hits.Count(h => h == 1));
            return 0;
        }

        [Fact]
        public void UpgradingRayInTheSkillPanelRaisesItsHits() { Check(nameof(UpgradedRay)); }

        /// <summary>
        /// The panel is opened, Ray's cell is bought once and the panel is closed, all through
        /// direct clicks. Ray is then released and must hit for 110 to 112.
        /// </summary>
        public static int UpgradedRay()
        {
            // Level 1 adds its 10 %: 11 x 10.
            SkillField.Start(SkillType.Skill_Ray, -2.7f, -2f);
            SkillField.Click("m_BtnSkillUpgrade");
            // Half a second passes between opening the panel and the purchase.
            Engine.Run(0.5f);
            SkillField.Click("Cell0/m_UpgradeBtn/m_BtnAction");
            SkillField.Click("SkillUpgradePanel/m_CloseBtn");
            SkillField.Run(0.3f);
            SkillField.Click("Plane0/m_BtnSkill");
            Assert.Contains(SkillField.Run(1).Hits, h => h >= 110 && h < 113);
            return 0;
        }
    }

    /// <summary>The unlock's red point and the guide hand, which the player's screen does not print.</summary>
    [Collection("Isolated")]
    public class SkillUnlockTests
    {
        [Fact]
        public void UnlockShowsTheRedPointAndTheGuideHandOnlyOnce()
        {
            Isolated.Run<int>(typeof(SkillUnlockTests), nameof(Unlock));
        }

        /// <summary>
        /// Both planes are raised from level 9 to 10 in turn. Plane 0's unlock shows both the red
        /// point and the hand, and its skill press hides the hand. Plane 1's unlock shows only the
        /// red point.
        /// </summary>
        public static int Unlock()
        {
            // Planes 0 and 1 at level 9.
            SkillField.Boot(7, 5, -1, 7, 5, -1);
            Engine.Run(0.5f);
            SkillField.Click("Plane0/m_BtnSpeed/m_BtnAction");
            Engine.Run(0.5f);
            Assert.Equal(1f, SkillField.Find("Plane0/m_RedPointImg").localScale.x);
            Assert.True(SkillField.Find("Plane0/m_SkillHandTips").gameObject.activeSelf);
            SkillField.Click("Plane0/m_BtnSkill");
            Assert.False(SkillField.Find("Plane0/m_SkillHandTips").gameObject.activeSelf);

            SkillField.Click("Plane1/m_BtnSpeed/m_BtnAction");
            Engine.Run(0.5f);
            Assert.Equal(1f, SkillField.Find("Plane1/m_RedPointImg").localScale.x);
            Assert.False(SkillField.Find("Plane1/m_SkillHandTips").gameObject.activeSelf);
            // Reads the game data held in memory; no save file is read here.
            Assert.Equal((int)SkillType.Skill_Ray, DataClassHandler<GameData>.data.lstTowerData[1].m_CurrentSkill);
            return 0;
        }
    }
}
