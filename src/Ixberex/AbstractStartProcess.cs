using System.Collections.Generic;

namespace Ixberex
{
    /// <summary>
    /// Runs the nodes that <see cref="InitExechuteContainer"/> appends, in order, from its Update:
    /// each node's OnBegin once, then its OnExecute each frame until it is finished; a node that
    /// finishes hands over to the next one in the same frame. When the last one has finished,
    /// <see cref="onFinish"/> is invoked once.
    /// </summary>
    public abstract class AbstractStartProcess : AbstractModule
    {
        public System.Action onFinish;

        private readonly List<ExecuteNode> m_Nodes = new List<ExecuteNode>();
        private int m_Current;
        private bool m_CurrentBegun;
        private bool m_Finished;

        protected abstract void InitExechuteContainer();

        protected void Append(ExecuteNode node)
        {
            m_Nodes.Add(node);
        }

        protected override void OnComAwake()
        {
            InitExechuteContainer();
        }

        private void Update()
        {
            if (m_Finished)
            {
                return;
            }
            while (m_Current < m_Nodes.Count)
            {
                ExecuteNode node = m_Nodes[m_Current];
                if (!m_CurrentBegun)
                {
                    m_CurrentBegun = true;
                    node.OnBegin();
                }
                if (!node.isFinish)
                {
                    node.OnExecute();
                }
                if (!node.isFinish)
                {
                    return;
                }
                m_Current++;
                m_CurrentBegun = false;
            }
            m_Finished = true;
            if (onFinish != null)
            {
                onFinish();
            }
        }
    }
}
