/*
 * Lists the root scene's news as tiles on the card panel and records in the account data the
 * newest news id the player has seen. Each Open rebuilds the page: UpdatePageContent takes the
 * panel's existing tiles into a TileCache for reuse, adds one NewsTile per news entry, then
 * advances LastNewsId and sets SaveAccountData.
 */
namespace Soulcraft.UI.Scenes.Pages.SubPages;

using Soulcraft.Player;
using Soulcraft.UI.Hooks;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;

using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers.Preloading;

/// <summary>
/// The first page of the menu: the news, newest first. Opening it marks the newest news as read.
/// </summary>
[HideFromEditor]
[UICache]
public class MainHomePage : BaseSubPage
{
	public MainHomePage() : this(false) { }

	public MainHomePage(bool constructFromContent) : base(constructFromContent)
	{
		this.contentName = "CardPanel";
		this.TitleIdentifier = "tab_main1";
	}

	public override void Open()
	{
		base.Open();
		this.UpdatePageContent();
	}

	public override void UpdatePageContent()
	{
		base.UpdatePageContent();

		TileCache<BaseTile> tcache = new TileCache<BaseTile>();
		tcache.MoveFromScrollablePanel(this.cardPanel);

		NewsData newsData = this.rootScene.NewsData;
		if (newsData == null)
		{
			return;
		}

		for (int i = 0; i < newsData.Count; i++)
		{
			News news = newsData[i];
			NewsTile newsTile = tcache.Get<NewsTile>();
			newsTile.Title = news.Info;
			newsTile.InfoText = news.Info;
			newsTile.NewsText = news.LongNews;
			newsTile.Date = news.Date.ToShortDateString();
			newsTile.URL = news.URL;
			// Inserting at position 0 puts each tile above the earlier ones, so entries 0, 1, 2 of
			// newsData show as 2, 1, 0.
			this.cardPanel.AddContentAtPosition(newsTile, 0);
		}

		News newest = newsData.Newest;
		// Only a larger id moves LastNewsId forward, so reopening the page with no newer news
		// flags nothing to save.
		if (newest != null && this.rootScene.AccountData != null && this.rootScene.AccountData.LastNewsId < newest.Id)
		{
			this.rootScene.AccountData.LastNewsId = newest.Id;
			this.rootScene.SaveAccountData = true;
		}
	}

	protected override void Button4Clicked(BaseControl sender)
	{
		base.Button4Clicked(sender);
		this.rootScene.SwitchTab(typeof(PlayPage));
	}
}
