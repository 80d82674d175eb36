namespace Delta.Utilities.Helpers.CacheHelper
{
    /// <summary>
    /// Function used to create a resource
    /// </summary>
    /// <param name="dataName">The name of the object that must be loaded</param>
    /// <returns>The object</returns>
    public delegate V CreateDelegate<K, V>(K dataName);

    /// <summary>
    /// Function used to dispose resource
    /// </summary>
    /// <param name="data">The object that must be destroyed</param>
    public delegate void DisposeDelegate<V>(V data);
}
