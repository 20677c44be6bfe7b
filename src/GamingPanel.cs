/*
 * Runs the main in-game HUD panel, keeping coin, wave, boss, command-level, gift, boost, speed-up,
 * bank and SOS widgets in step with the shared GameData and the spawn, skill and command managers.
 * OnUIInit wires the buttons once. OnPanelOpen registers event handlers and then calls each
 * handler once so the HUD shows current values before any event fires. The gift, boost and
 * speed-up handlers receive a remaining-seconds value and switch their buttons between countdown
 * and ready states. CheckBtnState and the timer id m_IntTimerBtnState decide when the floating
 * boost or speed-up button reappears.
 */
using System.Collections.Generic;
using System.Linq;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ParticleSystem = UnityEngine.ParticleSystem;

namespace SydaTia.Game
{
	public class GamingPanel : AbstractAnimPanel
	{
		[SerializeField] private DOTweenAnimation m_AnimGift;
		[SerializeField] private DOTweenAnimation m_AnimBoost;
		
		[SerializeField] private Image m_ImgCoin;
		[SerializeField] private Text m_TxtCoin;

		[SerializeField] private Text m_TxtBonusCoins;
		[SerializeField] private Image m_ImgBonusBg;
		
		[SerializeField] private TapProcessController m_TapProcessCon;
		[SerializeField] private List<PlaneItem> m_LstTowers;
		
		[SerializeField] private Transform m_TransPlaneParent;
		[SerializeField] private GameObject m_PlanePrefab;

		[SerializeField] private Slider m_SliderWaveHp;
		[SerializeField] private Text m_TxtWaveCurrent;
		[SerializeField] private Text m_TxtWaveNext;
		
		[SerializeField] private Button m_BtnOpenSetting;
		[SerializeField] private Button m_BtnCloseSetting;
		[SerializeField] private Button m_BtnPrestige;
		[SerializeField] private Button m_BtnSkillUpgrade;
		[SerializeField] private Button m_BtnSetting;
		[SerializeField] private Button m_BtnGift;
		[SerializeField] private Text m_TxtTimeGift;
		[SerializeField] private Button m_BtnBoost;
		[SerializeField] private Text m_TxtTimeBoost;
		private int m_BoostFactor = 1;

		[SerializeField] private Image m_ImgCommandLevelProcess;
		[SerializeField] private Text m_TxtCommandLevel;
		
		[SerializeField] private Text m_TxtBoss;

		[SerializeField] private GameObject m_ObjExpProcess;

		[SerializeField] private Image m_ImgGuide_Tap;
		[SerializeField] private Text m_TxtGuide_Tap;
		[SerializeField] private Image m_WarningStrip;

		[SerializeField] private Button m_BtnSpeedUp;
		[SerializeField] private Text m_TxtTimeSpeedUp;
		
		[SerializeField] private Image m_ImgBonusFill;

		[SerializeField] private Text m_TxtDiamond;
		[SerializeField] private Button m_BtnSos;

		[SerializeField] private Text m_GiftCount;

		[SerializeField] Image m_CD_BufferImg;
		[SerializeField] Image m_CoinsBufferImg;
		[SerializeField] private Button m_BtnCoinsBank;
		[SerializeField] private Text m_TxtBankCoins;
		[SerializeField] private ParticleSystem m_BankPar;
		[SerializeField] private DOTweenAnimation m_BankAnim;


		private SkillPageRoot m_SkillPageRoot;

		/// <summary>
		/// Holds the id of the pending delayed-show timer, or -1 when none is pending. While it is
		/// not negative, CheckBtnState does not show the floating buttons at once.
		/// </summary>
		private int m_IntTimerBtnState = -1;
		protected override void OnUIInit()
		{
			base.OnUIInit();
			InitPlaneItem();
			m_TapProcessCon.Init(this);
			// Requires the coin image and tap controller to already be in their laid-out
			// positions, because their current world positions are converted once here.
			SetFlyCoinTargetPos();
			m_BtnOpenSetting.onClick.AddListener(() =>
			{
				ShowSubElements("Gamingpanel_Setting");
			});
			m_BtnCloseSetting.onClick.AddListener(() =>
			{
				HideSubElements("Gamingpanel_Setting");
			});
			m_BtnPrestige.onClick.AddListener(() =>
			{
				UIMgr.S.OpenTopPanel(UIID.PrestigePanel);
			});
			m_BtnSetting.onClick.AddListener(() => 
			{
				HideSubElements("Gamingpanel_Setting");
				UIMgr.S.OpenTopPanel(UIID.SettingPanel);
			});

			// Passed as the close callback to both the boost and speed-up panels. It hides both
			// floating buttons and forces CheckBtnState to restart its delay timer before either
			// can return.
			System.Action callBack = () => 
			{
				m_BtnBoost.gameObject.SetActive(false);
				m_BtnSpeedUp.gameObject.SetActive(false);
				CheckBtnState(true);
			};

			m_BtnGift.onClick.AddListener(() =>
			{
				UIMgr.S.OpenTopPanel(UIID.GiftPanel);
			});

			m_BtnBoost.onClick.AddListener(() =>
			{
				UIMgr.S.OpenTopPanel(UIID.BoostPanel, null, callBack);
			});

			m_BtnSpeedUp.onClick.AddListener(() =>
			{
				UIMgr.S.OpenTopPanel(UIID.SpeedUpPanel, null, callBack);
			});

			m_BtnSos.onClick.AddListener(DoSosAction);
			// The SOS button starts hidden. Only UpdateWarningTipsState shows it, and a new wave
			// or a finished ad hides it again.
			m_BtnSos.gameObject.SetActive(false);

			m_BtnBoost.gameObject.SetActive(false);
			m_BtnSpeedUp.gameObject.SetActive(false);
			m_BtnSkillUpgrade.onClick.AddListener(OpenSkillUpPanel);

			m_BtnCoinsBank.onClick.AddListener(OpenCoinsBankPanel);
		}

		void OpenCoinsBankPanel()
		{
			// With zero or negative bank coins the click does nothing. UpdateBankCoinsNum also
			// disables the button in that case.
			if (DataClassHandler<GameData>.data.GetBankCoinsNum() <= 0)
				return;
			UIMgr.S.OpenTopPanel(UIID.CoinsBankPanel);
		}

		void DoSosAction()
		{
			// The display request below is made whether or not the ad reports ready. Its outcome
			// arrives in OnAdFinishedEvent.
			if (!AdsMgr.S.GetAdInterface("Reward0").isAdReady)
			{
				FloatMessage.S.ShowMsg("No AD");
			}
			AdDisplayer.Builder().SetOnAdShowResultCallback(OnAdFinishedEvent)
				.SetForceShow(true)
				.SetPlacementID("MainReward")
				.Show("SosSkill");
		}

		void OnAdFinishedEvent(bool isShowSuccess, bool isRewardSuccess, string rewardID)
		{
			// The force skill is released only when the ad both showed and granted its reward. The
			// SOS button is hidden in every outcome.
			if (isShowSuccess && isRewardSuccess)
			{
				(DataClassHandler<GameData>.data.GetSkillHandler(SkillType.Skill_Force) as SkillUpgradeHandler).ReleaseSkill(null);
			}
			m_BtnSos.gameObject.SetActive(false);
		}

		void CheckGuideTap()
		{
			// The tap guide shows only while the zero-based wave counter is still 0, that is, on
			// the first wave.
			m_ImgGuide_Tap.gameObject.SetActive(DataClassHandler<GameData>.data.wave == 0);
			m_TxtGuide_Tap.gameObject.SetActive(DataClassHandler<GameData>.data.wave == 0);
		}

		private void OpenSkillUpPanel()
		{
			UIMgr.S.OpenTopPanel(UIID.SkillUpgradePanel);
		}

		private void SetFlyCoinTargetPos()
		{
			// Converts the coin icon's UI position from UI camera space into the gameplay camera's
			// scene space, so flying coins land on the icon. The tap target is converted the same
			// way.
			Vector3 flyCoinTargetPos = GameExtensions.UIPosToScenePos(GameCamMgr.S.gameplayCamera,
				UIMgr.S.uiRoot.uiCamera, m_ImgCoin.transform.position);
			SpawnMgr.S.SetFlyCoinTargetPos(flyCoinTargetPos);

			Vector3 tapTargetPos = GameExtensions.UIPosToScenePos(GameCamMgr.S.gameplayCamera, 
				UIMgr.S.uiRoot.uiCamera, m_TapProcessCon.transform.position);
			SpawnMgr.S.SetTapPos(tapTargetPos);
		}

		private void InitPlaneItem()
		{
			var lstTowers = DataClassHandler<GameData>.data.lstTowerData;
			// Pairs tower data i with m_LstTowers[i] by index, so the serialized list must hold at
			// least as many items as lstTowerData.
			for (int i = 0; i < lstTowers.Count; i++)
			{
				m_LstTowers[i].Init(this, lstTowers[i]);
			}
		}

		protected override void OnOpen()
		{
			base.OnOpen();
			// The skill page is loaded from Resources and instantiated only on the first open. It
			// is then parented to this panel and reused on later opens.
			if (m_SkillPageRoot == null)
			{
				var obj = Resources.Load<GameObject>("UI/Panels/GamePanel/SkillRoot");
				GameObject copy = Instantiate(obj);
				m_SkillPageRoot = copy.GetComponent<SkillPageRoot>();
				m_SkillPageRoot.Init(this);
				m_SkillPageRoot.transform.SetParent(transform);
			}
		}

		protected override void OnPanelOpen(params object[] args)
		{
			base.OnPanelOpen(args);
			this.RegisterEvent(EventID.OnCoinsAdd, OnCoinsAdd);
			this.RegisterEvent(EventID.UpdateWaveHp, OnUpdateWaveHp);
			this.RegisterEvent(EventID.ReLife, OnReLife);
			this.RegisterEvent(EventID.UpdateGiftTime, UpdateGiftTime);
			this.RegisterEvent(EventID.UpdateBoostTime, UpdateBoostTime);
			this.RegisterEvent(EventID.UpdateCommandLevel, UpdateCommandLevel);
			this.RegisterEvent(EventID.OnWaveAdd, OnWaveAdd);
			this.RegisterEvent(EventID.UpdateSpeedUpTime, UpdateSpeedUpTime);
			this.RegisterEvent(EventID.UpdateRelifeDiamond, UpdateRelifeDiamond);
			this.RegisterEvent(EventID.OnWarningTips, UpdateWarningTipsState);
			this.RegisterEvent(EventID.DestoryAllEnermy, (key, param) =>
			{
				m_CurWave = -1;
			});
			this.RegisterEvent(EventID.OnGiftCountChange, UpdateGiftBtnState);
			this.RegisterEvent(EventID.OnSkillUnlock, UpdateSkillUpgradeBtnStatae);
			this.RegisterEvent(EventID.OnBankCoinsChange, UpdateBankCoinsNum);
			// Each handler is called once with key 0 to pull current values. Handlers that read
			// para[0] get their remaining time here instead.
			UpdateBankCoinsNum(0);
			UpdateGiftBtnState(0);
			OnCoinsAdd(0);
			OnUpdateWaveHp(0);
			OnReLife(0);
			// Remaining gift time is 180 minus the seconds elapsed since giftTimeStamp. For
			// example, 60 elapsed seconds gives 120, while 200 elapsed gives -20, which the
			// handler treats as ready.
			UpdateGiftTime(0,180-GameExtensions.GetSecFromTimestamps(DataClassHandler<GameData>.data.giftTimeStamp));
			UpdateBoostTime(0,180-GameExtensions.GetSecFromTimestamps(DataClassHandler<GameData>.data.boostTimeStap));
			UpdateSpeedUpTime(0,GameExtensions.GetLeftFromTimestamp(DataClassHandler<GameData>.data.speedupTimeStamp));
			UpdateCommandLevel(0);
			OnWaveAdd(0);
			UpdateRelifeDiamond(0);
			UpdateSkillUpgradeBtnStatae(0);
		}

		Tween m_TempBankAnim;
		void UpdateBankCoinsNum(int key, params object[] param)
		{
			m_BankPar.Play();
			// A new punch rotation starts only when no previous one is playing, so rapid bank
			// updates do not stack tweens. The particles play on every call.
			if (m_TempBankAnim == null || !m_TempBankAnim.IsPlaying())
				m_TempBankAnim = m_BtnCoinsBank.transform.DOPunchRotation(new Vector3(0, 0, RandomHelper.Range(-15, 15)), 0.2f)
					.SetLoops(2,LoopType.Yoyo);
			
			var num = DataClassHandler<GameData>.data.GetBankCoinsNum();
			m_TxtBankCoins.text = BigIntToShortHelper.BigToShortString(num, "\n", BigIntToShortHelper.ShortType.ShortLine);
			m_BtnCoinsBank.interactable = num > 0;
		}

		private void UpdateSkillUpgradeBtnStatae(int key, params object[] param)
		{
			var lstTowers = DataClassHandler<GameData>.data.lstTowerData;
			// The skill-upgrade button appears as soon as any tower reaches level 10 or higher.
			bool isSkillUnlock = lstTowers.FirstOrDefault(plane => plane.GetLevel() >= 10) != null;
			m_BtnSkillUpgrade.gameObject.SetActive(isSkillUnlock);
		}

		private void UpdateGiftBtnState(int key, params object[] param)
		{
			m_BtnGift.gameObject.SetActive(DataClassHandler<GameData>.data.GetGiftCount() > 0);
			m_GiftCount.text = DataClassHandler<GameData>.data.GetGiftCount().ToString();
		}

		Tween m_Tween;

		/// <summary>
		/// Records the wave for which the SOS button was last shown, so repeated warnings in one
		/// wave show it only once. DestoryAllEnermy resets it to -1 so the next warning can show it
		/// again.
		/// </summary>
		private int m_CurWave = -1;
		private void UpdateWarningTipsState(int key, params object[] param)
		{
			// Only a first parameter that unboxes to true triggers the warning. A null or empty
			// parameter array is ignored.
			if(param != null && param.Length>0 && (bool)param[0])
			{
				if (m_Tween == null || !m_Tween.IsPlaying())
				{
					// Fades red alpha from 0 to 1 in 0.2 seconds. Six yoyo loops give three
					// flashes and end at alpha 0. A flash already running is not restarted.
					m_WarningStrip.color = new Color(1f, 0, 0, 0);
					m_Tween = m_WarningStrip.DOColor(new Color(1f, 0, 0, 1f), 0.2f).SetLoops(6, LoopType.Yoyo);
				}

				if (m_CurWave != DataClassHandler<GameData>.data.wave)
				{
					m_BtnSos.gameObject.SetActive(true);
					m_CurWave = DataClassHandler<GameData>.data.wave;
				}
			}
		}

		private void UpdateRelifeDiamond(int key, params object[] para)
		{
			m_TxtDiamond.text = DataClassHandler<GameData>.data.relifeDiamond.ToString();
		}

		private void OnWaveAdd(int key, params object[] para)
		{
			// Prestige shows from zero-based wave 15 onward, which the HUD displays as wave 16.
			bool isShowPrestige = DataClassHandler<GameData>.data.wave >= 15;
			m_BtnPrestige.gameObject.SetActive(isShowPrestige);
			var isBossWave = SpawnMgr.S.IsBossWave();
			m_TxtBoss.gameObject.SetActive(isBossWave);
			// The boss label and the experience progress object are shown in turn, never together.
			m_ObjExpProcess.gameObject.SetActive(!isBossWave);
			CheckGuideTap();
			m_BtnSos.gameObject.SetActive(false);
		}

		private void UpdateCommandLevel(int key, params object[] para)
		{
			m_TxtCommandLevel.text = DataClassHandler<GameData>.data.commandLevel.ToString();
			m_ImgCommandLevelProcess.fillAmount = CommandMgr.S.CommandPercent;
		}

		private void OnCoinsAdd(int key, params object[] para)
		{
			m_TxtCoin.text = BigIntToShortHelper.BigToShortString(PlayerInfoMgr.playerCoins, "\n", BigIntToShortHelper.ShortType.ShortLine);

			// Scale is reset before each tween, so coin events arriving mid-tween start again from
			// 1 rather than growing further.
			m_TxtCoin.transform.localScale = Vector3.one;
			m_TxtCoin.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.2f).OnComplete(() =>
			{
				m_TxtCoin.transform.localScale = Vector3.one;
			});
		}

		private void OnUpdateWaveHp(int key, params object[] para)
		{
			m_SliderWaveHp.value = (float)SpawnMgr.S.CurrentWaveHpPer;
			// The wave is zero-based, so the labels add 1 and 2. For example, wave 4 shows "5" as
			// current and "6" as next.
			m_TxtWaveCurrent.text = (DataClassHandler<GameData>.data.wave + 1).ToString();
			m_TxtWaveNext.text = (DataClassHandler<GameData>.data.wave + 2).ToString();
		}

		private void OnReLife(int key, params object[] para)
		{
			int prestiges = DataClassHandler<GameData>.data.prestiges;

			m_ImgBonusBg.gameObject.SetActive(prestiges != 0);
			// The multiplier shown is prestige rate times the boost factor m_BoostFactor, which
			// UpdateBoostTime keeps current.
			m_TxtBonusCoins.text = string.Format("x{0}", DataClassHandler<GameData>.data.GetPrestigesConiRate() * m_BoostFactor);
		}

		private void UpdateSpeedUpTime(int key, params object[] para)
		{
			// The first parameter must be present and its text must parse as an int, otherwise the
			// call throws.
			int remainTime = int.Parse(para[0].ToString());
			m_BtnSpeedUp.interactable = remainTime <= 0;
			m_TxtTimeSpeedUp.text = remainTime <= 0 ? TDLanguageTable.Get("ReduceCD") : remainTime.FormatTime();
			float reducePow = remainTime <= 0 ? 1 : 0.5f;
			m_CoinsBufferImg.gameObject.SetActive(remainTime > 0);
			// m_IsCdFactorSet makes the 0.5 (or 1) cooldown factor apply once per countdown rather
			// than on every tick; it resets when the remaining time reaches zero.
			if(!m_IsCdFactorSet)
			{
				PlaneSkillControl.S.OffsetSkillCD(reducePow);
				m_IsCdFactorSet = true;
			}
			// At zero the cooldown factor returns to 1 and the flag clears, so the next speed-up
			// countdown applies 0.5 again. CheckBtnState may then show a floating button.
			if (remainTime <= 0)
			{
				m_IsCdFactorSet = false;
				PlaneSkillControl.S.OffsetSkillCD(1);
				CheckBtnState();
			}
		}

		private bool m_IsCdFactorSet = false;


		private void UpdateGiftTime(int key, params object[] para)
		{
			int remainTime = int.Parse(para[0].ToString());
			m_BtnGift.interactable = remainTime <= 0;
			m_TxtTimeGift.text = remainTime <= 0 ? TDLanguageTable.Get("GIFT") : remainTime.FormatTime();
			// The gift animation plays while the gift is claimable. While counting down it is
			// paused and the button scale is reset to one, in case the pause caught it mid-scale.
			if (remainTime <= 0)
				m_AnimGift.DOPlay();
			else
			{
				m_AnimGift.DOPause();
				m_BtnGift.transform.localScale = Vector3.one;
			}
		}

		private void UpdateBoostTime(int key, params object[] para)
		{
			int remainTime = int.Parse(para[0].ToString());
			m_BtnBoost.interactable = remainTime <= 0;
			m_TxtTimeBoost.text = remainTime <= 0 ? TDLanguageTable.Get("BoostBtnDes") : remainTime.FormatTime();
			// While a boost runs the multiplier is ten times the prestige rate, for example rate 2
			// gives x20. m_BoostFactor keeps the boost's own factor (1 or 10) for OnReLife.
			m_BoostFactor = remainTime <= 0 ? 1 : 10;
			m_TxtBonusCoins.text = string.Format("x{0}", DataClassHandler<GameData>.data.GetPrestigesConiRate() * m_BoostFactor);
			// The bonus background stays visible after a boost ends if the player has at least one
			// prestige.
			m_ImgBonusBg.gameObject.SetActive(remainTime > 0 || DataClassHandler<GameData>.data.prestiges > 0);
			m_CD_BufferImg.gameObject.SetActive(remainTime > 0);
			if (remainTime <= 0)
			{
				CheckBtnState();
				m_AnimBoost.DOPlay();
			}
			else
			{
				m_AnimBoost.DOPause();
				m_BtnBoost.transform.localScale = Vector3.one;
			}
			// The fill falls from 1 to 0 over the boost's 180 seconds, for example 90 remaining
			// gives 0.5. Negative remaining values clamp to 0 in the Image fill setter.
			m_ImgBonusFill.fillAmount = remainTime / 180f;
		}

		internal void OpenSkillPage(PlaneItem planeItem, Transform skillPagePos)
		{
			var bean = TDUpgradeItemTable.GetDataBySkillType(SkillType.Skill_Ray);
			// The page opens only when the tower's level is at least the unlock level of the ray
			// skill entry. Otherwise the call does nothing.
			bool IsLocked = bean.unlockReqLv > planeItem.towerData.GetLevel();
			if (!IsLocked)
			{
				m_SkillPageRoot.Open(planeItem, skillPagePos);
			}
		}

		/// <summary>
		/// With force set, any pending timer is cancelled and a new one is posted. Its id keeps
		/// m_IntTimerBtnState non-negative, so the immediate branch below is skipped until the
		/// timer fires and resets it to -1. In both paths only one floating button is shown, with
		/// boost taking precedence over speed-up when both are interactable.
		/// </summary>
		private void CheckBtnState(bool force=false)
		{
			if(force)
			{
				Timer.S.Cancel(m_IntTimerBtnState);

				m_IntTimerBtnState = Timer.S.Post2Really(count =>
				{
					m_IntTimerBtnState = -1;
					if (m_BtnBoost.interactable)
					{
						m_BtnBoost.gameObject.SetActive(true);
					}
					else if (m_BtnSpeedUp.interactable)
					{
						m_BtnSpeedUp.gameObject.SetActive(true);
					}
				}, 15);
			}

			if (m_IntTimerBtnState < 0)
			{
				if (m_BtnBoost.interactable)
				{
					m_BtnBoost.gameObject.SetActive(true);
				}
				else if (m_BtnSpeedUp.interactable)
				{
					m_BtnSpeedUp.gameObject.SetActive(true);
				}
			}
		}
	}
}
