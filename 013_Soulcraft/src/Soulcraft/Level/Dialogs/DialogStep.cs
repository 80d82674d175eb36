/*
 * Builds one dialog panel with a character portrait, a background block and a message label, then
 * slides it up the screen from YPos 1 to 0, fading it in and out. Open must run first: it builds
 * the panels, resets the flags and computes the Y marks that Tick uses. Each Tick moves the panel,
 * updates its alpha and the portrait's blinking, and sets the parent DialogScene's WaitForInput
 * once the panel reaches the upper mark. Render draws the panel and, after a short delay, a
 * pulsing prompt. The three editable properties are saved and loaded both as XML and as binary
 * streams.
 */
using System;
using System.ComponentModel;
using System.IO;
using BralaVan;
using Delta.Rendering;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Enums;
using Delta.UserInterface;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.UserInterface.LayoutProperties;
using Delta.UserInterface.Materials;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Xml;
using Soulcraft.Engine;
using Soulcraft.Multiplayer;
using Soulcraft.UI.Controls;
using Font = Delta.Rendering.Basics.Fonts.Font;
using Label = Delta.UserInterface.Controls.Label;
using Panel = Delta.UserInterface.Controls.Panel;

namespace Soulcraft.Level.Dialogs
{
	public class DialogStep : IXmlSavable, IPreloadable<PreloadData>, INetworkData
	{
		private const string DialogStepKeyword = "DialogStep";
		private const string MessageTextProperty = "MessageText";
		private const string CharacterMaterialNameProperty = "CharacterMaterialName";
		private const string LeftAlignedProperty = "LeftAligned";
		private const int FontSize = 28;
		private static readonly string BackgroundMaterialName = "StorytellingBlock";
		/// <summary>
		/// Multiplies every per-frame movement step in Tick.
		/// </summary>
		private const float SpeedScaler = 1.5f;

		/// <summary>
		/// Taken from MessageTextIdentifier on the first Open only. If it is empty, no panels are
		/// built and Tick only checks IsFinished.
		/// </summary>
		private string displayText;
		private DialogScene parentDialog;
		private Panel mainPanel;
		private Panel characterPanel;
		private Panel backgroundPanel;
		private Label messageLabel;
		private Font continueFont;
		private long openTime;

		/// <summary>
		/// Screen Y marks computed in Open. The panel moves from yStart down to yEnd and passes the
		/// lower, center and upper marks in that order.
		/// </summary>
		private float yStart, yLowerMark, yCenterMark, yUpperMark, yEnd;
		private bool soundPlayed;
		private string characterMaterialBlinkName;
		private Material characterMaterial;
		private Material characterBlinkMaterial;
		/// <summary>
		/// Blink timers in seconds, advanced by Time.Delta in Tick.
		/// </summary>
		private float characterEyeOpenTime;
		private float timeUntilBlink;
		private float timeUntilOpen;
		private float characterEyeClosedTime;
		private bool characterEyesClosed;


		[Browsable(true)] [Category("General")] [Description("Message text to display")] public string MessageTextIdentifier { get; set; }

		[Browsable(true)] [Category("General")] [Description("Character image which will be shown")] public string CharacterMaterialName { get; set; }

		[Browsable(true)] [Category("General")] [Description("If text is aligned left. (or right if false)")] public bool LeftAligned { get; set; }

		[Browsable(false)] public float YPos { get; set; }

		[Browsable(false)] public float Alpha { get; set; }

		[Browsable(false)] public bool IsAtCenter { get; private set; }

		[Browsable(false)] public bool IsFinished { get; private set; }

		public DialogStep()
			: this("", "", true)
		{
		}

		public DialogStep(string characterMaterialName, string messageTextIdentifier, bool leftAligned)
		{
			CharacterMaterialName = characterMaterialName;
			MessageTextIdentifier = messageTextIdentifier;
			LeftAligned = leftAligned;

			// Open overwrites YPos with yStart.
			Alpha = 1.0f;
			YPos = 0.5f;
		}

		public virtual void Open(DialogScene parentDialog)
		{
			this.parentDialog = parentDialog;
			// A later change to MessageTextIdentifier is not picked up once displayText is set.
			if (displayText == null) displayText = MessageTextIdentifier;
			if (displayText != "")
			{
				mainPanel = new SoulcraftPanel(false);
				mainPanel.HorizontalAlignment = HorizontalAlignmentType.Left;
				mainPanel.VerticalAlignment = VerticalAlignmentType.Top;
				mainPanel.Size = new Size(Screen.Area.Width * 0.8f, Screen.Area.Height * 0.3f);

				characterPanel = new SoulcraftPanel(false);
				// With no portrait name, characterMaterial stays null, so blinking never starts.
				if (!CharacterMaterialName.Equals(""))
				{
					characterMaterial = new Material(CharacterMaterialName);
					characterBlinkMaterial = new Material(CharacterMaterialName + "Eye");
					characterPanel.DefaultMaterial = characterMaterial;
					characterEyeOpenTime = 0;
					// The first blink comes after 3 seconds with open eyes.
					timeUntilBlink = 3;
				}

				characterPanel.Layer = 1;
				characterPanel.VerticalAlignment = VerticalAlignmentType.Center;
				if (LeftAligned)
				{
					characterPanel.HorizontalAlignment = HorizontalAlignmentType.Left;
					characterPanel.Margin = new Margin(0.1f, 0, 0, 0);
					characterPanel.XFlipped = false;
				}
				else
				{
					characterPanel.HorizontalAlignment = HorizontalAlignmentType.Right;
					characterPanel.Margin = new Margin(0, 0, 0.1f, 0);
					characterPanel.XFlipped = true;
				}

				// Square portrait, 65% of the main panel's height.
				characterPanel.Size = new Size(mainPanel.Size.Height * 0.65f, mainPanel.Size.Height * 0.65f);
				mainPanel.Add(characterPanel);

				backgroundPanel = new SoulcraftPanel(false);
				backgroundPanel.DefaultMaterial = new Material(BackgroundMaterialName);
				// Offset by 10% and 80% tall, so the background sits vertically centered inside
				// the main panel.
				backgroundPanel.Margin = new Margin(0, mainPanel.Size.Height * 0.1f, 0, 0);
				backgroundPanel.Size = new Size(mainPanel.Size.Width, mainPanel.Size.Height * 0.8f);
				mainPanel.Add(backgroundPanel);

				messageLabel = new SoulcraftLabel(false);
				// A wider left margin when the portrait sits on the left.
				if (LeftAligned) messageLabel.Margin = new Margin(0.3f, 0, 0.05f, 0);
				else messageLabel.Margin = new Margin(0.1f, 0, 0.05f, 0);
				messageLabel.Size = new Size(mainPanel.Size.Width-0.3f, backgroundPanel.Size.Height);
				messageLabel.FontSize = FontSize;
				messageLabel.Text = displayText;
				backgroundPanel.Add(messageLabel);

				// Used only by Render for the continue prompt.
				continueFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(FontSize), RenderLayer.Dynamic);
			}

			openTime = Time.Milliseconds;

			IsAtCenter = false;
			IsFinished = false;

			float height = Screen.Area.Height;
			float top = Screen.Area.Top;
			// Half the background height plus 2.5% of the screen height, or just the 2.5% when no
			// panels exist.
			float borderOffset = (backgroundPanel != null ? backgroundPanel.Size.HeightHalf : 0) + height * 0.025f;

			yStart = 1;
			yEnd = 0;
			// Example: with top 0 and height 1, the background is 0.24 tall, so borderOffset is
			// 0.145, the center is 0.5, lower is 0.645 and upper is 0.355.
			yCenterMark = yEnd + (top + height * 0.5f);
			yLowerMark = yCenterMark + borderOffset;
			yUpperMark = yCenterMark - borderOffset;
			YPos = yStart;
		}

		public void Tick()
		{
			if (mainPanel != null)
			{
				// Captured before moving, so a crossing of a mark during this frame can be
				// detected afterwards.
				bool beforeLowerMarker = YPos > yLowerMark;
				bool afterCenterMarker = YPos > yCenterMark;
				bool afterUpperMarker = YPos > yUpperMark;

				float speed = 0;
				float alpha = 1;

				// Entrance zone: alpha rises quadratically from 0 at yStart to 1 at the lower
				// mark. Example: with YPos 1 and lower 0.645, alpha is 0 and speed is
				// (0.71+0.05)*Delta*1.5. The added 0.05 keeps the panel from stalling at the mark.
				if (YPos > yLowerMark)
				{
					float curMark = YPos - yLowerMark;
					float maxMark = yStart - yLowerMark;

					speed = (curMark * 2 + 0.05f) * Time.Delta * SpeedScaler;
					alpha = 1 - curMark / maxMark;
					alpha *= alpha;

					// soundPlayed is never reset in Open, so the sound plays once per instance.
					if (!soundPlayed)
					{
						Sound.Play("menu_tile_combines");
						soundPlayed = true;
					}
				}
				else if (YPos > yUpperMark)
				{
					// The middle zone stays fully opaque and eases toward the upper mark.
					float curMark = YPos - yUpperMark;

					speed = (curMark * 2 + 0.05f) * Time.Delta * SpeedScaler;
				}
				else
				{
					float curMark = YPos - yEnd;
					// Exit zone: alpha falls quadratically from 1 at the upper mark to 0 at yEnd.
					float maxMark = yUpperMark - yEnd;

					speed = (curMark * 2 + 0.05f) * Time.Delta * SpeedScaler;
					alpha = curMark / maxMark;
					alpha *= alpha;
				}

				// While the parent waits for input, position and Alpha freeze, except in the
				// entrance zone.
				if (!parentDialog.WaitForInput || beforeLowerMarker)
				{
					YPos -= speed;
					Alpha = alpha;
				}

				// True only during the frame in which YPos crosses the center mark.
				if (afterCenterMarker && YPos <= yCenterMark) IsAtCenter = true;
				else IsAtCenter = false;

				// Crossing the upper mark halts later movement until the parent clears
				// WaitForInput.
				if (afterUpperMarker && YPos <= yUpperMark) parentDialog.WaitForInput = true;

				// Converts the panel's center Y into a top margin. Each alignment lets the panel
				// overhang its screen edge by 0.05.
				if (LeftAligned) mainPanel.Margin = new Margin(-0.05f, YPos - mainPanel.Size.HeightHalf - Screen.Area.Top, 0, 0);
				else mainPanel.Margin = new Margin(Screen.Area.Right - mainPanel.Size.Width + 0.05f, YPos - mainPanel.Size.HeightHalf - Screen.Area.Top, 0, 0);
				
				// Eyes stay open until timeUntilBlink, then show the "Eye" material for 0.05–0.2
				// s, reopen and wait a new 0.5–5 s.
				if (characterEyesClosed) characterEyeClosedTime += Time.Delta;
				else characterEyeOpenTime += Time.Delta;
				if (characterMaterial != null && characterEyeOpenTime >= timeUntilBlink && !characterEyesClosed)
				{
					characterPanel.DefaultMaterial = characterBlinkMaterial;
					characterEyeClosedTime = 0;
					characterEyesClosed = true;
					timeUntilOpen = RandomHelper.RandomFloat(0.05f, 0.2f);
				}

				if (characterEyeClosedTime >= timeUntilOpen && characterEyesClosed)
				{
					characterPanel.DefaultMaterial = characterMaterial;
					characterEyeOpenTime = 0;
					characterEyesClosed = false;
					timeUntilBlink = RandomHelper.RandomFloat(0.5f, 5f);
				}
				
				// One tint carries Alpha to the portrait, the background and the text.
				Color colorChange = new Color(1, 1, 1, Alpha);
				if (characterPanel.DefaultMaterial != null) characterPanel.DefaultMaterial.BlendColor = colorChange;
				backgroundPanel.DefaultMaterial.BlendColor = colorChange;
				messageLabel.FontColor = colorChange;
				mainPanel.Update();
			}

			// Checked even without panels. Then YPos only changes if it is set from outside.
			if (YPos <= 0) IsFinished = true;
		}

		private bool CanClose()
		{
			return Time.GetDeltaToNow(openTime) > 1.0f;
		}

		public void Render()
		{
			if (mainPanel != null) mainPanel.Draw();

			if (CanClose())
			{
				// Milliseconds mod 3600, divided by 3, feed a sine mapped to 0..1 for the blue
				// channel, so the prompt pulses between yellow and white.
				float alpha = (MathHelper.Sin(Time.Milliseconds % 3600 / 3) + 1) / 2;
				continueFont.Write(new Point(0.5f, Screen.Area.Bottom - continueFont.LineHeight), Localization.Get("touch"), new Color(1, 1, alpha));
			}
		}

		public virtual void Close()
		{
		}

		/// <summary>
		/// No network identifier: always returns -1, and SetIdentifier discards its value.
		/// </summary>
		public int GetIdentifier(bool tellIfIdentifierNeeded)
		{
			return -1;
		}

		public void SetIdentifier(int identifier)
		{
		}

		public void LoadFromXml(XmlNode node, XmlInfo info)
		{
			MessageTextIdentifier = node.GetAttribute(MessageTextProperty, false);
			CharacterMaterialName = node.GetAttribute(CharacterMaterialNameProperty, false);
			// Older versions keep the LeftAligned value from the constructor. bool.Parse throws on
			// a missing or non-boolean attribute.
			if (info.CheckVersion(112)) LeftAligned = bool.Parse(node.GetAttribute(LeftAlignedProperty, false));
		}

		public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			XmlNode node = info.SaveToXml(parentNode, DialogStepKeyword, this);

			node.AddAttribute(MessageTextProperty, MessageTextIdentifier);
			node.AddAttribute(CharacterMaterialNameProperty, CharacterMaterialName);
			// bool.ToString writes "True" or "False", which bool.Parse reads back.
			node.AddAttribute(LeftAlignedProperty, LeftAligned.ToString());

			return node;
		}

		public void GetPreloadData(PreloadData data)
		{
			// Only the font size and the portrait material are listed. The "Eye" and background
			// materials are not.
			data.AddFont(FontSize);
			data.AddMaterial(CharacterMaterialName);
		}

		public void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
		{
			// The field order must match ReadFromStream, and mode is ignored in both directions.
			writer.Write(MessageTextIdentifier);
			writer.Write(CharacterMaterialName);
			writer.Write(LeftAligned);
		}

		public void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
		{
			MessageTextIdentifier = reader.ReadString();
			CharacterMaterialName = reader.ReadString();
			LeftAligned = reader.ReadBoolean();
		}
	}
}
