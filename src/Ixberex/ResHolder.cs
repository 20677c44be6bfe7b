namespace Ixberex
{
    /// <summary>
    /// Holds assets that stay loaded for the whole game: queue them with <see cref="AddRes"/>,
    /// then load them with <c>loader.LoadSync()</c>.
    /// </summary>
    public class ResHolder : TSingleton<ResHolder>
    {
        private readonly ResLoader m_Loader = ResLoader.Allocate("ResHolder");

        public ResLoader loader
        {
            get { return m_Loader; }
        }

        public void AddRes(string assetName)
        {
            m_Loader.Add2Load(assetName);
        }
    }
}
