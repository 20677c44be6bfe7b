using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
	/// <summary>
	/// One boss tuning row; any field whose column is absent keeps zero, or null for the key.
	/// </summary>
	public class TDBossConfig
	{
		private string m_Key;
		private EInt m_Id = (EInt)0;
		private EFloat m_MoveTime = (EFloat)0f;
		private EFloat m_HpFactor = (EFloat)0f;
		private EFloat m_ReservedForNormal = (EFloat)0f;
		private EFloat m_SplitThreshold = (EFloat)0f;
		private EFloat m_NormalEnemyHpRate = (EFloat)0f;
		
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
				return (int)m_Id;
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
				return (float)m_MoveTime;
			}
		}

		public float hpFactor
		{
			get
			{
				return (float)m_HpFactor;
			}
		}

		public float reservedForNormal
		{
			get
			{
				return (float)m_ReservedForNormal;
			}
		}

		public float splitThreshold
		{
			get
			{
				return (float)m_SplitThreshold;
			}
		}

		public float normalEnemyHpRate
		{
			get
			{
				return (float)m_NormalEnemyHpRate;
			}
		}

		/// <summary>
		/// Loops until MoreFieldOnRow returns -1. Each returned column position is looked up in
		/// filedIndex, and columns mapped outside 0 to 6 are ignored.
		/// </summary>
		public void ReadRow(DataStreamReader dataR, int[] filedIndex)
		{
			int fetchCount=0;
			while((fetchCount = dataR.MoreFieldOnRow()) != -1)
			{
				// filedIndex must cover every position MoreFieldOnRow can return, or the lookup
				// throws.
				switch (filedIndex[fetchCount])
				{
                case 0:
                    m_Id = (EInt)dataR.ReadInt();
                    break;
                case 1:
                    m_Key = dataR.ReadString();
                    break;
                case 2:
                    m_MoveTime = (EFloat)dataR.ReadFloat();
                    break;
                case 3:
                    m_HpFactor = (EFloat)dataR.ReadFloat();
                    break;
                case 4:
                    m_ReservedForNormal = (EFloat)dataR.ReadFloat();
                    break;
                case 5:
                    m_SplitThreshold = (EFloat)dataR.ReadFloat();
                    break;
                case 6:
                    m_NormalEnemyHpRate = (EFloat)dataR.ReadFloat();
                    break;
				default:
					break;
				}
			}
		}

		/// <summary>
		/// Header names must match exactly. Numbers 0 to 6 line up with the case labels in ReadRow,
		/// so a new column needs both updated.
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
