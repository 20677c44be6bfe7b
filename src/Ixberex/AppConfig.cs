namespace Ixberex
{
    /// <summary>
    /// The application's configuration; this host has no configuration to read, so the init is empty.
    /// </summary>
    public class AppConfig : TSingleton<AppConfig>
    {
        public void InitAppConfig()
        {
        }
    }
}
