using System;
using System.Collections.Generic;
using System.IO;

namespace Delta.Utilities.Helpers
{
	/// <summary>
	/// Folders of the app: the base directory holds downloaded content and the app's own files,
	/// the base data directory (on the SD card when there is one) the player's data.
	/// </summary>
	public static class DirectoryHelper
	{
		#region Methods
		/// <summary>
		/// The app's private files folder ("/files" on the device), without a trailing slash.
		/// </summary>
		public static string GetBaseDirectory()
		{
			return Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create).TrimEnd('/', '\\');
		}

		/// <summary>
		/// The data folder on the SD card, or the base directory when the card can not be used.
		/// </summary>
		public static string GetBaseDataDirectory()
		{
			return FileHelper.GetCheckedSdCardDataPath() ?? GetBaseDirectory();
		}

		public static string GetCurrentDirectory()
		{
			return Directory.GetCurrentDirectory();
		}

		public static bool Exists(string directoryPath)
		{
			return Directory.Exists(directoryPath);
		}

		public static void CreateDirectory(string directoryPath)
		{
			Directory.CreateDirectory(directoryPath);
		}

		/// <summary>
		/// Deletes the folder with everything in it; a missing folder is fine.
		/// </summary>
		public static void Delete(string directoryPath)
		{
			if (Directory.Exists(directoryPath))
			{
				Directory.Delete(directoryPath, true);
			}
		}

		/// <summary>
		/// Files matching any of the '|' separated patterns, e.g. "*.dll|*.exe", each file once.
		/// </summary>
		public static string[] GetFilesMultiPattern(string directoryPath, string patterns, bool recursive)
		{
			List<string> files = new List<string>();
			foreach (string pattern in patterns.Split('|'))
			{
				foreach (string file in Directory.GetFiles(directoryPath, pattern,
					recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
				{
					if (!files.Contains(file))
					{
						files.Add(file);
					}
				}
			}
			return files.ToArray();
		}

		/// <summary>
		/// Files matching the pattern in the folder and all folders below it; none for a
		/// missing folder.
		/// </summary>
		public static string[] GetFilesRecursive(string directoryPath, string pattern)
		{
			return Directory.Exists(directoryPath)
				? Directory.GetFiles(directoryPath, pattern, SearchOption.AllDirectories)
				: new string[0];
		}
		#endregion
	}
}
