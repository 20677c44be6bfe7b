/*
 * Represents one care package row: its id, type, prestige and wave unlock thresholds, effect value
 * and time, and icon, all exposed through read-only properties. ReadRow fills the fields from the
 * current row of a DataStreamReader. GetFieldHeadIndex supplies the header-name-to-field-code map
 * that the table turns into the column array ReadRow consumes. The EInt and EFloat fields are
 * assigned from and returned as plain int and float, so they convert implicitly both ways.
 */
using System.Collections.Generic;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public partial class TDCarePackage
	{
		private EInt m_Id = 0;
		private EInt m_CareType = 0;
		private EInt m_UnlockPrestige = 0;
		private EInt m_UnlockWave = 0;
		private EFloat m_EffectValue = 0f;
		private EFloat m_EffectTime = 0f;
		private string m_Icon = null;


		public TDCarePackage()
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
		public int careType
		{
			get
			{
				return m_CareType;
			}
		}
		public int unlockPrestige
		{
			get
			{
				return m_UnlockPrestige;
			}
		}
		public int unlockWave
		{
			get
			{
				return m_UnlockWave;
			}
		}
		public float effectValue
		{
			get
			{
				return m_EffectValue;
			}
		}
		public float effectTime
		{
			get
			{
				return m_EffectTime;
			}
		}
		public string icon
		{
			get
			{
				return m_Icon;
			}
		}

		/// <summary>
		/// Asks the reader for the next column on the row until it returns -1, looks that column
		/// position up in filedIndex to get a field code, and reads a value of that field's type.
		/// For instance, if filedIndex[2] holds the EffectTime code, column 2 is read as a float
		/// into m_EffectTime. Fields whose column never appears keep their initial 0 or null.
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
					case (int)DataFieldIndex.CareType   :
						m_CareType = dataR.ReadInt();
					break;
					case (int)DataFieldIndex.UnlockPrestige   :
						m_UnlockPrestige = dataR.ReadInt();
					break;
					case (int)DataFieldIndex.UnlockWave   :
						m_UnlockWave = dataR.ReadInt();
					break;
					case (int)DataFieldIndex.EffectValue   :
						m_EffectValue = dataR.ReadFloat();
					break;
					case (int)DataFieldIndex.EffectTime   :
						m_EffectTime = dataR.ReadFloat();
					break;
					case (int)DataFieldIndex.Icon   :
						m_Icon = dataR.ReadString();
					break;
					default:
					break;
				}
			}
		}
		/// <summary>
		/// Header names must match the column titles in the data exactly. Dictionary.Add throws on
		/// a repeated name, and the capacity of 7 equals the number of entries.
		/// </summary>
		public static Dictionary<string,int>  GetFieldHeadIndex()
		{
			Dictionary<string,int> ret = new Dictionary<string,int>(7);
			ret.Add("Id",(int)DataFieldIndex.Id);
			ret.Add("CareType",(int)DataFieldIndex.CareType);
			ret.Add("UnlockPrestige",(int)DataFieldIndex.UnlockPrestige);
			ret.Add("UnlockWave",(int)DataFieldIndex.UnlockWave);
			ret.Add("EffectValue",(int)DataFieldIndex.EffectValue);
			ret.Add("EffectTime",(int)DataFieldIndex.EffectTime);
			ret.Add("Icon",(int)DataFieldIndex.Icon);
			return ret;
		}
	}
}
