using System;
using System.Collections.Generic;
using System.Linq;

namespace Delta.Utilities.Helpers
{
	/// <summary>
	/// Caches data (speeds up the usage). IMPORTANT: new custom delegate must be created for every different method call, so that C# can differentiate!
	/// </summary>
	public class Cache<inputType, outputType>
	{
		#region Cache containers
		
		/// <summary>
		/// Holds stuff, even when static is constructed (dictionaries hold arrays)
		/// </summary>
		static readonly Dictionary<CustomCodeDelegate, CachedData> cachedDataHelpers = new Dictionary<CustomCodeDelegate, CachedData>();

		/// <summary>
		/// If that many cache entries are reached, a warning will be thrown.
		/// </summary>
		internal const int WarningTooMuchCacheEntries = 50000;

		/// <summary>
		/// If that many cache entries are reached, the cache for this call will be killed (automatically).
		/// </summary>
		internal const int ErrorKillCacheWhenReaching = 100000;
		
		/// <summary>
		/// If that many cached data objects are created, a warning will be thrown.
		/// </summary>
		internal const int WarningTooMuchCacheListsGenerated = 500;
		#endregion

		#region Public methods
		#region Standard calls

		/// <summary>
		/// Give the input (the data you have), give your timeTillNextFlush(), the name of the input and the delegate to the custom code, and receive the adapted data for the next call! If the substracted (DateTime.Now - lastFlushed) is bigger than the specified amount, all inputs for this method will be forgotten.
		/// </summary>
		public static outputType GetCachedData(inputType input, TimeSpan timeTillNextFlush, string inputDataName, CustomCodeDelegate customCode)
		{
			CachedData cachedData;

			// The delegate is the key, and delegates compare equal by method and target. A lambda
			// whose closure object differs on each call therefore gets a new CachedData every
			// time.
			if (!cachedDataHelpers.TryGetValue(customCode, out cachedData)) //not yet created
			{
				try
				{
					// The new CachedData is assigned before Add runs. If another thread added the
					// key first, the empty catch swallows the duplicate-key exception and this
					// call uses its own unstored instance.
					lock (cachedDataHelpers) //yes, outer lock looks weird, but has to stay for this line of code!
						cachedDataHelpers.Add(customCode, cachedData = new CachedData(customCode, timeTillNextFlush, inputDataName));
				}
				catch
				{
				}
			}

			return cachedData.Get(input); //retrieves and stores the cache (or refreshes it, if over the time span or just forwards call if not cached yet)
		}

		/// <summary>
		/// Give the data you have, your flushhours, the name of the input and the custom code to check for this data and receive the new data.
		/// </summary>
		public static outputType GetCachedData(inputType input, int hours, string inputDataName, CustomCodeDelegate customCode)
		{
			CachedData cachedData;

			if (!cachedDataHelpers.TryGetValue(customCode, out cachedData) || cachedData == null) //not yet created
			{
				try
				{
					lock (cachedDataHelpers)
						cachedDataHelpers.Add(customCode, cachedData = new CachedData(customCode, new TimeSpan(hours, 0, 0), inputDataName));
				}
				catch
				{
				}
			}

			return cachedData.Get(input); //retrieves and stores the cache (or refreshes it, if over the time span or just forwards call if not cached yet)
		}

		/// <summary>
		/// Give the data you have, the name of the input and the custom code to receive the adapted data for the next call. Using the default flush time of Cache.DefaultFlushHours
		/// </summary>
		public static outputType GetCachedData(inputType input, string inputDataName, CustomCodeDelegate customCode)
		{
			return GetCachedData(input, DefaultFlushHours, inputDataName, customCode); //Set in public var
		}

		/// <summary>
		/// Give the data you have and the custom code to check for this data and receive the new data. Using the default flush time of Cache.DefaultFlushHours and no name for the data
		/// </summary>
		public static outputType GetCachedData(inputType input, CustomCodeDelegate customCode)
		{
			// An empty name matches KillCachedData calls made with an empty name.
			return GetCachedData(input, DefaultFlushHours, "", customCode); //Set in public var
		}
		#endregion
		#endregion

		#region CachedData class

		/// <summary>
		/// A proper cache object containing data and functions.
		/// </summary>
		class CachedData
		{
			/// <summary>
			/// Static members are per closed generic type, so each inputType/outputType pair has
			/// its own counter and its own cachedDataHelpers dictionary.
			/// </summary>
			static internal int NumberOfCachesGenerated = 0;

			/// <summary>
			/// The data stored
			/// </summary>
			public readonly Dictionary<inputType, outputType> data = new Dictionary<inputType, outputType>();
			
			/// <summary>
			/// The code that will be executed to retrieve the outputted data
			/// </summary>
			public readonly CustomCodeDelegate customCode;
			
			/// <summary>
			/// The time interval to invalidate entire cache object when exceeding
			/// </summary>
			public readonly TimeSpan timeTillNextFlush;
			
			/// <summary>
			/// The time where the last flush shot place
			/// </summary>
			public DateTime lastTimeFlushed = DateTime.Now;

			/// <summary>
			/// The name of the input data type. I.e. when input is DateTime, name could be date.
			/// </summary>
			public readonly string inputDataName;

			/// <summary>
			/// The number of added cache entries, after reaching a warning limit, a warning is thrown 
			/// </summary>
			public int addedCacheEntries = 0;
			
			/// <summary>
			/// The number of updated cache entries, after reaching a warning limit, a warning is thrown 
			/// </summary>
			public int updatedCacheEntries = 0;

			/// <summary>
			/// The constructor.
			/// </summary>
			/// <param name="setCustomCode"></param>
			/// <param name="setTimeTillNextFlush"></param>
			/// <param name="setInputDataName"></param>
			public CachedData(CustomCodeDelegate setCustomCode, TimeSpan setTimeTillNextFlush, string setInputDataName)
			{
				customCode = setCustomCode;
				timeTillNextFlush = setTimeTillNextFlush;
				inputDataName = setInputDataName;

				NumberOfCachesGenerated++;

				// The counter is reset after warning, so the warning repeats once per 500
				// constructions. Every construction counts, including instances whose dictionary
				// Add failed.
				if (NumberOfCachesGenerated >= WarningTooMuchCacheListsGenerated)
				{
					NumberOfCachesGenerated = 0;

					Log.Warning("Too many cache lists (over " + WarningTooMuchCacheListsGenerated + ") were generated, there seems to be a anonymous delegate generation problem!\n\nInputDataName=" + inputDataName + ", Method=" + customCode.Method.Name, false);
				}
			}

			/// <summary>
			/// Adds a new data to the cache.
			/// </summary>
			/// <param name="input"></param>
			/// <param name="value"></param>
			public void Add(inputType input, outputType value)
			{
				lock (data)
				{
					if (!data.ContainsKey(input))
					{
						try
						{
							data.Add(input, value);
						}
						catch
						{
						}

						// This counter increases even if the swallowed Add threw.
						addedCacheEntries++;
					}
					else //update existing cache entry
					{
						data[input] = value;

						updatedCacheEntries++;
					}
				}

				int addedOrUpdatedCacheEntries = addedCacheEntries + updatedCacheEntries;

				// Counts include updates, so they can exceed the real entry count. The warning
				// fires only when the sum hits exactly 50000. At 60000 added plus 40000 updated
				// the cache is cleared, even with 60000 entries held.
				if (addedOrUpdatedCacheEntries == WarningTooMuchCacheEntries || addedOrUpdatedCacheEntries >= ErrorKillCacheWhenReaching)
				{
					Log.Warning("Reached " + addedOrUpdatedCacheEntries + " added or updated cache entries (added: " + addedCacheEntries + ", updated: " + updatedCacheEntries + "). " + (addedOrUpdatedCacheEntries == WarningTooMuchCacheEntries ? "This should not happen and the cache will be completely cleared when reaching " + ErrorKillCacheWhenReaching + " entries!" : "The cache will now be cleared to prevent performance impacts!") + 
						"\nInputDataName=" + inputDataName + ", Method=" + customCode.Method.Name + 
						", NumberOfCachesGenerated=" + NumberOfCachesGenerated + ", LastTimeFlushed=" + lastTimeFlushed + " (next in +" + timeTillNextFlush + ")", false);

					if (addedOrUpdatedCacheEntries >= ErrorKillCacheWhenReaching)
					{
						Clear();
					}
				}
			}

			/// <summary>
			/// Removes an entry from the cache.
			/// </summary>
			/// <param name="input"></param>
			public void Remove(inputType input)
			{
				// Dictionary.Remove throws on a null key, so null is skipped.
				if (input != null)
				{
					lock (data)
					{
						data.Remove(input);
					}
				}
			}
			
			/// <summary>
			/// Removes everything from the cache.
			/// </summary>
			void Clear()
			{
				lock (data)
				{
					data.Clear();

					lastTimeFlushed = DateTime.Now;

					addedCacheEntries = 0;
					updatedCacheEntries = 0;
				}

				// The forced collection runs after the lock is released, so other threads are not
				// held during it.
				GC.Collect();
			}

			/// <summary>
			/// Gets the data and handles all the caching code.
			/// </summary>
			public outputType Get(inputType input)
			{
				// Null input never reaches customCode or the dictionary, whose keys cannot be
				// null.
				if (input == null)
					return default(outputType);

				// The whole cache is dropped once elapsed time exceeds the span, not per entry.
				// Clear resets lastTimeFlushed, so with the default of 20 hours the next flush is
				// 20 hours after this one.
				if (DateTime.Now - lastTimeFlushed > timeTillNextFlush) //needs flush
				{
					Clear();
				}

				outputType cachedData;
				
				if (data.TryGetValue(input, out cachedData)) //return cached data
				{
					return cachedData;
				}
				else //create new cached data
				{
					// customCode runs outside the lock. Two threads missing the same input can
					// both compute it, and the later one takes the update path in Add.
					cachedData = customCode(input);

					Add(input, cachedData);

					return cachedData;
				}
			}
		}
		#endregion
		#region Public

		public delegate outputType CustomCodeDelegate(inputType input);

		/// <summary>
		/// The flush hours to be used when not specified explicitly.
		/// </summary>
		public const int DefaultFlushHours = 20;
		#endregion
		
		/// <summary>
		/// The entry is removed from every cache registered under this name, whatever its delegate.
		/// Any exception silently ends the loop and leaves later caches untouched.
		/// </summary>
		public static void KillCachedData(inputType input, string inputDataName)
		{
			try
			{
				foreach (CachedData entry in cachedDataHelpers.Values)
				{
					if (entry.inputDataName == inputDataName)
					{
						entry.Remove(input);
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Later calls build fresh CachedData objects with new flush timers.
		/// </summary>
		public static void Dispose()
		{
			cachedDataHelpers.Clear();
		}
	}
}
