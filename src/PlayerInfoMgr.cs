/*
 * Holds the saved game data, loading it on construction and turning on auto-save, and adds coins
 * with a prestige multiplier; guide-completion flags are kept in PlayerPrefs instead.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public class PlayerInfoMgr : DataClassHandler<GameData>
	{
		public static EventSystem itemEventSystem = new EventSystem();
		public static DataDirtyRecorder dataDirtyRecorder = new DataDirtyRecorder();

		public PlayerInfoMgr() : base()
		{
			Load();
			EnableAutoSave();
		}

		public static BigInteger playerCoins
		{
			get
			{
				return m_Data.GetCoins();
			}
		}

		public static bool AddCoins(BigInteger count, bool force = false)
		{
			if (count < 0)
			{
				// A spend that would drop coins below zero returns false and sends no event.
				if (playerCoins + count < 0)
				{
					return false;
				}
				else
				{
					m_Data.AddGoldCount(count);
				}
			}
			else
			{
				// Gains are multiplied by the prestige coin rate unless forced: 100 coins at rate
				// 2 add 200.
				m_Data.AddGoldCount(count * (force ? 1 : m_Data.GetPrestigesConiRate()));
			}

			// The event argument is true for gains and false for spends or zero.
			EventSystem.S.Send(EventID.OnCoinsAdd, count > 0);
			return true;
		}


		#region  Guide
		public static bool IsPassSkillBtnGuide()
		{
			// A stored 1 marks the guide as passed; missing keys read as 0.
			return PlayerPrefs.GetInt("SkillRay_Pass_90jsa", 0) == 1 ? true : false;
		}

		public static void PassSkillBtnGuide()
		{
			PlayerPrefs.SetInt("SkillRay_Pass_90jsa", 1);
		}

		public static bool IsPassSkillPageGuide()
		{
			return PlayerPrefs.GetInt("SkillPage_Pass_90asfajsa", 0) == 1 ? true : false;
		}

		public static void PassSkillPageGuide()
		{
			PlayerPrefs.SetInt("SkillPage_Pass_90asfajsa", 1);
		}

		#endregion

	}
}
