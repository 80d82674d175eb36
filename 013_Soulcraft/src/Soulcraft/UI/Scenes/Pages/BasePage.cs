using System;
using System.Collections.Generic;
using BralaVan;
using Delta.Rendering;
using Delta.UserInterface;
using Delta.UserInterface.Base;
using Delta.UserInterface.Commands;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Hooks;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Entities.Units.Skins;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Hooks;
using Soulcraft.UI.Scenes.Tiles;

using Button = Delta.UserInterface.Controls.Button;
namespace Soulcraft.UI.Scenes.Pages
{
	/// <summary>
	/// Base class for all pages in the navigatable pageframework.
	/// </summary>
	public class BasePage : Panel
	{
		/// <summary>
		/// Found in AssignReferences through Root; it stays null if the page is not under a
		/// RootScene.
		/// </summary>
		protected RootScene rootScene;

		// buttons that are placed on the pagestack
		protected List<ActionButton> buttonBar;

		// title to be displayed on top of the page - usually an identifier which will be localized
		public string TitleIdentifier { get; protected set; }

		// if the page is currently open
		public bool IsOpen
		{
			get
			{
				return (this.Visible);
			}
		}

		BaseTile morphSource;
		BaseTile morphTarget;
		bool morphDown;
		bool morphUp;
		/// <summary>
		/// The fraction of tile height changed per second: 1 / (duration / 2), so each half of the
		/// morph takes half the duration. For example, duration 0.5 gives a step of 4 per second.
		/// </summary>
		float morphStep;

		float scaleFactor;
		float morphSrcOrigSize;
		float morphTargetOrigSize;
		float morphSrcMargin;
		bool pageUpdated = false;
		private int selectedButton;

		/// <summary>
		/// When set, the next Open skips the SceneOpened hook event once and clears the flag.
		/// </summary>
		protected bool disableHookManagerProcessForOneTime = false;

		public bool CurrentlyMorphing
		{
			get
			{
				return (morphDown || morphUp);
			}
		}

		public BasePage()
			: this(false)
		{

		}

		public BasePage(bool constructFromContent)
			: base(constructFromContent)
		{
			// pages don't have a default material
			DefaultMaterial = null;

			// default properties go here
			TitleIdentifier = "";

			buttonBar = new List<ActionButton>(4);

			rootScene = null;			
		}

		// figure out what to do when this page is going to be launched.
		// this includes visibility of specific buttons, actions on buttons clicked,
		// and page specific properties - skin icon, title color, etc
		public virtual void Open()
		{
			// allow the page to become visible and assign event handlers
			Visible = true;
			// The buttons are shared by all pages, so every handler added here has to be removed
			// in Close before another page opens.
			buttonBar[0].Released += this.Button1Clicked;
			buttonBar[1].Released += this.Button2Clicked;
			buttonBar[2].Released += this.Button3Clicked;
			buttonBar[3].Released += this.Button4Clicked;
			buttonBar[0].Pressed += this.OnButtonPressed;
			buttonBar[1].Pressed += this.OnButtonPressed;
			buttonBar[2].Pressed += this.OnButtonPressed;
			buttonBar[3].Pressed += this.OnButtonPressed;

			// by default make all buttons invisible
			buttonBar[(int)ButtonE.Left0].Visible = false;
			buttonBar[(int)ButtonE.Left1].Visible = false;
			buttonBar[(int)ButtonE.Left2].Visible = false;

			// enable buttons by default
			buttonBar[0].Enable = true;
			buttonBar[1].Enable = true;
			buttonBar[2].Enable = true;
			// Right stays visible and is reset to the Play look; the other three stay hidden until
			// a subclass shows them after calling base.Open.
			buttonBar[3].Visible = true;
			buttonBar[3].Enable = true;

			// reset all scales to defaults
			buttonBar[0].Scale = 1.0f;
			buttonBar[1].Scale = 1.0f;
			buttonBar[2].Scale = 1.0f;
			buttonBar[3].Scale = 1.0f;
			
			// make sure the only button we have enabled looks like a play button
			rootScene.SetupButton(buttonBar[(int)ButtonE.Right1], ActionButtonState.Play);

			// remove all residual focus
			ResetControlState(this);
			
			if (disableHookManagerProcessForOneTime)
			{
				disableHookManagerProcessForOneTime = false;
			}
			else
			{
				HookManager.ProcessEvent(HookEventTypes.SceneOpened, this);
			}

			// Runs last, so the gamepad context reflects the final visibility and enable state of
			// the buttons.
			Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();
		}

		// when a page is hidden we make it invisible, remove the assigned event handlers,
		// then animate it out of view
		public virtual void Close()
		{
			Visible = false;
			buttonBar[0].Released -= this.Button1Clicked;
			buttonBar[1].Released -= this.Button2Clicked;
			buttonBar[2].Released -= this.Button3Clicked;
			buttonBar[3].Released -= this.Button4Clicked;
			buttonBar[0].Pressed -= this.OnButtonPressed;
			buttonBar[1].Pressed -= this.OnButtonPressed;
			buttonBar[2].Pressed -= this.OnButtonPressed;
			buttonBar[3].Pressed -= this.OnButtonPressed;

			// These are static, so clearing them here also drops any tutorial focus a popup had
			// set.
			BaseElement.ActiveInputElements = null;
			BaseElement.HighlightElements = null;
			rootScene.TutorialFinger.Stop();
			rootScene.TutorialHint.Visible = false;

			HookManager.ProcessEvent(HookEventTypes.SceneClosed, this);
		}

		public override void AssignReferences()
		{
			// this needs to be called before one does any additional references assignment
			base.AssignReferences();

			// Has to come after base.AssignReferences so the tree and Root are already set up.
			rootScene = ((Root as RootScene));
			if (rootScene != null)
			{
				Panel pnlUI = rootScene.GetChild<Panel>("ButtonPannel");
				if (pnlUI != null)
				{
					buttonBar.Add(pnlUI.GetChild<ActionButton>("ButtonLeft"));
					HookManager.RegisterElement(UIElementIdentifier.Button1, buttonBar[0]);

					buttonBar.Add(pnlUI.GetChild<ActionButton>("ButtonCenterLeft"));
					HookManager.RegisterElement(UIElementIdentifier.Button2, buttonBar[1]);

					buttonBar.Add(pnlUI.GetChild<ActionButton>("ButtonCenterRight"));
					HookManager.RegisterElement(UIElementIdentifier.Button3, buttonBar[2]);

					buttonBar.Add(pnlUI.GetChild<ActionButton>("ButtonRight"));
					HookManager.RegisterElement(UIElementIdentifier.Button4, buttonBar[3]);

					buttonBar[0].SoundName = "general_pickup_sword";
					buttonBar[1].SoundName = "general_pickup_sword";
					buttonBar[2].SoundName = "general_pickup_sword";
					buttonBar[3].SoundName = "general_pickup_sword";
				}
			}			
		}

		/// <summary>
		/// Hides every button of the button bar; callers set up the ones they need again.
		/// </summary>
		protected void HideAllButtons()
		{
			for (int i = 0; i < buttonBar.Count; i++)
			{
				buttonBar[i].Visible = false;
			}
		}

		protected virtual void Button1Clicked(BaseControl sender)
		{
			sender.ControlState = ControlState.None;
			sender.Scale = 1.0f;
		}

		protected virtual void Button2Clicked(BaseControl sender)
		{
			sender.ControlState = ControlState.None;
			sender.Scale = 1.0f;
		}

		protected virtual void Button3Clicked(BaseControl sender)
		{
			sender.ControlState = ControlState.None;
			sender.Scale = 1.0f;
		}

		protected virtual void Button4Clicked(BaseControl sender)
		{
			sender.ControlState = ControlState.None;
			sender.Scale = 1.0f;
		}

		public override void GetPreloadData(BasePreloadData data)
		{
			base.GetPreloadData(data);
			data.AddSound("general_pickup_sword");
			data.AddSound("menu_set_nav_point");
			data.AddSound("sell_item");
			data.AddSound("general_drop_cloth");
			data.AddSound("upgrade");
			data.AddSound("Upgrade_spend");
			data.AddSound("choose_map");
			data.AddSound("menu_tile_combines");
		}

		private void OnButtonPressed(BaseControl sender)
		{
			if (sender is Button)
			{
				((Button)sender).Scale = 0.95f;
			}
		}

		/// <summary>
		/// a virtual method that handles gamepad navigation for pages.
		/// MenuScene and StoreScene handles gamepad movements through their respective schemes and do not use
		/// this method to transfer gamepad movements to pages.
		/// The primary use of this method is in the PvPCTFPage to forward gamepad movements to the ActionButtonZoomArea,
		/// as it has a hack for the OpenGL shader effect
		/// </summary>
		/// <param name="stickValue"></param>
		public virtual void HandleGamepadMovement(Delta.Utilities.Datatypes.Point stickValue)
		{
			// usually overwritten
		}

		public virtual BaseControl GetActiveElement()
		{
			// selectedButton is never changed in this class, so this returns the left button
			// unless a subclass overrides it.
			return buttonBar[selectedButton];
		}

		/// <summary>
		/// is called when the page is kicked out of the stack, so basically on scene exit
		/// </summary>
		public override void Dispose()
		{
			// Dispose calls Close, so a page disposed while closed unsubscribes and sends
			// SceneClosed a second time.
			this.Close();
			base.Dispose();
		}

		/// <summary>
		/// is called when the page is revealed, basically is the page content needs a facelift. this method should not trigger
		/// additional calculations following open or refresh below, call via OpenOrRefresh
		/// </summary>
		public virtual void UpdatePageContent()
		{
			pageUpdated = true;
		}

		/// <summary>
		/// is called when the content has to be recalculated (new item in storage, belt changed, etc)
		/// </summary>
		public virtual void RefreshPageContent()
		{
			pageUpdated = true;
		}

		public virtual void ScrollToActiveTile()
		{
		}

		protected virtual void OnMorphDownCompleted(BaseTile source, BaseTile dest)
		{
		}

		protected virtual void OnMorphUpCompleted()
		{
		}

		protected override void UpdateControl()
		{
			base.UpdateControl();
			
			if (pageUpdated)
			{
				pageUpdated = false;
				
				HookManager.ProcessEvent(HookEventTypes.SceneUpdated, this);
			}

			if (morphDown)
			{
				// Shrinks the height toward 0 while growing the top and bottom margins by half the
				// lost fraction each, e.g. at 0.6 each margin is 0.2, so the tile stays centred.
				scaleFactor -= morphStep * Time.Delta;
				scaleFactor = Math.Max(scaleFactor, 0);

				morphSource.Size = new Size(morphSource.Size.Width, morphSrcOrigSize * scaleFactor);
				morphSource.Margin = new Delta.UserInterface.LayoutProperties.Margin(
					morphSource.Margin.Left, 0.5f*(1f-scaleFactor), 
					morphSource.Margin.Right, 0.5f*(1f - scaleFactor));

				if (scaleFactor <= 0.0f)
				{
					// With no target the morph ends at zero height; with a target it goes straight
					// into the grow phase, using scaleFactor from 0.
					if (morphTarget == null)
					{
						OnMorphDownCompleted(morphSource, morphTarget);
						morphDown = false;
					}
					else
					{
						OnMorphDownCompleted(morphSource, morphTarget);
						morphDown = false;
						morphUp = true;
					}
				}
			}

			if (morphUp)
			{
				scaleFactor += morphStep * Time.Delta;
				scaleFactor = Math.Min(scaleFactor, 1.0f);

				// The target grows back to the source's original height, not morphTargetOrigSize,
				// so both tiles end the same height.
				morphTarget.Size = new Size(morphTarget.Size.Width, morphSrcOrigSize * scaleFactor);
				morphTarget.Margin = new Delta.UserInterface.LayoutProperties.Margin(
					morphTarget.Margin.Left, 0.5f*(1f - scaleFactor),
					morphTarget.Margin.Right, 0.5f * (1f - scaleFactor));

				if (scaleFactor >= 1.0f)
				{
					morphDown = false;
					morphUp = false;

					OnMorphUpCompleted();
				}
			}
		}

		public void CancelMorphing()
		{
			morphDown = false;
			morphUp = false;
			if (morphSource != null)
			{
				morphSource.Size = new Size(morphSource.Size.Width, morphSrcOrigSize);
				// Only the source's top margin is restored; the bottom keeps whatever value the
				// animation last set, as does the target's margin.
				morphSource.Margin = new Delta.UserInterface.LayoutProperties.Margin(morphSource.Margin.Left, morphSrcMargin, morphSource.Margin.Right, morphSource.Margin.Bottom);
			}
			if (morphTarget != null)
			{
				morphTarget.Size = new Size(morphTarget.Size.Width, morphSrcOrigSize);
			}
		}

		/// <summary>
		/// A null src with a non-null target skips shrinking and just grows the target from zero.
		/// If both are null, no morph starts.
		/// </summary>
		public void MorphTile(BaseTile src, BaseTile target, float duration = 0.33f)
		{
			morphSource = src;
			morphTarget = target;
			morphStep = (1f / (duration*0.5f));

			if (src != null)
			{
				scaleFactor = 1.0f;
				morphDown = true;
				morphUp = false;
				morphSrcMargin = src.Margin.Top;
				morphSrcOrigSize = src.Size.Height;
			}

			if (target != null)
			{
				if (src == null)
				{
					scaleFactor = 0.0f;
					morphDown = false;
					morphUp = true;
					morphSrcOrigSize = target.Size.Height;
				}

				morphTargetOrigSize = target.Size.Height;
			}
		}
	}
}
