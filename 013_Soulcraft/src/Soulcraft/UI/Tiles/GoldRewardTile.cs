using Delta.UserInterface.Base;
using Delta.UserInterface.I18n;
using Delta.UserInterface.LayoutProperties;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Notifications.GoldRewards;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Tiles;
using System.Collections.Generic;
using System.Linq;

namespace Soulcraft.UI.Tiles
{
    /// <summary>
    /// A tile used in the vault scene to show the player a reward
    /// </summary>
    [UICache]
    [HideFromEditor]
    public class GoldRewardTile : VaultTile
    {
        #region Variables

        /// <summary>
        /// The contained reward
        /// </summary>
        private GoldReward reward;

        /// <summary>
        /// The locking state
        /// </summary>
        private ClaimState lockState;

        /// <summary>
        /// The hero icon if the tile is an hero tile
        /// </summary>
        private Delta.UserInterface.Controls.Panel extraIcon;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the reward shown on the tile
        /// </summary>
        public GoldReward Reward
        {
            get
            {
                return reward;
            }
            set
            {
                reward = value;
                // Every assignment redraws the tile at once, so the tile must have its references
                // assigned before Reward is set.
                Refresh();
            }
        }

        /// <summary>
        /// Gets or sets the lock state of the tile
        /// </summary>
        public ClaimState LockState
        {
            get
            {
                return lockState;
            }
            set
            {
                lockState = value;
                // Setting the lock state redraws immediately, as setting Reward does; setting both
                // redraws twice.
                Refresh();
            }

        }

        /// <summary>
        /// Gets or sets the layout type of the path panel on the tile
        /// </summary>
        public PlayTile.PathLayoutType PathLayout
        {
            get;
            set;
        }

        #endregion

        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>		
        public GoldRewardTile()
            : this(false)
        {

        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="constructFromContent">
        /// Whether to build up the object from the contentName in the database
        /// </param>
        public GoldRewardTile(bool constructFromContent)
            : base(constructFromContent)
        {
            // Reward tiles never offer the details button.
            this.showDetailsButton = false;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Helper function for getting the references for UI Elements
        /// </summary>
        public override void AssignReferences()
        {
            base.AssignReferences();
            //clone the hero/heart panel
            extraIcon = (Delta.UserInterface.Controls.Panel)picturePanel.Clone();
            // The clone inherits the picture panel's margin and alignment; resetting them centres
            // the extra icon inside its parent rather than offsetting it a second time.
            extraIcon.Margin = new Margin();
            extraIcon.HorizontalAlignment = HorizontalAlignmentType.Center;
            extraIcon.VerticalAlignment = VerticalAlignmentType.Center;
            this.picturePanel.Add(extraIcon);
            // The extra icon stays hidden until Refresh finds a hero lottery reward.
            extraIcon.Visible = false;
        }

        /// <summary>
        /// Updates the tiles visuals to current state
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();

            //update based on content
            if (reward != null)
            {
                if (rootScene.AccountData.Premium)
                    Title = Localization.Get("tilehead_gold_reward_double");
                else
                    Title = reward.Description;
                descriptionLabel.Text = reward.Name;

                // Premium accounts see double the amount. The cast to long happens before the
                // multiply, so a large int amount does not wrap; for example 1500000000 shows as
                // 3000000000.
                amountLabel.Text = rootScene.AccountData.Premium ? ((long)reward.Amount * 2).ToString() : reward.Amount.ToString();
                // An empty icon name falls back to a fixed default material. A null icon name is
                // not equal to "" and is passed through unchanged.
                if (reward.IconName != "")
                    picturePanel.DefaultMaterial.Name = reward.IconName;
                else
                    picturePanel.DefaultMaterial.Name = "AngelHurt4";
                // The claimed overlay is hidden first, and only the Claimed case below shows it
                // again.
                claimedPicturePanel.Visible = false;
                //update hero reward;
                if (reward.Category == RewardCategory.HeroLottery)
                {
                    extraIcon.DefaultMaterial.Name = "LotteryCircleFace";
                    extraIcon.Visible = true;
                    // This moves the claimed overlay onto the lottery face so it is drawn above
                    // it. A later refresh with a non-lottery reward moves it back.
                    claimedPicturePanel.Parent.Remove(claimedPicturePanel);
                    extraIcon.Add(claimedPicturePanel);
                }
                else
                {
                    extraIcon.Visible = false;
                    if (extraIcon.Remove(claimedPicturePanel))
                        Add(claimedPicturePanel);
                }
              

                // A state outside the three listed cases leaves the icon, label and colour as they
                // were before.
                switch (LockState)
                {
                    case ClaimState.Locked:
                        infoIcon.DefaultMaterial.Name = "MiniLocked";
                        infoLabel.Text = Localization.Get("tilestate_locked");
                        DefaultMaterial.BlendColor = TileColor_Gold;
                        break;
                    case ClaimState.Unlocked:
                        infoIcon.DefaultMaterial.Name = "MiniFree";
                        infoLabel.Text = Localization.Get("button_free");
                        DefaultMaterial.BlendColor = TileColor_DarkGreen;
                        break;
                    case ClaimState.Claimed:
                        infoIcon.DefaultMaterial.Name = "MiniOwned";
                        infoLabel.Text = Localization.Get("tilestate_claimed");
                        claimedPicturePanel.Visible = true;
                        DefaultMaterial.BlendColor = TileColor_DarkBlue;
                        break;
                }

                // This step runs only when a reward is set, so a tile without a reward keeps its
                // previous path look.
                if (pathPanel != null)
                {
                    pathPanel.Visible = true;
                    switch (PathLayout)
                    {
                        case PlayTile.PathLayoutType.Start:
                            pathPanel.DefaultMaterial.Name = "TilePaperLineRight";
                            break;
                        case PlayTile.PathLayoutType.Connector:
                            pathPanel.DefaultMaterial.Name = "TilePaperLineMid";
                            break;
                        case PlayTile.PathLayoutType.End:
                            pathPanel.DefaultMaterial.Name = "TilePaperLineLeft";
                            break;
                        case PlayTile.PathLayoutType.None:
                            pathPanel.Visible = false;
                            break;
                    }
                }
            }
        }
        #endregion

        #region Nested Types

        /// <summary>
        /// A enum for tile locking
        /// </summary>
        public enum ClaimState
        {
            /// <summary>
            /// Nothing is shown
            /// </summary>
            Locked,
            /// <summary>
            /// Unlocked state
            /// </summary>
            Unlocked,
            /// <summary>
            /// Claimed state
            /// </summary>
            Claimed
        }
        #endregion
    }
}
