/*
 * Edits the name, description, logo index and open flag of the clan shown on the left
 * ClanInfoTile, then sends the changes through a sync popup. Open snapshots the clan's original
 * values and wires the buttons and inputs. Each input handler records a pending edit in
 * unverifiedEdits and calls VerifiyInput, which checks every pending edit, writes passing values
 * straight into the clan object, and enables the save button only when nothing is pending. Because
 * edits land on the clan before saving, OnBack writes the snapshot back, and OnSaveAndSync hands
 * the edited clan to the clan update command and reopens this popup when syncing ends.
 */
using System.Collections.Generic;
using Delta.UserInterface.Base;
using Delta.Utilities.Helpers.Preloading;
using Delta.UserInterface.Controls;
using Delta.Utilities.Datatypes;
using Delta.UserInterface.I18n;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Tiles;
using Soulcraft.Social.ClanSystem;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
	[UICache]
	[HideFromEditor]
	public class ClanManagementPopup : BaseDetailPopup
	{
		#region members
		private Clan clanToManage = null;
		/// <summary>
		/// Kinds of pending edit; an entry stays in unverifiedEdits until its current value passes
		/// VerifiyInput.
		/// </summary>
		private enum EditMode
		{
			None = 0,
			ClanName = 1,
			ClanDescription = 2,
			ClanLogoId = 3,
			ClanOpenState = 4
		}
		// used for save button
		private List<EditMode> unverifiedEdits = null;
		
		private Label clanNameHintLabel = null;
		private TextBox clanNameTextBox = null;
		private Label clanDescriptionHintLabel = null;
		private TextBox clanDescriptionTextBox = null;
		private Label openClanHintLabel = null;
		private CheckBox openClanCheckBox = null;
		
		// backup
		private int backupClanLogoId = 0;
		private string backupClanName;
		private string backupDescription;
		private bool backupClanOpen;
		#endregion
		
		public ClanManagementPopup() : this(false)
		{
		}
		
		public ClanManagementPopup(bool constructFromContent) : this(constructFromContent, BaseDetailPopup.ButtonFlags.Left | BaseDetailPopup.ButtonFlags.Right)
		{
		}
		
		public ClanManagementPopup(bool constructFromContent, ButtonFlags setButtonFlags) : base(constructFromContent, setButtonFlags)
		{
			// Name of the layout content this popup is built from; AssignReferences looks up its
			// children by these names.
			contentName = "EditClanPopup";
			
			CloseOnDoubleClick = false;
		}

		public override void AssignReferences()
		{
			base.AssignReferences();
			clanNameHintLabel = GetChild<Label>("ClanNameHintLabel");
			clanNameTextBox = GetChild<TextBox>("ClanNameTextbox");
			clanDescriptionHintLabel = GetChild<Label>("ClanDescriptionHintLabel");
			clanDescriptionTextBox = GetChild<TextBox>("ClanDescriptionTextbox");
			
			openClanHintLabel = GetChild<Label>("PublicHintLabel");
			openClanCheckBox = GetChild<CheckBox>("PublicCheck");
		}
		
		/// <summary>
		/// Opens this instance.
		/// </summary>
		public override void Open()
		{
			base.Open();
			// setup texts and header
			HeaderText = Localization.Get("tilehead_edit_clan_details");
			clanNameHintLabel.Text = Localization.Get("popuptext_edit_clan_name");
			clanDescriptionHintLabel.Text = Localization.Get("popuptext_edit_clan_description");
			
			// A fresh list on every Open, so pending edits left from an earlier session cannot
			// keep the save button disabled.
			unverifiedEdits = new List<EditMode>();
			
			// store backup
			StoreBackup();
			
			clanNameHintLabel.FontColor = Color.White;
			clanDescriptionHintLabel.FontColor = Color.White;
			
			rootScene.SetupButton(buttonBar[(int)ButtonE.Left0], ActionButtonState.Rename);
			buttonBar[(int)ButtonE.Left0].ButtonLabel.Text = Localization.Get("button_edit");

			// setup icon switch button
			buttonBar[(int)ButtonE.Left1].RemoveAllEventHandlers();
			rootScene.SetupButton(buttonBar[(int)ButtonE.Left1], ActionButtonState.Continue);
			buttonBar[(int)ButtonE.Left1].ButtonLabel.Text = Localization.Get("button_switch_logo");
			buttonBar[(int)ButtonE.Left1].Released += OnSwitchClanLogo;

			// setup saving and syncing
			buttonBar[(int)ButtonE.Left2].RemoveAllEventHandlers();
			rootScene.SetupButton(buttonBar[(int)ButtonE.Left2], ActionButtonState.Replace);
			buttonBar[(int)ButtonE.Left2].ButtonLabel.Text = Localization.Get("button_save");
			buttonBar[(int)ButtonE.Left2].Released += OnSaveAndSync;
			// Save starts disabled; only VerifiyInput turns it on, once all pending edits pass.
			buttonBar[(int)ButtonE.Left2].Enable = false;
			
			// setup entry filter and events
			clanNameTextBox.Text = clanToManage.Name;
			// The boxes were filled from clanToManage, which StoreBackup set above, so the backup
			// must run before this point; tapping a box runs OnEdit.
			clanNameTextBox.Released += OnEdit;

			clanDescriptionTextBox.Text = clanToManage.Description;
			clanDescriptionTextBox.Released += OnEdit;
			
			openClanCheckBox.SetChecked(clanToManage.Open);
			openClanCheckBox.Changed += OnOpenCheck;
		}
		
		private void StoreBackup()
		{
			// Requires LeftCard to be a ClanInfoTile that shows a clan before Open runs, since the
			// popup edits that clan object.
			clanToManage = (LeftCard as ClanInfoTile).DisplayClan;
			backupClanLogoId = clanToManage.PictureIndex;
			backupClanName = clanToManage.Name;
			backupDescription = clanToManage.Description;
			backupClanOpen = clanToManage.Open;
		}

		/// <summary>
		/// Close this instance.
		/// </summary>
		public override void Close()
		{
			base.Close();
			// Unhooks the handlers that Open adds, so the next Open, which subscribes again, does
			// not call them twice.
			clanNameTextBox.Released -= OnEdit;
			clanDescriptionTextBox.Released -= OnEdit;
			buttonBar[(int)ButtonE.Left1].Released -= OnSwitchClanLogo;
		}
		
		/// <summary>
		/// Called when pressing the back button.
		/// </summary>
		/// <param name='sender'>
		/// Sender.
		/// </param>
		public override void OnBack(BaseControl sender)
		{
			// restore backup
			clanToManage.Name = backupClanName;
			// Restoring is needed because VerifiyInput and OnSwitchClanLogo write accepted edits
			// straight into the clan object before any save.
			clanToManage.Description = backupDescription;
			clanToManage.PictureIndex = backupClanLogoId;
			clanToManage.Open = backupClanOpen;
			base.OnBack(sender);
		}
		
		private void OnEdit(BaseControl sender)
		{
			TextBox textbox = sender as TextBox;
			if (textbox != null)
			{
				if (textbox == clanNameTextBox)
				{
					// The Contains check keeps each kind of edit in the list at most once.
					if (!unverifiedEdits.Contains(EditMode.ClanName))
					{
						unverifiedEdits.Add(EditMode.ClanName);
					}
				}
				else if (textbox == clanDescriptionTextBox)
				{
					if (!unverifiedEdits.Contains(EditMode.ClanDescription))
					{
						unverifiedEdits.Add(EditMode.ClanDescription);
					}
				}
				
				// Verification runs only after the on-screen keyboard finishes, when the box holds
				// the typed text.
				rootScene.ShowKeyboard(textbox, () =>
				{
					VerifiyInput();
				});
			}
		}
		
		private void OnOpenCheck(BaseControl sender, bool value)
		{
			var checkBox = sender as CheckBox;
			
			if (checkBox != null)
			{
				if (!unverifiedEdits.Contains(EditMode.ClanOpenState))
				{
					unverifiedEdits.Add(EditMode.ClanOpenState);
				}
				VerifiyInput();
			}
		}
		
		private void VerifiyInput()
		{
			// Passing edits are collected and removed after the loop, because removing from
			// unverifiedEdits while iterating it would throw.
			List<EditMode> toUnverify = new List<EditMode>();
			
			foreach (EditMode mode in unverifiedEdits)
			{
				switch (mode) 
				{
					case EditMode.ClanName:
						// Accepts 4 to 20 characters: "Wolf" (4) passes and is copied into the
						// clan, while "Elf" (3) turns the hint red and leaves the edit pending,
						// which keeps save disabled.
						if (clanNameTextBox.Text.Length > 3 && clanNameTextBox.Text.Length <= 20)
						{
							toUnverify.Add(mode);
							clanToManage.Name = clanNameTextBox.Text;
							clanNameHintLabel.FontColor = Color.White;
						}
						else
						{
							clanNameHintLabel.FontColor = Color.Red;
						}
						break;
					case EditMode.ClanDescription:
						// Same rule for the description, with an upper limit of 50 characters.
						if (clanDescriptionTextBox.Text.Length > 3 && clanDescriptionTextBox.Text.Length <= 50)
						{
							toUnverify.Add(mode);
							clanToManage.Description = clanDescriptionTextBox.Text;
							clanDescriptionHintLabel.FontColor = Color.White;
						}
						else
						{
							clanDescriptionHintLabel.FontColor = Color.Red;
						}
						break;
					case EditMode.ClanOpenState:
						// The open flag has no rule, so this edit always clears at once.
						clanToManage.Open = openClanCheckBox.IsChecked;
						toUnverify.Add(mode);
						break;
					case EditMode.ClanLogoId:
						// Accepts logo indices 0 to 19, the range OnSwitchClanLogo cycles through.
						if (clanToManage.PictureIndex >= 0 && clanToManage.PictureIndex < 20)
						{
							toUnverify.Add(mode);
						}
						break;
				}
			}
			
			foreach (EditMode mode in toUnverify)
			{
				unverifiedEdits.Remove(mode);
			}
			
			// Redraws the left card so accepted values show there.
			LeftCard.Refresh();
			
			// disable save button, when all edits are not yet validated
			buttonBar[(int)ButtonE.Left2].Enable = (unverifiedEdits.Count == 0);
		}
		
		private void OnSwitchClanLogo(BaseControl sender)
		{
			// Steps the logo forward and wraps after 19, e.g. 18 becomes 19 and then 0.
			if (clanToManage.PictureIndex < 19)
			{
				clanToManage.PictureIndex++;
			}
			else
			{
				clanToManage.PictureIndex = 0;
			}
			
			(LeftCard as ClanInfoTile).DisplayClan.PictureIndex = clanToManage.PictureIndex;
			LeftCard.Refresh();
			
			if (!unverifiedEdits.Contains(EditMode.ClanLogoId))
			{
				unverifiedEdits.Add(EditMode.ClanLogoId);
			}
			VerifiyInput();
		}
		
		private void OnSaveAndSync(BaseControl sender)
		{
			// save and sync
			if (unverifiedEdits.Count == 0)
			{
				// Queues the edited clan as the update command; the sync popup opened below
				// carries it out.
				rootScene.ClanContainer.Commands.UpdateClan = clanToManage;
				
				var syncPopup = rootScene.GetUIInstance<SyncPopup>();
				syncPopup.FailedSyncDelegate = null;
				syncPopup.SuccessSyncDelegate = null;
				// When syncing ends, this one-shot handler clears itself and reopens this popup,
				// first closing whatever popup is still open.
				syncPopup.CloseDelegate = (popupScene) =>
				{
					syncPopup.CloseDelegate = null;
					if (rootScene.IsAnyPopupOpen())
					{
						rootScene.ClosePopupScene();
					}
					rootScene.OpenPopupScene(this);
				};
				// Closes this popup and hides its save button before the sync popup takes its
				// place.
				if (rootScene.IsAnyPopupOpen())
				{
					rootScene.ClosePopupScene();
					buttonBar[(int)ButtonE.Left2].Visible = false;
				}
				rootScene.OpenPopupScene(syncPopup);
			}
		}
	}
}
