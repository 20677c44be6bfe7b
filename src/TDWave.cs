/*
 * Holds one row of the wave table, an id and a key. ReadRow reads it through the header map from
 * GetFieldHeadIndex, so column order in the file does not matter.
 */
using System.Collections.Generic;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// Id	Key
    /// </summary>
    public class TDWave
    {
        /// <summary>
        ///  重置状态，以防不同项目在调用InitConfigs的时候单列无法释放的情况
        /// （例如几个项目资源存储路径不一样）
        /// 注意：具体子类中的重置方法只需重置从本地加载的变量即可
        /// </summary>
        public void Reset()
        {
        }
        private  EInt m_Id = 0;
        public int id { get { return m_Id; } }

        private string m_Key;
        public string key { get { return m_Key; } }

        /// <summary>
        /// Reads fields until MoreFieldOnRow returns -1. The case numbers must equal the codes in
        /// GetFieldHeadIndex, and a missing column leaves id at 0 or key null.
        /// </summary>
        public void ReadRow(DataStreamReader dataR , int[] filedIndex)
        {
            int headIndex = 0;
            while(true)
            {
                headIndex = dataR.MoreFieldOnRow();
                //1.没有下一个字段了
                if (-1 == headIndex)
                {
                    break;
                }
                switch (filedIndex[headIndex])
                {
                        case 0:
                    m_Id = dataR.ReadInt();
                break;
                        case 1:
                    m_Key = dataR.ReadString();
                break;
                    default:
                    break;
                }

            }

        }

        /// <summary>
        /// Returns a new map from header name to field code on each call; it must stay in step with
        /// the switch in ReadRow.
        /// </summary>
        public static Dictionary<string,int> GetFieldHeadIndex()
        {
            Dictionary<string,int> dicHeadIndex = new Dictionary<string, int>(2);
            dicHeadIndex.Add("Id", 0);
            dicHeadIndex.Add("Key", 1);

            return dicHeadIndex;
        }

    }
}
