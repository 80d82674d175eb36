using System;
using System.Collections.Generic;
using Android.Runtime;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem
{
	/// <summary>
	/// Base of every content class (images, sounds, meshes, xml). The content manager gives each
	/// content its ContentData by name; the native data loaded from its file is shared with all
	/// contents of the same file. When the file is missing or fails to load, the fallback data
	/// of the content type is used instead.
	/// </summary>
	[Preserve(AllMembers = true)]
	public abstract class Content : IDisposable
	{
		#region Fields
		/// <summary>
		/// Entry of the content index this content uses.
		/// </summary>
		protected internal ContentData data;

		/// <summary>
		/// Set while the loading of this content waits for the next ContentManager.Run.
		/// </summary>
		internal bool loadInRun;

		private bool isLoaded;
		#endregion

		#region Properties
		public string Name
		{
			get
			{
				return data.Name;
			}
		}

		public ContentType Type { get; private set; }

		/// <summary>
		/// The native data in use, null until loaded.
		/// </summary>
		public object CachedData { get; protected set; }
		#endregion

		#region Constructors
		/// <summary>
		/// With setLoadInRun the data is loaded by the next ContentManager.Run (or an earlier
		/// Load), otherwise on first use.
		/// </summary>
		protected Content(string setName, ContentType setType, bool setLoadInRun)
		{
			Type = setType;
			ContentManager manager = ContentManager.Instance;
			data = manager.GetContentData(this, setName, setType);
			loadInRun = setLoadInRun;
			lock (manager.usedContentClasses)
				manager.usedContentClasses.Add(this);
		}
		#endregion

		#region Methods
		/// <summary>
		/// Loads the data unless it was loaded already.
		/// </summary>
		public void Load()
		{
			if (!isLoaded)
				ForceLoad();
		}

		/// <summary>
		/// Loads the data now: the shared native data of the file if another content loaded it,
		/// else the file, else the fallback data of this content type.
		/// </summary>
		public void ForceLoad()
		{
			loadInRun = false;
			ContentManager manager = ContentManager.Instance;
			object nativeData = null;
			string filename = data.LocalFilePath;
			if (!string.IsNullOrEmpty(filename))
			{
				lock (manager.alreadyLoadedNativeData)
				{
					NativeData sharedData;
					if (manager.alreadyLoadedNativeData.TryGetValue(filename, out sharedData) && sharedData.data != null)
					{
						if (!sharedData.usedContents.Contains(this))
							sharedData.usedContents.Add(this);
						nativeData = sharedData.data;
					}
					else
					{
						try
						{
							nativeData = LoadData(filename);
						}
						catch (Exception ex)
						{
							Log.Warning("Failed to load content '" + Name + "' from '" + filename + "': " + ex.Message, false);
						}
						if (nativeData != null)
							manager.alreadyLoadedNativeData[filename] = new NativeData(nativeData, this);
					}
				}
			}
			if (nativeData == null)
			{
				data.FailedToLoad = true;
				lock (manager.cachedFallbackData)
					if (!manager.cachedFallbackData.TryGetValue(Type, out nativeData))
					{
						nativeData = LoadFallbackData();
						if (nativeData != null)
							manager.cachedFallbackData.Add(Type, nativeData);
					}
			}
			CachedData = nativeData;
			isLoaded = true;
			UpdateData(nativeData);
		}

		/// <summary>
		/// Looks the name up again (e.g. for another language) and loads the data it now points to.
		/// </summary>
		public void ForceReload()
		{
			ContentManager.Instance.RemoveContentClass(this);
			data = ContentManager.Instance.GetContentData(this, Name, Type);
			lock (ContentManager.Instance.usedContentClasses)
				ContentManager.Instance.usedContentClasses.Add(this);
			ForceLoad();
		}

		/// <summary>
		/// Frees the native data of this content; the next Load loads it again.
		/// </summary>
		internal void DisposeInternalData(object nativeData)
		{
			DisposeData(nativeData);
			CachedData = null;
			isLoaded = false;
		}

		public virtual void Dispose()
		{
			ContentManager.Instance.RemoveContentClass(this);
		}

		public static void WarnInvalidVersion(string contentName, int expectedVersion, int foundVersion)
		{
			Log.Warning("Unable to load '" + contentName + "': version " + foundVersion + " is not supported, expected version " +
				expectedVersion + ".", false);
		}

		public override string ToString()
		{
			return GetType().Name + " Name=" + Name + ", Type=" + Type;
		}
		#endregion

		#region Abstract and virtual methods
		/// <summary>
		/// Loads the native data from the given content file.
		/// </summary>
		protected abstract object LoadData(string filename);

		/// <summary>
		/// Native data used when the content file is missing or broken, shared by all contents of
		/// the type.
		/// </summary>
		protected abstract object LoadFallbackData();

		/// <summary>
		/// Called with the native data whenever it was (re)loaded.
		/// </summary>
		protected virtual void UpdateData(object nativeData)
		{
		}

		protected virtual void DisposeData(object nativeData)
		{
		}
		#endregion
	}
}
