using System.Collections.Generic;

namespace Delta.Utilities.Helpers.CacheHelper
{
    /// <summary>
    /// Keeps one value per key: Get creates it on first use with the create delegate and hands
    /// out the same value after that, until Dispose or DisposeAll hands it to the dispose
    /// delegate and forgets it. Safe to use from several threads.
    /// </summary>
    public class SimpleCache<K, V>
    {
        private readonly Dictionary<K, V> data = new Dictionary<K, V>();
        private readonly CreateDelegate<K, V> createData;
        private readonly DisposeDelegate<V> disposeData;

        public SimpleCache(CreateDelegate<K, V> setCreateData, DisposeDelegate<V> setDisposeData)
        {
            createData = setCreateData;
            disposeData = setDisposeData;
        }

        public V Get(K dataName)
        {
            lock (data)
            {
                V value;
                if (!data.TryGetValue(dataName, out value))
                {
                    value = createData(dataName);
                    data.Add(dataName, value);
                }
                return value;
            }
        }

        public void Dispose(K dataName)
        {
            lock (data)
            {
                V value;
                if (data.TryGetValue(dataName, out value))
                {
                    data.Remove(dataName);
                    disposeData(value);
                }
            }
        }

        public void DisposeAll()
        {
            lock (data)
            {
                foreach (V value in data.Values)
                {
                    disposeData(value);
                }
                data.Clear();
            }
        }
    }
}
