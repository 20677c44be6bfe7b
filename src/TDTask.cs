/*
 * Represents one task row: id, title, description, handler name, goal text and reward value. Only
 * the id and the reward value are ints; the rest are strings. ReadRow fills the fields from the
 * current row of a DataStreamReader by mapping each column position through the field-code array.
 * GetFieldHeadIndex returns the six header names that array is built from.
 */
using System.Collections.Generic;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public partial class TDTask
    {
        private EInt m_Id = 0;
        private string m_Title = null;
        private string m_Desc = null;
        /// <summary>
        /// Kept as the raw string read from the row. This class does not interpret it.
        /// </summary>
        private string m_Handler = null;
        /// <summary>
        /// The goal is stored as text, not as a number.
        /// </summary>
        private string m_TaskGoal = null;
        private EInt m_RewardValue = 0;


        public TDTask()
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
        public string title
        {
            get
            {
                return m_Title;
            }
        }
        public string desc
        {
            get
            {
                return m_Desc;
            }
        }
        public string handler
        {
            get
            {
                return m_Handler;
            }
        }
        public string taskGoal
        {
            get
            {
                return m_TaskGoal;
            }
        }
        public int rewardValue
        {
            get
            {
                return m_RewardValue;
            }
        }

        /// <summary>
        /// Calls MoreFieldOnRow until it returns -1 and uses each returned column position as an
        /// index into filedIndex to find the field code. If filedIndex[0] holds the Title code, the
        /// first column is read as a string into m_Title. A row missing the RewardValue column
        /// leaves m_RewardValue at 0.
        /// </summary>
        public void ReadRow(Ixberex.DataStreamReader dataR, int[] filedIndex)
        {
            int fieldIndex = 0;
            while (true)
            {
                fieldIndex = dataR.MoreFieldOnRow();
                if (fieldIndex == -1) break;
                switch (filedIndex[fieldIndex])
                {
                    case (int)DataFieldIndex.Id:
                        m_Id = dataR.ReadInt();
                        break;
                    case (int)DataFieldIndex.Title:
                        m_Title = dataR.ReadString();
                        break;
                    case (int)DataFieldIndex.Desc:
                        m_Desc = dataR.ReadString();
                        break;
                    case (int)DataFieldIndex.Handler:
                        m_Handler = dataR.ReadString();
                        break;
                    case (int)DataFieldIndex.TaskGoal:
                        m_TaskGoal = dataR.ReadString();
                        break;
                    case (int)DataFieldIndex.RewardValue:
                        m_RewardValue = dataR.ReadInt();
                        break;
                    default:
                        break;
                }
            }
        }
        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            // The six name-to-code pairs match the capacity. Header names are case-sensitive
            // dictionary keys, so a column titled differently is not matched.
            Dictionary<string, int> ret = new Dictionary<string, int>(6);
            ret.Add("Id", (int)DataFieldIndex.Id);
            ret.Add("Title", (int)DataFieldIndex.Title);
            ret.Add("Desc", (int)DataFieldIndex.Desc);
            ret.Add("Handler", (int)DataFieldIndex.Handler);
            ret.Add("TaskGoal", (int)DataFieldIndex.TaskGoal);
            ret.Add("RewardValue", (int)DataFieldIndex.RewardValue);
            return ret;
        }
    }
}
