/*
 * Shows a terms text in a vertical scrolling popup, one label per non-empty line. The text is
 * downloaded over HTTP on Open when the static TermsText is empty. The constructor empties it, so
 * each new instance downloads again.
 */
using System;
using System.Net;

using Delta.UserInterface;
using Delta.UserInterface.Controls;

using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Controls;
using Soulcraft.UI.Scenes.Popups.Base;
using Delta.UserInterface.I18n;
using LayoutProperties = Delta.UserInterface.LayoutProperties;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
	[UICache(CacheInstance = false)]
	public class TermsPopup : BasePopupScene
	{
		const string TermsURL = "http://www.gameterms.example/agb.txt";
		/// <summary>
		/// Static, so one downloaded text serves every Open of the same instance.
		/// </summary>
		static string TermsText;
		
		ScrollablePanel cardPanel;
		Label popupHeader;
	
		public TermsPopup() : this(false)
		{
		}

		public TermsPopup( bool constructFromContent) : base(constructFromContent, ButtonFlags.Right)
		{
			contentName = "InGamePaused";
			TermsText = "";
		}

		public override void AssignReferences()
		{
			base.AssignReferences();

			cardPanel = GetChild<ScrollablePanel>("ScrollablePanel0", true);
			cardPanel.ScrollbarOrientation = LayoutProperties.OrientationType.Vertical;
			cardPanel.UseOverscrolling = false;

			popupHeader = GetChild<Label>("Headline", true);

			Label popupDescription = GetChild<Label>("Label0", true);
			if (popupDescription != null)
			{
				popupDescription.Visible = false;
			}

			Panel characterImage = GetChild<Panel>("CharacterPanel");
			if (characterImage != null)
			{
				characterImage.Visible = false;
			}
		}
		
		public override void Open()
		{
			base.Open();

			HeaderText = Localization.Get("popuphead_terms");
			
			if (buttonBar[3] != null)
			{
				buttonBar[3].ButtonLabel.Text = Localization.Get("button_back");
			}

			// An empty text triggers a download. A response with unknown or zero length leaves the
			// text empty.
			if (TermsText == "")
			{
				try
				{
					// Get Size of Data
					HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(TermsURL);
					HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
					long filesize = httpWebResponse.ContentLength;
					if (filesize > 0) {
						using (System.IO.StreamReader sr = new System.IO.StreamReader(httpWebResponse.GetResponseStream())) {
							TermsText = sr.ReadToEnd();
						}
					}
				}
				catch (Exception)
				{
					// Any failure of the request or read stores this message instead. The message
					// is not empty, so no retry happens until a new instance is constructed.
					TermsText = "Error while trying to load the terms. Please check your internet connection and try again.";
				}
			}

			// Scrolling is reset to the top before the lines are added.
			cardPanel.ScrollPosition = 0f;
			cardPanel.ResetScrolling();
			cardPanel.ForcePanelUpdate();

			// The text is split on both CR and LF, so CRLF line ends yield empty entries. The
			// length check skips them: "A\r\nB" gives "A", "" and "B", and only two labels are
			// added.
			string[] termsStrings = TermsText.Split('\r', '\n');
			
			foreach (string str in termsStrings) {
				if (str.Length > 0) {
					SoulcraftLabel testLabel = new SoulcraftLabel()
					{
						HorizontalAlignment = LayoutProperties.HorizontalAlignmentType.Strech,
						FontColor = Color.White,
						Text = str
					};

					cardPanel.AddContent(testLabel);
				}
			}
		}
	}
}
