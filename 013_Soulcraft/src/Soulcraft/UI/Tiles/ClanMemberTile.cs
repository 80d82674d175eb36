/*
 * Shows one clan member as a tile. AssignReferences binds the named child controls of the
 * "ClanMemberTile" content, InitializeCustomElements attaches the scene's ClanPlayerPopup as the
 * details popup, and Refresh fills the controls from Member and IsClanLeader. Member must be set
 * before Refresh, which reads it without a null check. Opening the details hands a cloned tile and
 * the same Member to the popup before the base class continues.
 */
#region

using Soulcraft.Social.ClanSystem;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;

#endregion

namespace Soulcraft.UI.Tiles
{
    [HideFromEditor]
    [UICache]
    public class ClanMemberTile : BaseTile
    {
        #region Constructors

        public ClanMemberTile()
            : this(false)
        {
        }

        public ClanMemberTile(bool constructFromContent)
            : base(constructFromContent)
        {
            contentName = "ClanMemberTile";
            // Turns off the base tile's details button for this tile type; OnOpenDetailsPopup
            // below is kept for when the base class still opens the popup.
            showDetailsButton = false;
        }

        #endregion

        #region Members

        private Panel playerPicturePanel;
        private Panel infoBlockPanel;
        private Label defenseLabel;
        private Panel defenseIconPanel;
        private Label defenseLevelLabel;
        private Label playerLevelLabel;
        private Label levelDescriptionLabel;
        private Panel chiefSymbolPanel;
        private Label fameDescriptionLabel;
        private Label fameNumberLabel;
        private Panel fameIconPanel;

        public ClanMember Member { get; set; }
        public bool IsClanLeader { get; set; }

        #endregion

        /// <summary>
        /// Each lookup is by child name in the loaded content, so a renamed element in the content
        /// must be renamed here too; base.AssignReferences runs first so the base tile's own
        /// children are bound before these.
        /// </summary>
        public override void AssignReferences()
        {
            base.AssignReferences();
            playerPicturePanel = GetChild<Panel>("PlayerPicture");
            infoBlockPanel = GetChild<Panel>("InfoBlock");

            defenseLabel = GetChild<Label>("DefenseLabel");
            defenseIconPanel = GetChild<Panel>("DefenseIcon");
            defenseLevelLabel = GetChild<Label>("DefenseLevel");
            playerLevelLabel = GetChild<Label>("PlayerLevel");
            levelDescriptionLabel = GetChild<Label>("PlayerLevelLabel");
            chiefSymbolPanel = GetChild<Panel>("ChiefSymbol");

            fameDescriptionLabel = GetChild<Label>("FameLabel");
            fameNumberLabel = GetChild<Label>("FameNumber");
            fameIconPanel = GetChild<Panel>("FameIcon");
        }

        public override void InitializeCustomElements()
        {
            base.InitializeCustomElements();

            // The popup instance comes from the root scene, so tiles of this type use the scene's
            // ClanPlayerPopup instance rather than building their own.
            detailsPopup = rootScene.GetUIInstance<ClanPlayerPopup>();
        }

        public override void Refresh()
        {
            base.Refresh();

            Title = Member.PlayerName;
            // Falls back to a hero face when the member has no usable profile picture.
            if (!rootScene.ProfilePictureManager.ProfilePictureAvailable(Member.PictureData))
            {
                // Casting Shape to SkinId and concatenating uses the enum member's name, so a
                // member named X gives the material name "HeroXFace".
                playerPicturePanel.DefaultMaterial.Name = "Hero" + ((Skills.Shapes.SkinId)Member.Shape) + "Face";
            }
            else
            {
                playerPicturePanel.DefaultMaterial.Name =
                    rootScene.ProfilePictureManager.GetPictureMaterialName(Member.PictureData);
            }

            // The chief symbol depends only on IsClanLeader, which the caller sets; Member is not
            // consulted.
            chiefSymbolPanel.Visible = IsClanLeader;
            playerLevelLabel.Text = Member.PlayerLevel.ToString();
            levelDescriptionLabel.Text = Localization.Get("playerlevel");
            defenseLevelLabel.Text = Member.DefenseLevel.ToString();
            defenseLabel.Text = Localization.Get("tab_defense");

            // The fame block is hidden on every refresh; this tile shows only level and defense.
            fameDescriptionLabel.Visible = false;
            fameIconPanel.Visible = false;
            fameNumberLabel.Visible = false;
        }

        protected override void OnOpenDetailsPopup(BaseElement sender)
        {
            // Only Member is set on the clone here; IsClanLeader is not copied by this code.
            ClanMemberTile clone = rootScene.GetClonedTile<ClanMemberTile>();
            clone.Member = Member;

            // The as-cast covers a details popup of another type; in that case no data is handed
            // over and the base call still runs.
            ClanPlayerPopup clanPlayerPopup = detailsPopup as ClanPlayerPopup;
            if (clanPlayerPopup != null)
            {
                clanPlayerPopup.LeftCard = clone;
                clanPlayerPopup.Member = Member;
            }

            base.OnOpenDetailsPopup(sender);
        }
    }
}
