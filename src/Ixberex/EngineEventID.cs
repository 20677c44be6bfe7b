namespace Ixberex
{
    /// <summary>
    /// The engine's events, sent through <see cref="EventSystem"/> with a bool: the pause state,
    /// or whether the application has focus. The game's own ids start higher.
    /// </summary>
    public enum EngineEventID
    {
        OnApplicationPauseChange = 1,
        OnApplicationFocusChange = 2,
    }
}
