/*
 * Shows a card telling the player they lack gold or souls, on the resource tile layout. Setting
 * ResourceLayoutType refreshes the card immediately, and Refresh applies the matching localized
 * title and picture.
 */
namespace Soulcraft.UI.Tiles
{
    using Delta;
    using Delta.UserInterface;
    using Delta.UserInterface.Base;
    using Delta.UserInterface.Controls;
    using Delta.Utilities.Helpers.Preloading;
    using Soulcraft.UI.Scenes.Tiles;
    
    [UICacheAttribute()]
    internal class OutOfResourceTile : BaseTile
    {
        /// <summary>
        /// The setter calls Refresh, which writes to the picture panel, so AssignReferences must
        /// have run before this is set.
        /// </summary>
        public RewardType ResourceLayoutType { get { return resourceLayoutType; }
            set { resourceLayoutType = value;
                Refresh();}}
        private Panel picturePanel;
        private RewardType resourceLayoutType;
        
        public OutOfResourceTile()
            : this(false)
        {
        }
        
        public OutOfResourceTile(bool constructFromContent)
            : base(constructFromContent)
        {
            this.contentName = "ResourceTile";
        }
        
        public override void AssignReferences()
        {
            base.AssignReferences();
            picturePanel = GetChild<Panel>("HeartPicture", true);
        }
        
        public override void Refresh()
        {
            base.Refresh();
            // Only Gold and Soul are handled; any other RewardType leaves the title and picture as
            // they were.
            switch(ResourceLayoutType)
            {
                case RewardType.Gold:
                    {
                        Title = Delta.UserInterface.I18n.Localization.Get("tilehead_insufficient_gold");
                        picturePanel.DefaultMaterial.Name = "Goldpack05Dollar";
                        break;
                    }
                case RewardType.Soul:
                    {
                        Title = Delta.UserInterface.I18n.Localization.Get("tilehead_insufficient_souls");
                        picturePanel.DefaultMaterial.Name = "ResultSouls";
                        break;
                    }
            }
        }
    }
}
