/*
 * Loads progress entries from an XML snippet and checks unlocking by level and how an older file
 * version is read. Load wraps the entries in the file's root element, passes the ProgressManager
 * node to LoadFromXml with an XmlInfo made from that root, and then calls LoadSaveFinished. Entry
 * builds one entry from the fields a test varies.
 */
using Delta.Utilities.Xml;
using Soulcraft.Progress;
using Xunit;

namespace Soulcraft.Tests.Game
{
	public class ProgressTests
	{
		private static ProgressManager Load(string version, string entries)
		{
			XmlNode root = XmlNode.LoadSnippet("<ProgressManagerFile Version=\"" + version + "\">" +
				"<ProgressManager><ProgressDataList>" + entries + "</ProgressDataList></ProgressManager>" +
				"</ProgressManagerFile>");
			var manager = new ProgressManager();
			var info = new XmlInfo(root);
			manager.LoadFromXml(root.GetChild("ProgressManager"), info);
			info.LoadSaveFinished();
			return manager;
		}

		private static string Entry(string identifier, int level, string type, bool show)
		{
			// Concatenating the bool writes True or False, and the subtitle is always Sub so that
			// an older version can be checked for still reading it.
			return "<ProgressData Identifier=\"" + identifier + "\" RequiredLevel=\"" + level +
				"\" IconName=\"\" TitleI18nIdentifier=\"\" SubTitleI18nIdentifier=\"Sub\" " +
				"DescriptionI18nIdentifier=\"\" IsPremium=\"False\" Type=\"" + type + "\" Show=\"" + show + "\" />";
		}

		[Fact]
		public void ContentUnlocksFromItsRequiredLevelOn()
		{
			ProgressManager manager = Load("70",
				Entry("Arena", 3, "GameType", true) + Entry("Gem Slot", 5, "EquipType", false) +
				Entry("New York", 8, "Location", true));

			Assert.Equal(3, manager.Count);
			Assert.False(manager.Unlocked("Arena", 2));
			// Arena needs level 3, so level 2 is locked and level 3 unlocks it.
			Assert.True(manager.Unlocked("Arena", 3));
			// Content the list does not name is not held back by a level.
			Assert.True(manager.Unlocked("Multiplayer", 1));

			// A level up from 3 to 8 unlocks what needs 4 to 8, not what level 3 already had.
			var unlocked = manager.GetUnlockedProgress(3, 8);
			// The result keeps the order of the entries in the file.
			Assert.Equal(new[] { "Gem Slot", "New York" }, unlocked.ConvertAll(data => data.Identifier).ToArray());
			Assert.False(manager.GetProgressData("Gem Slot").Show);
			Assert.Null(manager.GetProgressData(3));
		}

		[Fact]
		public void OlderFilesKeepTheDefaultsOfLaterAttributes()
		{
			// In this older file the Type and Show values are ignored, while the subtitle is still
			// read.
			ProgressData data = Load("63", Entry("Arena", 3, "GameType", false)).GetProgressData("Arena");

			Assert.Equal("Sub", data.SubTitleI18nIdentifier);
			Assert.Equal(ProgressData.DataType.None, data.Type);
			// Show keeps its default true although the entry says False.
			Assert.True(data.Show);
		}
	}
}
