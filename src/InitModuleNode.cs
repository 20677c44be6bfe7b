/*
 * Startup step that prepares ad data, attaches four modules to GameMgr, initializes colors and
 * sign-in, then runs the security check.
 */
using Ixberex;

namespace SydaTia.Game
{
    public class InitModuleNode : ExecuteNode
    {
        public InitModuleNode()
        {
        }

        public override void OnBegin()
        {
            Log.i("ExecuteNode:" + GetType().Name);

            AdsMgr.S.InitAllAdData();

            GameMgr.S.AddCom<UIDataModule>();
            GameMgr.S.AddCom<InputModule>();
            GameMgr.S.AddCom<CommonResModule>();
            GameMgr.S.AddCom<GuideModule>();

            ColorModule.S.Init();
            SignSystem.S.InitSignSystem();

            SecurityMgr.S.DoSecurityChecker();

            // OnExecute has no work left, so the step is flagged finished here.
            isFinish = true;
        }
    }
}
