namespace Ixberex
{
    /// <summary>
    /// Sprite atlases of the game; sprites load by name through ResLoader here, so it holds nothing.
    /// </summary>
    public class SpritesHandler
    {
    }
}
