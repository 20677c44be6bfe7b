namespace Ixberex
{
    /// <summary>
    /// The framework's input module, added at start. The game reads its touches through
    /// EasyTouch, so the module has nothing of its own to do.
    /// </summary>
    public class InputModule : AbstractModule
    {
    }
}
