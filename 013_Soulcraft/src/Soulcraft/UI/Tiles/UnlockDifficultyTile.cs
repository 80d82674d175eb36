/*
 * Shows one difficulty as a tile that stays locked until the player reaches the level it requires.
 * Assigning Difficulty does all the work: it tints the picture and sets the title. It also
 * computes the required level, the next-unlock hint, the locked state and its label, and tints
 * unlocked tiles green. Refresh reruns that setter with the stored value, so the tile follows the
 * player's current level. Opening details places a clone of the tile in the hint popup along with
 * the difficulty description.
 */
using Delta.UserInterface;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Materials;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Engine.Achievements;
using Soulcraft.Entities.Projectiles;
using Soulcraft.Entities.Units.Pets;
using Soulcraft.Entities.Units.Skins;
using Soulcraft.Entities.Units.Skins.PetSkins;
using Soulcraft.Entities.Units.Skins.PlayerSkins;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using LayoutProperties = Delta.UserInterface.LayoutProperties;
namespace Soulcraft.UI.Tiles
{
    [UICache]
    [HideFromEditor]
    public class UnlockDifficultyTile : BaseTile
    {
        protected Panel unlockPicturePanel = null;

        protected Label lockedLabel = null;
        protected Label nextUnlockLabel = null;

        protected Panel lockedPanel = null;
        protected Panel unlockedPanel = null;

        /// <summary>
        /// Setting the name also switches aspect ratio handling to Auto. The setter writes to the
        /// material without checking it, and AssignReferences creates the material when it is
        /// missing.
        /// </summary>
        public string UnlockPictureMaterialName
        {
            get
            {
                if(unlockPicturePanel == null || unlockPicturePanel.DefaultMaterial == null)
                {
                    return "";
                }
                return unlockPicturePanel.DefaultMaterial.Name;
            }
            set
            {
                if(unlockPicturePanel != null)
                {
                    unlockPicturePanel.DefaultMaterial.Name = value;
                    unlockPicturePanel.DefaultMaterial.KeepAspectRatio = LayoutProperties.KeepAspectRatioType.Auto;
                }
            }
        }

        bool isLocked = false;
        public bool IsLocked
        {
            get
            {
                return isLocked;
            }
            // Shows the locked panel and hides the unlocked one, or the reverse; the setter is
            // private, so lock state only changes through Difficulty.
            private set
            {
                isLocked = value;
                if(lockedPanel != null)
                {
                    lockedPanel.Visible = value;
                }
                if(unlockedPanel != null)
                {
                    unlockedPanel.Visible = !value;
                }
            }
        }

        public int RequiredLevel { get; private set; }

        /// <summary>
        /// Write-only: it toggles the next-unlock label and stores nothing.
        /// </summary>
        public bool IsNextUnlock
        {
            set
            {
                if(nextUnlockLabel != null)
                {
                    nextUnlockLabel.Visible = value;
                }
            }
        }

        private DifficultyType difficulty;
        public DifficultyType Difficulty
        {
            get
            {
                return difficulty;
            }
            set 
            {
                difficulty = value;
                // The tutorial value only stores the field and leaves the title, picture and lock
                // state as they were.
                if (value != DifficultyType.Tutorial)
                {
                    if (unlockPicturePanel != null)
                    {
                        unlockPicturePanel.DefaultMaterial.BlendColor = DifficultyHelper.GetDifficultyColor(value);
                    }
                    // The title key uses the difficulty's numeric value plus one, so value 2 reads
                    // difficulty3_long; the popup description uses the same numbering with _desc.
                    Title = Localization.Get("difficulty" + ((int)(value + 1)) + "_long");
                    RequiredLevel = UnitHelper.GetRequiredLevelOfDifficulty(value);
                    // With a required level of 10, a level 9 player sees the next-unlock hint and
                    // a locked tile, and a level 10 player sees an unlocked tile without the hint.
                    IsNextUnlock = (player.Level == (RequiredLevel - 1));
                    IsLocked = RequiredLevel > player.Level;
                    if(lockedLabel != null)
                    {
                        lockedLabel.Text = Localization.Get("tilecontent_unlock_level", RequiredLevel.ToString());
                    }
                    // Only unlocked tiles are tinted; locked tiles keep their current tint.
                    if (!isLocked)
                    {
                        DefaultMaterial.BlendColor = TileColor_DarkGreen;
                    }
                }
            }
        }

        public UnlockDifficultyTile() : this(false) { }

        public UnlockDifficultyTile(bool constructFromContent) : base(constructFromContent)
        {
            contentName = "UnlockTile";
        }

        public override void AssignReferences()
        {
            base.AssignReferences();
            unlockPicturePanel = this.GetChild<Panel>("UnlockPicture");
            lockedLabel = this.GetChild<Label>("LockedLabel");
            nextUnlockLabel = this.GetChild<Label>("NextUnlockLabel");
            lockedPanel = this.GetChild<Panel>("LockedPanel");
            unlockedPanel = this.GetChild<Panel>("UnlockedPanel");
            // The material must exist before its name is set, because the picture setter does not
            // create one.
            if (unlockPicturePanel != null && unlockPicturePanel.DefaultMaterial == null)
            {
                unlockPicturePanel.DefaultMaterial = new Material("Difficulty");
            }
            UnlockPictureMaterialName = "Difficulty";
        }

        public override void InitializeCustomElements()
        {
            base.InitializeCustomElements();
            detailsPopup = Program.RootScene.GetUIInstance<SarielsHintPopup>();
        }

        public override void Refresh()
        {
            base.Refresh();
            // Assigning the stored value reruns the Difficulty setter, which recomputes the lock
            // state from the player's current level.
            Difficulty = difficulty;
        }


        protected override void OnOpenDetailsPopup(BaseElement sender)
        {
            // The popup's left card is a cloned tile. It is given the same difficulty, so its own
            // setter computes its state.
            UnlockDifficultyTile clone = rootScene.GetClonedTile<UnlockDifficultyTile>();
            clone.Difficulty = Difficulty;
            SarielsHintPopup popup = detailsPopup as SarielsHintPopup;
            popup.LeftCard = clone;
            popup.HeaderText = Title;
            popup.DetailText = Localization.Get("difficulty" + ((int)(Difficulty + 1)) + "_desc");
            base.OnOpenDetailsPopup(sender);
        }

        /// <summary>
        /// Opens the details popup from code, with this tile as the sender.
        /// </summary>
        public void OpenDetailsPopup()
        {
            OnOpenDetailsPopup(this);
        }
    }
}
