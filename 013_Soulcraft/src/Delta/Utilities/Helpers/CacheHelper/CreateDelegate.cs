/*
 * Factory signature that builds a V value from a K data name.
 */
namespace Delta.Utilities.Helpers.CacheHelper
{
    public delegate V CreateDelegate<K,V>(K dataName);
}
