/*
 * Table row for achievement types that holds an id and process text, filled from a data stream.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
	public class TDAchievementType
	{
		private string m_Process;
		private EInt m_Id = 0;
		
		public TDAchievementType()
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

		public string process
		{
			get
			{
				return m_Process;
			}
		}

		public void ReadRow(DataStreamReader dataR, int[] filedIndex)
		{
			int fieldIndex=0;
			// MoreFieldOnRow yields each column position until it returns -1, and filedIndex turns
			// that position into a field code; a column whose code is 1 is read as the Process
			// string.
			while((fieldIndex = dataR.MoreFieldOnRow()) != -1)
			{
				switch (filedIndex[fieldIndex])
				{
                case 0:
                    m_Id = dataR.ReadInt();
                    break;
                case 1:
                    m_Process = dataR.ReadString();
                    break;
				// Columns mapped to any other code are not read here, and fields absent from the
				// row keep their initial values.
				default:
					break;
				}
			}
		}

		public static Dictionary<string,int> GetFieldHeadIndex()
		{
			var dict = new Dictionary<string,int>(2);
			dict.Add("Id",0);
			dict.Add("Process",1);
			return dict;
		}
	}
}
