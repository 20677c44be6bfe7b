/*
 * Bootstraps a play session and pays coins for time spent offline. InitGameplay creates the player
 * info manager, the "Game" ResLoader and the sprite handler, fills the object pools and subscribes
 * to pause, focus and rate events. It then opens the gaming panel, runs the offline-reward check,
 * starts cloud spawning and the level, and after 0.3 s starts background music and marks the
 * session inited and playing. The last play time lives in GameData as a millisecond timestamp;
 * OnGameTimeRecord refreshes it through a Timer post and the unpause check refreshes it too.
 * CheckTimeReward compares that stamp with the current time. Update ticks the care package manager
 * only after init completes.
 */
using Ixberex;
using System;
using UnityEngine;

namespace SydaTia.Game
{
	public class GameplayMgr : TMonoSingleton<GameplayMgr>
	{
		#region Property
		public ResLoader ResLoader { get { return m_Loader; } }
        public SpritesHandler GameSprHandler { get { return m_SprHandler; } }
		/// <summary>
		/// Set to true in InitGameplay's delayed callback, together with m_Inited.
		/// </summary>
		public bool isPlaying { get { return m_IsPlaying; } set { m_IsPlaying = value; } }
		#endregion

		#region system function
		private PlayerInfoMgr m_PlayInfoMgr;

		private ResLoader m_Loader;
        private SpritesHandler m_SprHandler;
		
        public Transform trsRootEffect;
		public Transform trsRootEntity;
        public Transform trsRootTower;

		public int offlineRewardMin;

        /// <summary>
        /// Holds the id returned by Timer.S.Post2Really in StartTimeRecord.
        /// </summary>
        private int m_GameplayTimer;

        private bool m_Inited; //是否游戏初始化完成
        private bool m_IsPlaying;

        public void InitGameplay()
        {
			// With multi-touch disabled, Unity reports only one touch at a time.
			Input.multiTouchEnabled = false;

            //Game Init
            m_PlayInfoMgr = new PlayerInfoMgr();

            //Init resLoader
            m_Loader = ResLoader.Allocate("Game");
            m_SprHandler = new SpritesHandler();

			InitGamePool();

            EventSystem.S.Register(EngineEventID.OnApplicationPauseChange, OnGamePauseChange);
            EventSystem.S.Register(EngineEventID.OnApplicationFocusChange, OnGameFocusChange);

			EventSystem.S.Register(EventID.OnRate, OpenRatePanel);

            UIMgr.S.OpenPanel(UIID.GamingPanel);

			//record time (after the gaming panel opens: its skill page resets the time scale that the
			//offline reward panel sets to 0)
			CheckTimeReward(false);

			SpawnMgr.S.StartCreateCloud();
			LevelMgr.S.LevelStart();

            //统计
            DataAnalysisMgr.S.CustomEventDailySingle("StartGaming");

            InitAudio();
            // Music, closing the logo panel and the inited and playing flags all wait 0.3 s, so
            // Update does nothing until this callback has run.
            this.CallWithDelay((() =>
            {
                //短暂展示logo
                var bgPlayId = AudioMgr.S.PlayBg("BMG-normal");
                AudioMgr.S.SetVolume(bgPlayId, 0.9f);
                SoundButton.defaultClickSound = TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON);
                UIMgr.S.ClosePanelAsUIID(UIID.LogoPanel);
                m_Inited = true;
                m_IsPlaying = true;

                //统计签到通过
                if (DataClassHandler<GameData>.data.signData.passDay != -1)
                {
                    DataClassHandler<GameData>.data.signData.CheckPassDay();
                }

            }), 0.3f);

            PlayerPrefs.SetInt("Buzz_State", 0);

            //Preload
            EffectControl.S.InitEffectControl(m_Loader);
		}

        private void OpenRatePanel(int key, params object[] param)
        {
            if (PlayerPrefs.GetInt("HasRate", 0) == 0)
            {
            }
        }

        private void InitAudio()
        {
			SoundButton.defaultClickSound = TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON);
        }

		/// <summary>
		/// Each prefab is registered under the key later passed to Allocate. The method ends by
		/// initializing EffectControl with the same loader, so the effect pools are loaded through
		/// it too.
		/// </summary>
		protected void InitGamePool()
		{
            //Default Create
            GameObject tmpObj;
                                    
            //Player
            tmpObj = m_Loader.LoadSync("Tower") as GameObject;
            GameObjectPoolMgr.S.AddPool("Tower", tmpObj, 4, 1);

            //Enemy
            tmpObj = m_Loader.LoadSync("Enermy") as GameObject;
            GameObjectPoolMgr.S.AddPool("Enermy", tmpObj, -1, 10);

            //Bullect
            tmpObj = m_Loader.LoadSync("Bullect") as GameObject;
            GameObjectPoolMgr.S.AddPool("Bullect", tmpObj, -1, 4);

            tmpObj = m_Loader.LoadSync("BullectTouch") as GameObject;
            GameObjectPoolMgr.S.AddPool("BullectTouch", tmpObj, 100, 4);
			
			//Management
			tmpObj = m_Loader.LoadSync("cloud") as GameObject;
            GameObjectPoolMgr.S.AddPool("cloud", tmpObj, 20, 4);

			//Coins
			tmpObj = m_Loader.LoadSync("FlyCoins") as GameObject;
			GameObjectPoolMgr.S.AddPool("FlyCoins", tmpObj, 50, 4);

			//Care Package 
			tmpObj = m_Loader.LoadSync("CarePackageItem") as GameObject;
			GameObjectPoolMgr.S.AddPool("CarePackageItem", tmpObj, 5, 1);
			tmpObj = m_Loader.LoadSync("FlyCare") as GameObject;
			GameObjectPoolMgr.S.AddPool("FlyCare", tmpObj, 5, 1);

			// BossGater
			tmpObj = m_Loader.LoadSync("Boss1") as GameObject;
			GameObjectPoolMgr.S.AddPool("Boss1", tmpObj, 5, 1);
			tmpObj = m_Loader.LoadSync("Boss2") as GameObject;
			GameObjectPoolMgr.S.AddPool("Boss2", tmpObj, 5, 1);
			tmpObj = m_Loader.LoadSync("Boss3") as GameObject;
			GameObjectPoolMgr.S.AddPool("Boss3", tmpObj, 5, 1);
			tmpObj = m_Loader.LoadSync("Boss4") as GameObject;
			GameObjectPoolMgr.S.AddPool("Boss4", tmpObj, 12, 1);
			tmpObj = m_Loader.LoadSync("Boss5") as GameObject;
			GameObjectPoolMgr.S.AddPool("Boss5", tmpObj, 5, 1);
			tmpObj = m_Loader.LoadSync("Boss6") as GameObject;
			GameObjectPoolMgr.S.AddPool("Boss6", tmpObj, 10, 1);
			tmpObj = m_Loader.LoadSync("Boss7") as GameObject;
			GameObjectPoolMgr.S.AddPool("Boss7", tmpObj, 5, 1);
			tmpObj = m_Loader.LoadSync("Boss8") as GameObject;
			GameObjectPoolMgr.S.AddPool("Boss8", tmpObj, -1, 1);

            //Preload
            EffectControl.S.InitEffectControl(m_Loader);
		}

		//开始计时器计时
		public void StartTimeRecord()
		{
			// The timestamp is written and saved once immediately instead of waiting for the
			// timer.
			OnGameTimeRecord(0);
			m_GameplayTimer = Timer.S.Post2Really(OnGameTimeRecord, 60, -1);
		}   

		private void Update()
		{
            if (m_Inited == false)
                return;
			// Care packages advance by frame time only after the delayed init has finished.
			CarePackageMgr.S.Tick(Time.deltaTime);
		}
        #endregion

        #region event 
        private void OnGamePauseChange(int key, params object[] args)
        {
            // A false args[0] means the application resumed, which runs the reward check in pause
            // mode: an interstitial is allowed and no new timer is started.
            bool state = (bool)args[0];
            if (!state)
            {
                Log.i("Game Unpause.");
				CheckTimeReward(true);
            }
        }

        private void OnGameFocusChange(int key, params object[] args)
        {
            bool state = (bool)args[0];
            if (state)
            {
                return;
            }
            else
            {
                // Losing focus saves GameData by calling Save(false); regaining focus does
                // nothing.
                DataClassHandler<GameData>.Save(false);
            }
        }

		//更新计时器的时间戳
		private void OnGameTimeRecord(int count)
		{
			// Stamps the current time into GameData and saves, so the offline interval is measured
			// from the last save.
			DataClassHandler<GameData>.data.SetLastPlayTime(GameExtensions.GetTimeStamp());
			DataClassHandler<GameData>.Save();
		}

		//检查时间差，领取奖励
		void CheckTimeReward(bool isPauseCheck = false)
		{
			// A stored value of "0" skips the reward check entirely, but the timestamp is still
			// refreshed below.
			string last = DataClassHandler<GameData>.data.lastPlayTimeString;
            if (last != "0")
            {
                DateTime dt1970 = new DateTime(1970, 1, 1, 0,0,0,0);
                string now = GameExtensions.GetTimeStamp();

                if (!string.IsNullOrEmpty(now))
                {
					long lastStamp;
                    // If the stored value fails to parse, lastStamp becomes 0.
                    long.TryParse(last, out lastStamp);
                    DateTime dtLast = dt1970.AddMilliseconds(lastStamp);
                    // The cast truncates to whole minutes, so 1 min 59 s gives 1 and is not
                    // rewarded, because the test below is interval > 1.
                    var interval = (int)(DateTime.Now - dtLast).TotalMinutes;
                    Log.i(interval);
                    if (interval > 1)
                    {
                        //奖励
                        
                        if (interval >= 10)
                        {
							long reward = TowerMgr.S.CalGiftRewardCoin();
							// Example: a gift reward of 2,880,000 gives a rate of 2000, so 30
							// minutes away pays 60,000 coins; a reward of 720,000 gives 500, which
							// is raised to 1000, paying 30,000.
							float rate = reward / 1440.0f;
							if (rate < 1000)
								rate = 1000;
                            UIMgr.S.OpenTopPanel(UIID.OfflineRewardPanel, null, (long)(interval * rate));
						}
						// The interstitial can play after any absence longer than one minute, even
						// when the gap is too short for coins, but only on the resume path.
						if (isPauseCheck)
						{
						    PlayOffTimeInter();
						}

                        Log.i("from last time played: " + interval);
                    }
                }
            }
			//如果是之前记录的时间，只要记录当前时间
			if (isPauseCheck)
			{
				// On resume only the in-memory stamp is updated; it reaches disk at the next
				// OnGameTimeRecord or focus-loss save.
				DataClassHandler<GameData>.data.SetLastPlayTime(GameExtensions.GetTimeStamp());
			}
			else
			{
				// The initial check starts the record timer, which stamps and saves immediately.
				StartTimeRecord();
			}
		}
        #endregion

        #region public API

        public bool CheckisOnline()
        {
            // Only NotReachable counts as offline, so carrier or local network reachability
            // returns true without testing an actual connection.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region private API

        private void PlayOffTimeInter()
        {
            // No interstitial is shown in no-ads mode.
            if (AdsMgr.S.isNoAdsMode)
                return;

            AdDisplayer.Builder().SetPlacementID("MainInter").Show("OffTimeInter");
        }

        #endregion
    }
}
