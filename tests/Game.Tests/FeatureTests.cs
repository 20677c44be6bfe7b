/*
 * Drives the game's features end to end in two ways. PlayerRun tests prepare a save, play a script
 * of wait, click and screen commands, and assert on lines of the chosen screen dumps. In-process
 * tests boot the game assembly through Engine inside Isolated.Run and inspect live objects.
 * Feature holds the shared helpers: it writes the save and the prefs with the guides passed, picks
 * lines from a screen, taps world points through the main camera and waits until care packages are
 * collected. Each in-process xUnit method calls a public static method by name and asserts on its
 * return value, and Boot must run before any Engine-based helper.
 */
using System;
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
    /// <summary>Saves, preferences and screen lines for the feature tests.</summary>
    internal static class Feature
    {
        /// <summary>
        /// Written as PlayerPrefs.json by both Run and Boot, replacing any prefs already in the
        /// data folder, so each flag it sets reads as passed.
        /// </summary>
        public const string NoGuide = "{\"PlaneItemGuide_Free_Unlock\":1,\"SkillRay_Pass_90jsa\":1,\"SkillPage_Pass_90asfajsa\":1}";

        /// <summary>A local-clock stamp (milliseconds since 1970) the given seconds from now.</summary>
        public static string Stamp(int seconds)
        {
            // GetTimeStamp's text is parsed as a long and seconds * 1000L is computed in long, so
            // large offsets can't overflow int; a negative count gives a past stamp, e.g.
            // Stamp(-177) is 177000 ms before now.
            return (long.Parse(GameExtensions.GetTimeStamp()) + seconds * 1000L).ToString();
        }

        /// <summary>Sets the speed and power levels of the planes (0 for an empty slot).</summary>
        public static void Levels(JsonObject save, params int[] speedPower)
        {
            for (int i = 0; i < speedPower.Length; i++)
            {
                // Values come in pairs: i / 2 picks the plane and i % 2 the upgrade, 0 for speed
                // and 1 for power, so Levels(s, 8, 8, 5, 5) sets both upgrades of plane 0 to 8 and
                // of plane 1 to 5; planes past the given values keep their saved levels.
                save["lstTowerData"][i / 2]["lstUpgrades"][i % 2]["m_ItemLevel"] = speedPower[i];
            }
        }

        /// <summary>A player run on a prepared save, with the guides passed.</summary>
        public static PlayerRun Run(Action<JsonObject> edit)
        {
            // The edit is applied to the save first, then the prefs go into the run's own
            // DataPath, so every run starts with the guides passed.
            PlayerRun run = new PlayerRun().WithSave(edit);
            File.WriteAllText(Path.Combine(run.DataPath, "PlayerPrefs.json"), NoGuide);
            return run;
        }

        /// <summary>The line of the screen that starts with the prefix, or null.</summary>
        public static string Line(string[] screen, string prefix)
        {
            // First match in screen order, or null when nothing matches, which is how tests use
            // Assert.Null to show a panel or button is absent.
            return screen.FirstOrDefault(l => l.StartsWith(prefix));
        }

        /// <summary>
        /// Keeps every enemy object line in screen order, so two screens compare equal only when
        /// they list the same enemy lines; the offline test uses this to show the field stood
        /// still.
        /// </summary>
        public static string[] Enemies(string[] screen)
        {
            return screen.Where(l => l.StartsWith("object Enermy")).ToArray();
        }

        /// <summary>Boots the game in-process on a save of four planes at these levels.</summary>
        public static GameData Boot(string fields, params int[] speedPower)
        {
            // Always writes four planes indexed 0 to 3; plane i takes speedPower[2i] as speed and
            // speedPower[2i + 1] as power, and planes past the given values get 0, so Boot(fields,
            // 6, 5) gives plane 0 speed 6 and power 5 and leaves planes 1 to 3 at 0.
            string towers = string.Join(",", Enumerable.Range(0, 4).Select(i => "{\"m_Index\":" + i + ",\"lstUpgrades\":[{\"m_ItemID\":0,\"m_ItemLevel\":"
                + (speedPower.Length > 2 * i ? speedPower[2 * i] : 0) + "},{\"m_ItemID\":1,\"m_ItemLevel\":" + (speedPower.Length > 2 * i ? speedPower[2 * i + 1] : 0) + "}]}"));
            // Boot writes straight into the folder this environment variable names, not into a
            // PlayerRun folder.
            string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
            // The caller's fields come first, with a comma only when there are any, so
            // Boot("\"wave\":11") writes {"wave":11,"lstTowerData":[...]} and Boot("") writes the
            // towers alone; the file is replaced whole, so nothing from an earlier boot is kept.
            File.WriteAllText(Path.Combine(path, "GameData.json"), "{" + fields + (fields.Length > 0 ? "," : "") + "\"lstTowerData\":[" + towers + "]}");
            File.WriteAllText(Path.Combine(path, "PlayerPrefs.json"), NoGuide);
            // Both files are on disk before the game is booted from its assembly, and one second
            // is run so start-up has passed before the caller acts.
            Engine.Boot(typeof(GameMgr).Assembly);
            Engine.Run(1);
            // Tests read coins from the returned object after play, and Resume writes a timestamp
            // into it for the running game to see.
            return DataClassHandler<GameData>.data;
        }

        public static void Tap(Vector3 world)
        {
            // The world point is projected through Camera.main to screen pixels, and two steps
            // follow so the tap's outcome is in place when Tap returns; Explosion asserts the
            // package gone right after one tap.
            Engine.Touch(Camera.main.WorldToScreenPoint(world));
            Engine.Step();
            Engine.Step();
        }

        public static CarePackageItem Package()
        {
            // Only active packages are found, so a collected package that was deactivated no
            // longer counts; null when none is out.
            return UnityEngine.Object.FindObjectsOfType<CarePackageItem>(false).FirstOrDefault();
        }

        /// <summary>
        /// Taps the package where no button covers it and no circle lies over it (a tap there hits
        /// the circle), again while a panel takes the tap.
        /// </summary>
        public static bool Collect(CarePackageItem item)
        {
            // At most 1200 iterations; a tap, costing two frames, is tried only on every tenth,
            // and only when the package is within 2.4 of the centre line, below 5.2 and more than
            // 1 from every active enemy; other iterations step one frame, and the loop stops once
            // the package is inactive.
            for (int i = 0; i < 1200 && item.gameObject.activeSelf; i++)
            {
                Vector3 p = item.transform.position;
                if (i % 10 == 0 && Math.Abs(p.x) < 2.4f && p.y < 5.2f && Field().All(e => Vector3.Distance(e.transform.position, p) > 1))
                {
                    Tap(p);
                }
                else
                {
                    Engine.Step();
                }
            }
            // A package still active after the last try reads as not collected.
            return !item.gameObject.activeSelf;
        }

        /// <summary>Spawns the table's package as the manager does and collects it.</summary>
        public static CarePackageItem SpawnAndCollect(int id)
        {
            // The package comes from row id of TDCarePackageTable, and Package returns the first
            // active one found, so the collected item is the spawned one only while no other
            // package is out.
            CarePackageMgr.S.SpawnCarePackage(TDCarePackageTable.GetData(id));
            CarePackageItem item = Package();
            // Asserting here makes a missed collection fail the calling test at once.
            Assert.True(Collect(item));
            return item;
        }

        public static EnermyBase[] Field()
        {
            // Active enemies only, so a killed or recycled enemy that is deactivated drops out,
            // and kills can be counted as a fall in Length.
            return UnityEngine.Object.FindObjectsOfType<EnermyBase>(false);
        }

        public static T Find<T>(string name) where T : Component
        {
            // Single throws when no active component of type T has that name, or more than one
            // does, so a duplicate name fails rather than picking one.
            return UnityEngine.Object.FindObjectsOfType<T>(false).Single(c => c.name == name);
        }
    }

    public class PrestigeTests
    {
        [Fact]
        public void PrestigeResetsTheRunAndRaisesTheBonus()
        {
            // Wave 30 with one prestige done, relifeDiamond at 16, coins as a string, plane 0 at 8
            // and 8, the other three at 5 and 5, and plane 0 holding skill 0 so its skill button
            // shows.
            PlayerRun run = Feature.Run(s =>
            {
                s["wave"] = 30; s["prestiges"] = 1; s["relifeDiamond"] = 16; s["coins"] = "5000";
                Feature.Levels(s, 8, 8, 5, 5, 5, 5, 5, 5);
                s["lstTowerData"][0]["m_CurrentSkill"] = 0;
            });
            // Three screens: before, with PrestigePanel open, and after confirming; the confirm is
            // named with its panel because GamingPanel has a button of the same name.
            string output = run.Run("wait 1", "screen", "click m_BtnPrestige", "wait 1", "screen", "click PrestigePanel/m_BtnPrestige", "wait 2", "screen");
            Assert.Contains("button GamingPanel/m_BtnPrestige", PlayerRun.Screen(output, 0));
            Assert.Contains("button GamingPanel/Plane0/m_BtnSkill", PlayerRun.Screen(output, 0));
            string[] panel = PlayerRun.Screen(output, 1);
            // The panel shows the wave one above the saved one, 30 giving "31", with a bonus of X2
            // now and X3 next.
            Assert.Contains("text PrestigePanel/m_TxtWave \"31\"", panel);
            Assert.Contains("text PrestigePanel/m_TxtTowerLevel \"34\"", panel);
            Assert.Contains("text PrestigePanel/m_TxtCurrentBonus \"X2\"", panel);
            Assert.Contains("text PrestigePanel/m_TxtNextBonus \"X3\"", panel);
            Assert.EndsWith("Wave 31\"", Feature.Line(panel, "text PrestigePanel/m_TxtBtnDes"));
            Assert.Contains("button PrestigePanel/m_BtnPrestige", panel);
            string[] after = PlayerRun.Screen(output, 2);
            // After the prestige the run is back at wave 1 with 0 coins, the coin bonus reads x3,
            // Plane0's buy button is disabled and the prestige button is gone.
            Assert.Contains("text GamingPanel/m_ObjExpProcess/m_TxtWaveCurrent \"1\"", after);
            Assert.Contains("text GamingPanel/m_TxtCoin \"0\"", after);
            Assert.Contains("text GamingPanel/m_ImgBonusBg/m_TxtBonusCoins \"x3\"", after);
            Assert.Contains("text GamingPanel/m_TxtDiamond \"47\"", after);
            Assert.Contains("button GamingPanel/Plane0/m_BtnBuy (disabled)", after);
            Assert.Null(Feature.Line(after, "button GamingPanel/m_BtnPrestige"));
            // Each plane is as a new one: no skill, and no skill button.
            Assert.Null(Feature.Line(after, "button GamingPanel/Plane0/m_BtnSkill"));
            // The save holds 2 prestiges and -1 as plane 0's skill.
            Assert.Equal(2, (int)run.Save["prestiges"]);
            Assert.Equal(-1, (int)run.Save["lstTowerData"][0]["m_CurrentSkill"]);
        }

        /// <summary>
        /// Each row is a saved wave, the prestiges done, and the wave the description names, or
        /// null when no prestige button should show; saved 14 gives no button, saved 15 shows 16
        /// with a disabled confirm, and with 4 prestiges the next bonus reads MAX.
        /// </summary>
        [Theory]
        [InlineData(14, 0, null)]
        [InlineData(15, 1, "Wave 31")]
        [InlineData(20, 4, "Wave 81")]
        public void PrestigeIsOfferedFromWave16AndEnabledPastTheNextThreshold(int wave, int prestiges, string from)
        {
            PlayerRun run = Feature.Run(s => { s["wave"] = wave; s["prestiges"] = prestiges; });
            string[] screen = PlayerRun.Screen(run.Run("wait 1", "click m_BtnPrestige", "wait 1", "screen"));
            if (from == null)
            {
                Assert.Null(Feature.Line(screen, "button GamingPanel/m_BtnPrestige"));
                return;
            }
            // The shown wave is the saved one plus one, and the confirm stays disabled because
            // each shown wave here is below the one the description names.
            Assert.Contains("text PrestigePanel/m_TxtWave \"" + (wave + 1) + "\"", screen);
            Assert.EndsWith(from + "\"", Feature.Line(screen, "text PrestigePanel/m_TxtBtnDes"));
            Assert.Contains("button PrestigePanel/m_BtnPrestige (disabled)", screen);
            Assert.Contains("text PrestigePanel/m_TxtNextBonus \"" + (prestiges == 4 ? "MAX" : "X3") + "\"", screen);
        }
    }

    /// <summary>
    /// Sharing the Isolated collection keeps these classes from running in parallel with each
    /// other, as xUnit runs one collection's tests one at a time.
    /// </summary>
    [Collection("Isolated")]
    public class CarePackageTests
    {
        [Theory]
        [InlineData(11, 0, true)]
        [InlineData(10, 0, false)]
        [InlineData(0, 1, true)]
        public void APackageComesFromWave12OrAfterAPrestigeAndATapCollectsIt(int wave, int prestiges, bool comes)
        {
            // The row picks the in-process method by name, "_" + wave + "_" + prestiges, so (11,
            // 0) runs _11_0; each row needs a matching public static method.
            Assert.Equal(comes, Isolated.Run<bool>(typeof(CarePackageTests), "_" + wave + "_" + prestiges));
        }

        public static bool Comes(string fields)
        {
            Feature.Boot(fields);
            CarePackageItem item = null;
            // Steps frame by frame until a package is out or 275 s of game time have passed.
            while (Time.time < 275 && (item = Feature.Package()) == null)
            {
                Engine.Step();
            }
            // No package in that window returns false, which the wave 10 row expects.
            if (item == null)
            {
                return false;
            }
            // A package that comes must appear between 90 s and 271 s of game time, and a tap must
            // then collect it.
            Assert.InRange(Time.time, 90f, 271f);
            return Feature.Collect(item);
        }

        /// <summary>
        /// freeLevelupXp sits far below the 29.99 FreeLevelUp uses to get the level-up package
        /// within 30 s; _0_1 leaves the wave out of the save.
        /// </summary>
        public static bool _11_0() { return Comes("\"wave\":11,\"freeLevelupXp\":-1e9"); }
        public static bool _10_0() { return Comes("\"wave\":10,\"freeLevelupXp\":-1e9"); }
        public static bool _0_1() { return Comes("\"prestiges\":1,\"freeLevelupXp\":-1e9"); }

        [Fact]
        public void CoinsPayTheHighestUpgradePrice()
        {
            Assert.Equal("ok", Isolated.Run<string>(typeof(CarePackageTests), nameof(Coins)));
        }

        public static string Coins()
        {
            GameData data = Feature.Boot("");
            // With every plane at level 0 after Boot(""), the highest upgrade price is 5, and
            // package 1 must add exactly that.
            long price = TowerMgr.S.CalHighestUpgradePrice();
            Assert.Equal(5, price);
            // Coins are kept as a string in GameData, so they are parsed before and after.
            long before = long.Parse(data.coins);
            Feature.SpawnAndCollect(1);
            Assert.Equal(before + price, long.Parse(data.coins));
            return "ok";
        }

        [Fact]
        public void BoosterDoublesWhatEnemiesPay()
        {
            Assert.Equal("ok", Isolated.Run<string>(typeof(CarePackageTests), nameof(Booster)));
        }

        public static string Booster()
        {
            GameData data = Feature.Boot("");
            Feature.SpawnAndCollect(2);
            // Counted from here: a tap that missed the package may have killed one before the boost.
            Engine.Run(1.5f);
            int start = Feature.Field().Length;
            long before = long.Parse(data.coins);
            // Three taps at one point, half a second apart, then 1.5 s more; kills is the fall in
            // active enemies from the count taken before the taps.
            for (int i = 0; i < 3; i++)
            {
                Feature.Tap(new Vector3(0, 1, 0));
                Engine.Run(0.5f);
            }
            Engine.Run(1.5f);
            int kills = start - Feature.Field().Length;
            Assert.True(kills > 0);
            // Each kill must pay 2 coins under the booster, so 3 kills add 6.
            Assert.Equal(before + 2 * kills, long.Parse(data.coins));
            return "ok";
        }

        [Fact]
        public void ExplosionHitsTheEnemiesAroundIt()
        {
            Assert.Equal("ok", Isolated.Run<string>(typeof(CarePackageTests), nameof(Explosion)));
        }

        public static string Explosion()
        {
            Feature.Boot("");
            // Spawned by hand rather than through SpawnAndCollect, because an enemy is placed
            // beside the package before the one tap.
            CarePackageMgr.S.SpawnCarePackage(TDCarePackageTable.GetData(3));
            CarePackageItem item = Feature.Package();
            // A tap where a circle lies over the package hits the circle.
            while (Math.Abs(item.transform.position.x) > 2.4f || Feature.Field().Any(e => Vector3.Distance(e.transform.position, item.transform.position) < 1))
            {
                Engine.Step();
            }
            EnermyBase[] field = Feature.Field();
            // Needs at least one active enemy; the first is moved 0.8 right of the package, and
            // far is built after the move so it holds only enemies more than 2 away; those between
            // 1 and 2 are not checked.
            field[0].transform.position = item.transform.position + new Vector3(0.8f, 0, 0);
            EnermyBase[] far = field.Where(e => Vector3.Distance(e.transform.position, item.transform.position) > 2).ToArray();
            Feature.Tap(item.transform.position);
            Assert.False(item.gameObject.activeSelf);
            Assert.False(field[0].gameObject.activeSelf);
            Assert.All(far, e => Assert.True(e.gameObject.activeSelf));
            return "ok";
        }

        [Fact]
        public void FreezeStopsTheEnemiesForItsTime()
        {
            Assert.Equal("ok", Isolated.Run<string>(typeof(CarePackageTests), nameof(Freeze)));
        }

        public static string Freeze()
        {
            Feature.Boot("");
            Feature.SpawnAndCollect(4);
            // Positions are taken right after package 4 is collected, and 4.5 s later every active
            // enemy must be exactly where it was.
            Vector3[] at = Feature.Field().Select(e => e.transform.position).ToArray();
            Engine.Run(4.5f);
            Assert.Equal(at, Feature.Field().Select(e => e.transform.position).ToArray());
            // One killed while frozen comes back from the pool moving.
            EnermyBase killed = Feature.Field()[0];
            GameObjectPoolMgr.S.Recycle(killed.gameObject);
            Engine.Run(1);
            // After 5.5 s in all, the positions of the enemies now out must not match the others'
            // frozen ones; Skip(1) drops the recycled enemy, which was first in the earlier array.
            Assert.NotEqual(at.Skip(1), Feature.Field().Select(e => e.transform.position).ToArray());
            // The pool hands back the very instance recycled above, and it must move within half a
            // second.
            Assert.Same(killed, SpawnMgr.S.SpawnEnemy(0));
            Vector3 from = killed.transform.position;
            Engine.Run(0.5f);
            Assert.NotEqual(from, killed.transform.position);
            return "ok";
        }

        [Fact]
        public void CriticTapMakesTheNextTapsMaxShots()
        {
            Assert.Equal("ok", Isolated.Run<string>(typeof(CarePackageTests), nameof(Critic)));
        }

        public static string Critic()
        {
            Feature.Boot("");
            Feature.SpawnAndCollect(0);
            Engine.Run(0.6f);
            // Counts enabled images under TapProcessController, leaving out the one named
            // m_ImgPrefab.
            Func<int> charges = () => UnityEngine.Object.FindObjectOfType<TapProcessController>().GetComponentsInChildren<Image>().Count(i => i.name != "m_ImgPrefab" && i.enabled);
            // With package 0 collected the count is 10; it stays 10 through five taps and the
            // sixth leaves 1.
            Assert.Equal(10, charges());
            for (int i = 0; i < 5; i++)
            {
                Feature.Tap(new Vector3(0, 1, 0));
            }
            Assert.Equal(10, charges());
            Feature.Tap(new Vector3(0, 1, 0));
            Assert.Equal(1, charges());
            return "ok";
        }

        [Fact]
        public void ExperienceBringsAFreeLevelUpForTheLowestUpgradeAndPassingRaysLevelGivesRay()
        {
            // In-process: the package flies a way drawn at random, so a script can't aim its tap.
            Assert.Equal("ok", Isolated.Run<string>(typeof(CarePackageTests), nameof(FreeLevelUp)));
        }

        public static string FreeLevelUp()
        {
            // Plane 0 has speed 6 and power 5, every other upgrade 14, so power 5 is the lowest;
            // freeLevelupXp at 29.99 lets the level-up package come within 30 s of game time.
            GameData data = Feature.Boot("\"freeLevelupXp\":29.99", 6, 5, 14, 14, 14, 14, 14, 14);
            CarePackageItem item = null;
            while (Time.time < 30 && (item = Feature.Package()) == null)
            {
                Engine.Step();
            }
            // The package found must be the level-up one, judged by its sprite's name.
            Assert.Equal("care_levelup", item.m_Render.sprite.name);
            Assert.True(Feature.Collect(item));
            Engine.Run(0.6f);
            // Plane 0's power button must show the free level-up label, as power 5 is the lowest
            // of the eight upgrades.
            UpgradeButton power = UnityEngine.Object.FindObjectsOfType<UpgradeButton>(false).Single(b => b.name == "m_BtnPower" && b.transform.parent.name == "Plane0");
            Assert.True(power.m_TxtFreeLeveUp.gameObject.activeSelf);
            // The button's onClick is invoked directly; after 0.1 s power is 8, three up from 5,
            // and the label is hidden again.
            power.m_BtnAction.onClick.Invoke();
            Engine.Run(0.1f);
            Assert.Equal(8, data.lstTowerData[0].lstUpgrades[1].m_ItemLevel);
            Assert.False(power.m_TxtFreeLeveUp.gameObject.activeSelf);
            // Plane level 8 -> 11 passes Ray's unlock level (10).
            Assert.Equal((int)SkillType.Skill_Ray, data.lstTowerData[0].m_CurrentSkill);
            return "ok";
        }
    }

    public class GiftTests
    {
        [Fact]
        public void TheGiftPaysFromThePlanePricesAndRestartsTheWait()
        {
            PlayerRun run = Feature.Run(s => { });
            // Opens the gift and reads it after 2.5 s, closes it and reads again, then opens it,
            // presses m_BtnDoubleAd and reads the result.
            string output = run.Run("wait 1", "click m_BtnGift", "wait 2.5", "screen", "click GiftPanel/m_BtnClose", "wait 1", "screen",
                "click m_BtnGift", "wait 1", "click m_BtnDoubleAd", "wait 1", "screen");
            string[] open = PlayerRun.Screen(output, 0);
            Assert.Contains("text GiftPanel/m_TxtCoin \"20\"", open);
            Assert.Contains("text GiftPanel/m_BtnDoubleAd/m_TxtCoinDouble \"+20\"", open);
            string[] closed = PlayerRun.Screen(output, 1);
            Assert.Null(Feature.Line(closed, "text GiftPanel"));
            // Closing pays nothing and keeps the count at 5; m_BtnDoubleAd pays 20, drops the
            // count to 4 and disables the button while a wait from 02:00 to 03:59 shows.
            Assert.Contains("text GamingPanel/m_BtnGift/m_GiftCount \"5\"", closed);
            Assert.Contains("text GamingPanel/m_TxtCoin \"0\"", closed);
            string[] paid = PlayerRun.Screen(output, 2);
            Assert.Null(Feature.Line(paid, "text GiftPanel"));
            Assert.Contains("text GamingPanel/m_TxtCoin \"20\"", paid);
            Assert.Contains("text GamingPanel/m_BtnGift/m_GiftCount \"4\"", paid);
            Assert.Contains("button GamingPanel/m_BtnGift (disabled)", paid);
            Assert.Matches("m_TxtTimeGift \"0[23]:[0-5][0-9]\"", Feature.Line(paid, "text GamingPanel/m_BtnGift/m_TxtTimeGift"));
        }

        [Fact]
        public void TheGiftWaitsItsTimeAndGoesWithTheLastGift()
        {
            // One gift left, its last taken 177 s ago; giftDay is today's local date as
            // yyyy-MM-dd.
            PlayerRun run = Feature.Run(s => { s["giftCount"] = 1; s["giftDay"] = DateTime.Now.ToString("yyyy-MM-dd"); s["giftTimeStamp"] = Feature.Stamp(-177); });
            string output = run.Run("wait 1", "screen", "wait 4", "screen", "click m_BtnGift", "wait 1", "click m_BtnDoubleAd", "wait 1", "screen");
            // At about 178 s the button is disabled and at about 182 s enabled, so the wait ends
            // in between; taking the last gift removes the button and saves a count of 0.
            Assert.Contains("button GamingPanel/m_BtnGift (disabled)", PlayerRun.Screen(output, 0));
            Assert.Contains("button GamingPanel/m_BtnGift", PlayerRun.Screen(output, 1));
            Assert.Null(Feature.Line(PlayerRun.Screen(output, 2), "button GamingPanel/m_BtnGift"));
            Assert.Equal(0, (int)run.Save["giftCount"]);
        }
    }

    public class BoostTests
    {
        [Fact]
        public void TheBoostAdMultipliesCoinsByTen()
        {
            PlayerRun run = Feature.Run(s => Feature.Levels(s, 2, 2));
            // Three screens: before, 2 s after pressing m_BtnAd, and 10 s later.
            string output = run.Run("wait 1", "screen", "click m_BtnBoost", "wait 1", "click m_BtnAd", "wait 2", "screen", "wait 10", "screen");
            Assert.Contains("button GamingPanel/m_BtnBoost", PlayerRun.Screen(output, 0));
            string[] boosted = PlayerRun.Screen(output, 1);
            Assert.Contains("text GamingPanel/m_ImgBonusBg/m_TxtBonusCoins \"x10\"", boosted);
            // While the boost runs, the multiplier reads x10, the bonus fill is near full and the
            // boost button is hidden.
            Assert.Contains("fill GamingPanel/m_ImgBonusBg/m_ImgBonusFill 0.99", boosted);
            Assert.Null(Feature.Line(boosted, "button GamingPanel/m_BtnBoost"));
            string coins = Feature.Line(PlayerRun.Screen(output, 2), "text GamingPanel/m_TxtCoin").Split('"')[1];
            // Coins must be above 0 and a multiple of 10, since each payment in the window is made
            // at x10; the amount is the failure message.
            Assert.True(int.Parse(coins) > 0 && int.Parse(coins) % 10 == 0, coins);
        }

        [Fact]
        public void ABoostEndsAfterThreeMinutesAndItsButtonComesBack()
        {
            // Boost stamped 175 s back: at about 176 s it still shows x10 with m_BtnSpeedUp
            // offered, and by about 182 s the bonus is gone and m_BtnBoost is back.
            PlayerRun run = Feature.Run(s => s["boostTimeStap"] = Feature.Stamp(-175));
            string output = run.Run("wait 1", "screen", "wait 6", "screen");
            string[] boosted = PlayerRun.Screen(output, 0);
            Assert.Contains("text GamingPanel/m_ImgBonusBg/m_TxtBonusCoins \"x10\"", boosted);
            Assert.Null(Feature.Line(boosted, "button GamingPanel/m_BtnBoost"));
            Assert.Contains("button GamingPanel/m_BtnSpeedUp", boosted);
            string[] ended = PlayerRun.Screen(output, 1);
            Assert.Null(Feature.Line(ended, "text GamingPanel/m_ImgBonusBg"));
            Assert.Contains("button GamingPanel/m_BtnBoost", ended);
        }
    }

    public class SpeedUpTests
    {
        private static PlayerRun SkillSave(Action<JsonObject> edit)
        {
            // Wave 3, plane 0 at 10 and 10 holding skill 0, skill upgrade 0 at level 1; the
            // caller's edit runs last so it can add or override fields.
            return Feature.Run(s =>
            {
                s["wave"] = 3;
                Feature.Levels(s, 10, 10);
                s["lstTowerData"][0]["m_CurrentSkill"] = 0;
                s["skillUpgrades"][0]["m_ItemLevel"] = 1;
                edit(s);
            });
        }

        [Fact]
        public void TheSpeedUpHalvesSkillCoolDowns()
        {
            // boostTimeStap is set to now because the speed-up button shows while a boost runs.
            PlayerRun run = SkillSave(s => s["boostTimeStap"] = Feature.Stamp(0));
            string[] screen = PlayerRun.Screen(run.Run("wait 1", "click m_BtnSpeedUp", "wait 1", "click m_BtnAd", "wait 1", "click Plane0/m_BtnSkill", "wait 1", "screen"));
            // One second after the skill is used its mask reads 0.80, against 0.90 without the
            // speed-up: a fifth of the mask per second instead of a tenth.
            Assert.Contains("fill GamingPanel/Plane0/m_BtnSkill/m_SkillBtnMask 0.80", screen);
            Assert.Null(Feature.Line(screen, "button GamingPanel/m_BtnSpeedUp"));
            // The saved end lies 290 to 300 s past the clock read after the run.
            Assert.InRange(long.Parse((string)run.Save["speedupTimeStamp"]) - long.Parse(Feature.Stamp(0)), 290000, 300000);
        }

        [Fact]
        public void ASavedSpeedUpGoesOnAndEnds()
        {
            // The speed-up ends 8 s ahead, so the first skill use at about 1 s runs under it and
            // the second at about 10 s after it.
            PlayerRun run = SkillSave(s => s["speedupTimeStamp"] = Feature.Stamp(8));
            string output = run.Run("wait 1", "click Plane0/m_BtnSkill", "wait 1", "screen", "wait 8", "click Plane0/m_BtnSkill", "wait 1", "screen");
            Assert.Contains("fill GamingPanel/Plane0/m_BtnSkill/m_SkillBtnMask 0.80", PlayerRun.Screen(output, 0));
            Assert.Contains("fill GamingPanel/Plane0/m_BtnSkill/m_SkillBtnMask 0.90", PlayerRun.Screen(output, 1));
        }
    }

    [Collection("Isolated")]
    public class OfflineRewardTests
    {
        [Fact]
        public void TwentyMinutesAwayOfferTheMinutesTimesTheRateFrozenAndDoublePaysTwice()
        {
            // Last play 20 minutes back; screens at 1 s, 2 s later, and after pressing
            // m_BtnDouble.
            PlayerRun run = Feature.Run(s => s["lastPlayTimeString"] = Feature.Stamp(-20 * 60));
            string output = run.Run("wait 1", "screen", "wait 2", "screen", "click m_BtnDouble", "wait 1", "screen");
            string[] open = PlayerRun.Screen(output, 0);
            // 20 minutes at 1000 coins a minute on this save gives 20000, shown 20.0K, and 40.0K
            // doubled.
            Assert.Contains("text OfflineRewardPanel/m_RewardDesLable \"20.0K\"", open);
            Assert.Contains("text OfflineRewardPanel/m_BtnSingle/m_TxtSingle \"20.0K\"", open);
            Assert.Contains("text OfflineRewardPanel/m_BtnDouble/m_TxtDouble \"40.0K\"", open);
            // Frozen game time does not hold the delayed calls: the logo is gone, the close button comes after 2 s.
            Assert.Null(Feature.Line(open, "text LogoPanel"));
            Assert.Null(Feature.Line(open, "button OfflineRewardPanel/m_BtnClose"));
            Assert.Contains("button OfflineRewardPanel/m_BtnClose", PlayerRun.Screen(output, 1));
            // The same enemy lines in both screens show nothing moved while the panel was up.
            Assert.NotEmpty(Feature.Enemies(open));
            Assert.Equal(Feature.Enemies(open), Feature.Enemies(PlayerRun.Screen(output, 1)));
            string[] paid = PlayerRun.Screen(output, 2);
            Assert.Null(Feature.Line(paid, "text OfflineRewardPanel"));
            Assert.Contains("text GamingPanel/m_TxtCoin \"40.0K\"", paid);
        }

        [Theory]
        [InlineData(9, "0")]
        [InlineData(20, "20.0K")]
        public void TakePaysOnceAndLessThanTenMinutesOfferNothing(int minutes, string coins)
        {
            PlayerRun run = Feature.Run(s => s["lastPlayTimeString"] = Feature.Stamp(-minutes * 60));
            string[] screen = PlayerRun.Screen(run.Run("wait 1", "click m_BtnSingle", "wait 1", "screen"));
            Assert.Null(Feature.Line(screen, "text OfflineRewardPanel"));
            Assert.Contains("text GamingPanel/m_TxtCoin \"" + coins + "\"", screen);
        }

        [Fact]
        public void AFractionalRateOffersAndPaysAWholeNumberOfCoins()
        {
            // A plane at level 100 makes the rate a minute fractional; the amount is passed whole.
            PlayerRun run = Feature.Run(s => { s["lastPlayTimeString"] = Feature.Stamp(-20 * 60); Feature.Levels(s, 100, 100); });
            // No wait between the press and the second screen, so the coins must already match.
            string output = run.Run("wait 1", "screen", "click m_BtnSingle", "screen");
            string offered = Feature.Line(PlayerRun.Screen(output, 0), "text OfflineRewardPanel/m_RewardDesLable");
            Assert.NotNull(offered);
            // Substring from the first quote carries the quoted amount, so the coin line must read
            // exactly what was offered.
            Assert.Contains("text GamingPanel/m_TxtCoin " + offered.Substring(offered.IndexOf('"')), PlayerRun.Screen(output, 1));
        }

        [Fact]
        public void ResumingAfterTwentyMinutesOffersTheReward()
        {
            Assert.Equal("ok", Isolated.Run<string>(typeof(OfflineRewardTests), nameof(Resume)));
        }

        public static string Resume()
        {
            GameData data = Feature.Boot("");
            // lastPlayTimeString is set on the live data, then a pause and a resume, then one step
            // for the panel to show.
            data.lastPlayTimeString = Feature.Stamp(-20 * 60);
            Engine.Pause(true);
            Engine.Pause(false);
            Engine.Step();
            Assert.Equal("20.0K", Feature.Find<Text>("m_RewardDesLable").text);
            // Game time stays frozen while the panel is up, returns to 1 once m_BtnSingle is
            // pressed, and coins hold exactly 20000.
            Assert.Equal(0f, Time.timeScale);
            Feature.Find<Button>("m_BtnSingle").onClick.Invoke();
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("20000", data.coins);
            return "ok";
        }
    }

    [Collection("Isolated")]
    public class SettingsTests
    {
        [Fact]
        public void MusicAndSoundStayOffAfterARestartAndVibrationStartsOff()
        {
            PlayerRun run = Feature.Run(s => { });
            // Opening the settings takes two clicks with waits; the same steps are reused for the
            // second run.
            string[] open = { "wait 1", "click m_BtnOpenSetting", "wait 0.5", "click m_BtnSetting", "wait 1" };
            string output = run.Run(open.Concat(new[] { "screen", "click m_ToggleMusci", "click m_ToggleSound", "click m_ToggleShock", "screen" }).ToArray());
            Assert.Contains("toggle SettingPanel/m_ToggleMusci on", PlayerRun.Screen(output, 0));
            Assert.Contains("toggle SettingPanel/m_ToggleSound on", PlayerRun.Screen(output, 0));
            Assert.Contains("toggle SettingPanel/m_ToggleShock off", PlayerRun.Screen(output, 0));
            Assert.Contains("toggle SettingPanel/m_ToggleShock on", PlayerRun.Screen(output, 1));
            // A second Run of the same PlayerRun is the restart: music and sound stay off, and
            // m_ToggleShock is off again though it was turned on.
            string[] again = PlayerRun.Screen(run.Run(open.Concat(new[] { "screen" }).ToArray()));
            Assert.Contains("toggle SettingPanel/m_ToggleMusci off", again);
            Assert.Contains("toggle SettingPanel/m_ToggleSound off", again);
            Assert.Contains("toggle SettingPanel/m_ToggleShock off", again);
        }

        [Fact]
        public void TheTogglesStopAndStartTheMusicAndTheSounds()
        {
            Assert.Equal("ok", Isolated.Run<string>(typeof(SettingsTests), nameof(Toggles)));
        }

        private static bool Playing(string clip)
        {
            // A source counts when it holds the named clip and is playing, or is not looping even
            // once done, so a one-shot clip counts as soon as it is set.
            return UnityEngine.Object.FindObjectOfType<AudioMgr>().GetComponents<AudioSource>().Any(s => s.clip != null && s.clip.name == clip && (s.isPlaying || !s.loop));
        }

        /// <summary>Sets the settings panel's music and sound toggles as a person would, and closes it.</summary>
        private static void Set(bool on)
        {
            // onClick is invoked and isOn set directly, and setting isOn raises each toggle's
            // onValueChanged as a click would.
            Feature.Find<Button>("m_BtnOpenSetting").onClick.Invoke();
            Feature.Find<Button>("m_BtnSetting").onClick.Invoke();
            Engine.Run(0.5f);
            Feature.Find<Toggle>("m_ToggleMusci").isOn = on;
            Feature.Find<Toggle>("m_ToggleSound").isOn = on;
            Feature.Find<Button>("m_BtnClose").onClick.Invoke();
            // After closing, a second passes and a tap at (0, 1, 0) gives the game a chance to
            // play shoot before Playing is checked.
            Engine.Run(1);
            Feature.Tap(new Vector3(0, 1, 0));
        }

        public static string Toggles()
        {
            Feature.Boot("");
            // Background music plays at boot; with both toggles off neither it nor shoot is on a
            // source, and both return when turned on.
            Assert.True(Playing("BMG-normal"));
            Set(false);
            Assert.False(Playing("BMG-normal"));
            Assert.False(Playing("shoot"));
            Set(true);
            Assert.True(Playing("BMG-normal"));
            Assert.True(Playing("shoot"));
            return "ok";
        }
    }

    public class CoinsBankTests
    {
        [Fact]
        public void TheBankFillsOpensFromItsButtonAndTheUpgradeGiftAndCollectsIntoTheCoins()
        {
            // Plane 0 clears every wave it meets, so no continue offer covers the last press.
            PlayerRun run = Feature.Run(s => { s["bankCoins"] = "500"; s["coins"] = "3"; Feature.Levels(s, 17, 17); });
            // Four screens: at 0.5 s, after Plane0's speed gift ad, after m_BtnCollect, and 20 s
            // later after opening the bank from its own button.
            string output = run.Run("wait 0.5", "screen", "click Plane0/m_BtnSpeed/m_GiftADBtn", "wait 1", "screen", "click m_BtnCollect", "wait 1", "screen",
                "wait 20", "click m_BtnCoinsBank", "wait 1", "screen");
            string[] start = PlayerRun.Screen(output, 0);
            Assert.Contains("button GamingPanel/Plane0/m_BtnSpeed/m_GiftADBtn", start);
            Assert.Contains("text GamingPanel/m_BtnCoinsBank/m_TxtBankCoins \"500\"", start);
            Assert.Contains("text CoinsBankPanel/m_TxtBankCoins \"500\"", PlayerRun.Screen(output, 1));
            string[] collected = PlayerRun.Screen(output, 2);
            Assert.Null(Feature.Line(collected, "text CoinsBankPanel"));
            Assert.Contains("button GamingPanel/m_BtnCoinsBank (disabled)", collected);
            // Collecting adds the 500 to the 3 coins, at least 503 with room for coins earned
            // meanwhile; the bank button is then disabled and the gift ad hidden.
            Assert.True(int.Parse(Feature.Line(collected, "text GamingPanel/m_TxtCoin").Split('"')[1]) >= 503);
            Assert.Null(Feature.Line(collected, "button GamingPanel/Plane0/m_BtnSpeed/m_GiftADBtn"));
            string[] refilled = PlayerRun.Screen(output, 3);
            // After 20 s of play the bank holds coins again.
            Assert.NotEqual("0", Feature.Line(refilled, "text CoinsBankPanel/m_TxtBankCoins").Split('"')[1]);
        }
    }
}
