/*
 * Shows a small centred menu for starting one level by file name with a chosen tier. Two buttons
 * on the left start the level or quit the application, two on the right raise or lower the tier,
 * and a label between them shows the tier. The tier and the name set through LevelName are the
 * only state. Starting builds a MetaLevel from them, loads the account and hands everything to a
 * LoadingScene, which takes the scene override when it opens. The constructor also preloads
 * start-scene resources before any button is used.
 */
using BralaVan;
using Delta.Platforms.MonoDroid;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.UserInterface.LayoutProperties;
using Delta.UserInterface.Materials;
using Delta.UserInterface.Scenes;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Multiplayer;
using Soulcraft.Multiplayer.Events;
using Soulcraft.Player;
using Soulcraft.Skills;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Controls;
using Soulcraft.UI.Scenes.Popups;
using Soulcraft.UI.Scenes.Popups.Game;

namespace Soulcraft.UI.Scenes
{
	/// <summary>
	/// Scene for starting a single level with a selectable tier.
	/// </summary>
	internal class LevelEditorScene : BaseScene
	{
		private string nextLevel;
		private ActionButton startGameButton;
		private ActionButton quitGameButton;
		private Label tierLabel;
		private ActionButton increaseTierButton;
		private ActionButton decreaseTierButton;
		/// <summary>
		/// Starts at 1; the decrease handler never lets it drop below 1, while the increase handler
		/// has no upper bound.
		/// </summary>
		private int selectedTier = 1;

		public string LevelName {
			get {
				return nextLevel;
			}
			set {
				nextLevel = value;
			}
		}

		public LevelEditorScene() :
			base(false)
		{
			Background = null;
			nextLevel = "";
			// The buttons are placed around Point.Half, the screen's centre, so the scene spans
			// the whole square the screen sits in the middle of.
			Size = Size.One;
			VerticalAlignment = VerticalAlignmentType.Center;

			// start game button
			startGameButton = new ActionButton();
			startGameButton.ActionState = ActionButtonState.Souls;
			// The top-left corner is computed so the button is centred on Point.Half, then shifted
			// left by half of Point.Half.X and up by one button height; the quit button below uses
			// the same X shift and moves one button height down instead.
			Point pos = Point.Half - ((Point)(startGameButton.Size / 2f));
			pos.X -= Point.Half.X / 2;
			pos.Y -= startGameButton.Size.Height;
			startGameButton.Margin = new Margin(pos.X, pos.Y, 0, 0);
			startGameButton.ButtonLabel.Text = "Start Game";
			startGameButton.Released += StartGameClicked;
			Add(startGameButton);

			// quit Game button
			quitGameButton = new ActionButton();
			quitGameButton.ActionState = ActionButtonState.Giveup;
			pos = Point.Half - ((Point)(quitGameButton.Size / 2f));
			pos.X -= Point.Half.X / 2;
			pos.Y += startGameButton.Size.Height;
			quitGameButton.Margin = new Margin(pos.X, pos.Y, 0, 0);
			quitGameButton.ButtonLabel.Text = "Exit";
			quitGameButton.Released += QuitGameClicked;
			Add(quitGameButton);

			// increase tier
			increaseTierButton = new ActionButton();
			increaseTierButton.ActionState = ActionButtonState.Continue;
			// The tier buttons mirror the left pair, shifted right by the same amount, with
			// increase above and decrease below.
			pos = Point.Half - ((Point)(startGameButton.Size / 2f));
			pos.X += Point.Half.X / 2;
			pos.Y -= startGameButton.Size.Height;
			increaseTierButton.Margin = new Margin(pos.X, pos.Y, 0, 0);
			increaseTierButton.ButtonLabel.Text = "Increase Tier";
			increaseTierButton.Released += IncreaseTierClicked;
			Add(increaseTierButton);

			// decrease tier
			decreaseTierButton = new ActionButton();
			decreaseTierButton.ActionState = ActionButtonState.Back;
			pos = Point.Half - ((Point)(quitGameButton.Size / 2f));
			pos.X += Point.Half.X / 2;
			pos.Y += startGameButton.Size.Height;
			decreaseTierButton.Margin = new Margin(pos.X, pos.Y, 0, 0);
			decreaseTierButton.ButtonLabel.Text = "Decrease Tier";
			decreaseTierButton.Released += DecreaseTierClicked;
			Add(decreaseTierButton);

			// tier label
			tierLabel = new Label();
			// The label uses the right-hand X but keeps the centred Y, so it sits between the
			// increase and decrease buttons.
			pos = Point.Half - ((Point)(startGameButton.Size / 2f));
			pos.X += Point.Half.X / 2;
			tierLabel.DefaultMaterial = null;
			tierLabel.FontColor = Color.White;
			tierLabel.TextHorizontalAlignment = HorizontalAlignmentType.Center;
			tierLabel.Margin = new Margin(pos.X, pos.Y, 0, 0);
			tierLabel.Text = "Tier: " + selectedTier.ToString();
			Add(tierLabel);

			// preload stuff
			Soulcraft.Scenes.StartScene.PreloadAll(true);
		}

		public override void Open()
		{
			base.Open();

			// Stores this scene in Program.OverrideScene; LoadingScene.Open and Close later
			// overwrite and clear that same field.
			Program.OverrideScene = this;
		}

		private void IncreaseTierClicked(BaseControl sender)
		{
			selectedTier++;
			tierLabel.Text = "Tier: " + selectedTier.ToString();
		}

		private void DecreaseTierClicked(BaseControl sender)
		{
			selectedTier--;
			// Decreasing from 1 gives 0, which is reset to 1.
			if (selectedTier <= 0)
			{
				selectedTier = 1;
			}

			tierLabel.Text = "Tier: " + selectedTier.ToString();
		}

		protected void StartGameClicked(BaseControl sender)
		{
			OpenLevel(nextLevel);
		}

		private void QuitGameClicked(BaseControl sender)
		{
			Application.Quit();
		}

		/// <summary>
		/// Builds the level descriptor with the tier as DifficultyLevel; LoadingScene uses that
		/// value for both the unit base level and the level's difficulty level, and with no
		/// campaign level passed it loads the level from FileName.
		/// </summary>
		private void OpenLevel(string levelName)
		{
			MetaLevel metaLevel = new MetaLevel();
			metaLevel.Description = "Editor level";
			metaLevel.FileName = levelName;
			metaLevel.DifficultyLevel = selectedTier;

			// Load Account
			Program.RootScene.AccountData = new AccountData();
			// If Load returns false the default angel account is used instead.
			if (!Program.RootScene.AccountData.Load())
			{
				Program.RootScene.AccountData = AccountData.DefaultAngelAccount;
			}
			// Blocks this thread, polling every 100 ms, until the account leaves the Loading
			// state, so the character list is filled before it is read below.
			while (Program.RootScene.AccountData.IOState == IOState.Loading)
			{
				System.Threading.Thread.Sleep(100);
			}

			// The first character in the account's list becomes the player.
			Program.RootScene.Player = Program.RootScene.AccountData.CharacterList[0];
			Program.RootScene.Player.LoadResources();

			LoadingScene gameScene = new LoadingScene(metaLevel, Program.RootScene.Player, Program.RootScene.AccountData, null);
			// Load, AssignReferences, then Open must run in this order: the loading scene's Tick
			// uses the progress bar that AssignReferences looks up.
			gameScene.Load();
			gameScene.AssignReferences();
			gameScene.Open();
		}
	}
}
