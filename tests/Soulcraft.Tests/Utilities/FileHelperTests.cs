/*
 * Checks the path string helpers and the file helpers against a temporary folder. The constructor
 * creates a unique folder with a Sub directory, and Dispose deletes it again. xUnit builds a new
 * instance for each test, so the two tests never share files.
 */
using System;
using System.IO;
using Delta.Utilities.Helpers;
using Xunit;

namespace Soulcraft.Tests.Utilities
{
	public class FileHelperTests : IDisposable
	{
		/// <summary>
		/// A new Guid per instance keeps separate runs apart.
		/// </summary>
		private readonly string folder = Path.Combine(Path.GetTempPath(), "FileHelperTests" + Guid.NewGuid());

		public FileHelperTests()
		{
			DirectoryHelper.CreateDirectory(Path.Combine(folder, "Sub"));
		}

		public void Dispose()
		{
			DirectoryHelper.Delete(folder);
		}

		[Fact]
		public void PathPartsAreSplitAtTheLastSeparatorAndDot()
		{
			// Both slash kinds count as separators, and the file name is whatever follows the last
			// one.
			Assert.Equal("Orc.xml", FileHelper.GetFilename("Content\\Units/Orc.xml"));
			Assert.Equal("Orc", FileHelper.GetFilename("Content/Units/Orc.xml", true));
			Assert.Equal("Content/Units", FileHelper.GetDirectoryPath("Content/Units/Orc.xml"));
			Assert.Equal("xml", FileHelper.GetExtension("a.b/Orc.xml"));
			// Without an extension the path comes back whole; the dot in the folder name a.b is
			// not taken as an extension.
			Assert.Equal("a.b/Orc", FileHelper.CutExtension("a.b/Orc"));
			Assert.True(FileHelper.IsFilenameOnly("Orc.xml"));
			Assert.False(FileHelper.IsFilenameOnly("Units/Orc.xml"));
			Assert.False(FileHelper.IsFilenameOnly("Orc"));
		}

		[Fact]
		public void FilesAreWrittenReadFoundAndDeleted()
		{
			string textFile = Path.Combine(folder, "Sub", "News.xml");
			FileHelper.CreateTextFile(textFile, "news");
			File.WriteAllText(Path.Combine(folder, "lib.dll"), "");
			File.WriteAllText(Path.Combine(folder, "run.exe"), "");

			Assert.Equal("news", FileHelper.GetText(textFile));
			Assert.Equal(4, FileHelper.GetFileSize(textFile));
			Assert.Equal(new[] { textFile }, DirectoryHelper.GetFilesRecursive(folder, "*.xml"));
			// The repeated *.dll pattern does not list lib.dll twice, so exactly two files are
			// found.
			Assert.Equal(2, DirectoryHelper.GetFilesMultiPattern(folder, "*.dll|*.exe|*.dll", false).Length);
			Assert.Throws<FileNotFoundException>(() => FileHelper.OpenFileAsStream(Path.Combine(folder, "Missing.xml"), true));

			FileHelper.SafeDelete(textFile);
			// A second delete of a file that is already gone must not throw.
			FileHelper.SafeDelete(textFile);
			Assert.False(FileHelper.Exists(textFile));
		}
	}
}
