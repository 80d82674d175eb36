/*
 * Shows one ladder event as a notification saying that another player attacked the own player,
 * with that player's picture, name and level. Setting LadderEvent calls Refresh, which first
 * resets the tile to a blank placeholder and then fills it only if the event's other party can be
 * found in the ladder container.
 */
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Soulcraft.Skills.Shapes;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.Social.LadderSystem;
using Delta.UserInterface.Base;
using Delta.Utilities.Helpers.Preloading;

namespace Soulcraft.UI.Tiles
{
    [UICache]
    [HideFromEditor]
    public class SocialNotificationTile : BaseTile
    {
        public SocialNotificationTile() : this(false)
        {
        }
        public SocialNotificationTile(bool constructFromContent) : base(constructFromContent)
        {
            this.contentName = "NotificationTile";

            this.showDetailsButton = false;
        }

        private LadderEvent ladderEvent;
        /// <summary>
        /// Every assignment, including null, rebuilds the tile through Refresh.
        /// </summary>
        public LadderEvent LadderEvent
        {
            get { return ladderEvent; }
            set
            {
                ladderEvent = value;
                this.Refresh();
            }
        }

        private Label messageLabel;
        private Label footerLabel;
        private Panel playerPicturePanel;

        /// <summary>
        /// The title, picture and texts are reset first, so a null event or an unknown player
        /// leaves the placeholder picture and empty texts.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();

            this.titleLabel.Text = Localization.Get("tilehead_notification");

            this.playerPicturePanel.DefaultMaterial.Name = "SocialNopic";
            this.messageLabel.Text = "";
            this.footerLabel.Text = "";

            if (LadderEvent != null)
            {
                // The first party is shown, unless it is the own player, in which case the second
                // party is shown instead. So the tile always names the other side.
                LadderPlayer player = rootScene.LadderContainer.GetPlayer(ladderEvent.UserId1, ladderEvent.CharacterId1);

                if (rootScene.LadderContainer.IsOwnPlayer(player))
                {
                    player = rootScene.LadderContainer.GetPlayer(ladderEvent.UserId2, ladderEvent.CharacterId2);
                }

                if (player != null)
                {
                    // The fallback material here is "Hero" plus the skin name, with no "Face"
                    // suffix.
                    if (!rootScene.ProfilePictureManager.ProfilePictureAvailable(player.PictureData))
                    {
                        this.playerPicturePanel.DefaultMaterial.Name = "Hero" + ((SkinId)(byte)player.Shape).ToString();
                    }
                    else
                    {
                        this.playerPicturePanel.DefaultMaterial.Name = rootScene.ProfilePictureManager.GetPictureMaterialName(player.PictureData);
                    }

                    // The name and level go on the first line, joined to the localized
                    // attacked-you text by a backslash-n sequence.
                    this.messageLabel.Text = player.PlayerName + " (" + player.PlayerLevel + ")\\n" + Localization.Get("notification_attacked_you");

                    this.footerLabel.Text = "";
                }
            }
        }

        /// <summary>
        /// Fills the picture and label fields that Refresh writes to. It must run before
        /// LadderEvent is set.
        /// </summary>
        public override void AssignReferences()
        {
            base.AssignReferences();

            this.playerPicturePanel = this.GetChild<Panel>("PlayerPicture", true);

            this.messageLabel = this.GetChild<Label>("NotificationLabel", true);
            this.footerLabel = this.GetChild<Label>("NewsNumberLabel", true);
        }
    }
}
