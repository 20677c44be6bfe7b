/*
 * Checks the framework and the game model through worked scenarios. The event test builds its own
 * EventSystem and runs in place. Every other test hands a public static method returning object to
 * Isolated.Run, which loads these assemblies into a fresh context, so each scenario gets new
 * statics and its own data folder. A failed assertion inside comes back out as the inner
 * exception. Most scenarios start with Boot, which can write a save first, then boots the game and
 * runs 0.5 s; Listen and Find then observe events and panel components.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ixberex;
using SydaTia.Game.Config;
using UnityEngine;
using UnityEngine.Headless;
using UnityEngine.UI;
using Xunit;

namespace SydaTia.Game.Tests
{
    /// <summary>
    /// The rules under the jobs: the framework's events, timers, tables, pools, panels and saves,
    /// and the game's model (save data, upgrades, shares, prestige, buttons).
    /// The methods that return object run in a load context of their own (<see cref="Isolated"/>).
    /// </summary>
    [Collection("Isolated")]
    public class RuleTests
    {
        #region Helpers
        /// <summary>
        /// SaveAndLoad expects no file here before it boots, so each isolated run must begin with
        /// an empty data folder.
        /// </summary>
        private static string SavePath
        {
            get { return Path.Combine(Application.persistentDataPath, "GameData.json"); }
        }

        /// <summary>Boots the game (on the given save, if any) and runs past the logo.</summary>
        private static GameData Boot(string save = null)
        {
            // The save is written before Engine.Boot, so the game loads it instead of building a
            // new one.
            if (save != null)
            {
                File.WriteAllText(SavePath, save);
            }
            Engine.Boot(typeof(GameMgr).Assembly);
            // 0.5 s runs past the logo panel, which UsePanels expects to be closed at 0.3 s and
            // gone.
            Engine.Run(0.5f);
            // The static data is whatever the booted game loaded or created, and tests change it
            // directly.
            return DataClassHandler<GameData>.data;
        }

        /// <summary>The first value sent with each event (null for none), as they come.</summary>
        private static List<object> Listen(EventID id)
        {
            List<object> got = new List<object>();
            // Registers on the shared EventSystem.S and is never removed, so the list keeps
            // filling for the rest of the isolated run; an event sent with no values records null.
            EventSystem.S.Register(id, (key, param) => got.Add(param.Length > 0 ? param[0] : null));
            return got;
        }

        private static T Find<T>(Component root, string name) where T : Component
        {
            // Passing true includes inactive children, so closed panels and hidden marks are found
            // too; the first child with the name wins, and null means none matched.
            foreach (T component in root.GetComponentsInChildren<T>(true))
            {
                if (component.name == name)
                {
                    return component;
                }
            }
            return null;
        }

        private static long Now()
        {
            return long.Parse(GameExtensions.GetTimeStamp());
        }

        /// <summary>
        /// Registering its On method group creates a new delegate each time, and the event test
        /// relies on these delegates counting as one handler.
        /// </summary>
        private class Recorder
        {
            public int calls;

            public void On(int key, params object[] param)
            {
                calls++;
            }
        }

        #endregion

        #region Framework: events, numbers, tables
        [Fact]
        public void EventSystem_HandlersChangedDuringASendTakeEffectAsTheyHappen()
        {
            EventSystem events = new EventSystem();
            List<string> calls = new List<string>();
            OnEvent later = (key, param) => calls.Add("later");
            OnEvent second = (key, param) => calls.Add("second");
            OnEvent first = null;
            // Runs once: during the send it removes itself and second, then adds later.
            first = (key, param) =>
            {
                calls.Add("first" + param[0]);
                events.UnRegister(key, first);
                events.UnRegister(EventID.OnCoinsAdd, second);
                events.Register(key, later);
            };
            // An enum key and its int value are one key.
            events.Register(EventID.OnCoinsAdd, first);
            // second is registered under the int value, so first's removal by the enum value
            // reaches it.
            events.Register((int)EventID.OnCoinsAdd, second);
            events.Send(EventID.OnCoinsAdd, 1);
            // second was removed before its turn, and later was added during the send, so neither
            // ran in that send.
            Assert.Equal(new[] { "first1" }, calls);
            events.Send((int)EventID.OnCoinsAdd, 2);
            Assert.Equal(new[] { "first1", "later" }, calls);

            // Handlers given as methods: a new delegate of the same method is the same handler.
            Recorder recorder = new Recorder();
            events.Register(EventID.OnWaveAdd, recorder.On);
            // It is registered twice but counted once below, so a duplicate registration is
            // ignored.
            events.Register(EventID.OnWaveAdd, recorder.On);
            events.Send(EventID.OnWaveAdd);
            events.UnRegister(EventID.OnWaveAdd, recorder.On);
            events.Send(EventID.OnWaveAdd);
            // Removing a handler from an event it was never on does nothing, and that send adds no
            // call.
            events.UnRegister(EventID.ReLife, recorder.On);
            events.Send(EventID.ReLife);
            Assert.Equal(1, recorder.calls);
        }

        [Fact]
        public void Tables_SkipColumnsNoFieldNamesAndReadEmptyCellsAsZero()
        {
            Isolated.Run<object>(typeof(RuleTests), nameof(ReadTables));
        }

        public static object ReadTables()
        {
            // The text has a BOM, both CRLF and LF endings, a blank line, padded and empty cells
            // and a short last row; the Note header matches no field and is skipped.
            string text = "\uFEFFId\tNote\tHit\tSize\r\n3\tbig one\t64\t1.1\r\n\r\n 2 \t\t\t\r\n1\tx\t7\n";
            DataStreamReader reader = new DataStreamReader(Encoding.UTF8.GetBytes(text));
            int[] index = reader.GetFieldIndex(TDEnermy.GetFieldHeadIndex());
            // The blank line is not a row, so three rows remain.
            Assert.Equal(3, reader.GetRowCount());
            List<string> rows = new List<string>();
            for (int i = 0; i < reader.GetRowCount(); i++)
            {
                TDEnermy row = new TDEnermy();
                row.ReadRow(reader, index);
                rows.Add(row.id + " " + row.hit + " " + row.size.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + row.fullHit);
            }
            // " 2 " reads as 2, and empty or missing cells read as 0. fullHit has no column in the
            // header, so it stays 0.
            Assert.Equal(new[] { "3 64 1.1 0", "2 0 0 0", "1 7 0 0" }, rows);

            // This const table includes a row with an empty value and a row with an empty key.
            TDConstTable.Parse(Encoding.UTF8.GetBytes("Key\tValue\tNote\nDAILY_GIFT_COUNT\t7\ta day\nBANK_COINS_RATE\t0.25\nSOUND_CANCEL\t\tnone\n\t9\n"));
            Assert.Equal(7, TDConstTable.QueryInt(ConstType.DAILY_GIFT_COUNT));
            Assert.Equal(0.25f, TDConstTable.QueryFloat(ConstType.BANK_COINS_RATE));
            // An empty cell gives the empty string, not the default "none".
            Assert.Equal("", TDConstTable.QueryString(ConstType.SOUND_CANCEL, "none"));
            Assert.Equal(0, TDConstTable.QueryInt(ConstType.SPEEDUP_TIME));
            TDLanguageTable.Parse(Encoding.UTF8.GetBytes("Key\tValue\nGIFT\tGift\n"));
            Assert.Equal("Gift", TDLanguageTable.Get("GIFT"));
            // A missing language key comes back as the key itself.
            Assert.Equal("NoSuchKey", TDLanguageTable.Get("NoSuchKey"));
            return null;
        }

        #endregion

        #region Framework: timers, pools, panels, saves
        [Fact]
        public void Timer_ScaledAndUnscaledRepeatsAndCancelInsideACallback()
        {
            Isolated.Run<object>(typeof(RuleTests), nameof(RunTimers));
        }

        public static object RunTimers()
        {
            List<string> log = new List<string>();
            // At half speed, 0.5 s of scaled time takes 1 s of real time.
            Time.timeScale = 0.5f;
            Timer.S.Post2Really(n => log.Add("R" + n), 0.5f, 3);
            Timer.S.Post2Scale(n => log.Add("S" + n), 0.5f, 2);
            int forever = 0;
            // A repeat count of -1 means until cancelled. forever is assigned before the callback
            // can run, so the third call cancels its own timer.
            forever = Timer.S.Post2Really(n =>
            {
                log.Add("F" + n);
                if (n == 3)
                {
                    Timer.S.Cancel(forever);
                }
            }, 0.4f, -1);
            // An id that no timer has is ignored.
            Timer.S.Cancel(forever + 100);
            // In real time, F fires at 0.4, 0.8 and 1.2 s and R at 0.5, 1.0 and 1.5 s. S first
            // fires at 1.0 s real, after R2 at the same moment.
            Engine.Run(1.9f);
            // Unscaled at 0.4 and 0.5 s steps, scaled at 0.5 s of half-speed time.
            Assert.Equal(new[] { "F1", "R1", "F2", "R2", "S1", "F3", "R3" }, log);
            Engine.Run(3);
            // R has used its three repeats and F was cancelled, so S's second tick at 2.0 s real
            // is the only new entry.
            Assert.Equal(new[] { "F1", "R1", "F2", "R2", "S1", "F3", "R3", "S2" }, log);

            log.Clear();
            // With time frozen the scaled timer never fires, while real-time timers keep running.
            Time.timeScale = 0;
            Timer.S.Post2Scale(n => log.Add("frozen"), 0.1f);
            // This timer logs nothing itself. It posts a zero-delay timer from inside its
            // callback, and that one still fires within the same run.
            Timer.S.Post2Really(n => Timer.S.Post2Really(m => log.Add("posted inside"), 0), 0.1f);
            Engine.Run(1);
            Assert.Equal(new[] { "posted inside" }, log);
            return null;
        }

        [Fact]
        public void Pool_UnknownNameRecycleReuseAndCap()
        {
            Isolated.Run<object>(typeof(RuleTests), nameof(UsePool));
        }

        public static object UsePool()
        {
            GameObject prefab = new GameObject("Probe");
            prefab.SetActive(false);
            GameObjectPoolMgr.S.AddPool("probe", prefab, 2, 1);
            // An unknown pool name gives null rather than throwing.
            Assert.Null(GameObjectPoolMgr.S.Allocate("none"));

            GameObject a = GameObjectPoolMgr.S.Allocate("probe");
            GameObject b = GameObjectPoolMgr.S.Allocate("probe");
            GameObject c = GameObjectPoolMgr.S.Allocate("probe");
            Assert.True(a.activeSelf && a != b && b != c);
            GameObjectPoolMgr.S.Recycle(a);
            // A second recycle of a must not count twice. If it did, a would fill both kept places
            // and b would be destroyed, yet b survives below.
            GameObjectPoolMgr.S.Recycle(a);
            GameObjectPoolMgr.S.Recycle(b);
            GameObjectPoolMgr.S.Recycle(c);
            GameObject stray = new GameObject("stray");
            GameObjectPoolMgr.S.Recycle(stray);
            // Unity destroys objects at the end of a frame, so one step is needed before destroyed
            // objects compare equal to null.
            Engine.Step();
            Assert.False(a.activeSelf);
            // Two are kept (the cap); the third and an object of no pool are destroyed.
            Assert.True(b != null && c == null && stray == null);
            // Kept objects come back in reverse order of recycling: b, then a.
            Assert.Same(b, GameObjectPoolMgr.S.Allocate("probe"));
            Assert.Same(a, GameObjectPoolMgr.S.Allocate("probe"));
            Assert.True(a.activeSelf);
            return null;
        }

        [Fact]
        public void UIMgr_CachedPanelsReusedTopPanelsStayAboveEventsGoOnClose()
        {
            Isolated.Run<object>(typeof(RuleTests), nameof(UsePanels));
        }

        public static object UsePanels()
        {
            GameData data = Boot();
            // All panels are children of this root, and later siblings draw above earlier ones, so
            // child order is stacking order.
            Transform root = UIMgr.S.uiRoot.transform;
            // The logo is registered with cache 0: closed at 0.3 s, it is gone.
            Assert.Null(root.Find("LogoPanel"));

            // Top panels stay above the panels opened after them.
            FloatMessage.S.ShowMsg("hello");
            // OpenTopPanel keeps this panel above panels opened after it, as the child order
            // checked below shows.
            UIMgr.S.OpenTopPanel(UIID.CoinsBankPanel);
            AbstractPanel bank = root.Find("CoinsBankPanel").GetComponent<AbstractPanel>();
            UIMgr.S.OpenPanel(UIID.SettingPanel);
            Assert.Same(bank.transform, root.GetChild(root.childCount - 1));
            // The float message panel, shown first, also stays above the later SettingPanel.
            Assert.Equal("FloatMessagePanel", root.GetChild(root.childCount - 2).name);
            Assert.Equal("SettingPanel", root.GetChild(root.childCount - 3).name);

            // A panel's events go when it closes and come back when it opens again.
            Text txtBank = Find<Text>(bank, "m_TxtBankCoins");
            data.bankCoins = "1500";
            EventSystem.S.Send(EventID.OnBankCoinsChange);
            // 1500 bank coins show in the short number form as 1.5K.
            Assert.Equal("1.5K", txtBank.text);
            bank.CloseSelfPanel();
            data.bankCoins = "2500";
            EventSystem.S.Send(EventID.OnBankCoinsChange);
            // The panel is closed and its handler gone, so 2500 never shows.
            Assert.Equal("1.5K", txtBank.text);
            // The reopened bank is the same panel: txtBank, found before closing, updates below.
            UIMgr.S.OpenTopPanel(UIID.CoinsBankPanel);
            data.bankCoins = "3500";
            EventSystem.S.Send(EventID.OnBankCoinsChange);
            Assert.Equal("3.5K", txtBank.text);

            // Cache 1: kept closed and reused, not initialised twice (one press pays one gift).
            UIMgr.S.OpenPanel(UIID.GiftPanel);
            AbstractPanel gift = root.Find("GiftPanel").GetComponent<AbstractPanel>();
            gift.CloseSelfPanel();
            // Closing a cached panel deactivates it rather than destroying it.
            Assert.False(gift.gameObject.activeSelf);
            UIMgr.S.OpenPanel(UIID.GiftPanel);
            AbstractPanel again = root.Find("GiftPanel").GetComponent<AbstractPanel>();
            Assert.Same(gift, again);
            Assert.True(gift.gameObject.activeSelf);
            Find<Button>(gift, "m_BtnDoubleAd").onClick.Invoke();
            Engine.Run(0.5f);
            // A new save starts with 5 gifts, and one press leaves 4; a panel initialised twice
            // would pay twice and leave 3.
            Assert.Equal(4, data.GetGiftCount());
            return null;
        }

        [Fact]
        public void Save_NewSaveFromTheTablesSavedOnQuitAndLoadedBack()
        {
            Isolated.Run<object>(typeof(RuleTests), nameof(SaveAndLoad));
        }

        public static object SaveAndLoad()
        {
            // With no save in the fresh data folder, this boot builds a new save from the tables.
            Assert.False(File.Exists(SavePath));
            GameData data = Boot();
            Assert.Equal(4, data.lstTowerData.Count);
            // New towers have no skill chosen, which is marked as -1.
            Assert.All(data.lstTowerData, tower => Assert.Equal(-1, tower.m_CurrentSkill));
            Assert.Equal((int)SkillType.Max, data.skillUpgrades.Count);
            Assert.Single(data.lstPrestigeUpgrades);
            Assert.Equal(5, data.GetGiftCount());
            Assert.Equal(0, data.signData.passDay);

            // Coins past a long and a level survive the quit and a load.
            data.coins = "123456789012345678901234567890";
            // The four levels are added free, so no coins are needed.
            data.lstTowerData[2].GetHandlerByKey("TowerPower").Info.AddItemLevel(4, true);
            // Quitting writes the save, and the 30-digit coin string, too long for a long, must
            // appear in it verbatim.
            Engine.Quit();
            Assert.Contains("123456789012345678901234567890", File.ReadAllText(SavePath));

            // A new handler's Load replaces the static data with a fresh object read from the
            // file.
            new DataClassHandler<GameData>().Load();
            GameData back = DataClassHandler<GameData>.data;
            Assert.NotSame(data, back);
            Assert.Equal(data.coins, back.coins);
            // The loaded levels drive the rebuilt handlers: 5 * 1.15^4.
            Assert.Equal(8, back.lstTowerData[2].GetHandlerByKey("TowerPower").Price);
            // Tower 1 was not levelled, so its power stays at the base price 5.
            Assert.Equal(5, back.lstTowerData[1].GetHandlerByKey("TowerPower").Price);
            return null;
        }

        [Fact]
        public void Save_LoadedOnANewDayIsCompletedAndRefillsTheGifts()
        {
            Isolated.Run<object>(typeof(RuleTests), nameof(LoadOnANewDay));
        }

        public static object LoadOnANewDay()
        {
            // Registered before Boot, so the gift refill made while loading is caught.
            List<object> giftChanges = Listen(EventID.OnGiftCountChange);
            // An old save with a past day, no gifts and two days passed, and towers holding only
            // their index; everything else comes from defaults and the tables.
            GameData data = Boot("{\"wave\":3,\"coins\":\"5\",\"giftCount\":0,\"giftDay\":\"2000-01-01\","
                + "\"signData\":{\"passDay\":2,\"lastDay\":\"2000-01-01\"},"
                + "\"lstTowerData\":[{\"m_Index\":0},{\"m_Index\":1},{\"m_Index\":2},{\"m_Index\":3}]}");
            Assert.Equal(3, data.wave);
            Assert.Equal("5", data.coins);
            Assert.All(data.lstTowerData, tower => Assert.Equal(2, tower.lstUpgrades.Count));
            Assert.NotNull(data.GetSkillHandler(SkillType.Skill_Reload));
            Assert.NotNull(data.GetPreHandlerByKey("Extra_Cooldown"));
            // A new day refills the gifts to 5 with one change event, and passDay goes from 2 to
            // 3.
            Assert.Equal(5, data.GetGiftCount());
            Assert.Single(giftChanges);
            Assert.Equal(3, data.signData.passDay);

            // The same day again: the gifts left stay, the day is not counted twice.
            data.CostGiftCount(3);
            // Spending 3 of the 5 gifts leaves 2, which is saved and loaded back.
            DataClassHandler<GameData>.Save();
            new DataClassHandler<GameData>().Load();
            // Checking the day again on the same day neither refills the gifts nor raises passDay.
            DataClassHandler<GameData>.data.signData.CheckPassDay();
            Assert.Equal(2, DataClassHandler<GameData>.data.GetGiftCount());
            Assert.Equal(3, DataClassHandler<GameData>.data.signData.passDay);
            return null;
        }
        #endregion

        #region Game model
        [Fact]
        public void GameData_BankShareKeepsFractionsAndXpSpawnsTheFreeLevelup()
        {
            Isolated.Run<object>(typeof(RuleTests), nameof(ShareAndXp));
        }

        public static object ShareAndXp()
        {
            GameData data = Boot();
            // Registered after Boot, so only the share calls below are counted.
            List<object> bank = Listen(EventID.OnBankCoinsChange);
            data.AddBankShare(5);
            // The bank gains a tenth of the shares and keeps the remainder: 5 gives 0 and no
            // event, then 5 + 5 = 10 gives 1.
            Assert.Equal("0", data.bankCoins);
            Assert.Empty(bank);
            data.AddBankShare(5);
            Assert.Equal("1", data.bankCoins);
            data.AddBankShare(123);
            // 10 + 123 = 133 gives 13, and 140 gives 14. Each of the three changes sent one event;
            // the first call, which gained nothing, sent none.
            Assert.Equal("13", data.bankCoins);
            data.AddBankShare(7);
            Assert.Equal("14", data.bankCoins);
            Assert.Equal(3, bank.Count);

            Func<int> packages = () => GameplayMgr.S.trsRootEntity.GetComponentsInChildren<CarePackageItem>().Length;
            data.CheckFreeUpgrade(29);
            Assert.Equal(0, packages());
            // 29 xp spawned nothing, and one more spawns exactly one care package.
            data.CheckFreeUpgrade(1);
            Assert.Equal(1, packages());
            return null;
        }

        [Fact]
        public void UpgradeInfo_AddItemLevelPaysOnceRefusesShortPaymentsAndFreeLevelsCostNothing()
        {
            Isolated.Run<object>(typeof(RuleTests), nameof(PayForLevels));
        }

        public static object PayForLevels()
        {
            GameData data = Boot();
            UpgradeInfo power = data.lstTowerData[1].GetHandlerByKey("TowerPower").Info;
            data.coins = "3";
            // 3 coins are short of the price 5, so the level is refused and nothing is taken.
            power.AddItemLevel(1, false);
            Assert.Equal(0, power.GetItemLevel());
            Assert.Equal("3", data.coins);
            data.coins = "12";
            power.AddItemLevel(2, false);
            Assert.Equal(2, power.GetItemLevel());
            // 12 - 7 = 5 is taken for the two levels together.
            Assert.Equal("7", data.coins);
            power.AddItemLevel(3, true);
            Assert.Equal(5, power.GetItemLevel());
            // Three free levels raise the level to 5 and take no coins.
            Assert.Equal("7", data.coins);

            // Cost type 1 is paid in relife diamonds.
            UpgradeInfo cooldown = data.GetPreHandlerByKey("Extra_Cooldown").Info;
            List<object> diamonds = Listen(EventID.UpdateRelifeDiamond);
            // With no diamonds the level is refused and no diamond event is sent.
            cooldown.AddItemLevel(1, false);
            Assert.Equal(0, cooldown.GetItemLevel());
            Assert.Empty(diamonds);
            data.relifeDiamond = 2;
            cooldown.AddItemLevel(1, false);
            Assert.Equal(1, cooldown.GetItemLevel());
            // 2 - 1 = 1 diamond is paid and one update event is sent, while the coins are
            // untouched.
            Assert.Equal(1, data.relifeDiamond);
            Assert.Single(diamonds);
            Assert.Equal("7", data.coins);
            return null;
        }

        [Fact]
        public void GameData_ReLifeResetsThePlaneUpgradesAndKeepsWhatDiamondsBought()
        {
            Isolated.Run<object>(typeof(RuleTests), nameof(Prestige));
        }

        public static object Prestige()
        {
            GameData data = Boot();
            UpgradeHandler speed = data.lstTowerData[3].GetHandlerByKey("TowerSpeed");
            // Six free levels are added, and SetInfo then rebuilds the handler so Price reflects
            // level 6.
            speed.Info.AddItemLevel(6, true);
            speed.SetInfo(speed.data, speed.Info);
            UpgradeInfo cooldown = data.GetPreHandlerByKey("Extra_Cooldown").Info;
            cooldown.AddItemLevel(2, true);
            List<object> relife = Listen(EventID.ReLife);
            List<object> diamonds = Listen(EventID.UpdateRelifeDiamond);
            List<object> cleared = Listen(EventID.DestoryAllEnermy);

            // ReLife resets plane upgrades back to level 0 and the base price, while the
            // diamond-bought cooldown keeps its level.
            data.ReLife();
            Assert.Equal(0, speed.Info.GetItemLevel());
            Assert.Equal(5, speed.Price);
            Assert.Equal(2, cooldown.GetItemLevel());
            Assert.Single(relife);
            // ReLife sends the ReLife event and one diamond update, each once.
            Assert.Single(diamonds);
            // The level starts again (LevelMgr on ReLife).
            Assert.Single(cleared);
            return null;
        }

        [Fact]
        public void PriceButtonUpdater_ShowsPriceMaxAndTheFreeMark()
        {
            Isolated.Run<object>(typeof(RuleTests), nameof(UpdateButtons));
        }

        public static object UpdateButtons()
        {
            GameData data = Boot();
            // A real upgrade button from the booted gaming panel, reused for every handler below.
            UpgradeButton button = UIMgr.S.uiRoot.transform.Find("GamingPanel/Plane0/m_BtnPower").GetComponent<UpgradeButton>();
            ButtonUpdater updater = ButtonUpdater.GetUpdater("PriceButtonUpdater");
            UpgradeHandler power = data.lstTowerData[0].GetHandlerByKey("TowerPower");
            updater.UpdateButtonUI(button, power);
            // A new save's first tower power costs 5; the button is not interactable, so the new
            // save cannot yet pay it.
            Assert.Equal("5", button.m_TxtPrice.text);
            Assert.False(button.m_BtnAction.interactable);
            Assert.False(button.m_ImgFreeLevelUp.gameObject.activeSelf || button.m_TxtFreeLeveUp.gameObject.activeSelf);

            // A free level-up makes the button usable whatever the price and shows both free
            // marks.
            power.freeLevelUpAvaliable = true;
            updater.UpdateButtonUI(button, power);
            Assert.True(button.m_BtnAction.interactable);
            Assert.True(button.m_ImgFreeLevelUp.gameObject.activeSelf && button.m_TxtFreeLeveUp.gameObject.activeSelf);
            power.freeLevelUpAvaliable = false;
            power.Info.AddItemLevel(100, true);
            power.SetInfo(power.data, power.Info);
            // At level 100 the price is 5 * 1.15^100 ≈ 5,871,567, shown truncated as 5.8M, and
            // 6,000,000 coins can pay it.
            data.coins = "6000000";
            updater.UpdateButtonUI(button, power);
            Assert.Equal("5.8M", button.m_TxtPrice.text);
            Assert.True(button.m_BtnAction.interactable);

            // Past the last priced level (prestige rows), and at the skills' top level: MAX.
            UpgradeHandler cooldown = data.GetPreHandlerByKey("Extra_Cooldown");
            // Five levels take Extra_Cooldown past its last priced row, so even with 100 diamonds
            // the button shows MAX and stays disabled.
            cooldown.Info.AddItemLevel(5, true);
            cooldown.SetInfo(cooldown.data, cooldown.Info);
            data.relifeDiamond = 100;
            updater.UpdateButtonUI(button, cooldown);
            Assert.Equal("MAX", button.m_TxtPrice.text);
            Assert.False(button.m_BtnAction.interactable);
            UpgradeHandler ray = data.GetSkillHandler(SkillType.Skill_Ray);
            // A skill at MAX_SKILL_LEVEL also shows MAX.
            ray.Info.AddItemLevel(TDUpgradeItemTable.MAX_SKILL_LEVEL, true);
            updater.UpdateButtonUI(button, ray);
            Assert.Equal("MAX", button.m_TxtPrice.text);
            return null;
        }
        #endregion
    }
}
