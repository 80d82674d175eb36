/*
 * Builds a level-editor menu: Start and Exit buttons on the left, and a tier label between
 * Increase and Decrease buttons on the right. The chosen tier starts at 1 and never drops below 1.
 * Start builds a MetaLevel from LevelName and the tier, and creates a fresh player character
 * raised past that tier. It stores that character as the only entry of a new AccountData and opens
 * a LoadingScene. The constructor also preloads all remaining scene content.
 */
using System;

using Delta.Scenes.UserInterfaces.Controls;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.InputSystem;
using Delta.Utilities.Datatypes;
using Delta.Utilities;
using Delta.Scenes.BaseUI;
using Delta.Scenes.Enums;
using BralaVan;
using Delta.Rendering.Basics.Materials;
using Delta.ContentSystem.Graphics;

using Soulcraft.UI;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Level;
using Soulcraft.I18n;
using Soulcraft.Player;

namespace Soulcraft.Scenes
{
    class LevelEditorScene : SoulcraftScene
    {
        private UIButton startGameButton;
        private UIButton quitGameButton;
        private Delta.Scenes.UserInterfaces.Controls.Label tierLabel;
        private UIButton increaseTierButton;
        private UIButton decreaseTierButton;
        /// <summary>
        /// Kept at 1 or more by DecreaseTierClicked; IncreaseTierClicked sets no upper limit.
        /// </summary>
        private int selectedTier = 1;
        /// <summary>
        /// Backs LevelName and starts as an empty string, which OpenLevel passes on as the level's
        /// FileName if nothing is assigned first.
        /// </summary>
        private string nextLevel;

        public string LevelName
        {
            get
            {
                return nextLevel;
            }
            set
            {
                this.nextLevel = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LevelEditorScene"/> class.
        /// </summary>
        public LevelEditorScene()
            : base(Scenes.LevelEditorScene)
        {
            this.nextLevel = "";
            this.BackgroundName = "BackgroundStart";

            this.startGameButton = new UIButton();
            Point position = Point.Half - (Point)startGameButton.Size / 2;
            position.X = position.X - Point.Half.X / 2;
            // Start sits one button height above centre and Exit one height below, so the two are
            // stacked around the middle.
            position.Y = position.Y - startGameButton.Size.Height;
            this.startGameButton.LocalPosition = position;
            this.startGameButton.Text = "Start Game";
            this.startGameButton.Clicked += new ControlInputEvent(StartGameClicked);
            this.Add(this.startGameButton);

            this.quitGameButton = new UIButton();
            position = Point.Half - (Point)quitGameButton.Size / 2;
            position.X = position.X - Point.Half.X / 2;
            position.Y = position.Y + startGameButton.Size.Height;
            this.quitGameButton.LocalPosition = position;
            this.quitGameButton.Text = "Exit";
            this.quitGameButton.Clicked += new ControlInputEvent(QuitGameClicked);
            this.Add(this.quitGameButton);

            // Create the tier label
            this.tierLabel = new Delta.Scenes.UserInterfaces.Controls.Label();
            // The label is centred using the Start button's size and shifted right of the buttons'
            // column by an extra 0.05. Its Y is not changed, so it sits between Increase Tier
            // (above) and Decrease Tier (below).
            position = Point.Half - (Point)startGameButton.Size / 2;
            position.X = position.X + Point.Half.X / 2 + 0.05f;
            ((TextControlDesign)tierLabel.Design).Background = null;
            ((TextControlDesign)tierLabel.Design).Hover = null;
            ((TextControlDesign)tierLabel.Design).Pressed = null;
            ((TextControlDesign)tierLabel.Design).TextFont = SoulcraftScene.DefaultTitleFont;
            tierLabel.TextAlignment = Delta.Rendering.Basics.Fonts.TextAlignmentType.Center;
            this.tierLabel.LocalPosition = position;
            this.tierLabel.Size = Size.One;
            // The label text must be rewritten after every tier change; both tier handlers do
            // this.
            this.tierLabel.Text = "Tier: " + this.selectedTier;
            this.Add(tierLabel);

            this.increaseTierButton = new UIButton();
            position = Point.Half - (Point)startGameButton.Size / 2;
            position.X = position.X + Point.Half.X / 2;
            position.Y = position.Y - startGameButton.Size.Height;
            this.increaseTierButton.LocalPosition = position;
            this.increaseTierButton.Text = "Increase Tier";
            this.increaseTierButton.Clicked += new ControlInputEvent(IncreaseTierClicked);
            this.Add(this.increaseTierButton);

            this.decreaseTierButton = new UIButton();
            position = Point.Half - (Point)quitGameButton.Size / 2;
            position.X = position.X + Point.Half.X / 2;
            position.Y = position.Y + startGameButton.Size.Height;
            this.decreaseTierButton.LocalPosition = position;
            this.decreaseTierButton.Text = "Decrease Tier";
            this.decreaseTierButton.Clicked += new ControlInputEvent(DecreaseTierClicked);
            this.Add(this.decreaseTierButton);

            // Load all remaining objects at startup of game
            StartScene.PreloadAll(true);
        }

        protected override void Update()
        {
            base.Update();
        }

        void IncreaseTierClicked(BaseUIElement sender, Command inputData)
        {
            this.selectedTier++;
            this.tierLabel.Text = "Tier: " + this.selectedTier;
            // Marks the click as consumed so the command is not processed further.
            inputData.IsHandled = true;
        }

        void DecreaseTierClicked(BaseUIElement sender, Command inputData)
        {
            this.selectedTier--;
            // Clamps the tier. At tier 1, a decrement gives 0, which is reset to 1, so the label
            // keeps showing "Tier: 1".
            if(this.selectedTier <= 0)
            {
                this.selectedTier = 1;
            }
            this.tierLabel.Text = "Tier: " + this.selectedTier;
            inputData.IsHandled = true;
        }

        void StartGameClicked(BaseUIElement sender, Command inputData)
        {
            this.OpenLevel(this.nextLevel);
            inputData.IsHandled = true;
        }

        private void OpenLevel(string levelName)
        {
              // The level's FileName is whatever LevelName held when Start was clicked.
              MetaLevel meta = new MetaLevel();
              meta.Description = "Editor level";
              meta.FileName = levelName;
              meta.Tier = this.selectedTier;

              // Create the character of the player
              this.MasterScene.Player = new Angel(Vector.Zero, Vector.Zero);
              // The loop feeds the new character the experience it needs for its next level until
              // its Level exceeds the tier. For tier 2, it stops only once Level is 3 or higher.
              // The loop ends only if TakeExperience raises Level.
              while (this.MasterScene.Player.Level <= this.selectedTier)
              {
                  this.MasterScene.Player.TakeExperience(this.MasterScene.Player.ExperienceOfNextLevel);
              }
              // Runs after levelling, so the item set and resources match the final level.
              this.MasterScene.Player.ChangeItemSet();
              this.MasterScene.Player.LoadResources();

              // Create an account data with just the current character
               this.MasterScene.AccountData = new AccountData();
               this.MasterScene.AccountData.CharacterList.Add(this.MasterScene.Player);

              // Create and open the loading scene
              LoadingScene loading = new LoadingScene(this.MasterScene, meta);
              loading.Open();
        }

        /// <summary>
        /// Unregisters the button handlers and releases the scene.
        /// </summary>
        public override void Dispose()
        {
            this.startGameButton.Clicked -= StartGameClicked;
            this.quitGameButton.Clicked -= QuitGameClicked;

            base.Dispose();
        }

        private void QuitGameClicked(BaseUIElement sender, Command inputData)
        {
            // Exits the application; the click is still marked handled afterwards.
            Application.Quit();
            inputData.IsHandled = true;
        }
    }
}
