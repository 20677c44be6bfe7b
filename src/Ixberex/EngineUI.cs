namespace Ixberex
{
    /// <summary>
    /// The framework's own panels. Their ids stay below the game's (which start at 1000).
    /// </summary>
    public enum EngineUI
    {
        FloatMessagePanel = 1,
        MsgBoxPanel,
        HighlightMaskPanel,
        GuideHandPanel,
        MaskPanel,
        ColorFadeTransition,
    }

    /// <summary>
    /// The SDK wrapper's panels, after the framework's own.
    /// </summary>
    public enum SDKUI
    {
        AdDisplayer = 100,
        OfficialVersionAdPanel,
    }
}
