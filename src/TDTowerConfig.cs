/*
 * Represents one tower configuration row: an int id plus five floats for milestone, damage and
 * speed factors, and the last interval speed and damage values. ReadRow fills them from the
 * current row of a DataStreamReader by mapping each column position through the field-code array.
 * GetFieldHeadIndex returns the header names that array is built from. Each field starts at 0 and
 * changes only when its column is present in the row.
 */
using System.Collections.Generic;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public partial class TDTowerConfig
	{
		private EInt m_Id = 0;
		private EFloat m_MileStone = 0f;
		private EFloat m_DamageFactor = 0f;
		private EFloat m_SpeedFactor = 0f;
		private EFloat m_LastOfIntervalSpeedValue = 0f;
		private EFloat m_LastOfIntervalDamValue = 0f;


		public TDTowerConfig()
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
		public float mileStone
		{
			get
			{
				return m_MileStone;
			}
		}
		public float damageFactor
		{
			get
			{
				return m_DamageFactor;
			}
		}
		public float speedFactor
		{
			get
			{
				return m_SpeedFactor;
			}
		}
		public float lastOfIntervalSpeedValue
		{
			get
			{
				return m_LastOfIntervalSpeedValue;
			}
		}
		public float lastOfIntervalDamValue
		{
			get
			{
				return m_LastOfIntervalDamValue;
			}
		}

		/// <summary>
		/// Reads columns until MoreFieldOnRow returns -1. Id is read with ReadInt and every other
		/// known field with ReadFloat. If filedIndex[3] holds the SpeedFactor code, for example,
		/// column 3 is read as a float into m_SpeedFactor.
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
					case (int)DataFieldIndex.MileStone   :
						m_MileStone = dataR.ReadFloat();
					break;
					case (int)DataFieldIndex.DamageFactor   :
						m_DamageFactor = dataR.ReadFloat();
					break;
					case (int)DataFieldIndex.SpeedFactor   :
						m_SpeedFactor = dataR.ReadFloat();
					break;
					case (int)DataFieldIndex.LastOfIntervalSpeedValue   :
						m_LastOfIntervalSpeedValue = dataR.ReadFloat();
					break;
					case (int)DataFieldIndex.LastOfIntervalDamValue   :
						m_LastOfIntervalDamValue = dataR.ReadFloat();
					break;
					default:
					break;
				}
			}
		}
		public static Dictionary<string,int>  GetFieldHeadIndex()
		{
			// The capacity of 6 matches the entries. The long header names must match the data's
			// column titles character for character for those two fields to be read.
			Dictionary<string,int> ret = new Dictionary<string,int>(6);
			ret.Add("Id",(int)DataFieldIndex.Id);
			ret.Add("MileStone",(int)DataFieldIndex.MileStone);
			ret.Add("DamageFactor",(int)DataFieldIndex.DamageFactor);
			ret.Add("SpeedFactor",(int)DataFieldIndex.SpeedFactor);
			ret.Add("LastOfIntervalSpeedValue",(int)DataFieldIndex.LastOfIntervalSpeedValue);
			ret.Add("LastOfIntervalDamValue",(int)DataFieldIndex.LastOfIntervalDamValue);
			return ret;
		}
	}
}
