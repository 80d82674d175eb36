/*
 * Static helpers for arrays, lists and enumerables: slicing, resizing, concatenation, several
 * kinds of equality test, conversions between strings, bytes and ints, packing bools into bits,
 * and counting. Most methods stand alone. A few overloads forward to a fuller one: GetSubArray,
 * AreCollectionsEqual and CountEqual do this, and the bool packing methods build on
 * SetBitInByteArray and GetBitInByteArray. Most methods return a new array or list and leave their
 * inputs unchanged. SetBitInByteArray, FillBoolArrayFromCompressedByteArray and Pop change the
 * object passed in, and RemoveIndex can hand back its input array as it is.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;

namespace Delta.Utilities.Helpers
{
	public static class ArrayHelper
	{
		/// <summary>
		/// Copies length elements starting at startIndex into a new array; Array.Copy throws if the
		/// range runs past the end of originalData.
		/// </summary>
		public static T[] GetSubArray<T>(this T[] originalData, int startIndex, int length)
		{
			if (startIndex > originalData.Length)
			{
				throw new ArgumentOutOfRangeException("startIndex", "Must be smaller than originalData.Length=" + originalData.Length);
			}
			if (length > startIndex + originalData.Length)
			{
				throw new ArgumentOutOfRangeException("length", "Must be smaller than startIndex=" + startIndex + "+originalData.Length=" + originalData.Length);
			}
			T[] data = new T[length];
			Array.Copy (originalData, startIndex, data, 0, length);
			return data;
		}

		/// <summary>
		/// Takes everything from startIndex to the end, so startIndex equal to Length gives an
		/// empty array.
		/// </summary>
		public static T[] GetSubArray<T>(this T[] originalData, int startIndex)
		{
			return originalData.GetSubArray(startIndex, originalData.Length - startIndex);
		}

		/// <summary>
		/// Builds a new array with the source's element type; growing leaves default values in the
		/// new slots and shrinking drops the tail, e.g. [1,2,3] to length 2 gives [1,2].
		/// </summary>
		public static Array Resize(this Array sourceArray, int newLength)
		{
			Array copy = Array.CreateInstance(sourceArray.GetType().GetElementType(), newLength);
			Array.Copy(sourceArray, 0, copy, 0, Math.Min(sourceArray.Length, copy.Length));
			return copy;
		}

		/// <summary>
		/// Returns an array rather than a list, holding the first newLength items of the list
		/// padded with default values.
		/// </summary>
		public static T[] Resize<T>(this List<T> sourceArray, int newLength)
		{
			T[] copy = new T[newLength];
			sourceArray.CopyTo(0, copy, 0, Math.Min(sourceArray.Count, copy.Length));
			return copy;
		}

		/// <summary>
		/// Tests membership, not order: each element of list1 must equal some element of list2, so
		/// with equal lengths {1,1,2} and {1,2,2} return true. Two nulls return false.
		/// </summary>
		public static bool IsEqual<T>(this T[] list1, T[] list2)
		{
			if (list1 == null || list2 == null)
			{
				return false;
			}
			if (list1.Length != list2.Length)
			{
				return false;
			}
			for (int i = 0; i < list1.Length; i++)
			{
				bool isDifferent = true;
				for (int u = 0; u < list2.Length; u++)
				{
					if (list1[i].Equals(list2[u]))
					{
						isDifferent = false;
						break;
					}
				}
				if (isDifferent)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Compares compareLength bytes starting at each offset; a compareLength of 0 returns true.
		/// </summary>
		public static bool Equals(this byte[] arrayA, int offsetA, byte[] arrayB, int offsetB, int compareLength)
		{
			for (int i = 0; i < compareLength; i++)
			{
				if (arrayA[offsetA + i] != arrayB[offsetB + i])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Ordered element-wise comparison; null on either side, including both, gives false.
		/// </summary>
		public static bool Compare<T>(IList<T> list1, IList<T> list2) where T : IEquatable<T>
		{
			if (list1 == null || list2 == null)
			{
				return false;
			}
			if (list1.Count != list2.Count)
			{
				return false;
			}
			for (int i = 0; i < list1.Count; i++)
			{
				if (!list1[i].Equals(list2[i]))
				{
					return false;
				}
			}
			return true;
		}

		public static bool Compare<T>(T[] list1, T[] list2) where T : IEquatable<T>
		{
			if (list1 == null || list2 == null)
			{
				return false;
			}
			if (list1.Length != list2.Length)
			{
				return false;
			}
			for (int i = 0; i < list1.Length; i++)
			{
				if (!list1[i].Equals(list2[i]))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The result takes array1's element type, with array2's elements placed right after
		/// array1's.
		/// </summary>
		public static Array Add(this Array array1, Array array2)
		{
			Array sumarray = Array.CreateInstance(array1.GetType().GetElementType(), array1.Length + array2.Length);
			Array.Copy(array1, 0, sumarray, 0, array1.Length);
			Array.Copy(array2, 0, sumarray, array1.Length, array2.Length);
			return sumarray;
		}

		public static byte[] Add(this byte[] array1, byte[] array2)
		{
			byte[] sumarray = new byte[array1.Length + array2.Length];
			Array.Copy(array1, 0, sumarray, 0, array1.Length);
			Array.Copy(array2, 0, sumarray, array1.Length, array2.Length);
			return sumarray;
		}

		/// <summary>
		/// Returns a new list, so neither input list is changed.
		/// </summary>
		public static List<T> Add<T>(this List<T> list1, List<T> list2)
		{
			List<T> newlist = new List<T>(list1);
			newlist.AddRange(list2);
			return newlist;
		}

		/// <summary>
		/// Splits on commas and silently drops pieces that fail to parse, e.g. "1,x,3" gives [1,3];
		/// TryParse accepts surrounding spaces, so "1, 2" gives [1,2]. Null or empty input returns
		/// null, not an empty array.
		/// </summary>
		public static int[] ConvertStringToIntArray(this string s)
		{
			if (s == null || s.Length == 0)
			{
				return null;
			}
			string[] strArray = s.Split(new char[]{ ',' });
			List<int> intArray = new List<int>();
			for (int n = 0; n < strArray.Length; n++)
			{
				int val;
				if (Int32.TryParse(strArray [n], out val))
				{
					intArray.Add(val);
				}
			}
			return intArray.ToArray();
		}

		/// <summary>
		/// Reads little-endian 32-bit values and ignores trailing bytes beyond a multiple of four,
		/// e.g. {1,0,0,0,2,1,0,0,9} gives {1,258}. Fewer than 4 bytes returns null.
		/// </summary>
		public static int[] ConvertByteArrayToIntArray(byte[] byteArray)
		{
			if (byteArray == null || byteArray.Length < 4)
			{
				return null;
			}
			int[] intArray = new int[byteArray.Length / 4];
			for (int i = 0; i < intArray.Length; i++)
			{
				intArray[i] = byteArray[i * 4] + (byteArray[(i * 4) + 1] << 8) + (byteArray[(i * 4) + 2] << 16) + (byteArray[(i * 4) + 3] << 24);
			}
			return intArray;
		}

		/// <summary>
		/// Inverse of ConvertByteArrayToIntArray: each int becomes four bytes, lowest byte first.
		/// </summary>
		public static byte[] ConvertIntArrayToByteArray(int[] intArray)
		{
			if (intArray == null)
			{
				return null;
			}
			byte[] byteArray = new byte[intArray.Length * 4];
			for (int i = 0; i < byteArray.Length / 4; i++)
			{
				byteArray[i * 4] = (byte)intArray[i];
				byteArray[(i * 4) + 1] = (byte)(intArray[i] >> 8);
				byteArray[(i * 4) + 2] = (byte)(intArray[i] >> 16);
				byteArray[(i * 4) + 3] = (byte)(intArray[i] >> 24);
			}
			return byteArray;
		}

		/// <summary>
		/// Maps each byte to the char with the same code (0 to 255); no text encoding such as UTF-8
		/// is decoded.
		/// </summary>
		public static string ConvertByteArrayToString(byte[] byteArray)
		{
			if (byteArray == null)
			{
				return "";
			}
			StringBuilder textBuilder = new StringBuilder(byteArray.Length);
			for (int i = 0; i < byteArray.Length; i++)
			{
				textBuilder.Append((char)byteArray[i]);
			}
			return textBuilder.ToString();
		}

		/// <summary>
		/// Returns the input array itself when index is out of range, the array is null or it has
		/// one element, so a single element is never removed. Otherwise [a,b,c] with index 1 gives
		/// [a,c].
		/// </summary>
		public static T[] RemoveIndex<T>(T[] originalArray, int index)
		{
			if (index < 0 || originalArray == null || index >= originalArray.Length || originalArray.Length <= 1)
			{
				return originalArray;
			}
			T[] shortenedArray = new T[originalArray.Length - 1];
			for (int i = 0; i < index; i++)
			{
				shortenedArray[i] = originalArray[i];
			}
			for (int i = index; i < shortenedArray.Length; i++)
			{
				shortenedArray[i] = originalArray[i + 1];
			}
			return shortenedArray;
		}

		/// <summary>
		/// Bit pos sits in byte pos/8 at bit pos%8, lowest bit first; pos 10 sets mask 0x04 in
		/// byteArray[1].
		/// </summary>
		public static void SetBitInByteArray(byte[] byteArray, int pos, bool val)
		{
			int index = pos / 8;
			if (index >= byteArray.Length)
			{
				throw new IndexOutOfRangeException("SetBitInByteArray invalid pos=" + pos + " index, byteArray.Length=" + byteArray.Length);
			}
			if (val)
			{
				byteArray[index] |= (byte)(1 << (pos % 8));
			}
			else
			{
				byteArray[index] &= (byte)~(1 << (pos % 8));
			}
		}

		public static bool GetBitInByteArray(byte[] byteArray, int pos)
		{
			int index = pos / 8;
			if (index >= byteArray.Length)
			{
				throw new IndexOutOfRangeException("SetBitInByteArray invalid pos=" + pos + " index, byteArray.Length=" + byteArray.Length);
			}
			return (byteArray[index] & (1 << (pos % 8))) != 0;
		}

		/// <summary>
		/// Needs ceil(n/8) bytes: 8 bools give 1 byte and 9 give 2, while an empty array still
		/// gives one zero byte.
		/// </summary>
		public static byte[] BuildCompressedByteArrayFromBoolArray(bool[] boolArray)
		{
			byte[] result = new byte[1 + ((boolArray.Length - 1) / 8)];
			for (int i = 0; i < boolArray.Length; i++)
			{
				SetBitInByteArray(result, i, boolArray[i]);
			}
			return result;
		}

		/// <summary>
		/// The length of boolArray decides how many bits are read; a byte array that is too short
		/// throws from GetBitInByteArray.
		/// </summary>
		public static void FillBoolArrayFromCompressedByteArray(bool[] boolArray, byte[] byteArray)
		{
			for (int i = 0; i < boolArray.Length; i++)
			{
				boolArray[i] = GetBitInByteArray(byteArray, i);
			}
		}

		public static bool AreCollectionsEqual<T>(IEnumerable<T> collection1, IEnumerable<T> collection2)
		{
			return AreCollectionsEqual(collection1, collection2, EqualityComparer<T>.Default);
		}

		/// <summary>
		/// Order-sensitive pairwise comparison; both enumerators must end together, since a longer
		/// collection leaves next1 and next2 different and returns false.
		/// </summary>
		public static bool AreCollectionsEqual<T>(IEnumerable<T> collection1, IEnumerable<T> collection2, IEqualityComparer<T> equalityComparer)
		{
			if (collection1 == null)
			{
				throw new ArgumentNullException("collection1");
			}
			if (collection2 == null)
			{
				throw new ArgumentNullException("collection2");
			}
			if (equalityComparer == null)
			{
				throw new ArgumentNullException("equalityComparer");
			}
			using (IEnumerator<T> enumerator1 = collection1.GetEnumerator())
			{
				using (IEnumerator<T> enumerator2 = collection2.GetEnumerator())
				{
					bool next1, next2;
					while (true)
					{
						next1 = enumerator1.MoveNext();
						next2 = enumerator2.MoveNext();
						if (!next1)
						{
							break;
						}
						if (!next2)
						{
							break;
						}
						if (!equalityComparer.Equals(enumerator1.Current, enumerator2.Current))
						{
							return false;
						}
					}
					return next1 == next2;
				}
			}
		}

		/// <summary>
		/// For an ICollection it copies via Count and CopyTo; any other sequence is buffered
		/// through a List first.
		/// </summary>
		public static T[] ToArray<T>(IEnumerable<T> collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}
			ICollection<T> asCollection = (collection as ICollection<T>);
			if (asCollection != null)
			{
				T[] array = new T[asCollection.Count];
				asCollection.CopyTo(array, 0);
				return array;
			}
			else
			{
				return new List<T>(collection).ToArray();
			}
		}

		/// <summary>
		/// As an iterator, its body runs only when enumeration starts, so a null collections throws
		/// on the first MoveNext, not at the call.
		/// </summary>
		public static IEnumerable<T> ConcatenateCollections<T>(IEnumerable<T>[] collections)
		{
			if (collections == null)
			{
				throw new ArgumentNullException("collections");
			}
			for (int i = 0; i < collections.Length; i++)
			{
				foreach (var item in collections[i])
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// Uses Count directly for an ICollection; any other sequence is enumerated in full.
		/// </summary>
		public static int Count<T>(IEnumerable<T> collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection", "Unable to count number of items if no valid collection was given");
			}
			ICollection<T> col = collection as ICollection<T>;
			if (col != null)
			{
				return col.Count;
			}
			int count = 0;
			foreach (var item in collection)
			{
				if (item.GetType() != null)
				{
					count++;
				}
			}
			return count;
		}

		public static int CountEqual<T>(IEnumerable<T> collection, T find)
		{
			return CountEqual(collection, find, EqualityComparer<T>.Default);
		}

		public static int CountEqual<T>(IEnumerable<T> collection, T find, IEqualityComparer<T> equalityComparer)
		{
			if (collection == null)
			{
				throw new ArgumentException("collection");
			}
			if (equalityComparer == null)
			{
				throw new ArgumentNullException("equalityComparer");
			}
			int count = 0;
			foreach (var item in collection)
			{
				if (equalityComparer.Equals(item, find))
				{
					count++;
				}
			}
			return count;
		}

        /// <summary>
        /// True only for a non-null array and 0 &lt;= arrayIndex &lt; Length.
        /// </summary>
        public static bool IsValidIndex(int arrayIndex, Array anyArray)
        {
            return anyArray != null && arrayIndex < anyArray.Length && arrayIndex > -1;
        }

		/// <summary>
		/// Removes and returns the last item, giving stack-like use of a List; an empty list
		/// throws.
		/// </summary>
		public static T Pop<T>(this List<T> list)
		{
			if (list.Count == 0)
			{
				throw new Exception("The list is empty!");
			}
			T value = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
			return value;
		}
	}
}
