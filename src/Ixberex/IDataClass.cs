namespace Ixberex
{
    /// <summary>
    /// Save data handled by <see cref="DataClassHandler{T}"/>.
    /// </summary>
    public interface IDataClass
    {
        /// <summary>Fills a new save (there was none to load).</summary>
        void InitWithEmptyData();

        /// <summary>Called after every load, of a save or of a new one.</summary>
        void OnDataLoadFinish();
    }
}
