/*
 * Checks that Settings.Save writes the settings file and that both the file and the optional key
 * store read back what was set.
 */
using BralaVan;
using Delta.Utilities.Xml;
using Xunit;

namespace Soulcraft.Tests.Engine
{
	[Collection("Engine")]
	public class SettingsTests
	{
		[Fact]
		public void SavedSettingsAreReadBackFromTheSettingsFile()
		{
			Settings.Optional.Set("Forward", "Q");
			Settings.UseAdvancedShaderFeatures = true;
			Settings.Save();

			Assert.False(Settings.IsUncreated);
			XmlNode saved = XmlNode.LoadFile(Settings.FilePath);
			// The file stores the bool as the text True and nests optional entries under an
			// Optional element.
			Assert.Equal("True", saved.GetChild("UseAdvancedShaderFeatures").Value);
			Assert.Equal("Q", saved.GetChild("Optional").GetChild("Forward").Value);
			Assert.Equal("Q", Settings.Optional.Get("Forward", "W"));
			// A key that was never set returns the default passed in.
			Assert.Equal("S", Settings.Optional.Get("Backward", "S"));
		}
	}
}
