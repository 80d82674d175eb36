/*
 * Parses content file names that carry a revision after '#', e.g. "Ship#3.png". It strips the
 * revision, reads its number, takes the project from the first path segment and derives the bare
 * content name.
 */
using System;

namespace Delta.Utilities.Helpers
{
	public static class ContentHelper
	{
		public static char RevisionSeparator { get { return '#'; } }

		/// <summary>
		/// Cuts from the last '#', which also drops the extension that follows it: "Ship#3.png"
		/// gives "Ship".
		/// </summary>
		public static string CutVersion(string File)
		{
			int separatorIndex = File.LastIndexOf(RevisionSeparator);
			if (separatorIndex < 0)
			{
				return File;
			}
			return File.Remove(separatorIndex);
		}

		/// <summary>
		/// Re-adds the extension when a revision was removed ("Ship#3.png" gives "Ship.png"), or
		/// cuts it when there was no revision ("Ship.png" gives "Ship").
		/// </summary>
		public static string CutVersion(string File, bool CutExtension)
		{
			string result = CutVersion(File);
			if (!CutExtension && result.Length != File.Length)
			{
				result = result + "." + FileHelper.GetExtension(File);
			}
			else if (CutExtension && result.Length == File.Length)
			{
				result = FileHelper.CutExtension(result);
			}
			return result;
		}

		/// <summary>
		/// "Ship#3.png" gives 3; no '#' gives -1, and non-numeric text after '#' makes Int32.Parse
		/// throw.
		/// </summary>
		public static int GetVersion(string File)
		{
			File = FileHelper.CutExtension(File);

			int separatorIndex = File.LastIndexOf(RevisionSeparator);
			if (separatorIndex < 0)
			{
				return separatorIndex;
			}
			File = File.Substring(separatorIndex + 1);
			return Int32.Parse(File);
		}

		/// <summary>
		/// Backslashes are normalised first, so "Game\\Textures\\a.png" gives "Game".
		/// </summary>
		public static string GetProjectName(string RelativeContentPath)
		{
			RelativeContentPath = RelativeContentPath.Replace('\\', '/');
			string[] Parts = RelativeContentPath.Split('/');
			return Parts[0];
		}

		public static string GetContentName(string filePath)
		{
			string filename = FileHelper.GetFilename(filePath);
			if (!FileHelper.IsFilenameOnly(filename))
			{
				Log.Warning("GetContentName: The '" + filePath + "' is not a correct content file path. The file needs a name and an extension!", false);
				return "";
			}
			// Unlike CutVersion, this cuts at the first '#' and treats .AtlasTexture, .rgba and
			// .rgb names specially.
			int atlasIndex = filename.IndexOf(".AtlasTexture");
			if (atlasIndex != -1)
			{
				filename = filename.Substring(0, atlasIndex);
			}
			if (filename.EndsWith(".rgba") || filename.EndsWith(".rgb"))
			{
				return filename.Split('.')[0];
			}
			int separatorIndex = filename.IndexOf(RevisionSeparator);
			if (separatorIndex == -1)
			{
				return FileHelper.CutExtension(filename);
			}
			return filename.Substring(0, separatorIndex);
		}
	}
}
