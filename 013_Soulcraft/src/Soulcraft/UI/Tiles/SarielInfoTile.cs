/*
 * Shows a hint tile whose title, text and picture depend on OfferType. Refresh always tints the
 * tile brown and hides the details button, then fills the content for the chosen hint. For several
 * hint types, the picture is chosen at random on each refresh, so the same tile can show a
 * different image every time it is refreshed. An OfferType not listed leaves the tile's previous
 * title, text and picture in place.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Interstitial;
using Soulcraft.UI.Scenes.Tiles;

namespace Soulcraft.UI.Tiles
{
    [HideFromEditor]
    [UICache]
    internal class SarielInfoTile : BaseTile
    {
        #region Properties
        /// <summary>
        /// Selects which hint Refresh displays. It has to be set before Refresh is called.
        /// </summary>
        public GameHintType OfferType { get; set; }
        #endregion

        #region Constructors

        public SarielInfoTile() 
            : this(false)
        { }
        public SarielInfoTile(bool constructFromContent)
            : base(constructFromContent)
        {
            this.contentName = "SarielInfoTile";
        }

        #endregion

        #region References
        /// <summary>
        /// Reference to picture panel
        /// </summary>
        Panel picture;

        /// <summary>
        /// Reference to text panel
        /// </summary>
        Panel textPanel;

        /// <summary>
        /// Reference to text field controller
        /// </summary>
        Label infoLabel;
        #endregion

        public override void AssignReferences()
        {
            base.AssignReferences();
            picture = GetChild<Panel>("Picture");
            textPanel = GetChild<Panel>("TextPanel");
            infoLabel = GetChild<Label>("InfoLabel");
        }
        public override void Refresh()
        {
            base.Refresh();
            this.DefaultMaterial.BlendColor = BaseTile.TileColor_Brown;
            // Hint tiles never offer a details button, whatever the base class set.
            this.showDetailsButton = false;
            switch (OfferType)
            {
                case GameHintType.Rate:
                    Title = Localization.Get("button_rate_us");
                    infoLabel.Text = Localization.Get("popuptext_rate");
                    picture.DefaultMaterial.Name = "SocialpicDummy03";
                    break;
                case GameHintType.Crafting:
                    Title = Localization.Get("popuphead_essence_info");
                    infoLabel.Text = Localization.Get("tilecontent_essences_info");
                    // The sibling switches below treat RandomInt(5) as returning 0 to 4. On that
                    // basis, adding 1 picks one of EssenceType values 1 to 5, and the enum name
                    // becomes part of the image name.
                    int picToGetInt = RandomHelper.RandomInt(5) + 1;
                    EssenceType picToGet = (EssenceType)picToGetInt;
                    picture.DefaultMaterial.Name = "Essence" + picToGet.ToString();
                    break;
                case GameHintType.Pet:
                    Title = Localization.Get("tilehead_sariel_info_pet");
                    infoLabel.Text = Localization.Get("tilecontent_sariel_info_pet");
                    // Starts empty, so a random value outside the listed cases would leave the
                    // picture with an empty material name.
                    string petString = "";
                    // Each value from 0 to 4 maps to one of five pet images.
                    int levelToGetPet = RandomHelper.RandomInt(5);
                    switch (levelToGetPet)
                    {
                        case (0): petString = "PetBabyraptor"; break;
                        case (1): petString = "PetRobot"; break;
                        case (2): petString = "PetSheep"; break;
                        case (3): petString = "PetSnail"; break;
                        case (4): petString = "PetBat"; break;
                    }
                    picture.DefaultMaterial.Name = petString;
                    break;
                case GameHintType.Booster:
                    Title = Localization.Get("tilehead_sariel_info_booster");
                    infoLabel.Text = Localization.Get("tilecontent_sariel_info_booster");
                    // Booster hints reuse the random essence images in the same way as the
                    // crafting hint.
                    int boosterPicToGetInt = RandomHelper.RandomInt(5) + 1;
                    EssenceType boosterPicToGet = (EssenceType)boosterPicToGetInt;
                    picture.DefaultMaterial.Name = "Essence" + boosterPicToGet.ToString();
                    break;
                case GameHintType.SoulQuest:
                    Title = Localization.Get("tilehead_sariel_info_soulquest");
                    infoLabel.Text = Localization.Get("tilecontent_sariel_info_soulquest");
                    picture.DefaultMaterial.Name = "ResultSouls";
                    break;
                case GameHintType.Shapes:
                    Title = Localization.Get("tilehead_sariel_info_shapes");
                    infoLabel.Text = Localization.Get("tilecontent_sariel_info_shapes");

                    string shapeString = "";
                    // Each value from 0 to 4 maps to one of five hero face images.
                    int generatedNumberToGetShape = RandomHelper.RandomInt(5);
                    switch (generatedNumberToGetShape)
                    {
                        case (0): shapeString = "HeroGladiatorFace"; break;
                        case (1): shapeString = "HeroThiefFace"; break;
                        case (2): shapeString = "HeroVeteranFace"; break;
                        case (3): shapeString = "HeroGoldFace"; break;
                        case (4): shapeString = "HeroVikingFace"; break;
                    }
                    picture.DefaultMaterial.Name = shapeString;
                    break;
                case GameHintType.BetQuest:
                    Title = Localization.Get("tab_play1");
                    infoLabel.Text = Localization.Get("popuptext_targas_advertise");
                    picture.DefaultMaterial.Name = "StoryFaceTargas";
                    break;
                case GameHintType.PackageSuggestion:
                    Title = Localization.Get("popuphead_packages_advertise");
                    infoLabel.Text = Localization.Get("popuptext_packages_advertise");
                    string packageToShow = "";
                    // Only three packages, so the range here is 3 and the cases run from 0 to 2.
                    int generatedNumberToGetPackage = RandomHelper.RandomInt(3);
                    switch (generatedNumberToGetPackage)
                    {
                        case (0): packageToShow = "SarielPackageBasic"; break;
                        case (1): packageToShow = "SarielPackagePremium"; break;
                        case (2): packageToShow = "SarielPackageVip"; break;
                    }
                    picture.DefaultMaterial.Name = packageToShow;
                    break;
                default: break;
            }
        }
    }
}
