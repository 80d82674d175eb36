/*
 * Shows the unlockable progress entries as a paged 3-by-3 grid of icons and can widen into a
 * two-column popup with a description panel for the selected entry. The constructor keeps only
 * entries marked to show, sorts them, and builds the grid, arrows, title, description controls,
 * close button and goto button. SetPlayerLevel picks the page holding the newest unlock, starts
 * unlock animations for entries whose required level is still in the player's LevelUps, and then
 * removes those levels. UpdateUnlocks only queues work: Update later replays SetPlayerLevel once
 * per queued entry, each time no icon is animating. The goto button moves to the scene, shop tab
 * or location the selected entry belongs to.
 */
using System.Linq;
using System.Collections.Generic;
using Delta;
using Delta.InputSystem;
using Delta.Rendering;
using Delta.Rendering.Basics;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Scenes.BaseUI;
using Delta.Scenes.Enums;
using Delta.Utilities.Datatypes;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.Level;
using Soulcraft.Progress;
using Soulcraft.Scenes;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Labels;
using Soulcraft.I18n;

namespace Soulcraft.UI.Widgets.ProgressDataWidgets
{
	/// <summary>
	/// A class that represents a progress data widget.
	/// </summary>
	public class ProgressDataWidget : BaseWidget
	{
		/// <summary>
		/// Page size, matching the 3-by-3 grid. Page math throughout uses integer division by it,
		/// so entry 12 sits on page 12 / 9 = 1 in slot 3.
		/// </summary>
		private const int DefaultCountPerPage = 9;

		/// <summary>
		/// Occurs when close was clicked.
		/// </summary>
		public event ControlInputEvent CloseClicked;
		/// <summary>
		/// Occurs when left buttons was clicked.
		/// </summary>
		public event ControlInputEvent ClickedLeft;
		/// <summary>
		/// Occurs when right button was clicked.
		/// </summary>
		public event ControlInputEvent ClickedRight; 
		/// <summary>
		/// Gets or sets the layer.
		/// </summary>
		/// <value>The layer.</value>
		public override RenderLayer Layer
		{
			get
			{
				return base.Layer;
			}
			set
			{
				// Children go one layer above the widget so they draw over its background. The
				// icon loop skips null slots, but the arrows, labels and description controls are
				// assumed to exist already.
				if (base.Layer != value)
				{
					base.Layer = value;
					closeButton.Layer = value + 1;
					leftButton.Layer = value + 1;
					rightButton.Layer = value + 1;
					gotoButton.Layer = value + 1;

					titleLabel.Layer = value + 1;
					for (int i = 0; i < progressIcons.Length; i++)
					{
						if(progressIcons[i] != null)
						{
							progressIcons[i].Layer = value + 1;
						}
					}
					descProgressIcon.Layer = value + 1;
					descTitleLabel.Layer = value + 1;
					descSubTitleLabel.Layer = value + 1;
					descDescriptionLabel.Layer = value + 1;
				}
			}
		}

		/// <summary>
		/// Shown entries only, in ProgressDataComparer order. Every page index and every "previous
		/// entry" lookup below relies on this order.
		/// </summary>
		private List<ProgressData> progressDataList;
		private Label titleLabel;
		private ProgressDataIcon[] progressIcons;
		private LeftButton leftButton;
		private RightButton rightButton;
		private Button gotoButton;
		private CloseButton closeButton;
		/// <summary>
		/// Zero-based page. Slot i of the grid shows entry pageId * 9 + i.
		/// </summary>
		private int pageId;
		private BasePlayer player;
		private int playerLevel;

		/// <summary>
		/// True only while the selected entry is unlocked. Update reads it to decide whether the
		/// description label may show in the large layout.
		/// </summary>
		private bool showDescription;
		private ProgressDataIcon descProgressIcon;
		private Label descTitleLabel;
		private Label descSubTitleLabel;
		private Label descDescriptionLabel;

		/// <summary>
		/// Tracks the two-column layout. Update uses it to show or hide the description controls
		/// each frame.
		/// </summary>
		private bool largeWidget;

		/// <summary>
		/// Only the count matters. Each queued level triggers one more SetPlayerLevel pass in
		/// Update, and the stored values are never read.
		/// </summary>
		private Queue<int> updateQueue;

		/// <summary>
		/// Initializes a new instance of the <see cref="ProgressDataWidget"/> class.
		/// </summary>
		public ProgressDataWidget()
		{
			Identifier = "ProgressDataWidget";
			LocalArea = new Rectangle (0.0f, 0.0f, 474.0f / 1024.0f, 430.0f / 1024.0f);
			pageId = 0;
			showDescription = false;

			player = null;
			playerLevel = 1;

			updateQueue = new Queue<int> ();

			Design.Background = new Material2DColored("PopupSmall") { DrawLayer = Layer };

			largeWidget = false;

			this.progressDataList = new List<ProgressData>();
			// Null entries and entries with Show false are dropped here, so indexes below do not
			// match ProgressManager indexes.
			for (int i = 0; i < ProgressManager.Instance.Count; i++)
			{
				ProgressData progressData = ProgressManager.Instance.GetProgressData (i);
				if (progressData != null)
				{
					if (progressData.Show)
					{
						this.progressDataList.Add (progressData);
					}
				}
			}
			// Sorting happens before icons are filled, so page 0 holds the first nine entries in
			// comparer order.
			this.progressDataList.Sort(new ProgressDataComparer());

			this.progressIcons = new ProgressDataIcon[DefaultCountPerPage];
			// Row i and column j map to slot i * 3 + j, placed 110/1024 apart from an 82/1024
			// offset. For example, slot 5 (row 1, column 2) lands at (302/1024, 192/1024).
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < 3; j++)
				{
					int index = i * 3 + j;
					this.progressIcons[index] = new ProgressDataIcon()
					{
						Position = new Point(
							82.0f / 1024.0f + 110.0f / 1024.0f * j, 
							82.0f / 1024.0f + 110.0f / 1024.0f * i),
						Layer = Layer + 1
					};

					if (index < this.progressDataList.Count)
					{
						this.progressIcons[index].SetData(this.progressDataList[index], playerLevel, 1.0f, false);
					}
					else
					{
						this.progressIcons[index].SetData(null, playerLevel, 1.0f, false); 
					}
					this.progressIcons[index].Clicked += ProgressIconClicked;
					// Only the last slot reports a finished animation. AnimationFinished uses that
					// signal to roll on to the next page when unlocks at the same level continue
					// there.
					if (index == (DefaultCountPerPage - 1))
					{
						this.progressIcons[index].AnimationFinished += AnimationFinished;
					}
					this.Add(this.progressIcons[index]);

				}
			}

			this.titleLabel = new Label()
			{
				Position = new Point(0.0f, 0.0f),
				Size = new Size(this.Size.Width, 82.0f / 1024.0f),
				FontSize = 30,
				FontColor = Delta.Utilities.Datatypes.Color.Black,
				Layer = Layer + 1,
				Text = "",
			};
			this.Add (this.titleLabel);

			this.leftButton = new LeftButton()
			{
				Position = new Point(25.0f / 1024.0f, 178.5f / 1024.0f),
				Layer = Layer + 1
			};
			this.leftButton.Clicked += OnLeftButtonClicked;
			this.Add (this.leftButton);

			this.rightButton = new RightButton()
			{
				Position = new Point(399.0f / 1024.0f, 178.5f / 1024.0f),
				Layer = Layer + 1
			};
			this.rightButton.Clicked += OnRightButtonClicked;
			this.Add (this.rightButton);

			this.descProgressIcon = new ProgressDataIcon()
			{
				Position = new Point(524.0f / 1024.0f, 25.0f / 1024.0f),
				Size = new Size(60.0f / 1024.0f, 60.0f / 1024.0f),
				Layer = Layer + 1
			};
			this.Add(this.descProgressIcon);

			this.descTitleLabel = new Label()
			{
				Position = new Point(594.0f / 1024.0f, 25.0f / 1024.0f),
				Size = new Size(379.0f / 1024.0f, 30.0f / 1024.0f),
				FontSize = 30,
				TextAlignment = TextAlignmentType.Left,
				FontColor = Delta.Utilities.Datatypes.Color.Black,
				Layer = Layer + 1,
			};
			this.Add (this.descTitleLabel);
			this.descSubTitleLabel = new Label()
			{
				Position = new Point(594.0f / 1024.0f, 55.0f / 1024.0f),
				Size = new Size(379.0f / 1024.0f, 30.0f / 1024.0f),
				FontSize = 20,
				TextAlignment = TextAlignmentType.Right,
				FontColor = Delta.Utilities.Datatypes.Color.Black,
				Layer = Layer + 1,
			};
			this.Add (this.descSubTitleLabel);

			this.descDescriptionLabel = new Label()
			{
				Position = new Point(524.0f / 1024.0f, 125.0f / 1024.0f),
				Size = new Size(449.0f / 1024.0f, 280.0f / 1024.0f),
	            FontSize = 24,
				TextAlignment = TextAlignmentType.Left,
				FontColor = Delta.Utilities.Datatypes.Color.Black,
				Layer = Layer + 1,
			};
			this.Add (this.descDescriptionLabel);

			this.closeButton = new CloseButton()
			{
				Position = new Point(Size.Width - 69.0f / 1024.0f, 11.0f / 1024.0f), 
	            Layer = Layer + 1,
			};
			this.closeButton.Clicked += OnCloseButtonClicked;
			this.Add (this.closeButton);

			this.gotoButton = new Button()
			{
				I18nIdentifier = "menu_goto",
				State = ControlState.Invisible,
				Layer = Layer + 1,
			};
			this.gotoButton.Clicked += OnGotoButtonClicked;
			this.Add(this.gotoButton);
			// Runs after every icon and arrow exists, because the rule reads the last icon's data
			// and sets both arrows.
			this.UpdateButtonNavigationsStates();
		}
		/// <summary>
		/// Caches the element for later use.
		/// </summary>
		public override void Preload()
		{
			base.Preload();

			for (int i = 0; i < this.progressIcons.Length; i++)
			{
				if (this.progressIcons [i] != null)
				{
					this.progressIcons [i].Preload ();
				}
			}

			if (this.titleLabel != null)
			{
				this.titleLabel.Preload ();
			}
			if (this.leftButton != null)
			{
				this.leftButton.Preload ();
			}
			if (this.rightButton != null)
			{
				this.rightButton.Preload ();
			}
			if (this.closeButton != null)
			{
				this.closeButton.Preload ();
			}
		}
		/// <summary>
		/// Updates this instance.
		/// </summary>
		protected internal override void Update()
		{
			// Description controls are hidden first and then re-shown for the large layout. The
			// description text also needs showDescription, so a locked entry shows only its title
			// and unlock level.
			this.descProgressIcon.Visible = false;
			this.descTitleLabel.State = ControlState.Invisible;
			this.descSubTitleLabel.State = ControlState.Invisible;
			this.descDescriptionLabel.State = ControlState.Invisible;
			if (largeWidget == true)
			{
				this.descProgressIcon.Visible = true;
				this.descTitleLabel.State = ControlState.Enabled;
				this.descSubTitleLabel.State = ControlState.Enabled;
				if (showDescription == true)
				{
					this.descDescriptionLabel.State = ControlState.Enabled;
				}
			}
			else
			{
				// In the small layout the goto button is forced invisible, whatever
				// ProgressIconClicked set.
				this.gotoButton.State = ControlState.Invisible;
			}

			base.Update ();

			this.titleLabel.Text = Language.Get ("menu_unlocks");

			// Queued unlocks are processed one per frame at most, and only when no grid icon is
			// animating. A new SetPlayerLevel therefore never restarts animations that are still
			// playing.
			if (this.Visible == true && this.updateQueue.Count > 0)
			{
				bool onAnimating = false;
				for (int i = 0; i < this.progressIcons.Length; i++)
				{
					if (this.progressIcons [i].OnAnimating)
					{
						onAnimating = true;
						break;
					}
				}
				if (onAnimating == false)
				{
					this.updateQueue.Dequeue ();
					this.SetPlayerLevel (this.player, this.largeWidget);
				}
			}
		}
		private void UpdateButtonNavigationsStates()
		{
			// The right arrow is disabled on the last page (Count / 9; with 20 entries that is
			// page 2). It is also disabled when the last slot holds an entry still locked at the
			// current level, since sorted entries after it are assumed locked too.
			if (pageId == progressDataList.Count / DefaultCountPerPage ||
				(this.progressIcons != null &&
                this.progressIcons[this.progressIcons.Length - 1] != null &&
			    this.progressIcons[this.progressIcons.Length - 1].ProgressData != null &&
				this.progressIcons[this.progressIcons.Length - 1].ProgressData.Unlocked(this.playerLevel) == false))
			{
				this.rightButton.State = ControlState.Disabled;
			}
			else
			{
				this.rightButton.State = ControlState.Enabled;
			}
			if (pageId == 0)
			{
				this.leftButton.State = ControlState.Disabled;
			}
			else
			{
				this.leftButton.State = ControlState.Enabled;
			}
		}
		/// <summary>
		/// Sets the player level.
		/// </summary>
		/// <param name="player">Player.</param>
		/// <param name="showAsLarge">If set to <c>true</c> show as large.</param>
		public void SetPlayerLevel(BasePlayer player, bool showAsLarge)
		{
			// A null player leaves every field unchanged, including the page and layout.
			if (player == null)
			{
				return;
			}
			this.player = player;
			this.playerLevel = player.Level;
			this.pageId = 0;

			for (int i = 0; i < progressDataList.Count; i++)
			{
				ProgressData progressData = progressDataList[i];
				if (progressData != null)
				{
					if (progressData.Unlocked(playerLevel) == true)
					{
						// Each unlocked entry moves the page to its own, so the loop ends on the
						// page of the last unlocked entry. It stops early at the first unlocked
						// entry whose level is still pending in LevelUps. For example, if entries
						// 4 and 12 are both just unlocked, it stops at page 0.
						pageId = i / (DefaultCountPerPage);
						if (player.LevelUps.Contains (progressData.RequiredLevel) == true)
						{
							break;
						}
					}
				}
			}

			List<int> removeLevelUps = new List<int> ();
			int lastIndexSelected = 0;
			int nextAnimation = 0;
			// Each just-unlocked entry raises nextAnimation before SetData, so the third argument
			// runs 2, 3, 4… for successive new unlocks. Other entries keep the previous count plus
			// one.
			for (int i = 0; i < DefaultCountPerPage; i++)
			{
				int index = pageId * DefaultCountPerPage + i;
				if (index < progressDataList.Count)
				{
					bool justUnlocked = this.player.LevelUps.Contains (this.progressDataList [index].RequiredLevel);
					if (justUnlocked == true)
					{
						nextAnimation++;
						removeLevelUps.Add (this.progressDataList[index].RequiredLevel);
					}
					progressIcons [i].SetData (progressDataList [index], playerLevel, nextAnimation + 1.0f, justUnlocked);
					// Remembers the last slot whose entry is reachable at this level. In the large
					// layout that slot becomes the selection.
					if (this.progressDataList [index].RequiredLevel <= playerLevel)
					{
						lastIndexSelected = i;
					}
					// A newly unlocked location also becomes the player's current location.
					if (justUnlocked == true &&
						progressDataList [index].Type == ProgressData.DataType.Location &&
						Program.MasterScene != null &&
						Program.MasterScene.Player != null)
					{
						int locationId = MetaLevelData.GetLocationId (progressDataList [index].Identifier);
						if (locationId > -1)
						{
							Program.MasterScene.Player.CurrentLocation = locationId;
						}
					}
				} 
				else
				{
					progressIcons [i].SetData (null, playerLevel, 1.0f, false); 
				}
			}
			// Levels are removed only after the loop. Several entries can share a required level,
			// and removing one early would stop later entries on the page from animating. Levels
			// for entries on other pages stay in LevelUps.
			foreach (int removeLevel in removeLevelUps)
			{
				this.player.LevelUps.Remove (removeLevel);
			}

			this.largeWidget = showAsLarge;
			// The large layout uses the wide background, places goto at three quarters of the
			// width near the bottom, and shifts close 5/1024 further left.
			if (this.largeWidget == true)
			{
				Size = new Size (998.0f / 1024.0f, 430.0f / 1024.0f);
				Design.Background = new Material2DColored("PopupBig") { DrawLayer = Layer };
				this.gotoButton.Position = new Delta.Utilities.Datatypes.Point(
					this.Size.Width * 0.75f - this.gotoButton.Size.WidthHalf,
					this.Size.Height - this.gotoButton.Size.Height - 25.0f / 1024.0f
				);

				this.closeButton.Position = new Point(
					this.Size.Width - 69.0f / 1024.0f - 5.0f / 1024.0f,
					11.0f / 1024.0f
				);

				// Selecting fills the description panel for the newest reachable entry on the
				// page. A null command marks the click as programmatic.
				this.ProgressIconClicked(this.progressIcons[lastIndexSelected], null);
			}
			else
			{
				Size = new Size(474.0f / 1024.0f, 430.0f / 1024.0f);

				Design.Background = new Material2DColored("PopupSmall") { DrawLayer = Layer };

				this.closeButton.Position = new Delta.Utilities.Datatypes.Point(
					this.Size.Width - 69.0f / 1024.0f,
					11.0f / 1024.0f
				);
			}
			this.UpdateButtonNavigationsStates();
		}
		/// <summary>
		/// Updates the unlocks.
		/// </summary>
		public void UpdateUnlocks(BasePlayer player)
		{
			if (player == null)
			{
				return;
			}
			this.player = player;
			this.playerLevel = player.Level;
			// Each pending level adds one queue entry, so three level-ups cause three
			// SetPlayerLevel passes in Update.
			if (player.LevelUps.Count > 0)
			{
				for (int i = 0; i < player.LevelUps.Count ; i++)
				{
					this.updateQueue.Enqueue (player.LevelUps [i]);
				}
			}
		}
		public ProgressData GetLastUnlockedProgress(int playerLevel)
		{
			for (int i = 0; i < progressDataList.Count; i++)
			{
				ProgressData progressData = progressDataList[i];
				if (progressData != null)
				{
					// Returns the entry just before the first locked one. If the very first entry
					// is locked, the loop breaks and the method falls through to the list's last
					// entry.
					if (progressData.Unlocked(playerLevel) == false)
					{
						if ((i - 1) < 0)
						{
							break;
						}
						return progressDataList [i - 1];
					}
				}
			}
			// Reached when nothing is locked, or when the first entry is locked.
			return this.progressDataList[progressDataList.Count - 1];
		}
		public ProgressData GetFirstLockedProgress(int playerLevel)
		{
			for (int i = 0; i < progressDataList.Count; i++)
			{
				ProgressData progressData = progressDataList[i];
				if (progressData != null)
				{
					if (progressData.Unlocked(playerLevel) == false)
					{
						return progressDataList[i];
					}
				}
			}
			// Null means every shown entry is unlocked at this level.
			return null;
		}

		private void OnLeftButtonClicked(BaseUIElement sender, Command e)
		{
			// Page is clamped at 0, refilled without animation, and slot 0 is selected. That
			// selection also switches to the large layout when slot 0 holds an entry.
			this.pageId--;
			if (pageId < 0)
			{
				pageId = 0;
			}
			for (int i = 0; i < DefaultCountPerPage; i++)
			{
				int index = pageId * DefaultCountPerPage + i;
				if (index < progressDataList.Count)
				{
					this.progressIcons[i].SetData(this.progressDataList[index], playerLevel, 1.0f, false);
				}
				else
				{
					this.progressIcons[i].SetData(null, playerLevel, 1.0f, false);
				}
			}
			this.ProgressIconClicked (this.progressIcons [0], null);
			this.UpdateButtonNavigationsStates();
			if (this.ClickedLeft != null)
			{
				this.ClickedLeft (sender, e);
			}
			else
			{
				e.IsHandled = true;
			}
		}
		private void OnRightButtonClicked(BaseUIElement sender, Command e)
		{
			this.pageId++;
			// Clamped to Count / 9, the same last-page rule the right arrow uses.
			if (pageId > progressDataList.Count / DefaultCountPerPage)
			{
				pageId = progressDataList.Count / DefaultCountPerPage;
			}
			for (int i = 0; i < DefaultCountPerPage; i++)
			{
				int index = pageId * DefaultCountPerPage + i;
				if (index < progressDataList.Count)
				{
					this.progressIcons[i].SetData(this.progressDataList[index], playerLevel, 1.0f, false);
				}
				else
				{
					this.progressIcons[i].SetData(null, playerLevel, 1.0f, false);
				}
			}
			this.ProgressIconClicked (this.progressIcons [0], null);
			this.UpdateButtonNavigationsStates();
			if (this.ClickedRight != null)
			{
				this.ClickedRight (sender, e);
			}
			else if (e != null)
			{
				e.IsHandled = true;
			}
		}
		private void OnGotoButtonClicked(BaseUIElement sender, Command e)
		{
			e.IsHandled = true;
			if (this.descProgressIcon.ProgressData == null)
			{
				return;
			}
			// Navigation needs the scene's MasterScene for shop, inventory and menu targets.
			// Without it the click is consumed and nothing changes.
			SoulcraftScene scene = Parent.Scene as SoulcraftScene;
			if (scene == null || 
				(scene != null && scene.MasterScene == null))
			{
				return;
			}
			switch (this.descProgressIcon.ProgressData.Type)
			{
			case ProgressData.DataType.Location:
			{
				if (Program.MasterScene != null &&
					Program.MasterScene.Player != null)
				{
					int locationId = MetaLevelData.GetLocationId (this.descProgressIcon.ProgressData.Identifier);
					if (locationId > -1)
					{
						Program.MasterScene.Player.CurrentLocation = locationId;
						// If the world scene is the previous scene, going back returns to it
						// instead of stacking another copy.
						if (Program.MasterScene.PreviousScene == Scenes.Scenes.WorldScene)
						{
							Program.MasterScene.Previous ();
                            return;
						}
						Program.MasterScene.Next (Scenes.Scenes.WorldScene);
					}
				}
				break;
			}
			case ProgressData.DataType.Skill:
			{
				ShopScene shopScene = scene.MasterScene.Get (Scenes.Scenes.ShopScene) as ShopScene;
				if (shopScene != null)
				{
					EquipmentType type = EquipmentType.Invalid;
					// The subtitle key prefix picks the shop tab: weapon to Weapon, magic to
					// Amulet, armor to Armor, movement to Boots. Any other prefix leaves Invalid,
					// and the shop is not opened.
					string subTitle = this.descProgressIcon.ProgressData.SubTitleI18nIdentifier;
					if (subTitle.StartsWith ("skill_weapon"))
					{
						type = EquipmentType.Weapon;
					}
					else if (subTitle.StartsWith ("skill_magic"))
					{
						type = EquipmentType.Amulet;
					}
					else if (subTitle.StartsWith ("skill_armor"))
					{
						type = EquipmentType.Armor;
					}
					else if (subTitle.StartsWith ("skill_movement"))
					{
						type = EquipmentType.Boots;
					}
					if (type != EquipmentType.Invalid)
					{
						// The tab is set on the instance fetched before Next, so the shop opens on
						// the matching category.
						scene.MasterScene.Next (Scenes.Scenes.ShopScene);
						shopScene.SetTab(type);
					}
				}
				break;
			}
			case ProgressData.DataType.EquipType:
			{
				scene.MasterScene.Next (Scenes.Scenes.InventoryScene);
				break;
			}
			case ProgressData.DataType.Menu:
			{
				// The entry's identifier names the target scene. Invalid means no navigation.
				Scenes.Scenes sceneId = SoulcraftScene.GetSceneId (this.descProgressIcon.ProgressData.Identifier);
				if (sceneId != Scenes.Scenes.Invalid)
				{
					scene.MasterScene.Next (sceneId);
				}
				break;
			}
			}
		}
		protected void OnCloseButtonClicked(BaseUIElement sender, Command e)
		{
			// Hidden before listeners run. With no listener the command is consumed here.
			this.Visible = false;
			if (this.CloseClicked != null)
			{
				this.CloseClicked (sender, e);
			}
			else
			{
				e.IsHandled = true;
			}
		}

		private void ProgressIconClicked(BaseUIElement sender, Command e)
		{
			if (e != null)
			{
				e.IsHandled = true;
			}

			ProgressDataIcon progressIcon = sender as ProgressDataIcon;
			// Clicks on empty slots (no data) do nothing, so the selection and description stay as
			// they were.
			if (progressIcon == null ||
				(progressIcon != null && progressIcon.ProgressData == null))
			{
				return;
			}

			// Exactly one grid icon ends up selected: the clicked one.
			for (int i = 0; i < this.progressIcons.Length; i++)
			{
				if (this.progressIcons[i] != null)
				{
					if (this.progressIcons[i] == progressIcon)
					{
						this.progressIcons[i].Selected = true;
					}
					else
					{
						this.progressIcons[i].Selected = false;
					}
				}
			}

			this.descProgressIcon.SetData (progressIcon.ProgressData, playerLevel, 1.0f, false);
			this.descTitleLabel.Text = Language.Get (progressIcon.ProgressData.TitleI18nIdentifier);
			this.descSubTitleLabel.Text = Language.Get (progressIcon.ProgressData.SubTitleI18nIdentifier);
			this.descDescriptionLabel.Text = Language.Get (progressIcon.ProgressData.DescriptionI18nIdentifier);

			// Goto starts enabled for unlocked entries. Types with nowhere to go are then hidden,
			// and so are equipment and skill entries whose inventory or shop scene is not yet
			// unlocked.
			if (progressIcon.ProgressData.Unlocked(playerLevel) == true)
			{
				this.showDescription = true;
				this.gotoButton.State = ControlState.Enabled;
				switch (this.descProgressIcon.ProgressData.Type)
				{
				case ProgressData.DataType.None:
				case ProgressData.DataType.Enemy:
				case ProgressData.DataType.GameType:
				case ProgressData.DataType.Buff:
					this.gotoButton.State = ControlState.Invisible;
					break;
				case ProgressData.DataType.EquipType:
					// Program.MasterScene is read here without a null check, unlike the location
					// branches.
					if (Program.MasterScene.Unlocked(Scenes.Scenes.InventoryScene) == false)
					{
						this.gotoButton.State = ControlState.Invisible;
					}
					break;
				case ProgressData.DataType.Skill:
					if (Program.MasterScene.Unlocked(Scenes.Scenes.ShopScene) == false)
					{
						this.gotoButton.State = ControlState.Invisible;
					}
					break;
				}
			}
			else
			{
				this.showDescription = false;
				this.gotoButton.State = ControlState.Invisible;
				// Locked entries replace the subtitle with the unlock-level text followed by a
				// space and the required level, for example "… 7".
				this.descSubTitleLabel.Text = Language.Get ("menu_unlock_at_level") + " " + progressIcon.ProgressData.RequiredLevel;
			}

			// Any valid selection expands the widget, using the same geometry as the large branch
			// of SetPlayerLevel.
			if (this.largeWidget == false)
			{
				this.largeWidget = true;
				Size = new Size (998.0f / 1024.0f, 430.0f / 1024.0f);
				Design.Background = new Material2DColored("PopupBig") { DrawLayer = Layer };
				this.gotoButton.Position = new Delta.Utilities.Datatypes.Point(
					this.Size.Width * 0.75f - this.gotoButton.Size.WidthHalf,
					this.Size.Height - this.gotoButton.Size.Height - 25.0f / 1024.0f
				);

				this.closeButton.Position = new Point(
					this.Size.Width - 69.0f / 1024.0f - 5.0f / 1024.0f,
					11.0f / 1024.0f
				);
			}
		}
		private void AnimationFinished(ProgressDataIcon sender)
		{
			if (sender != null && sender.ProgressData != null)
			{
				// Index of the first entry on the following page. With pageId 0 that is 9.
				int nextPage = this.pageId * DefaultCountPerPage + DefaultCountPerPage;
				if (nextPage < this.progressDataList.Count)
				{
					ProgressData progressData = this.progressDataList [nextPage];
					// The page only advances when the next page opens with an entry at the same
					// required level as the one that just finished. That continues a group of
					// unlocks split across pages.
					if (progressData != null && progressData.RequiredLevel == sender.ProgressData.RequiredLevel)
					{
						pageId++;
						if (pageId > progressDataList.Count / DefaultCountPerPage)
						{
							pageId = progressDataList.Count / DefaultCountPerPage;
						}
						int nextAnimation = 0;
						int lastIndexSelected = 0;
						for (int i = 0; i < DefaultCountPerPage; i++)
						{
							int index = pageId * DefaultCountPerPage + i;
							if (index < progressDataList.Count)
							{
								// Here an unlock is judged by matching required level, not by
								// LevelUps, because SetPlayerLevel has already removed those
								// levels.
								bool justUnlocked = progressDataList [index].RequiredLevel == sender.ProgressData.RequiredLevel;
								if (justUnlocked == true)
								{
									nextAnimation++;
								}
								// The same staggered third argument as in SetPlayerLevel: 2, 3, …
								// for successive matching entries.
								progressIcons [i].SetData (progressDataList [index], playerLevel, 1.0f * nextAnimation + 1.0f, justUnlocked);
								if (this.progressDataList [index].RequiredLevel <= playerLevel)
								{
									lastIndexSelected = i;
								}
								if (justUnlocked == true &&
									progressDataList [index].Type == ProgressData.DataType.Location &&
									Program.MasterScene != null &&
									Program.MasterScene.Player != null)
								{
									int locationId = MetaLevelData.GetLocationId (progressDataList [index].Identifier);
									if (locationId > -1)
									{
										Program.MasterScene.Player.CurrentLocation = locationId;
									}
								}
							} 
							else
							{
								progressIcons [i].SetData (null, playerLevel, 1.0f, false); 
							}
						}
						this.UpdateButtonNavigationsStates();
						// The selection follows the new page only when the description panel is
						// showing.
						if (this.largeWidget == true)
						{
							this.ProgressIconClicked (this.progressIcons [lastIndexSelected], null);
						}
					}
				}
			}
		}
	}
}
