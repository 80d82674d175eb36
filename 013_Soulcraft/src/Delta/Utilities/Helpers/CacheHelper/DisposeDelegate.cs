/*
 * Cleanup callback that receives one V value.
 */
namespace Delta.Utilities.Helpers.CacheHelper
{
    public delegate void DisposeDelegate<V>(V data);
}
