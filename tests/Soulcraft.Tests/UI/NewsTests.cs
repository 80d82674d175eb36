using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers;
using Soulcraft.Helpers;
using Soulcraft.Tests.Services;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Tiles;
using Xunit;

namespace Soulcraft.Tests.UI
{
	/// <summary>
	/// The news server on this machine, named by the setting the host sets, as the menu reaches it.
	/// </summary>
	[Collection("Engine")]
	public class NewsTests
	{
		[Fact]
		public void TheHomePageListsTheNewsTheMenuDownloadsAsItOpens()
		{
			byte[] news = Encoding.UTF8.GetBytes("<NewsDataFile Version=\"2\" LoadSaveMode=\"StaticMode\"><NewsData><NewsList>" +
				"<News Id=\"1\" Date=\"03/01/2024 00:00:00\" Info=\"THE LEAGUE IS OPEN\" />" +
				"</NewsList></NewsData></NewsDataFile>");
			NetworkHelper.SoulcraftNewsHttpUrl = "http://127.0.0.1:" + TrackingTests.FreePort() + "/";
			using (HttpListener listener = new HttpListener())
			{
				listener.Prefixes.Add(NetworkHelper.SoulcraftNewsHttpUrl);
				listener.Start();
				Task.Run(delegate
				{
					while (true)
						listener.GetContext().Response.Close(news, true);
				});
				Program.RootScene = null;
				RootScene root = MenuSteps.Reach();
				File.Delete(Path.Combine(DirectoryHelper.GetBaseDataDirectory(), "NewsData.xml"));
				// The home page opens on the ticks after its tab shows.
				MenuSteps.Tick(3);

				NewsTile tile = Assert.Single(((BaseMainPage)root.GetActivePage()).GetActiveSubPage()
					.GetChild<ScrollablePanel>("CardPanel", true).GetContent<NewsTile>());
				Assert.Equal("THE LEAGUE IS OPEN", tile.Title);
				Assert.Equal(new System.DateTime(2024, 3, 1).ToShortDateString(), tile.Date);
			}
		}
	}
}
