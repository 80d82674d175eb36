using System;
using System.Collections.Generic;

namespace Delta.Rendering.Effects
{
  /// <summary>
  /// Represents a sorted list with a Key and a Value
  /// </summary>
  /// <typeparam name="TKey">The type of the key.</typeparam>
  /// <typeparam name="TValue">The type of the value.</typeparam>
  public class SortedList<TKey, TValue> where TKey : IComparable<TKey>
                                        where TValue: IComparable<TValue>
  {
    /// <summary>
    /// Keys and values are parallel lists; index i in one belongs to index i in the other, and
    /// every swap must move both.
    /// </summary>
    private List<TKey> keys = new List<TKey>();
    private List<TValue> values = new List<TValue>();
    private bool isSorted;

    /// <summary>
    /// Gets the keys.
    /// </summary>
    /// <value>The keys.</value>
    public List<TKey> Keys
    {
      get
      {
        // Sorting happens lazily on first read after a change; the indexer does not sort, so it
        // indexes in whatever order the lists currently have.
        if (!isSorted)
          Sort();
        return keys;
      }
    }

    /// <summary>
    /// Gets the values.
    /// </summary>
    /// <value>The values.</value>
    public List<TValue> Values
    {
      get
      {
        if (!isSorted)
          Sort();
        return values;
      }
    }

    /// <summary>
    /// Gets or sets the value at the specified index.
    /// </summary>
    public TValue this[int index]
    {
      get
      {
        return this.values[index];
      }
      set
      {
        this.values[index] = value;
      }
    }

    /// <summary>
    /// Gets the count.
    /// </summary>
    public int Count
    {
      get { return this.keys.Count; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SortedList&lt;TKey, TValue&gt;"/> class.
    /// </summary>
    public SortedList()
    {
      isSorted = false;
    }

    /// <summary>
    /// Sorts the elements.
    /// </summary>
    private void Sort()
    {
      // With zero or one entries the lists are already sorted.
      if (keys.Count > 1)
        quicksort(0, keys.Count - 1);
      isSorted = true;
    }

    /// <summary>
    /// Quicksorts the specified elements.
    /// </summary>
    /// <param name="left">The left.</param>
    /// <param name="right">The right.</param>
    private void quicksort(int left, int right)
    {
      TKey dummyKey;
      TValue dummyValue;
      int pivot;

      int left0 = left;
      int right0 = right;

      pivot = left;
      dummyKey = keys[left];
      dummyValue = values[left];

      // The first element is the pivot; its hole moves between left and right as smaller keys are
      // moved left and larger keys are moved right.
      while (left < right)
      {
        while (keys[right].CompareTo(dummyKey) >= 0 && left < right)
          right--;

        if (left != right)
        {
          keys[left] = keys[right];
          values[left] = values[right];
          left++;
        }
        while (keys[left].CompareTo(dummyKey) <= 0 && left < right)
          left++;

        if (left != right)
        {
          keys[right] = keys[left];
          values[right] = values[left];
          right--;
        }
      }

      // The pivot pair goes into the final hole, which is its sorted position, for example keys
      // 3,1,2 become 1,2,3 with 3 last.
      keys[left] = dummyKey;
      values[left] = dummyValue;
      pivot = left;
      left = left0;
      right = right0;

      // Each side is recursed separately; the recursion depth grows with how unbalanced the splits
      // are.
      if (left < pivot)
        quicksort(left, pivot - 1);
      if (right > pivot)
        quicksort(pivot + 1, right);
    }

    /// <summary>
    /// Adds the specified key and value.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="value">The value.</param>
    public void Add(TKey key, TValue value)
    {
      // Duplicate keys are not added: the value of the existing key is replaced and the sort order
      // is unchanged.
      int index = keys.IndexOf(key);
      if (index >= 0)
      {
        // overwrite existing value
        values[index] = value;
      }
      else
      {
        isSorted = false;
        keys.Add(key);
        values.Add(value);
      }
    }

    /// <summary>
    /// Clears this instance.
    /// </summary>
    public void Clear()
    {
      isSorted = false;
      keys.Clear();
      values.Clear();
    }
  }
}
