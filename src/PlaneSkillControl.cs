/*
 * Keeps one cooldown tracker per registered plane and ticks them all each frame from Update. Skill
 * events from the event system reset cooldowns, either to full or to ready, for the plane named in
 * the first parameter or for all other planes. CheckSkillUnlcok unlocks table skills as a plane
 * levels up. ConstCDOffset turns the Extra_Cooldown upgrade level into a multiplier that trackers
 * apply to table cooldown times.
 */
using Ixberex;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SydaTia.Game
{
	public class PlaneSkillControl : TMonoSingleton<PlaneSkillControl>
	{
		/// <summary>
		/// One entry per RegistSkillUpdate call; lookups take the first entry whose plane matches.
		/// </summary>
		private List<PlaneSkillUpdateInfos> m_PlaneSkillUpdateInfos;
		private SkillCDUpgradeHandler m_SkillCdHandler;
		public float ConstCDOffset
		{
			get
			{
				int skillLevel = m_SkillCdHandler.Info.GetItemLevel();
				// Level n picks the nth '|'-separated rate, so rates 0.05|0.1 at level 2 give 0.1
				// and a multiplier of 0.9; level 0 gives 1.
				var skillD = skillLevel > 0 ? Helper.String2ListFloat(m_SkillCdHandler.data.valueRate, "|")[skillLevel - 1] : 0;
				skillD = 1 - skillD;
				return skillD;
			}
		}

		public override void OnSingletonInit()
		{
			m_PlaneSkillUpdateInfos = new List<PlaneSkillUpdateInfos>();
			EventSystem.S.Register(EventID.OnSkillReleased, ResetSkillCoolDown);
			EventSystem.S.Register(EventID.OnSkillStateChange, ResetCoolDown);
			EventSystem.S.Register(EventID.OnReloadSkillUsed, OnSkillReload);
			EventSystem.S.Register(EventID.OnGuideUnlockSkillRay, ResetGuideRaySkill);
			// This must run before any tracker is built, since trackers read ConstCDOffset through
			// this handler.
			m_SkillCdHandler = (SkillCDUpgradeHandler)DataClassHandler<GameData>.data.GetPreHandlerByKey("Extra_Cooldown");
		}

		public void OffsetSkillCD(float offsetValue)
		{
			foreach (var skillUpdate in m_PlaneSkillUpdateInfos)
			{
				// An offset of exactly 1 rebuilds the cooldowns from the table and makes every
				// skill ready instead of scaling them.
				if (offsetValue == 1f)
					skillUpdate.ReloadSkillInfo();
				else
					skillUpdate.OffsetSkillCD(offsetValue);
			}
		}

		/// <summary>
		/// 引导解锁技能1 特殊处理
		/// </summary>
		/// <param name="key"></param>
		/// <param name="param"></param>
		private void ResetGuideRaySkill(int key, params object[] param)
		{
			if (param != null && param.Length > 0)
			{
				var tower = param[0] as TowerData;
				foreach (var el in m_PlaneSkillUpdateInfos)
				{
					if (el.belone == tower.GetEntity())
					{
						// Passing false sets the Ray cooldown to zero, so the newly unlocked Ray
						// skill is ready at once.
						el.ResetSkillCoolDown(SkillType.Skill_Ray, false);
						break;
					}
				}
			}
		}

		private void OnSkillReload(int key, params object[] param)
		{
			if (param != null && param.Length > 0)
			{
				PlaneItem plane = param[0] as PlaneItem;
				// Every plane except the sender has all its skills but Reload made ready.
				var others = m_PlaneSkillUpdateInfos.Where(c => c.belone != plane);
				foreach (var el in others.ToArray())
				{
					for (SkillType skillType = SkillType.Skill_Ray; skillType < SkillType.Max; skillType++)
					{
						if (skillType == SkillType.Skill_Reload)
							continue;

						el.ResetSkillCoolDown(skillType, false);
					}
				}
			}
		}

		private void ResetCoolDown(int key, params object[] param)
		{
			if (param != null && param.Length > 0)
			{
				var plane = param[0] as PlaneItem;
				foreach (var el in m_PlaneSkillUpdateInfos)
				{
					// Only the first tracker for that plane is reset, and each of its skills goes
					// to its full cooldown.
					if (el.belone == plane)
					{
						for (SkillType skillType = SkillType.Skill_Ray; skillType < SkillType.Max; skillType++)
						{
							// 重置所有技能冷却
							el.ResetSkillCoolDown(skillType);
						}
						break;
					}
				}
			}
		}

		public void CheckSkillUnlcok(PlaneItem plane, int levelCount)
		{
			var planeInfo = m_PlaneSkillUpdateInfos.FirstOrDefault(sk => sk.belone == plane);

			var allTowerSkills = TDUpgradeItemTable.dataList.Where(data => data.belong == "Player").ToArray();
			// Every player skill whose unlock level this level-up of levelCount levels reached or
			// passed unlocks, so each unlocks once, also when a free level-up adds several levels.
			int level = plane.towerData.GetLevel();
			var unlocked = allTowerSkills.Where(c => c.unlockReqLv > level - levelCount && c.unlockReqLv <= level).ToArray();
			// With nothing unlocked, OnPlaneLevelUp is not sent. Example: reaching level 5 with
			// levelCount 3 unlocks skills requiring levels 3, 4 or 5.
			if (planeInfo == null || unlocked.Length == 0)
				return;

			foreach (var skillItem in unlocked)
			{
				var skillType = skillItem.skillType;
				planeInfo.OnSkillUnLock(skillType);

				// 当解锁的是主技能时 直接使用
				if (skillType == SkillType.Skill_Ray)
				{
					// The guide event sent here is handled by ResetGuideRaySkill in this class,
					// which makes Ray ready right away.
					plane.towerData.SetSkillState(SkillType.Skill_Ray);
					EventSystem.S.Send(EventID.OnGuideUnlockSkillRay, plane.towerData);
				}
			}

			EventSystem.S.Send(EventID.OnPlaneLevelUp);
		}

		private void ResetSkillCoolDown(int key, params object[] param)
		{
			if (param != null && param.Length > 1)
			{
				var plane = param[0] as PlaneItem;
				SkillType skillType = (SkillType)param[1];
				var planeInfo = m_PlaneSkillUpdateInfos.FirstOrDefault(c => c.belone == plane);
				// Expects param[0] a plane and param[1] a SkillType; a plane never registered
				// leaves planeInfo null and throws.
				planeInfo.ResetSkillCoolDown(skillType);
			}
		}

		public void RegistSkillUpdate(PlaneItem planeItem)
		{
			m_PlaneSkillUpdateInfos.Add(new PlaneSkillUpdateInfos(planeItem));
		}

		public float GetPlaneSkillCoolDownRate(PlaneItem planeItem, SkillType skillType)
		{
			if (planeItem.towerData.m_CurrentSkill == -1)
			{
				// A plane with no current skill reports a rate of 1 without a tracker lookup.
				return 1;
			}

			var planeInfo = m_PlaneSkillUpdateInfos.FirstOrDefault(c => c.belone == planeItem);
			// An unregistered plane leaves planeInfo null and throws.
			return planeInfo.GetSkillCoolDownRate(skillType);
		}

		private void DoSkillUpdate()
		{
			foreach (var skillUpdate in m_PlaneSkillUpdateInfos)
			{
				skillUpdate.UpdateCoolDown();
			}
		}

		private void Update()
		{
			// Unity calls this once per frame.
			DoSkillUpdate();
		}
	}
}
