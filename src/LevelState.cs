namespace SydaTia.Game
{
    /// <summary>
    /// Where the current wave stands (LevelMgr).
    /// </summary>
    public enum LevelState
    {
        Idle,
        Start,
        Complete,
        Die,
    }
}
