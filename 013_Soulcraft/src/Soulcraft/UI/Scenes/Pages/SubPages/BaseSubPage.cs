/*
 * Base for pages that show tiles in a scrollable card panel, one of them active through the
 * panel's radio group. Open hooks the panel's animation and maximum-scroll events and starts the
 * move-in animation; Close unhooks them and resets the scroll position, so each Open needs a
 * matching Close. SwitchTiles replaces the tiles by animating the old ones out, running a fill
 * delegate, then animating the new ones in. Selecting the next or previous tile, refreshing and
 * scrolling to the active tile all walk the panel's content in order.
 */
using System.Xml.Serialization;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Controls.Groups;
using Delta.UserInterface.Hooks;
using Delta.UserInterface.Scenes;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using BralaVan;
using Soulcraft.Engine;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Delta.Utilities.Helpers;
using Soulcraft.Skills;
using Soulcraft.Equipment;
using System;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
	public abstract class BaseSubPage : BasePage
	{
		private const string CombineTileSoundName = "menu_tile_combines";

		protected const float CardAcceleration = 7.0f;
		/// <summary>
		/// Cleared on both the current and the next sub-page when scrolling past the end switches
		/// tabs.
		/// </summary>
		public float CurrentScrollValue = 0f;
		protected ScrollablePanel cardPanel;
		private RadioGroup radioGroup;
		protected BaseTile activeTile;

		protected bool activeTileChanged;
		private bool handledScrollValue;

		protected bool cacheUseCardOverscrolling;
		private bool cardAnimationInProgress;

		/// <summary>
		/// Both are set by SwitchTiles; the first runs between move-out and move-in, the second
		/// after the move-in finishes.
		/// </summary>
		private FillCardsDelegate fillCardsDelegate;
		private FillCardsDelegate animationFinishedDelegate;

		public BaseMainPage ParentPage { get; set; }

		public BaseSubPage() : this(false)
		{
		}

		public BaseSubPage(bool constructFromContent) : base(constructFromContent)
		{
			ParentPage = null;
		}

		public override void Open()
		{
			base.Open();

			if (cardPanel != null)
			{
				cardPanel.OnCardAnimationFinished += CardAnimationFinished;
				cardPanel.UseOverscrolling = false;
				cardPanel.ForcePanelUpdate();
				cardPanel.MaxValueReached += MaxScrollValueReached;
				cardPanel.StartCardAnimation(CardAnimationState.MoveIn);
				// Lets MaxScrollValueReached switch tabs once more during this opening.
				handledScrollValue = false;

				Engine.Sound.Play(CombineTileSoundName);
			}

			if (radioGroup != null)
			{
				radioGroup.SetSelectedElement(this);
			}

			cardAnimationInProgress = false;
		}

		public override void Close()
		{
			base.Close();

			if (cardPanel != null)
			{
				cardPanel.OnCardAnimationFinished -= CardAnimationFinished;
				// Overscrolling goes back to the cached setting, which Open and AssignReferences
				// had turned off.
				cardPanel.UseOverscrolling = cacheUseCardOverscrolling;
				cardPanel.MaxValueReached -= MaxScrollValueReached;
				cardPanel.ScrollPosition = 0.0f;
			}
		}

		protected virtual void CardAnimationFinished(CardAnimationState prevState)
		{
			if (prevState == CardAnimationState.MoveIn)
			{
				HookManager.ProcessEvent(HookEventTypes.CardAnimationFinished, this);
			}

			// After the old tiles have moved out, the fill delegate adds the new ones and the
			// move-in starts; after a move-in, the finish delegate runs.
			if (prevState == CardAnimationState.MoveOut)
			{
				if (fillCardsDelegate != null)
				{
					fillCardsDelegate();
				}

				cardPanel.StartCardAnimation(CardAnimationState.MoveIn);
			}
			else if (prevState == CardAnimationState.MoveIn)
			{
				if (animationFinishedDelegate != null)
				{
					animationFinishedDelegate();
				}

				cardAnimationInProgress = false;
			}
		}

		public void SwitchTiles(FillCardsDelegate newCardsDelegate)
		{
			SwitchTiles(newCardsDelegate, null);
		}

		public void SwitchTiles(FillCardsDelegate newCardsDelegate, FillCardsDelegate animationFinishedDelegate)
		{
			fillCardsDelegate = newCardsDelegate;
			this.animationFinishedDelegate = animationFinishedDelegate;

			cardAnimationInProgress = true;

			cardPanel.StartCardAnimation(CardAnimationState.MoveOut);
		}

		public BaseTile GetActiveTile()
		{
			return activeTile;
		}

		public override void ScrollToActiveTile()
		{
			base.ScrollToActiveTile();

			if (activeTile != null)
			{
				// Scrolls so the tile's centre lands at the panel's centre, never below zero: a
				// tile at left 900 with width 200 has its centre at 1000, so an 800-wide panel
				// scrolls to 600, while a tile centred at 200 gives -200 and scrolls to 0.
				float delta = Math.Max(0.0f, activeTile.Margin.Left + activeTile.Size.WidthHalf - cardPanel.DrawArea.Width * 0.5f);
				cardPanel.ScrollTo(delta);
			}
		}

		public virtual void RefreshAllTiles()
		{
			if (cardPanel != null)
			{
				cardPanel.ForEachContentElement(delegate(BaseElement element)
				{
					if (element is BaseTile)
					{
						BaseTile tile = element as BaseTile;
						tile.Refresh();
					}

					// Returning true keeps the walk going over every element.
					return true;
				});
			}

			// The gamepad button context is updated even without a card panel.
			Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();
		}

		public override void InitializeCustomElements()
		{
			base.InitializeCustomElements();
		}

		protected override void Tick()
		{
            base.Tick();
		}

		public override void AssignReferences()
		{
			base.AssignReferences();

			cardPanel = GetChild<ScrollablePanel>("CardPanel");

			if (cardPanel != null)
			{
				// The radio group inside the panel decides which tile is active and reports each
				// change to ActiveTileChanged.
				radioGroup = cardPanel.GetChild<RadioGroup>("ScrollPanel");

				if (radioGroup != null)
				{
					radioGroup.ActiveChanged += ActiveTileChanged;
				}
			}

			if (cardPanel != null)
			{
				cardPanel.UseOverscrolling = false;
			}
		}

		public override void GetPreloadData(BasePreloadData data)
		{
			base.GetPreloadData(data);

			data.AddSound(CombineTileSoundName);
		}

		protected virtual void MaxScrollValueReached(ScrollablePanel sender)
		{
            if (!handledScrollValue)
			{
                // Only when this page sits two levels below a main page: the current sub-page's
                // scroll value is cleared, the main page switches to its next tab, and the new
                // sub-page's value is cleared too. The flag limits this to once per Open.
                if (Parent.Parent is BaseMainPage mainPage)
                {
                    mainPage.GetActiveSubPage().CurrentScrollValue = 0;
                    mainPage.SwitchToNextTab(true, true);

                    mainPage.GetActiveSubPage().CurrentScrollValue = 0;
                }

                handledScrollValue = true;
			}
		}

        protected virtual void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
		{
			// An element that is not a tile leaves activeTile null.
			activeTile = active as BaseTile;

			HookManager.ProcessEvent(HookEventTypes.ActiveTileChanged, this);
		}

		public void SetActiveTile(BaseTile activeTile)
		{
			// The parameter shadows the field, which changes in ActiveTileChanged. Throws if
			// AssignReferences found no radio group.
			activeTileChanged = true;
			radioGroup.SetSelectedElement(activeTile);
		}

		public virtual void SelectNextCard()
		{
			if (cardPanel != null)
			{
				bool foundOld = false;

				cardPanel.ForEachContentElement(delegate(BaseElement sender)
				{
					if (sender is BaseTile)
					{
						BaseTile tile = (BaseTile) sender;

						// The first selectable tile after the active one becomes active, and
						// returning false stops the walk; if the active tile is last or absent,
						// nothing changes. With A active, B not selectable and C after it, C is
						// chosen.
						if (tile == activeTile)
						{
							foundOld = true;
						}
						else if (foundOld && tile.Selectable)
						{
							activeTile.Active = false;
							SetActiveTile(tile);
							tile.Active = true;

							ScrollToActiveTile();

							return false;
						}
					}

					return true;
				});
			}
		}

		public virtual void SelectPrevCard()
		{
			if (cardPanel != null)
			{
				bool foundOld = false;
				BaseTile prevTile = null;

				cardPanel.ForEachContentElement(delegate(BaseElement sender)
				{
					if (sender is BaseTile)
					{
						BaseTile tile = (BaseTile) sender;

						if (tile == activeTile)
						{
							foundOld = true;
						}
						else if (tile.Selectable)
						{
							// prevTile keeps the last selectable tile seen before the active one.
							prevTile = tile;
						}

						if (foundOld)
						{
							if (prevTile != null)
							{
								activeTile.Active = false;
								SetActiveTile(prevTile);
								prevTile.Active = true;

								ScrollToActiveTile();
							}

							return false;
						}
					}

					return true;
				});

				// With no selectable tile before the active one, the panel is scrolled back to its
				// start.
				if (prevTile == null)
				{
					cardPanel.ForcePanelUpdate();
					cardPanel.ScrollPosition = 0.0f;
				}
			}
		}

		protected override void OnMorphDownCompleted(BaseTile source, BaseTile dest)
		{
			base.OnMorphDownCompleted(source, dest);

			if (source != null)
			{
				cardPanel.RemoveContent(source);
			}

			if (dest != null)
			{
				// The merged tile goes in at position 1 and becomes the active tile; a null dest
				// leaves activeTile null.
				cardPanel.AddContentAtPosition(dest, 1);
			}

			ActiveTileChanged(dest, null, false);
		}

        public override void Dispose()
        {
			// Unhooks the radio group and drops the active tile before the base disposal.
			if (radioGroup != null)
			{
				radioGroup.ActiveChanged -= ActiveTileChanged;
			}

            activeTile = null;

            base.Dispose();
        }
	}
}
