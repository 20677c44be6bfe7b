/*
 * Tracks one plane's skill cooldowns in two dictionaries keyed by skill type: the full cooldown
 * and the seconds left. Both start from the player's skill upgrades, with table cooldowns scaled
 * by PlaneSkillControl's ConstCDOffset. UpdateCoolDown counts the remaining time down each frame.
 * The reset, offset and reload methods rewrite one or both maps, which GetSkillCoolDownRate reads
 * as a remaining fraction.
 */
using Ixberex;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SydaTia.Game
{
	public class PlaneSkillUpdateInfos
	{
		private PlaneItem m_Belong;
		private Dictionary<SkillType, float> m_SkillCoolDownData;
		/// <summary>
		/// Remaining seconds per skill; 0 means ready.
		/// </summary>
		private Dictionary<SkillType, float> m_SkillCoolDownConter;

		public PlaneSkillUpdateInfos(PlaneItem planeItem)
		{
			m_Belong = planeItem;

			m_SkillCoolDownData = new Dictionary<SkillType, float>();
			m_SkillCoolDownConter = new Dictionary<SkillType, float>();

			List<UpgradeInfo> skillUpgrades = DataClassHandler<GameData>.data.skillUpgrades;
			for (int i = 0; i < skillUpgrades.Count; i++)
			{
				UpgradeInfo upgradeInfo = skillUpgrades[i];
				TDUpgradeItem tdUpgradeItem = upgradeInfo.GetData();
				// Add throws if two upgrades share a skill type; every skill starts ready at zero.
				m_SkillCoolDownData.Add(tdUpgradeItem.skillType, tdUpgradeItem.coolDownTime * PlaneSkillControl.S.ConstCDOffset);
				m_SkillCoolDownConter.Add(tdUpgradeItem.skillType, 0f);
			}
		}

		public PlaneItem belone { get { return m_Belong; } }

		/// <summary>
		/// 技能解锁
		/// </summary>
		/// <param name="skillType"></param>
		public void OnSkillUnLock(SkillType skillType)
		{
			// 技能解锁时重置技能冷却时间
			var cd = TDUpgradeItemTable.GetDataBySkillType(skillType).coolDownTime;
			// The indexer adds missing keys, so a skill absent from the upgrades list starts being
			// tracked here, beginning at its full cooldown.
			m_SkillCoolDownConter[skillType] = cd * PlaneSkillControl.S.ConstCDOffset;
			m_SkillCoolDownData[skillType] = cd * PlaneSkillControl.S.ConstCDOffset;

			EventSystem.S.Send(EventID.OnSkillUnlock, belone, skillType);
		}

		/// <summary>
		/// 更新技能冷却
		/// </summary>
		public void UpdateCoolDown()
		{
			for (SkillType skillType = SkillType.Skill_Ray; skillType < SkillType.Max; skillType++)
			{
				if (!m_SkillCoolDownConter.ContainsKey(skillType) || !m_SkillCoolDownData.ContainsKey(skillType))
					continue;

				var cdMax = m_SkillCoolDownData[skillType];
				var cdCurrent = m_SkillCoolDownConter[skillType];
				// Time.deltaTime is scaled by Time.timeScale, so GameTimeMgr's scale speeds up or
				// slows cooldowns; clamping keeps the value from going below zero.
				cdCurrent -= Time.deltaTime;
				cdCurrent = Mathf.Clamp(cdCurrent, 0f, float.MaxValue);
				m_SkillCoolDownConter[skillType] = cdCurrent;

				// Pressing A logs each skill's full and remaining cooldown.
				if (Input.GetKeyDown(KeyCode.A))
				{
					Log.e($"技能：{skillType.ToString()} 冷却 ：{cdMax} 现在：{cdCurrent}");
				}
			}

			// Sent once per call, so once per registered plane each frame.
			EventSystem.S.Send(EventID.OnSkillCoolDownUpdate);
		}

		/// <summary>
		/// 重置技能冷却
		/// </summary>
		/// <param name="skillType"></param>
		public void ResetSkillCoolDown(SkillType skillType, bool isAsData = true)
		{
			if (!m_SkillCoolDownConter.ContainsKey(skillType) || !m_SkillCoolDownData.ContainsKey(skillType))
				return;

			// True restarts the full cooldown; false makes the skill ready.
			if (isAsData)
			{
				m_SkillCoolDownConter[skillType] = m_SkillCoolDownData[skillType];
			}
			else
			{
				m_SkillCoolDownConter[skillType] = 0;
			}
		}

		/// <summary>
		/// 获取技能冷却比
		/// </summary>
		/// <param name="skillType"></param>
		public float GetSkillCoolDownRate(SkillType skillType)
		{
			var skillCur = m_SkillCoolDownConter.FirstOrDefault(c => c.Key == skillType);
			var skillMax = m_SkillCoolDownData.FirstOrDefault(c => c.Key == skillType);
			// Example: 3 of 10 seconds left gives 0.3. A missing key gives default pairs with
			// value 0, so 0 divided by 0 gives NaN.
			return skillCur.Value / skillMax.Value;
		}

		/// <summary>
		/// 偏移技能CD
		/// </summary>
		public void OffsetSkillCD(float offsetRate = 1f)
		{
			for (SkillType skillType = SkillType.Skill_Ray; skillType < SkillType.Max; skillType++)
			{
				if (!m_SkillCoolDownConter.ContainsKey(skillType) || !m_SkillCoolDownData.ContainsKey(skillType))
					continue;

				var cdMax = m_SkillCoolDownData[skillType];
				var cdCurrent = m_SkillCoolDownConter[skillType];
				// Both values scale together, keeping the fraction: max 10 and current 4 at rate
				// 0.5 become 5 and 2.
				cdMax = cdMax * offsetRate;
				cdCurrent = cdCurrent * offsetRate;
				m_SkillCoolDownData[skillType] = cdMax;
				m_SkillCoolDownConter[skillType] = cdCurrent;
			}
		}

		public void ReloadSkillInfo()
		{
			List<UpgradeInfo> skillUpgrades = DataClassHandler<GameData>.data.skillUpgrades;
			for (int i = 0; i < skillUpgrades.Count; i++)
			{
				UpgradeInfo upgradeInfo = skillUpgrades[i];
				TDUpgradeItem tdUpgradeItem = upgradeInfo.GetData();
				// Only skills in the upgrades list are rebuilt, all made ready; other entries keep
				// their values.
				m_SkillCoolDownData[tdUpgradeItem.skillType] = tdUpgradeItem.coolDownTime * PlaneSkillControl.S.ConstCDOffset;
				m_SkillCoolDownConter[tdUpgradeItem.skillType] = 0f;
			}
		}
	}
}
