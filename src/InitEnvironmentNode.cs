/*
 * Startup step that initializes resources, then app config, then seeds RandomHelper from the
 * clock's tick count, and marks itself finished within OnBegin.
 */
using Ixberex;
using System;

namespace SydaTia.Game
{
    public class InitEnvironmentNode : ExecuteNode
    {
        public InitEnvironmentNode()
        {
        }

        public override void OnBegin()
        {
            Log.i("ExecuteNode:" + GetType().Name);

            ResMgr.S.InitResMgr();

            AppConfig.S.InitAppConfig();

            //随机数种子初始化
            RandomHelper.seed = (int)DateTime.Now.Ticks;

            isFinish = true;
        }
    }
}
