using System;
using System.Collections.Generic;

namespace Soulcraft.UI
{
  /// <summary>
  /// Pool of elements kept by their exact type, so a filled panel can hand its elements back and
  /// the next fill takes them out again instead of building new ones.
  /// </summary>
  public class ElementCache<T, TBase>
  where T : TBase
  {
    private readonly Dictionary<Type, Queue<T>> elements = new Dictionary<Type, Queue<T>>();

    public void Add(T element)
    {
      if (element == null)
        return;

      Queue<T> queue;
      if (!elements.TryGetValue(element.GetType(), out queue))
      {
        queue = new Queue<T>();
        elements.Add(element.GetType(), queue);
      }
      queue.Enqueue(element);
    }

    /// <summary>
    /// Takes a pooled element of exactly the type S out of the cache, or null if none is left.
    /// </summary>
    public virtual S Get<S>() where S : TBase
    {
      Queue<T> queue;
      if (elements.TryGetValue(typeof(S), out queue) && queue.Count > 0)
        return (S)(TBase)queue.Dequeue();
      return default(S);
    }
  }
}
