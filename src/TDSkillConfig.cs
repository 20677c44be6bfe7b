/*
 * Represents one skill row: id, key and name, cooldown, starting value and duration, the value,
 * duration and price rate strings, the starting price, and two icon names. ReadRow fills the
 * fields from a DataStreamReader row using the column-to-field-code array, and GetFieldHeadIndex
 * supplies the header names that array is built from. Cooldown, starting value and starting
 * duration are floats. The rates and the starting price are kept as strings even though the value
 * and duration they go with are numbers.
 */
using System.Collections.Generic;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public partial class TDSkillConfig
	{
		private EInt m_Id = 0;
		private string m_Key = null;
		private string m_Name = null;
		private EFloat m_CoolDownTime = 0f;
		private EFloat m_InitValue = 0f;
		/// <summary>
		/// Stored exactly as the string read from the row. No numeric conversion happens in this
		/// class.
		/// </summary>
		private string m_ValueRate = null;
		private EFloat m_InitDuration = 0f;
		private string m_DurationRate = null;
		/// <summary>
		/// Unlike initValue and initDuration, the starting price is read with ReadString, not
		/// ReadFloat.
		/// </summary>
		private string m_InitPrice = null;
		private string m_PriceRate = null;
		private string m_PlaneIcon = null;
		private string m_BaseIcon = null;


		public TDSkillConfig()
		{
		}


		public void Reset()
		{

		}

		public int id
		{
			get
			{
				return m_Id;
			}
		}
		public string key
		{
			get
			{
				return m_Key;
			}
		}
		public string name
		{
			get
			{
				return m_Name;
			}
		}
		public float coolDownTime
		{
			get
			{
				return m_CoolDownTime;
			}
		}
		public float initValue
		{
			get
			{
				return m_InitValue;
			}
		}
		public string valueRate
		{
			get
			{
				return m_ValueRate;
			}
		}
		public float initDuration
		{
			get
			{
				return m_InitDuration;
			}
		}
		public string durationRate
		{
			get
			{
				return m_DurationRate;
			}
		}
		public string initPrice
		{
			get
			{
				return m_InitPrice;
			}
		}
		public string priceRate
		{
			get
			{
				return m_PriceRate;
			}
		}
		public string planeIcon
		{
			get
			{
				return m_PlaneIcon;
			}
		}
		public string baseIcon
		{
			get
			{
				return m_BaseIcon;
			}
		}

		/// <summary>
		/// Reads each column until MoreFieldOnRow returns -1, choosing ReadInt, ReadFloat or
		/// ReadString by the field code that filedIndex gives for that column. For example, a
		/// column whose code is CoolDownTime is read as a float, while a PriceRate column is read
		/// as a string. String fields whose column is absent stay null, and numeric ones stay 0.
		/// </summary>
		public void ReadRow(Ixberex.DataStreamReader dataR, int[] filedIndex)
		{
			int fieldIndex = 0;
			while(true)
			{
				fieldIndex = dataR.MoreFieldOnRow();
				if (fieldIndex == -1) break;
				switch(filedIndex[fieldIndex])
 				{
 					case (int)DataFieldIndex.Id   :
						m_Id = dataR.ReadInt();
					break;
					case (int)DataFieldIndex.Key   :
						m_Key = dataR.ReadString();
					break;
					case (int)DataFieldIndex.Name   :
						m_Name = dataR.ReadString();
					break;
					case (int)DataFieldIndex.CoolDownTime   :
						m_CoolDownTime = dataR.ReadFloat();
					break;
					case (int)DataFieldIndex.InitValue   :
						m_InitValue = dataR.ReadFloat();
					break;
					case (int)DataFieldIndex.ValueRate   :
						m_ValueRate = dataR.ReadString();
					break;
					case (int)DataFieldIndex.InitDuration   :
						m_InitDuration = dataR.ReadFloat();
					break;
					case (int)DataFieldIndex.DurationRate   :
						m_DurationRate = dataR.ReadString();
					break;
					case (int)DataFieldIndex.InitPrice   :
						m_InitPrice = dataR.ReadString();
					break;
					case (int)DataFieldIndex.PriceRate   :
						m_PriceRate = dataR.ReadString();
					break;
					case (int)DataFieldIndex.PlaneIcon   :
						m_PlaneIcon = dataR.ReadString();
					break;
					case (int)DataFieldIndex.BaseIcon   :
						m_BaseIcon = dataR.ReadString();
					break;
					default:
					break;
				}
			}
		}
		public static Dictionary<string,int>  GetFieldHeadIndex()
		{
			// Twelve entries match the capacity. A header name left out of this map is never given
			// a field code, so that column is not stored in any field.
			Dictionary<string,int> ret = new Dictionary<string,int>(12);
			ret.Add("Id",(int)DataFieldIndex.Id);
			ret.Add("Key",(int)DataFieldIndex.Key);
			ret.Add("Name",(int)DataFieldIndex.Name);
			ret.Add("CoolDownTime",(int)DataFieldIndex.CoolDownTime);
			ret.Add("InitValue",(int)DataFieldIndex.InitValue);
			ret.Add("ValueRate",(int)DataFieldIndex.ValueRate);
			ret.Add("InitDuration",(int)DataFieldIndex.InitDuration);
			ret.Add("DurationRate",(int)DataFieldIndex.DurationRate);
			ret.Add("InitPrice",(int)DataFieldIndex.InitPrice);
			ret.Add("PriceRate",(int)DataFieldIndex.PriceRate);
			ret.Add("PlaneIcon",(int)DataFieldIndex.PlaneIcon);
			ret.Add("BaseIcon",(int)DataFieldIndex.BaseIcon);
			return ret;
		}
	}
}
