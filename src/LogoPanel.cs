using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// The logo shown while the game starts; GameplayMgr closes it 0.3 s after the gameplay starts.
    /// </summary>
    public class LogoPanel : AbstractPanel
    {
    }
}
