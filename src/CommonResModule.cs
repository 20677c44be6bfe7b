/*
 * On awake, adds the default button sound named in the constant table to the shared resource
 * holder, then loads it synchronously.
 */
using Ixberex;

namespace SydaTia.Game
{
    public class CommonResModule : AbstractModule
    {
        protected override void OnComAwake()
        {
            HolderCommondAudio();
            ResHolder.S.loader.LoadSync();
        }

        private void HolderCommondAudio()
        {
            ResHolder.S.AddRes(TDConstTable.QueryString<ConstType>(ConstType.SOUND_DEFAULT_BUTTON, string.Empty));
        }
    }
}
