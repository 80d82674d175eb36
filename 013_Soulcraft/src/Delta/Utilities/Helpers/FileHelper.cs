using System;
using System.IO;
using Android.Content.Res;

namespace Delta.Utilities.Helpers
{
	/// <summary>
	/// File access for the engine. Files are read from this machine's (or device's) file system;
	/// on Android, content that is not on the file system is read from the app's assets through
	/// AssetManager, which holds the files of the Content folder.
	/// </summary>
	public static class FileHelper
	{
		#region Constants
		private const string ContentFolder = "Content/";
		#endregion

		#region Public
		/// <summary>
		/// The app's assets, set by the activity when it starts; null where there are none.
		/// </summary>
		public static AssetManager AssetManager;
		#endregion

		#region Private
		private static string checkedSdCardDataPath;
		#endregion

		#region Methods
		public static bool Exists(string filePath)
		{
			return File.Exists(filePath);
		}

		/// <summary>
		/// File name with extension, without its folder: "Content/Units/Orc.xml" gives "Orc.xml".
		/// </summary>
		public static string GetFilename(string filePath)
		{
			return GetFilename(filePath, false);
		}

		public static string GetFilename(string filePath, bool cutExtension)
		{
			string filename = filePath.Replace('\\', '/');
			filename = filename.Substring(filename.LastIndexOf('/') + 1);
			return cutExtension ? CutExtension(filename) : filename;
		}

		/// <summary>
		/// The folder part of the path without a trailing slash; "" for a file name only.
		/// </summary>
		public static string GetDirectoryPath(string filePath)
		{
			int index = Math.Max(filePath.LastIndexOf('/'), filePath.LastIndexOf('\\'));
			return index < 0 ? "" : filePath.Substring(0, index);
		}

		/// <summary>
		/// Extension without the dot: "Orc.xml" gives "xml", a name without one gives "".
		/// </summary>
		public static string GetExtension(string filePath)
		{
			string filename = GetFilename(filePath);
			int index = filename.LastIndexOf('.');
			return index < 0 ? "" : filename.Substring(index + 1);
		}

		/// <summary>
		/// Removes the last extension: "Content/Orc.xml" gives "Content/Orc".
		/// </summary>
		public static string CutExtension(string filePath)
		{
			int dot = filePath.LastIndexOf('.');
			int slash = Math.Max(filePath.LastIndexOf('/'), filePath.LastIndexOf('\\'));
			return dot > slash ? filePath.Substring(0, dot) : filePath;
		}

		/// <summary>
		/// True for a bare file name with a name and an extension ("Orc.xml"), false for paths
		/// and names without an extension.
		/// </summary>
		public static bool IsFilenameOnly(string filename)
		{
			if (string.IsNullOrEmpty(filename) || filename.IndexOfAny(new[] { '/', '\\', ':' }) >= 0)
			{
				return false;
			}
			int dot = filename.LastIndexOf('.');
			return dot > 0 && dot < filename.Length - 1;
		}

		public static long GetFileSize(string filePath)
		{
			return File.Exists(filePath) ? new FileInfo(filePath).Length : 0;
		}

		/// <summary>
		/// Deletes the file if it is there; failures are logged, not thrown.
		/// </summary>
		public static void SafeDelete(string filePath)
		{
			try
			{
				if (File.Exists(filePath))
				{
					File.Delete(filePath);
				}
			}
			catch (Exception ex)
			{
				Log.Warning("Failed to delete '" + filePath + "': " + ex.Message, false);
			}
		}

		public static void Copy(string sourceFile, string destinationFile, bool overwrite)
		{
			File.Copy(sourceFile, destinationFile, overwrite);
		}

		/// <summary>
		/// Writes the text to the file, replacing what was there.
		/// </summary>
		public static void CreateTextFile(string filePath, string text)
		{
			File.WriteAllText(filePath, text);
		}

		/// <summary>
		/// The whole text of the file, also from the assets; a missing file throws.
		/// </summary>
		public static string GetText(string filePath)
		{
			using (StreamReader reader = new StreamReader(OpenFileAsStream(filePath, true)))
			{
				return reader.ReadToEnd();
			}
		}

		public static string ReadAllText(string filePath)
		{
			return File.ReadAllText(filePath);
		}

		public static Stream Open(string filePath, FileMode mode)
		{
			return Open(filePath, mode, mode == FileMode.Open ? FileAccess.Read : FileAccess.ReadWrite,
				FileShare.ReadWrite);
		}

		public static Stream Open(string filePath, FileMode mode, FileAccess access, FileShare share)
		{
			return Open(filePath, mode, access, share, false, 0);
		}

		public static Stream Open(string filePath, FileMode mode, FileAccess access, FileShare share,
			int bufferSize)
		{
			return Open(filePath, mode, access, share, false, bufferSize);
		}

		/// <summary>
		/// Opens the file. When it is not on the file system and loadFromArchive is set, a file
		/// that is only read comes from the assets instead. A bufferSize of 0 takes the default.
		/// </summary>
		public static Stream Open(string filePath, FileMode mode, FileAccess access, FileShare share,
			bool loadFromArchive, int bufferSize)
		{
			if (loadFromArchive && mode == FileMode.Open && access == FileAccess.Read &&
				!File.Exists(filePath) && AssetManager != null)
			{
				return OpenAsset(filePath);
			}
			return new FileStream(filePath, mode, access, share, bufferSize > 0 ? bufferSize : 4096);
		}

		/// <summary>
		/// Opens the file for reading, from the assets when it is not on the file system and
		/// useAssetManager is set. A missing file throws FileNotFoundException.
		/// </summary>
		public static Stream OpenFileAsStream(string filePath, bool useAssetManager)
		{
			return Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read, useAssetManager, 0);
		}

		/// <summary>
		/// The path of the data folder on the SD card, whether it can be used or not.
		/// </summary>
		public static string GetUncheckedSdCardDataPath()
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
				"Soulcraft", "files");
		}

		/// <summary>
		/// The SD card data folder when it exists or can be made, otherwise null. The answer is
		/// kept until ResetSdCardCheck.
		/// </summary>
		internal static string GetCheckedSdCardDataPath()
		{
			if (checkedSdCardDataPath == null)
			{
				try
				{
					checkedSdCardDataPath = Directory.CreateDirectory(GetUncheckedSdCardDataPath()).FullName;
				}
				catch (Exception ex)
				{
					Log.Warning("SD card is not available: " + ex.Message, false);
					checkedSdCardDataPath = "";
				}
			}
			return checkedSdCardDataPath.Length > 0 ? checkedSdCardDataPath : null;
		}

		/// <summary>
		/// Checks the SD card again on the next use, e.g. after the app was paused.
		/// </summary>
		public static void ResetSdCardCheck()
		{
			checkedSdCardDataPath = null;
		}

		/// <summary>
		/// The path inside the data folder for a relative file path.
		/// </summary>
		public static string GetSdCardPath(this string relativeFilePath)
		{
			return DirectoryHelper.GetBaseDataDirectory() + "/" + relativeFilePath.Replace('\\', '/').TrimStart('/');
		}

		/// <summary>
		/// Lets go of the assets when the app shuts down.
		/// </summary>
		public static void Dispose()
		{
			AssetManager = null;
		}

		/// <summary>
		/// Assets hold the files of the Content folder: the base directory and the "Content/"
		/// folder are cut from the path to name the asset.
		/// </summary>
		private static Stream OpenAsset(string filePath)
		{
			string assetName = filePath.Replace('\\', '/');
			string baseDirectory = DirectoryHelper.GetBaseDirectory().Replace('\\', '/').TrimEnd('/') + "/";
			if (assetName.StartsWith(baseDirectory))
			{
				assetName = assetName.Substring(baseDirectory.Length);
			}
			assetName = assetName.TrimStart('/');
			if (assetName.StartsWith(ContentFolder))
			{
				assetName = assetName.Substring(ContentFolder.Length);
			}
			try
			{
				return AssetManager.Open(assetName);
			}
			catch (IOException ex)
			{
				throw new FileNotFoundException("Asset not found: " + assetName, filePath, ex);
			}
		}
		#endregion
	}
}
