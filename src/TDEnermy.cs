/*
 * Represents one enemy row: its id, release count, move time, the hit, total hit, spawning hit and
 * full hit values, and size, read back through read-only properties. ReadRow fills the fields from
 * the reader's current row using the column-to-field-code array. GetFieldHeadIndex gives the
 * header-name map from which that array is built. Only size is read as a float; the other seven
 * fields are ints.
 */
using System.Collections.Generic;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public partial class TDEnermy
	{
		private EInt m_Id = 0;
		private EInt m_ReleaseCount = 0;
		private EInt m_MoveTime = 0;
		private EInt m_Hit = 0;
		private EInt m_TotalHit = 0;
		private EInt m_SpawningHit = 0;
		private EInt m_FullHit = 0;
		private EFloat m_Size = 0f;


		public TDEnermy()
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
		public int releaseCount
		{
			get
			{
				return m_ReleaseCount;
			}
		}
		public int moveTime
		{
			get
			{
				return m_MoveTime;
			}
		}
		public int hit
		{
			get
			{
				return m_Hit;
			}
		}
		public int totalHit
		{
			get
			{
				return m_TotalHit;
			}
		}
		public int spawningHit
		{
			get
			{
				return m_SpawningHit;
			}
		}
		public int fullHit
		{
			get
			{
				return m_FullHit;
			}
		}
		public float size
		{
			get
			{
				return m_Size;
			}
		}

		/// <summary>
		/// Loops until MoreFieldOnRow returns -1, translating each column position through
		/// filedIndex into a field code and reading that column as an int or a float. A row with
		/// only the Id and Size columns, say, sets m_Id and m_Size and leaves the six other fields
		/// at 0. Values are read in the column order of the file, not in the order of the cases.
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
					case (int)DataFieldIndex.ReleaseCount   :
						m_ReleaseCount = dataR.ReadInt();
					break;
					case (int)DataFieldIndex.MoveTime   :
						m_MoveTime = dataR.ReadInt();
					break;
					case (int)DataFieldIndex.Hit   :
						m_Hit = dataR.ReadInt();
					break;
					case (int)DataFieldIndex.TotalHit   :
						m_TotalHit = dataR.ReadInt();
					break;
					case (int)DataFieldIndex.SpawningHit   :
						m_SpawningHit = dataR.ReadInt();
					break;
					case (int)DataFieldIndex.FullHit   :
						m_FullHit = dataR.ReadInt();
					break;
					case (int)DataFieldIndex.Size   :
						m_Size = dataR.ReadFloat();
					break;
					default:
					break;
				}
			}
		}
		public static Dictionary<string,int>  GetFieldHeadIndex()
		{
			// The map holds eight name-to-code pairs, matching the capacity. A field is read only
			// if its name equals a column header in the data.
			Dictionary<string,int> ret = new Dictionary<string,int>(8);
			ret.Add("Id",(int)DataFieldIndex.Id);
			ret.Add("ReleaseCount",(int)DataFieldIndex.ReleaseCount);
			ret.Add("MoveTime",(int)DataFieldIndex.MoveTime);
			ret.Add("Hit",(int)DataFieldIndex.Hit);
			ret.Add("TotalHit",(int)DataFieldIndex.TotalHit);
			ret.Add("SpawningHit",(int)DataFieldIndex.SpawningHit);
			ret.Add("FullHit",(int)DataFieldIndex.FullHit);
			ret.Add("Size",(int)DataFieldIndex.Size);
			return ret;
		}
	}
}
