namespace Ixberex
{
    /// <summary>
    /// The daily sign-in system.
    /// </summary>
    public class SignSystem : TSingleton<SignSystem>
    {
        public void InitSignSystem()
        {
            // The sign-in record is the game's own (its save's SignData, checked once the save loads).
        }
    }
}
