using SydaTia.Game;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Loads and parses the game's tables (<c>TDTableConfig.preLoadTableArray</c>, in order) when
    /// it is added, then sets <see cref="isTableLoadFinish"/>.
    /// </summary>
    public class TableModule : AbstractModule
    {
        public bool isTableLoadFinish;

        protected override void OnComAwake()
        {
            TDTableMetaData[] tables = TDTableConfig.preLoadTableArray;
            for (int i = 0; i < tables.Length; i++)
            {
                TextAsset file = Resources.Load<TextAsset>("Config/" + tables[i].tableName);
                if (file == null)
                {
                    Log.e("TableModule: no table " + tables[i].tableName);
                    continue;
                }
                tables[i].onParse(file.bytes);
                Log.i("TableModule: loaded table " + tables[i].tableName);
            }
            isTableLoadFinish = true;
        }
    }
}
