/*
 * Represents one prestige row with an id, a wave threshold and a bonus factor, all stored as ints.
 * ReadRow fills them from a DataStreamReader row through the column-to-field-code array, and
 * GetFieldHeadIndex lists the three header names that array is built from.
 */
using System.Collections.Generic;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public partial class TDPrestiges
	{
		private EInt m_Id = 0;
		private EInt m_WaveThreshold = 0;
		private EInt m_BonusFactor = 0;


		public TDPrestiges()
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
		public int waveThreshold
		{
			get
			{
				return m_WaveThreshold;
			}
		}
		public int bonusFactor
		{
			get
			{
				return m_BonusFactor;
			}
		}

		/// <summary>
		/// Reads columns until MoreFieldOnRow returns -1. Any of the three fields whose column is
		/// absent stays 0, so a file without a BonusFactor column gives 0 for every row.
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
					case (int)DataFieldIndex.WaveThreshold   :
						m_WaveThreshold = dataR.ReadInt();
					break;
					case (int)DataFieldIndex.BonusFactor   :
						m_BonusFactor = dataR.ReadInt();
					break;
					default:
					break;
				}
			}
		}
		public static Dictionary<string,int>  GetFieldHeadIndex()
		{
			Dictionary<string,int> ret = new Dictionary<string,int>(3);
			ret.Add("Id",(int)DataFieldIndex.Id);
			ret.Add("WaveThreshold",(int)DataFieldIndex.WaveThreshold);
			ret.Add("BonusFactor",(int)DataFieldIndex.BonusFactor);
			return ret;
		}
	}
}
