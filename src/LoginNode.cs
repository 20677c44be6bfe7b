/*
 * Login step that only logs its type name on execution and finishes at once.
 */
using Ixberex;

namespace SydaTia.Game
{
    public class LoginNode : ExecuteNode
    {
        public LoginNode()
        {
        }

        public override void OnExecute()
        {
            Log.i("ExecuteNode:" + GetType().Name);

            isFinish = true;
        }
    }
}
