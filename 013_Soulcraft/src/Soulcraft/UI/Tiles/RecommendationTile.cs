/*
 * Shows a recommendation tile in one of two modes. With UsePlainExplanation set, it shows a fixed
 * general explanation. Otherwise it shows a "no recommendation" variant that is tinted by State
 * and worded by Category.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Helpers.Recommendations;
using Soulcraft.Interfaces;
using Soulcraft.UI.Scenes.Tiles;

namespace Soulcraft.UI.Tiles
{
    [UICache]
    [HideFromEditor]
    public class RecommendationTile : BaseTile
    {
        /// <summary>
        /// Chooses between the two display modes in Refresh. The constructor starts it as false.
        /// </summary>
        public bool UsePlainExplanation { get; set; }

        private RewardType category;
        public RewardType Category
        {
            get { return category; }
            // Assigning a category always resets State to Unhandled, so State has to be assigned
            // after Category, not before.
            set
            {
                this.category = value;
                this.State = RecommendationState.Unhandled;
            }
        }

        public RecommendationState State { get; set; }

        Panel picturePanel;
        Label infoLabel;

        public RecommendationTile()
            : this(false)
        { }

        public RecommendationTile(bool constructFromContent)
            : base(constructFromContent)
        {
            contentName = "SarielRecommendationTile";
            UsePlainExplanation = false;
        }

        public override void AssignReferences()
        {
            base.AssignReferences();
            picturePanel = GetChild<Panel>("Picture");
            infoLabel = GetChild<Label>("InfoLabel");
        }
        /// <summary>
        /// Requires AssignReferences to have run. The plain mode does not touch the tile's blend
        /// colour, which keeps whatever was set before.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            if (UsePlainExplanation)
            {
                Title = Localization.Get("tilehead_recommendation");
                picturePanel.DefaultMaterial.Name = "SarielBigHappy";
                infoLabel.Text = Localization.Get("tilecontent_recommendation_info");
            }
            else
            {
                Title = Localization.Get("tilehead_recommendation_no");
                picturePanel.DefaultMaterial.Name = "GoldClaimed";
                switch (State)
                {
                    // Unhandled and Possible share the brown tint. A state outside the four listed
                    // cases leaves the colour unchanged.
                    case RecommendationState.Unhandled: DefaultMaterial.BlendColor = BaseTile.TileColor_Brown; break;
                    case RecommendationState.Possible: DefaultMaterial.BlendColor = BaseTile.TileColor_Brown; break;
                    case RecommendationState.Executed: DefaultMaterial.BlendColor = BaseTile.TileColor_DarkBlue; break;
                    case RecommendationState.Impossible: DefaultMaterial.BlendColor = BaseTile.TileColor_LightRed; break;
                }
                // Item and Essences share one text, and Potion and Booster share another. Any
                // other category leaves infoLabel with the text it already had.
                switch (Category)
                {
                    case RewardType.Item:
                    case RewardType.Essences:
                        infoLabel.Text = Localization.Get("tilecontent_recommendation_info_item");
                        break;
                    case RewardType.Potion:
                    case RewardType.Booster:
                        infoLabel.Text = Localization.Get("tilecontent_recommendation_info_elixir");
                        break;
                    default: break;
                }
            }
        }
    }
}
