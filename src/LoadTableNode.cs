/*
 * Startup step that attaches TableModule and stays unfinished until that module reports its tables
 * are loaded.
 */
using Ixberex;

namespace SydaTia.Game
{
    public class LoadTableNode : ExecuteNode
    {
        private TableModule m_TableModule;
        public LoadTableNode()
        {
        }

        public override void OnBegin()
        {
            Log.i("ExecuteNode:" + GetType().Name);

            m_TableModule = GameMgr.S.AddCom<TableModule>();
        }

        public override void OnExecute()
        {
            // Polled on each execute; this relies on OnBegin having already stored the module.
            isFinish = m_TableModule.isTableLoadFinish;
        }
    }
}
