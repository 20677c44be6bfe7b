namespace Ixberex
{
    /// <summary>
    /// Records which save data changed; nothing reads it here, since every save writes it all.
    /// </summary>
    public class DataDirtyRecorder
    {
    }
}
