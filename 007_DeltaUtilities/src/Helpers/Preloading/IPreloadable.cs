namespace Delta.Utilities.Helpers.Preloading
{
    /// <summary>
    /// An interface that identifies that an object supports preloading.
    /// </summary>
    public interface IPreloadable<T> where T : BasePreloadData
    {
        /// <summary>
        /// Gets the data that has been preloaded
        /// </summary>
        /// <param name="data">The object contained the preloaded date</param>
        void GetPreloadData(T data);
    }
}
