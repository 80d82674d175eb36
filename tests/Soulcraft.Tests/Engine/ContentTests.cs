/*
 * Checks that a content name listed in the content index loads its XML file, while an unlisted
 * name keeps its name and gets no XML data.
 */
using Delta.ContentSystem.Xml;
using Xunit;

namespace Soulcraft.Tests.Engine
{
	[Collection("Engine")]
	public class ContentTests
	{
		[Fact]
		public void NamesInTheContentIndexLoadTheirFileAndOtherNamesTheFallback()
		{
			new HostSteps();
			var settings = new XmlContent("Settings");
			Assert.Equal("English", settings.XmlData.GetChild("Language").Value);

			var unknown = new XmlContent("NoSuchContent");
			Assert.Equal("NoSuchContent", unknown.Name);
			Assert.Null(unknown.XmlData);
		}
	}
}
