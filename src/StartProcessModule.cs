/*
 * Builds the startup sequence by appending four nodes in order: environment setup, table loading,
 * module setup, then login.
 */
using Ixberex;
namespace SydaTia.Game
{
    /// <summary>
	/// 启动程序
	/// </summary>
	public class StartProcessModule : AbstractStartProcess
    {
        public StartProcessModule()
        {
        }

        protected override void InitExechuteContainer()
        {
            Append(new InitEnvironmentNode());
            Append(new LoadTableNode());
            Append(new InitModuleNode());
            Append(new LoginNode());
        }
    }
}
