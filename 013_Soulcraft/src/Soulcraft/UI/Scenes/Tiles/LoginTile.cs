using System;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;

namespace Soulcraft.UI.Scenes.Tiles
{
    /// <summary>
    /// This tile shows one of the possible online login options.
    /// </summary>
    [UICache]
    [HideFromEditor()]
    public class LoginTile : BaseTile
    {
        /// <summary>
        /// Determines which type this tile is representing.
        /// </summary>
        public enum LoginType
        {
            /// <summary>
            /// Refresh shows the "Error" picture for this value.
            /// </summary>
            None = 0, // unused default value to catch a type that was never set
            Google = 1,
            Facebook = 2,
            Soulcraft = 3
        }

        /// <summary>
        /// Property to describe what login type the tile currently has.
        /// </summary>
        public LoginType Type
        {
            get { return type; }
            // Setting the type refreshes the tile at once, so it must not be set before
            // AssignReferences has found the child panels.
            set
            {
                type = value;
                this.Refresh();
            }
        }

        LoginType type;
        Panel picturePanel;
        Label termsLabel;

        public LoginTile() : this(false) { }

        public LoginTile(bool constructFromContent) : base(constructFromContent)
        {
            contentName = "SarielTile";
        }

        public override void AssignReferences()
        {
            base.AssignReferences();

            picturePanel = GetChild<Panel>("SarielPicture");
            termsLabel = GetChild<Label>("TermsLabel");
        }

        public override void InitializeCustomElements()
        {
            base.InitializeCustomElements();
        }

        public override void Refresh()
        {
            base.Refresh();

            // The terms text starts hidden on every refresh and is shown only for Google, so it
            // does not stay visible after the type changes.
            termsLabel.Visible = false;

            switch (Type)
            {
                case LoginType.Facebook:
                    picturePanel.DefaultMaterial.Name = "FacebookLogin";
                    Title = Localization.Get("facebook");
                    break;

                case LoginType.Google:
                    picturePanel.DefaultMaterial.Name = "GoogleLogin";
                    Title = Localization.Get("google");
                    termsLabel.Text = Localization.Get("tilecontent_accept_policy");
                    termsLabel.Visible = true;
                    break;

                case LoginType.Soulcraft:
                    picturePanel.DefaultMaterial.Name = "SoulcraftLogin";
                    Title = Localization.Get("soulcraft");
                    break;

                default:
                    // something is wrong, no type is set.
                    picturePanel.DefaultMaterial.Name = "Error";
                    break;
            }

            // For None, Title is not set in the switch, so whatever title it already had gets the
            // "account" line appended.
            Title = Title + "\\n" + Localization.Get("account");
        }
    }
}
