using System.Collections.Generic;
using System.Linq;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Soulcraft.Progress;
using Soulcraft.Skills.Shapes;
using Soulcraft.UI;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Pages;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Game;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Tiles;
using Xunit;
using static Soulcraft.Tests.UI.MenuSteps;

namespace Soulcraft.Tests.UI
{
	/// <summary>
	/// The pages that show the content catalogues and the language tables, reached as the menu
	/// reaches them on a new account: the start runs in the host's frames until the home page
	/// shows, then each test switches the tab and ticks the root scene itself.
	/// </summary>
	[Collection("Engine")]
	public class MenuContentTests
	{
		private readonly RootScene root;

		public MenuContentTests()
		{
			root = Reach();
		}

		private T OpenSubPage<T>(System.Type mainPage) where T : BasePage
		{
			root.SwitchTab(mainPage, typeof(T));
			Tick(3);
			return Assert.IsType<T>(((BaseMainPage)root.GetActivePage()).GetActiveSubPage());
		}

		[Fact]
		public void TheSkinsTabOffersANewAccountTheStartingShapesOfTheCatalogue()
		{
			ShapesPage page = OpenSubPage<ShapesPage>(typeof(ShapesMainPage));
			List<ShapeTile> tiles = page.GetChild<ScrollablePanel>("CardPanel", true).GetContent<ShapeTile>();

			SkinId[] selectable = tiles.Where(tile => tile.Selectable).Select(tile => tile.Data.Type).ToArray();
			Assert.Equal(new[] { SkinId.Viking, SkinId.Gladiator, SkinId.Gold }, selectable);
			Assert.Equal(Localization.Get("shape_name_viking"), tiles[0].Title);
			Assert.NotEqual("shape_name_viking", tiles[0].Title);
		}

		[Fact]
		public void TheFirstTryOutGivenUpReturnsToTheFirstHeroConfirmationWhoseKeepAndNameShowEveryHeroInColour()
		{
			ShapesPage page = OpenSubPage<ShapesPage>(typeof(ShapesMainPage));
			// The first choice's button opens the hero's details, whose PLAY starts its try-out.
			Release(Buttons(page)[3]);
			Tick();
			ShapeDetailPopup details = Assert.IsType<ShapeDetailPopup>(root.GetActivePopup());
			Release(details.buttonBar.First(button => button.Visible && button.ActionState == ActionButtonState.Play));
			TickUntil(() => Program.OverrideScene is GameScene);
			// Back pauses the try-out; the pause's and the confirmation's GIVE UP end it.
			((GameScene)Program.OverrideScene).OnBackButtonPressed();
			Tick();
			Release(Program.OverrideScene.GetChild<InGamePausePopup>("InGamePausePopup0").buttonBar[0]);
			Release(Program.OverrideScene.GetChild<InGameGiveUpPopup>("InGameGiveUpPopup0").buttonBar[0]);
			TickUntil(() => Program.OverrideScene == null && root.GetActivePage() is ResultPage);
			// The results show at most two pages, then the sync of the save game, after which the heroes page shows.
			RewardPage results = (RewardPage)((ResultPage)root.GetActivePage()).GetActiveSubPage();
			for (int shown = 0; shown < 2 && !root.IsAnyPopupOpen(); shown++)
			{
				Release(Buttons(results)[3]);
				Tick(2);
			}
			root.ClosePopupScene();
			Tick(3);

			TutorialHeroConfirmationPopup confirmation = Assert.IsType<TutorialHeroConfirmationPopup>(root.GetActivePopup());
			Assert.Same(details.Shape, confirmation.Shape);
			Release(confirmation.buttonBar[3]);
			Tick();
			CreateCharacterPopup naming = Assert.IsType<CreateCharacterPopup>(root.GetActivePopup());
			naming.GetChild<TextBox>("AccountNameTextbox", true).Text = "Hero";
			Release(naming.buttonBar[2]);
			Tick();
			List<ShapeTile> tiles = page.GetChild<ScrollablePanel>("CardPanel", true).GetContent<ShapeTile>();

			Assert.False(root.IsAnyPopupOpen());
			Assert.Equal(7, tiles.Count);
			Assert.All(tiles, tile => Assert.True(tile.Selectable && !tile.GreyscaleOnly));
			Assert.Single(page.GetChild<ScrollablePanel>("CardPanel", true).GetContent<LotteryTile>());
		}

		[Fact]
		public void TheUnlocksPageShowsWhatTheNextLevelBringsWithItsHeadline()
		{
			PlayUnlocksPage page = OpenSubPage<PlayUnlocksPage>(typeof(SarielsShopPage));
			List<UnlockTile> tiles = page.GetChild<ScrollablePanel>("CardPanel", true).GetContent<UnlockTile>();
			List<string> shown = tiles.Select(tile => tile.ProgressData.Identifier).ToList();

			// A new angel is level 1: the run mode of level 2 is next, the hellgates of level 4 wait.
			Assert.Contains("Arena", shown);
			Assert.Contains("Run", shown);
			Assert.DoesNotContain("Hellgate", shown);
			Assert.False(ProgressManager.Instance.Unlocked("Hellgate", root.Player.Level));
			Assert.All(tiles, tile => Assert.True(tile.ProgressData.RequiredLevel <= root.Player.Level + 1));
			Assert.All(tiles, tile => Assert.Equal(Localization.Get(tile.ProgressData.TitleI18nIdentifier), tile.Title));
			Assert.All(tiles, tile => Assert.NotEqual(tile.ProgressData.TitleI18nIdentifier, tile.Title));
		}

		[Fact]
		public void ChoosingTheNextLanguageOnTheSettingsPageShowsItsTable()
		{
			MainSettingsPage page = OpenSubPage<MainSettingsPage>(typeof(MainPage));
			Label subLabel = root.GetActivePage().GetChild<Label>("SubLabel", true);
			Assert.Equal("SETTINGS", subLabel.Text);

			// The language row is the first one; the previous card steps to the next language.
			page.SelectPrevCard();
			try
			{
				Assert.Equal("German", Setup.Language);
				Assert.Equal("OPTIONEN", subLabel.Text);
				Assert.Equal("DEUTSCH", page.GetChild<Label>("LanguagechooseLabel", true).Text);
			}
			finally
			{
				page.SelectNextCard();
			}
			Assert.Equal("English", Setup.Language);
			Assert.Equal("SETTINGS", subLabel.Text);
		}

		[Fact]
		public void TheFreeGoldPageKeepsTheRegisterTileOfAnUnregisteredAccountAfterAPopupCloses()
		{
			GoldForFreePage page = OpenSubPage<GoldForFreePage>(typeof(GoldPage));
			ScrollablePanel cards = page.GetChild<ScrollablePanel>("CardPanel", true);
			Assert.False(root.Authenticator.IsRegistered);
			Assert.NotNull(cards.GetContent<FreeGoldTile>("RegisterTile"));

			root.OpenPopupScene(root.GetUIInstance<NewsPopup>());
			Tick();
			root.ClosePopupScene();
			Tick(2);
			Assert.False(root.IsAnyPopupOpen());
			Assert.NotNull(cards.GetContent<FreeGoldTile>("RegisterTile"));
		}

		[Fact]
		public void TheGuardianPageReachedFromTheNoGuardianPopupOffersGuardiansThatTakeTaps()
		{
			var popup = root.GetUIInstance<NoGuardianEquippedPopup>();
			popup.SetupNoGuardianPopup();
			root.OpenPopupScene(popup);
			Tick();
			Assert.Same(popup, root.GetActivePopup());

			// Back leaves the popup for the guardian page, whose tiles are copies of the shown card.
			popup.OnBack(null);
			Tick(3);
			SkillsGuardianPage page = Assert.IsType<SkillsGuardianPage>(((BaseMainPage)root.GetActivePage()).GetActiveSubPage());
			List<GuardianTile> guardians = page.GetChild<ScrollablePanel>("CardPanel", true).GetContent<GuardianTile>();
			Assert.Equal(3, guardians.Count);
			Assert.All(guardians, tile => Assert.True(tile.HandleInput));
		}
	}
}
