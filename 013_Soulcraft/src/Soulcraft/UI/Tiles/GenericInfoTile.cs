/*
 * Fills the notification layout with one of a fixed set of informational messages, chosen by
 * InfoLayout when Refresh runs. The four unlock layouts share a heading and a picture. Each
 * inserts the level that DifficultyHelper.GetUnlockLevel returns for that layout into a localized
 * template. An empty league has its own text, and Undefined or any value not listed falls back to
 * a hard-coded English error message.
 */
namespace Soulcraft.UI.Tiles
{
    using Delta;
    using Delta.UserInterface;
    using Delta.UserInterface.Base;
    using Delta.UserInterface.Controls;
    using Delta.Utilities.Helpers.Preloading;
    using Soulcraft.Helpers;
    using Soulcraft.UI.Scenes.Tiles;
    
    [UICacheAttribute()]
    [HideFromEditorAttribute()]
    public class GenericInfoTile : BaseTile
    {
        /// <summary>
        /// Set this before Refresh. Its default, Undefined, shows the error message.
        /// </summary>
        public GenericInfoTile.InfoType InfoLayout { get; set; }
        
        /// <summary>
        /// Values are explicit, and Undefined is 0, so it is also the default for a new tile.
        /// </summary>
        public enum InfoType
        {
            Undefined = 0,
            EmptyLeague = 1,
            UnlockDailyQuest = 2,
            UnlockChallenge = 3,
            UnlockCustom = 4,
            UnlockSurvival = 5
        }
        private Panel picturePanel;
        
        private Label infoLabel;
        
        private Panel bottomPanel;
        
        private Label bottomInfoLabel;
        
        private Panel iconPanel;
        
        public GenericInfoTile()
            : this(false)
        {
        }
        
        public GenericInfoTile(bool constructFromContent)
            : base(constructFromContent)
        {
            // Reuses the NotificationTile content, whose player picture and notification label
            // carry this tile's image and text.
            this.contentName = "NotificationTile";
            
        }
        
        public override void AssignReferences()
        {
            base.AssignReferences();
            picturePanel = GetChild<Panel>("PlayerPicture", true);
            infoLabel = GetChild<Label>("NotificationLabel", true);
            bottomPanel = GetChild<Panel>("Bottom", true);
            bottomInfoLabel = GetChild<Label>("NewsNumberLabel", true);
            iconPanel = GetChild<Panel>("NewsIcon", true);
        }
        
        public override void Refresh()
        {
            base.Refresh();
            
            // The bottom strip is hidden on every refresh, since none of the layouts below fills
            // it.
            bottomPanel.Visible = false;
            
            switch(InfoLayout)
            {
                case InfoType.EmptyLeague:
                    Title = Delta.UserInterface.I18n.Localization.Get("tilehead_infotype_emptyleague");
                    picturePanel.DefaultMaterial.Name = "CreateAngel";
                    infoLabel.Text = Delta.UserInterface.I18n.Localization.Get("tilecontent_infotype_emptyleague");
                    break;
                // The four unlock cases differ only in the InfoLayout passed to GetUnlockLevel,
                // whose number is formatted into the tilecontent_infotype_unlock template.
                case InfoType.UnlockDailyQuest:
                    Title = Delta.UserInterface.I18n.Localization.Get("tilehead_infotype_unlock");
                    picturePanel.DefaultMaterial.Name = "HighestCharacterLevel";
                    infoLabel.Text = Delta.UserInterface.I18n.Localization.Get("tilecontent_infotype_unlock", DifficultyHelper.GetUnlockLevel(InfoLayout).ToString());
                    break;
                case InfoType.UnlockChallenge:
                    Title = Delta.UserInterface.I18n.Localization.Get("tilehead_infotype_unlock");
                    picturePanel.DefaultMaterial.Name = "HighestCharacterLevel";
                    infoLabel.Text = Delta.UserInterface.I18n.Localization.Get("tilecontent_infotype_unlock", DifficultyHelper.GetUnlockLevel(InfoLayout).ToString());
                    break;
                case InfoType.UnlockCustom:
                    Title = Delta.UserInterface.I18n.Localization.Get("tilehead_infotype_unlock");
                    picturePanel.DefaultMaterial.Name = "HighestCharacterLevel";
                    infoLabel.Text = Delta.UserInterface.I18n.Localization.Get("tilecontent_infotype_unlock", DifficultyHelper.GetUnlockLevel(InfoLayout).ToString());
                    break;
                case InfoType.UnlockSurvival:
                    Title = Delta.UserInterface.I18n.Localization.Get("tilehead_infotype_unlock");
                    picturePanel.DefaultMaterial.Name = "HighestCharacterLevel";
                    infoLabel.Text = Delta.UserInterface.I18n.Localization.Get("tilecontent_infotype_unlock", DifficultyHelper.GetUnlockLevel(InfoLayout).ToString());
                    break;
                // Undefined and any value outside the enum land here, and this error text is not
                // localized.
                case InfoType.Undefined:
                default:
                    Title = "Sorry!";
                    picturePanel.DefaultMaterial.Name = "Error";
                    infoLabel.Text = "Something somewhere went terribly wrong.";
                    break;
            }
        }
    }
}
