namespace Delta.Utilities.Helpers.Preloading
{
    /// <summary>
    /// Interface for preloading data
    /// </summary>
    public interface IPreloadable<T> where T : BasePreloadData
    {
        // get or preload data and push to the data object
        void GetPreloadData(T data);
    }
}
