namespace Ixberex
{
    /// <summary>
    /// One step of a start process: <see cref="OnBegin"/> once, then <see cref="OnExecute"/> each
    /// frame until <see cref="isFinish"/> is set.
    /// </summary>
    public class ExecuteNode
    {
        public bool isFinish;

        public virtual void OnBegin()
        {
        }

        public virtual void OnExecute()
        {
        }
    }
}
