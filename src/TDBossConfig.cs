/*
 * Table row for boss settings: an integer id, a string key and five float tuning values, all
 * filled by ReadRow from a data stream and exposed read-only.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
	public class TDBossConfig
	{
		private string m_Key;
		/// <summary>
		/// Each numeric field starts at zero, and the key starts as null; a field keeps that value
		/// if its column is absent from the row.
		/// </summary>
		private EInt m_Id = 0;
		private EFloat m_MoveTime = 0f;
		private EFloat m_HpFactor = 0f;
		private EFloat m_ReservedForNormal = 0f;
		private EFloat m_SplitThreshold = 0f;
		private EFloat m_NormalEnemyHpRate = 0f;
		
		public TDBossConfig()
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

		public float moveTime
		{
			get
			{
				return m_MoveTime;
			}
		}

		public float hpFactor
		{
			get
			{
				return m_HpFactor;
			}
		}

		public float reservedForNormal
		{
			get
			{
				return m_ReservedForNormal;
			}
		}

		public float splitThreshold
		{
			get
			{
				return m_SplitThreshold;
			}
		}

		public float normalEnemyHpRate
		{
			get
			{
				return m_NormalEnemyHpRate;
			}
		}

		public void ReadRow(DataStreamReader dataR, int[] filedIndex)
		{
			int fieldIndex=0;
			// Each column position returned by MoreFieldOnRow is looked up in filedIndex to get a
			// field code, so columns can appear in any order; a position whose entry is 2 is read
			// as MoveTime.
			while((fieldIndex = dataR.MoreFieldOnRow()) != -1)
			{
				switch (filedIndex[fieldIndex])
				{
                case 0:
                    m_Id = dataR.ReadInt();
                    break;
                case 1:
                    m_Key = dataR.ReadString();
                    break;
                case 2:
                    m_MoveTime = dataR.ReadFloat();
                    break;
                case 3:
                    m_HpFactor = dataR.ReadFloat();
                    break;
                case 4:
                    m_ReservedForNormal = dataR.ReadFloat();
                    break;
                case 5:
                    m_SplitThreshold = dataR.ReadFloat();
                    break;
                case 6:
                    m_NormalEnemyHpRate = dataR.ReadFloat();
                    break;
				// Other codes fall through without reading a value.
				default:
					break;
				}
			}
		}

		/// <summary>
		/// Maps each header name to the code ReadRow switches on, so the two must stay in step;
		/// Dictionary.Add throws if a name is added twice.
		/// </summary>
		public static Dictionary<string,int> GetFieldHeadIndex()
		{
			var dict = new Dictionary<string,int>(7);
			dict.Add("Id",0);
			dict.Add("Key",1);
			dict.Add("MoveTime",2);
			dict.Add("HpFactor",3);
			dict.Add("ReservedForNormal",4);
			dict.Add("SplitThreshold",5);
			dict.Add("NormalEnemyHpRate",6);
			return dict;
		}
	}
}
