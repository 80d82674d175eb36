/*
 * Shows one progress item as a tile that stays locked until something opens it: the player's
 * level, an owned skill or the possible-enemy flag. Assigning ProgressData runs Refresh, which
 * sets the title, next-unlock hint, lock state, green tint for open items and the icon. The lock
 * state lives only in the visibility of the locked panel. SetCampaignRewardSpecial replaces the
 * locked texts with a count against a target. Opening details places a clone in the hint popup
 * along with the item's description.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Engine.Achievements;
using Soulcraft.Entities.Projectiles;
using Soulcraft.Entities.Units.Pets;
using Soulcraft.Entities.Units.Skins;
using Soulcraft.Entities.Units.Skins.PetSkins;
using Soulcraft.Entities.Units.Skins.PlayerSkins;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Progress;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using System;

namespace Soulcraft.UI.Tiles
{
    [UICache]
    [HideFromEditor]
    public class UnlockTile : BaseTile
    {
        protected Panel unlockPicturePanel = null;

        protected Label lockedLabel = null;
        protected Label nextUnlockLabel = null;

        protected Panel lockedPanel = null;
        protected Panel unlockedPanel = null;
        Label bottomLockedLabel = null;

        /// <summary>
        /// Holds the last count and target text built by SetCampaignRewardSpecial.
        /// </summary>
        string countUnlockString;

        public string UnlockPicture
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
                }
            }
        }
        
        /// <summary>
        /// The getter reads the locked panel's visibility, so it returns false while that panel is
        /// missing. The setter does nothing without progress data. Otherwise it rewrites the locked
        /// label (unleashed for possible enemies, the required level for the rest) and shows one of
        /// the two panels.
        /// </summary>
        public bool IsLocked
        {
            get
            {
                return lockedPanel != null && lockedPanel.Visible;
            }
            set
            {
                if(progressData == null)
                {
                    return;
                }
                if(lockedLabel != null && progressData != null)
                {
                    if (IsPossibleEnemy)
                    {
                        lockedLabel.Text = Localization.Get("tilecontent_unleashed");
                    }
                    else
                    {
                        lockedLabel.Text = Localization.Get("tilecontent_unlock_level", progressData.RequiredLevel.ToString());
                    }
                }
                if (lockedPanel != null)
                {
                    if (value)
                    {
                        lockedPanel.Visible = true;
                    }
                    else
                    {
                        lockedPanel.Visible = false;
                    }
                }
                if (unlockedPanel != null)
                {
                    if (value)
                    {
                        unlockedPanel.Visible = false;
                    }
                    else
                    {
                        unlockedPanel.Visible = true;
                    }
                }
            }
        }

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

        ProgressData progressData;
        public ProgressData ProgressData
        {
            get
            {
                return progressData;
            }
            // Assigning progress data redraws the tile at once.
            set
            {
                progressData = value;
                Refresh();
            }
        }

        /// <summary>
        /// Read by Refresh and the IsLocked setter; AssignReferences resets it to false.
        /// </summary>
        public bool IsPossibleEnemy { get; set; }

        public UnlockTile() : this(false) { }

        public UnlockTile(bool constructFromContent) : base(constructFromContent)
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
            bottomLockedLabel = this.GetChild<Label>("LockedLabel2");
            IsPossibleEnemy = false;
        }

        public override void InitializeCustomElements()
        {
            base.InitializeCustomElements();
            detailsPopup = Program.RootScene.GetUIInstance<SarielsHintPopup>();
        }

        public override void Refresh()
        {
            base.Refresh();

            if (progressData != null)
            {
                Title = Localization.Get(progressData.TitleI18nIdentifier);
                // The hint and lock state are only computed while the root scene has a player;
                // without one, only the title and icon change.
                if(Program.RootScene != null && Program.RootScene.Player != null)
                {
                    IsNextUnlock = (Program.RootScene.Player.Level == (progressData.RequiredLevel - 1));
                    // An item is open when the possible-enemy flag is set or the player's level
                    // unlocks it.
                    bool open = IsPossibleEnemy
                        || progressData.Unlocked(Program.RootScene.Player.Level);
                    // Skill items also open when any owned skill's full name contains the item
                    // identifier. This is a substring test, so an identifier that forms part of a
                    // longer skill name also matches.
                    if (progressData.Type == ProgressData.DataType.Skill)
                    {
                        foreach (var skill in player.OwnedSkillSet)
                        {
                            if (skill.FullName.Contains(progressData.Identifier))
                            {
                                open = true;
                                break;
                            }
                        }
                    }
                    IsLocked = !open;
                    // Only open items are tinted; locked ones keep their current tint.
                    if (open)
                    {
                        DefaultMaterial.BlendColor = TileColor_DarkGreen;
                    }
                }
                UnlockPicture = progressData.IconName;
            }
        }

        /// <summary>
        /// Example: count 3 and unlockLevel 10 put the unlocking text in the locked label and 3/10
        /// in the bottom label. Both labels are written without null checks, and a later Refresh
        /// with progress data rewrites the locked label through IsLocked.
        /// </summary>
        public void SetCampaignRewardSpecial (int count, int unlockLevel)
        {
            countUnlockString = count.ToString() + "/" + unlockLevel.ToString();
            lockedLabel.Text = Localization.Get("tilestate_unlocking");
            bottomLockedLabel.Text = countUnlockString;
        }

        /// <summary>
        /// Counts against the player level that unlocks the difficulty.
        /// </summary>
        public void SetCampaignRewardSpecial(int count, DifficultyType difficulty)
        {
            // Example: count 3 for a difficulty that requires level 10 shows 3/10.
            SetCampaignRewardSpecial(count, UnitHelper.GetRequiredLevelOfDifficulty(difficulty));
        }

        protected override void OnOpenDetailsPopup(BaseElement sender)
        {
            // The popup shows a clone given the same progress data, so it works out its own lock
            // state.
            UnlockTile clone = Program.RootScene.GetClonedTile<UnlockTile>();
            clone.ProgressData = progressData;
            clone.Refresh();

            SarielsHintPopup popup = detailsPopup as SarielsHintPopup;
            popup.LeftCard = clone;
            popup.HeaderText = Title;
            // Needs progress data, since the description key is read from it without a null check.
            popup.DetailText = Localization.Get(progressData.DescriptionI18nIdentifier);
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
