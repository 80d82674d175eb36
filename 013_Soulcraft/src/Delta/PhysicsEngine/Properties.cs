/*
 * String-keyed value bag whose Get<T> returns default(T) for absent keys and otherwise converts
 * through Convert.ChangeType.
 */
using System;
using System.Collections.Generic;

namespace Delta.PhysicsEngine
{
    public class Properties : Dictionary<string, object>
    {
        public T Get<T>(string key)
        {
            if (!this.ContainsKey(key))
                return default(T);

            return (T)Convert.ChangeType(this[key], typeof(T));
        }
    }
}
