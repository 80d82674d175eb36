using System;
using System.Collections.Generic;
using Android.Runtime;
using Delta.ContentSystem.Xml;
using BralaVan;
using BralaVan.Dynamic;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Graphics;
using Delta.Utilities.Helpers;
// ReSharper disable BuiltInTypeReferenceStyle
#pragma warning disable 1591 //Missing XML comment for publicly visible type or member

namespace Delta.ContentSystem
{
	/// <summary>
	/// Manages content resources referenced by their name, caches and loads them when needed.
	/// If the same resource is binded to multiple content classes, the resource will only be
	///	loaded once. Also supports multiple languages.
	/// </summary>
	[Preserve(AllMembers = true)]
	public abstract class ContentManager : DynamicModule, IDisposable
	{
		#region ContentList
		/// <summary>
		/// The language used as the second choice in GetContentData when the current language has
		/// no entry.
		/// </summary>
		protected const string English = "English";

		public static bool IgnoreNoContentForContentServer;
		/// <summary>Skips loading some of the pixels in dds so, for x=0
		/// a 1024*1024 pixel dds will only have 512*512 pixels instead because of how dds is indexed.</summary>
		public static int SkipMipLevels;
		public static ContentManager contentManagerInstance;

		internal Dictionary<string, NativeData> alreadyLoadedNativeData = new Dictionary<string, NativeData>();
		protected Dictionary<string, List<ContentData>> contentDataDictionary = new Dictionary<string, List<ContentData>>(StringComparer.InvariantCultureIgnoreCase);
		protected internal List<Content> usedContentClasses = new List<Content>();
		internal Dictionary<ContentType, object> cachedFallbackData = new Dictionary<ContentType, object>();
		protected string projectName;
		#endregion

		#region ContentManager
		/// <summary>
		/// The content list is loaded through an abstract method while the base constructor is
		/// still running, so derived overrides must not rely on their own constructor having run
		/// yet.
		/// </summary>
		protected ContentManager()
			: base("ContentManager", typeof(Application))
		{
			projectName = Application.ProjectName;

			Settings.LanguageChanged += OnLanguageChanged;

			LoadContentList("Content");
		}

		/// <summary>
		/// The finalizer calls Dispose again, which also forces a GC from inside finalization.
		/// </summary>
		~ContentManager()
		{
			Dispose();
		}

		protected abstract void LoadContentList(string localContentPath);

		/// <summary>
		/// Loads the settings defaults from the "Settings" XML content once, and only while
		/// Settings are still uncreated.
		/// </summary>
		private void CheckSettings()
		{
			if (!Settings.IsUncreated)
				return; // Already loaded

			// Load default settings if there is any in the content folder
			if (this.contentDataDictionary.ContainsKey("Settings"))
			{
				XmlContent defaultSettings = new XmlContent("Settings");
				Settings.SetContentDefaults(defaultSettings.XmlData);
				defaultSettings.Dispose();
			}
		}
		#endregion

		#region PreloadAll
		/// <summary>
		/// Loads content that is flagged loadInRun or that has no cached data yet, forcing it in
		/// without waiting for Run.
		/// </summary>
		public static void PreloadAll()
		{
			// This is necessary for some devices because of driver issues, bug in older Android Frameworks for GLESGraphicInterface
			foreach (Content content in Instance.usedContentClasses)
			{
				if (content.loadInRun || content.CachedData == null)
					content.ForceLoad();
			}
		}
		#endregion

		#region KillUnusedContent
		public static void KillUnusedContent()
		{
			Instance.TryToKillUnusedContent();
		}

		private void TryToKillUnusedContent()
		{
		}
		#endregion

		#region Instance
		public static ContentManager Instance
		{	// Get the instance of the content manager
			get
			{
				// Created lazily through the Factory on first access. If no module can be created,
				// Application.Error is called.
				if (contentManagerInstance == null)
				{
					contentManagerInstance = Factory.Create<ContentManager>();
					if (contentManagerInstance == null)
						Application.Error("The application will quit now because no ContentManager module is available, it is impossible to start the content manager system. Please provide a content manager module (default one is Delta.ContentSystem.Client).");
				}
				return contentManagerInstance;
			}
		}
		#endregion

		#region NumberOfContentFiles
		public int NumberOfContentFiles
		{	// Number of content files in the language of the current session
			get
			{
				int count = 0;
				// Counts entries of every language, not only the current one, because each list
				// holds all languages of a name.
				foreach (List<ContentData> list in contentDataDictionary.Values)
				{
					count += list.Count;
				}
				return count;
			}
		}
		#endregion

		#region LoadedContentFiles
		public int LoadedContentFiles
		{	// Number of content that are currently loaded on the graphics card
			get
			{
				int loadedContents = 0;

				// Get all loaded content
				foreach (NativeData nativeData in alreadyLoadedNativeData.Values)
				{
					foreach (Content c in nativeData.usedContents)
					{
						loadedContents++;
					}
				}

				return loadedContents;
			}
		}
		#endregion

		#region TotalLoadedContentSize
		public int TotalLoadedContentSize
		{	// Size of all loaded content files to c++ memory usage
			get
			{
				int loadedSize = 0;

				// Get all loaded content
				foreach (NativeData nativeData in alreadyLoadedNativeData.Values)
				{
					// Each NativeData buffer is counted once, using the FileSize of its first
					// user, even when several contents share it.
					if (nativeData.usedContents.Count > 0)
						loadedSize += nativeData.usedContents[0].data.FileSize;
				}

				return loadedSize;
			}
		}
		#endregion

		#region TotalLoadedContentInMb
		public static int TotalLoadedContentInMb
		{	// Size of all loaded content files to c++ memory usage
			get
			{
				// 1048576 = 1024 * 1024, so the result is whole megabytes rounded down, for
				// example 3,500,000 bytes gives 3.
				return Instance.TotalLoadedContentSize / 1048576;
			}
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Frees every non-Music NativeData buffer and keeps only the streamed Music entries, with
		/// their data set to null.
		/// </summary>
		public virtual void Dispose()
		{
			usedContentClasses.Clear();
			Cache<ContentType, List<ContentData>>.Dispose();

			Dictionary<string, NativeData> newLoadedDictionary = new Dictionary<string, NativeData>();
			foreach (KeyValuePair<string, NativeData> key in alreadyLoadedNativeData)
			{
				NativeData nativeData = key.Value;

				bool first = true;
				object anyData = null;
				bool wasStreamedContent = false;
				foreach (Content content in nativeData.usedContents)
				{
					if (content.Type != ContentType.Music)
					{
						content.data.FailedToLoad = false;
						if (first)
						{
							// Only the first user receives the real buffer, and the later users
							// get null, so a shared buffer is disposed once.
							anyData = content.CachedData;
							first = false;
						}
						content.DisposeInternalData(anyData);
						anyData = null;
					}
					else
					{
						wasStreamedContent = true;
					}
				}
				if (wasStreamedContent)
				{	// data has been disposed already twice, skip it now for streams
					nativeData.data = null;
					if (!newLoadedDictionary.ContainsKey(key.Key)) // as an error check (no exception)
						newLoadedDictionary.Add(key.Key, key.Value);
				}
			}
			alreadyLoadedNativeData = newLoadedDictionary;

			cachedFallbackData.Clear();
			// Collects and waits for finalizers so the freed buffers are released before anything
			// is reloaded.
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}
		#endregion

		#region Reload
		public virtual void Reload()
		{
			Dispose();
			LoadContentList("Content");
		}
		#endregion

		protected virtual void OnLanguageChanged()
		{
			// Groups the contents by their ContentData, but nothing reads this grouping later;
			// every language-dependent content is reloaded one by one.
			Dictionary<ContentData, List<Content>> alreadyReloadDataDictionary = new Dictionary<ContentData, List<Content>>();
			foreach (Content content in usedContentClasses)
			{
				if (content.data.IsLanguageDependant)
				{
					// Check if we already reloaded the same data and any old NativeData
					List<Content> contentList;
					if (!alreadyReloadDataDictionary.TryGetValue(content.data, out contentList))
					{
						contentList = new List<Content>();
						alreadyReloadDataDictionary.Add(content.data, contentList);
					}
					contentList.Add(content);
					content.ForceReload();
				}
			}
		}

		/// <summary>Checks for outdated data and reloads them.</summary>
		protected virtual ContentData CheckIfContentIsStillUpToDate(ContentData data)
		{
			return data;
		}

		#region GetContentData
		protected internal virtual ContentData GetContentData(Content contentClass, string name, ContentType type)
		{	// Called for every Content class when a name is changed
			// A null, empty or "<...>" name produces fallback data that is never stored in the
			// dictionary. For images the angle brackets are stripped, so "<Foo>" gives the
			// LocalFilePath "Foo".
			if (string.IsNullOrEmpty(name) || name == "" || name.StartsWith("<"))
			{	// Use fallback data
				if (name == null) 
					name = "";

				// <Fallback>
				string specialFallbackData = "";
				if (type == ContentType.Image)
				{	// Use images as fallback if there is no content path pointing to that image
					string fallback = name.Replace("<", "").Replace(">", "");

					specialFallbackData = fallback;
				}				

				// For pixel size: Bigger sizes like for (1024*1024) break so many OpenGL devices at the moment, while the client does not profit from bigger images (rather larger memory costs).
				ContentData data = new ContentData(name, type, English, specialFallbackData, projectName, false, 0, DateTime.Now);
				if (type == ContentType.Image)
				{

					BlendMode blendMode = BlendMode.Translucency;
					// Render targets are matched by the class name, and they get Opaque blending
					// instead of Translucency.
					if (contentClass.GetType().Name.Contains("RenderToTexture"))
						blendMode = BlendMode.Opaque; // Client: RenderToTexture options are: Opaque or Additive at the moment, enum BlendMode for more possible options
					// A 4x4 pixel size, no filtering and full UV, with no animation.
					data.SetImageMetaData(new Size(4, 4), blendMode, false, Rectangle.One, Rectangle.One, 0, 0, null);
				}
				return data;
			}

			List<ContentData> dataList = null;
			// Looks for the current language first, then English. Returns null when neither exists
			// for this type.
			if (contentDataDictionary.TryGetValue(name, out dataList))
			{
				// First pass: try to find the current language
				foreach (ContentData data in dataList)
				{
					if (data.Type == type && data.Language == Settings.Language)
					{
						return CheckIfContentIsStillUpToDate(data);
					}
				}

				// Second pass: try to find English correlation
				if (Settings.Language != English)
				{
					foreach (ContentData data in dataList)
					{
						if (data.Type == type && data.Language == English)
						{
							return CheckIfContentIsStillUpToDate(data);
						}
					}
				}
			}
			return null;
		}
		#endregion

		#region GetAllContentDatasForAType
		/// <summary>For special intern usecases.</summary>
		/// <param name="contentType"></param>
		public static List<ContentData> GetAllContentDatasForAType(ContentType contentType)
		{
			// The result is cached per type and is only cleared by Dispose, so data added after
			// the first call is not seen until then.
			return Cache<ContentType, List<ContentData>>.GetCachedData(contentType, inputContentType =>
			{
				List<ContentData> dataDictionary = new List<ContentData>();

				foreach (List<ContentData> dataList in Instance.contentDataDictionary.Values)
				{
					foreach (ContentData data in dataList)
					{
						if (data.Type == inputContentType)
							dataDictionary.Add(data);
					}
				}

				return dataDictionary;
			});
		}
		#endregion

		#region GetImageAnimationFrameNames
		/// <summary>For special intern uscases.</summary>
		public static string[] GetImageAnimationFrameNames(string imageName)
		{
			// New special case handler, because server is dumb at the moment
			if (imageName.StartsWith("TopWallTexture"))
				imageName = "ChineseWall_" + imageName;

			// Cambodia
			if (imageName.StartsWith("CambodiaTree") || imageName.StartsWith("RuinCollumn") || imageName.StartsWith("CampodiaTree"))
				imageName = "Cambodia_" + imageName;

			// Temple
			if (imageName.StartsWith("OrnamenDiffuse"))
				imageName = "ShaolinTemple_" + imageName;

			// Arena
			if (imageName.StartsWith("ContainerRed"))
				imageName = "HamburgArena_" + imageName;
			
			// Harbor
			if (imageName.StartsWith("Harborparts"))
				imageName = "HamburgHabor_" + imageName;

			// Valley of the kings
			if (imageName.StartsWith("BodenTile") || imageName.StartsWith("PillarsDiffuse"))
				imageName = "Egypt_" + imageName;

			// Roman
			if (imageName.StartsWith("ChurchDoor"))
				imageName = "Piazza_" + imageName;

			// Moscow
			if (imageName.StartsWith("MarbleGround"))
				imageName = "MoscowMetro_" + imageName;

			// Stock
			if (imageName.StartsWith("blackDiffuseMedium"))
				imageName = "StockBuilding_" + imageName;

			// Rome
			if (imageName.StartsWith("ArenaDoor"))
				imageName = "RomeArena_" + imageName;

			// Venice
			if (imageName.StartsWith("Waterwall"))
				imageName = "Venice_" + imageName;

			// Tokyo
			if (imageName.StartsWith("ArcadeAutomat") || imageName.StartsWith("ArcadePillar"))
				imageName = "TokyoArena_" + imageName;

			if (imageName.StartsWith("Cityblock"))
				imageName = "TokyoTemple_" + imageName;

			List<ContentData> imageContentDatas = GetAllContentDatasForAType(ContentType.Image);

			foreach (ContentData imageContentData in imageContentDatas)
			{
				// An exact name match means a single image and is returned on its own.
				if (imageName.Compare(imageContentData.Name))
				{	// Fully matching name is not a animation
					return new[] { imageContentData.Name };
				}
			}

			// Is an image animation, find all images with the same name at the beginning
			List<string> imageAnimationNames = new List<string>();
			foreach (ContentData imageContentData in imageContentDatas)
			{
				// Animation frames are names that become equal to imageName once their trailing
				// digits are removed, for example "Fire1" and "Fire2" for "Fire".
				if (StringHelper.StartsWith(imageContentData.Name, imageName))
				{
					string number = imageContentData.Name.RemoveNumbersAtEnd();
					if (imageName.Compare(number))
					{
						imageAnimationNames.Add(imageContentData.Name);
					}
				}
			}

			// "GreyChecker" is expected to be missing, so no warning is logged for it.
			if (imageAnimationNames.Count == 0 && imageName != "GreyChecker")
				Log.Warning("Image or animation not found: " + imageName);

			return imageAnimationNames.ToArray();
		}
		#endregion

		#region RemoveContentClass
		/// <summary>
		/// Removes one content from the NativeData it shares. When a buffer has no users left, its
		/// data is disposed. Any exception is swallowed.
		/// </summary>
		internal void RemoveContentClass(Content contentClass)
		{	// Called when the reference counter goes to zero or no specific case
			try
			{	// Remove from NativeData
				bool somethingRemoved = false;
				foreach (NativeData nativeData in alreadyLoadedNativeData.Values)
				{
					bool removed = false;
					foreach (Content used in nativeData.usedContents)
					{
						if (ReferenceEquals(used, contentClass))
						{
							removed = true;
							break;
						}
					}
					if (removed)
					{
						nativeData.usedContents.Remove(contentClass);
						if (nativeData.usedContents.Count == 0)
						{
							contentClass.DisposeInternalData(nativeData.data);
							somethingRemoved = true; // Did disopse something
						}
					}
				}
				if (somethingRemoved)
				{
					// The loop breaks after one removal because changing the dictionary while
					// enumerating it throws. Only one empty entry is removed per call.
					foreach (string key in alreadyLoadedNativeData.Keys)
					{
						if (alreadyLoadedNativeData[key].usedContents.Count == 0)
						{
							alreadyLoadedNativeData.Remove(key);
							break;
						}
					}
				}

				usedContentClasses.Remove(contentClass);
			}
			catch { }
		}
		#endregion

		#region Run
		/// <summary>
		/// Applies the settings defaults first, then loads content that was deferred with
		/// loadInRun.
		/// </summary>
		public override void Run()
		{
			CheckSettings();

			// This is necessary for some devices because of driver issues, bug in older Android Frameworks for GLESGraphicInterface
			foreach (Content content in usedContentClasses)
			{
				if (content.loadInRun)
					content.ForceLoad();
			}
		}
		#endregion
	}
}
