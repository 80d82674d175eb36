/*
 * Shows a message dialog through one shared static instance. Every Show overload funnels into the
 * six-argument form, which creates the instance on first use and ignores calls while it is
 * visible. It then stores the callbacks, lays out the title, icon and message, shows only the
 * buttons for the requested MessageButton set, centres the box and attaches it to the current
 * scene. A button click maps the sender to a MessageResult, hides the box and detaches it, then
 * calls the result delegate. A click on the message area calls the clicked delegate and leaves the
 * box open.
 */
using System;
using Delta.InputSystem;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Scenes.BaseUI;
using Delta.Scenes.Enums;
using Delta.Scenes.UserInterfaces.Controls;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Utilities.Datatypes;

using Soulcraft.I18n;
using Soulcraft.Scenes;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Labels;
using Button = Soulcraft.UI.Buttons.Button;
using Label = Soulcraft.UI.Labels.Label;

namespace Soulcraft.UI.Widgets
{
	internal class MessageBox : BaseWidget
	{
		/// <summary>
		/// Fixed at UI + 1; the Layer getter returns it and the setter discards assignments, so
		/// containers cannot move the box below other UI.
		/// </summary>
		private RenderLayer drawLayer;

		private Button okButton;
		private Button cancelButton;
		private Button yesButton;
		private Button noButton;
		private Button retryButton;
		private Label titleLabel;
		private Label msgLabel;
		private Button msgLabelButton;
		private Label iconLabel;
		private MessageResultDelegate resultDelegate;
		private MessageClickedDelegate clickedDelegate;

		/// <summary>
		/// Single instance reused by every Show call, created lazily on the first one.
		/// </summary>
		private static MessageBox msgBox = null;

		/// <summary>
		/// True only once the shared instance exists and is currently shown.
		/// </summary>
		public static bool IsOpen
		{
			get { return msgBox != null && msgBox.Visible; }
		}

		public override RenderLayer Layer
		{
			get { return this.drawLayer; }
			set { }
		}

		public MessageBox()
		{													
			drawLayer = RenderLayer.UI + 1;
			LocalArea = new Rectangle(0f, 0f, 237f / 512f, 215f / 512f);

			this.Design.Background = new Material2DColored("PopupSmall") { DrawLayer = drawLayer };

			this.titleLabel = new Label()
			{
				Position = new Point(0f, 0f),
				Size = new Size(237f / 512f, 40f / 512f),
				FontSize = 42,
				FontColor = Delta.Utilities.Datatypes.Color.Black,
				Layer = drawLayer + 1,
				Text = ""
			};
			this.Add(this.titleLabel);

			//Icon
			this.iconLabel = new Label()
				{
					Position = new Point(72f / 512f, 0f),
					Size = new Size(92.5f / 512f, 92.5f / 512f),
					Layer = drawLayer + 1
				};
			this.Add(this.iconLabel);

			//Message
			this.msgLabel = new Label()
			{
				Position = new Point(18f / 512f, 40f / 512f),
				Size = new Size(201f / 512f, 150f / 512f),
				FontSize = 24,
				FontColor = Delta.Utilities.Datatypes.Color.Black,
				TextAlignment = TextAlignmentType.Center,
				Layer = drawLayer + 1,
				Text = ""
			};
			this.Add(this.msgLabel);

			// A transparent button laid over the message rectangle, so clicks on the text reach
			// LabelClicked.
			this.msgLabelButton = new Button()
			{
				Position = new Point(18f / 512f, 40f / 512f),
				Size = new Size(201f / 512f, 150f / 512f),
				Design = new UIElementDesign()
				{
					Background = null,
					DisabledBackground = null
				}
			};
			this.msgLabelButton.Clicked += this.LabelClicked;
			this.Add(this.msgLabelButton);

			//Buttons
			this.okButton = new Button()
			{
				Layer = drawLayer + 1
			};
			this.okButton.Clicked += this.ButtonClicked;
			this.Add(this.okButton);

			this.cancelButton = new Button()
			{
				Layer = drawLayer + 1
			};
			this.cancelButton.Clicked += this.ButtonClicked;
			this.Add(this.cancelButton);

			this.yesButton = new Button()
			{
				Layer = drawLayer + 1
			};
			this.yesButton.Clicked += this.ButtonClicked;
			this.Add(this.yesButton);

			this.noButton = new Button()
			{
				Layer = drawLayer + 1
			};
			this.noButton.Clicked += this.ButtonClicked;
			this.Add(this.noButton);

			this.retryButton = new Button()
			{
				Layer = drawLayer + 1
			};
			this.retryButton.Clicked += this.ButtonClicked;
			this.Add(this.retryButton);

			// Starting hidden lets the first Show pass its visibility check.
			this.Visible = false;
		}

		public override void Preload()
		{
			base.Preload();
						
			this.titleLabel.Preload();
			this.okButton.Preload();
			this.noButton.Preload();
			this.cancelButton.Preload();
			this.yesButton.Preload();
			this.retryButton.Preload();
			this.msgLabel.Preload();
		}

		/// <summary>
		/// Opens a message box.
		/// </summary>
		/// <param name="title">Title</param>
		/// <param name="msg">Message</param>
		/// <param name="buttons">Buttons to show</param>
		public static void Show(string title, string msg, MessageButton buttons)
		{
			// An empty icon name selects the layout with no icon.
			MessageBox.Show(title, "", msg, buttons);
		}

		/// <summary>
		/// Opens a message box.
		/// </summary>
		/// <param name="title">Title</param>
		/// <param name="msg">Message</param>
		/// <param name="buttons">Buttons to show</param>
		/// <param name="result">Result action</param>
		public static void Show(string title, string msg, MessageButton buttons, MessageResultDelegate result)
		{
			MessageBox.Show(title, "", msg, buttons, result, null);
		}

		/// <summary>
		/// Opens a message box.
		/// </summary>
		/// <param name="title">Title</param>
		/// <param name="iconName">Icon</param>
		/// <param name="msg">Message</param>
		/// <param name="buttons">Buttons to show</param>
		public static void Show(string title, string iconName, string msg, MessageButton buttons)
		{
			MessageBox.Show(title, iconName, msg, buttons, null, null);
		}

		/// <summary>
		/// Opens a message box.
		/// </summary>
		/// <param name="title">Title</param>
		/// <param name="iconName">Icon</param>
		/// <param name="msg">Message</param>
		/// <param name="buttons">Buttons to show</param>
		/// <param name="result">Result action</param>
		/// <param name="clicked">Message clicked action</param>
		public static void Show(string title, string iconName, string msg, MessageButton buttons, MessageResultDelegate result, MessageClickedDelegate clicked)
		{
			if (MessageBox.msgBox == null)
				MessageBox.msgBox = new MessageBox();

			// A Show call while a box is open is dropped entirely: its text and callbacks are
			// discarded, and its result delegate never runs.
			if (MessageBox.msgBox.Visible)
				return;

			MessageBox.msgBox.Visible = true;
			MessageBox.msgBox.resultDelegate = result;
			MessageBox.msgBox.clickedDelegate = clicked;
			
			MessageBox.msgBox.titleLabel.Text = (title != "") ? title.ToUpper() : "";
			MessageBox.msgBox.iconLabel.BackgroundName = iconName;

			TextControlDesign design;

			// With an icon, the label is sized from its material's pixel size over 1024 (184 px
			// gives about 0.18) and centred on the box's local origin; the message then starts
			// below it.
			if (iconName != "")
			{
				design = MessageBox.msgBox.iconLabel.Design as TextControlDesign;
				if (design != null)
				{
					MessageBox.msgBox.iconLabel.Size = design.Background.PixelSize / 1024f;
					MessageBox.msgBox.iconLabel.Position = new Point(-MessageBox.msgBox.iconLabel.Size.WidthHalf, -MessageBox.msgBox.iconLabel.Size.HeightHalf);
				}

				MessageBox.msgBox.iconLabel.State = ControlState.Enabled;
				MessageBox.msgBox.msgLabel.Position = new Point(MessageBox.msgBox.msgLabel.Position.X, MessageBox.msgBox.iconLabel.Position.Y + MessageBox.msgBox.iconLabel.Size.Height);
			}
			else
			{
				// Without an icon, the message starts right under the title, at 40/512.
				MessageBox.msgBox.iconLabel.State = ControlState.Invisible;
				MessageBox.msgBox.msgLabel.Position = new Point(MessageBox.msgBox.msgLabel.Position.X, MessageBox.msgBox.titleLabel.Position.Y + MessageBox.msgBox.titleLabel.Size.Height);
			}

			MessageBox.msgBox.msgLabel.Text = msg.ToUpper();

			// All five buttons are hidden first so that buttons from an earlier call do not remain
			// visible.
			MessageBox.msgBox.okButton.State = ControlState.Invisible;
			MessageBox.msgBox.cancelButton.State = ControlState.Invisible;
			MessageBox.msgBox.yesButton.State = ControlState.Invisible;
			MessageBox.msgBox.noButton.State = ControlState.Invisible;
			MessageBox.msgBox.retryButton.State = ControlState.Invisible;
			
			var items = new System.Collections.Generic.List<Button>();
			// A value not handled here leaves items empty, so no buttons become visible.
			switch (buttons)
			{
				case MessageButton.OK:
					MessageBox.msgBox.okButton.Text = Language.Get("menu_ok");
					items.Add(MessageBox.msgBox.okButton);
					break;

				case MessageButton.OKCancel:
					MessageBox.msgBox.okButton.Text = Language.Get("menu_ok");
					MessageBox.msgBox.cancelButton.Text = Language.Get("menu_cancel");
					items.Add(MessageBox.msgBox.okButton);
					items.Add(MessageBox.msgBox.cancelButton);
					break;

				case MessageButton.RetryCancel:
					MessageBox.msgBox.retryButton.Text = Language.Get("menu_retry");
					MessageBox.msgBox.cancelButton.Text = Language.Get("menu_cancel");
					items.Add(MessageBox.msgBox.retryButton);
					items.Add(MessageBox.msgBox.cancelButton);
					break;

				case MessageButton.YesNo:
					MessageBox.msgBox.yesButton.Text = Language.Get("menu_yes");
					MessageBox.msgBox.noButton.Text = Language.Get("menu_no");
					items.Add(MessageBox.msgBox.yesButton);
					items.Add(MessageBox.msgBox.noButton);
					break;

				case MessageButton.YesNoCancel:
					MessageBox.msgBox.yesButton.Text = Language.Get("menu_yes");
					MessageBox.msgBox.noButton.Text = Language.Get("menu_no");
					MessageBox.msgBox.cancelButton.Text = Language.Get("menu_cancel");
					items.Add(MessageBox.msgBox.yesButton);
					items.Add(MessageBox.msgBox.noButton);
					items.Add(MessageBox.msgBox.cancelButton);
					break;
			}

			for (int i = 0; i < items.Count; i++)
			{				
				// Each button is centred horizontally and the buttons stack upward from a 12.5/512
				// bottom margin. Button i's top is Bottom - 12.5/512 - h*count + h*i, made local
				// by subtracting Left and Top. With two buttons, the first sits 2h above the
				// margin and the second h above it.
				items[i].Position = new Point(MessageBox.msgBox.LocalArea.Center.X - items[i].Size.WidthHalf - MessageBox.msgBox.LocalArea.Left, MessageBox.msgBox.LocalArea.Bottom - (12.5f/512f) - items[i].Size.Height * items.Count + items[i].Size.Height * i - MessageBox.msgBox.LocalArea.Top);
				items[i].State = ControlState.Enabled;
			}

			// Centres the box in the 0-to-1 screen space.
			MessageBox.msgBox.Position = new Point(0.5f - MessageBox.msgBox.Size.WidthHalf, 0.5f - MessageBox.msgBox.Size.HeightHalf);

			// The box joins the scene that is current when Show runs; ButtonClicked removes it
			// from the scene that is current at click time.
			if (Program.MasterScene != null)
			{
				var currentScene = Program.MasterScene.Get(Program.MasterScene.CurrentSceneId);
				currentScene.Add(MessageBox.msgBox);
			}
		}

		protected virtual void ButtonClicked(BaseUIElement sender, Command inputData)
		{
			// A sender that matches none of the buttons leaves the result as Invalid.
			MessageResult result = MessageResult.Invalid;

			if (sender == this.okButton)			
				result = MessageResult.OK;
			else if (sender == this.cancelButton)				
				result = MessageResult.Cancel;
			else if (sender == this.yesButton)
				result = MessageResult.Yes;
			else if (sender == this.noButton)
				result = MessageResult.No;
			else if (sender == this.retryButton)
				result = MessageResult.Retry;
			
			inputData.IsHandled = true;

			// Hiding and detaching happen before the delegate call, so the callback can open a new
			// message box and pass the Visible check.
			this.Visible = false;
			
			if (Program.MasterScene != null)
			{
				var currentScene = Program.MasterScene.Get(Program.MasterScene.CurrentSceneId);
				currentScene.Remove(MessageBox.msgBox);
			}

			if (this.resultDelegate != null)
				this.resultDelegate(result);
		}

		protected virtual void LabelClicked(BaseUIElement sender, Command inputData)
		{
			// The box stays open; only the clicked delegate runs.
			inputData.IsHandled = true;

			if (this.clickedDelegate != null)
				this.clickedDelegate();
		}
	}
}
