/*
 * Shows a booster that is currently active: its name with the maximum value, its shop picture, and
 * either a remaining-time counter or a current/max win counter. The child panels and labels are
 * located in AssignReferences. Every wrapper property checks for a missing child, so reads fall
 * back to an empty string or 0 and writes are dropped until those lookups succeed. Assigning
 * Booster immediately calls Refresh to pick the layout, and Update keeps the time text ticking for
 * time boosters afterwards.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Booster;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Tiles;

namespace Soulcraft.UI.Tiles
{
    [HideFromEditor]
    [UICache]
    public class BoosterActiveTile : BaseTile
    {
        /// <summary>
        /// Set through Booster; Refresh reads it without a null check, so Refresh expects a booster
        /// to have been assigned.
        /// </summary>
        private BaseBooster booster;
        private Panel potionPanel;
        private Panel winCountPanel;
        private Label winCountLabel;
        private Label winCountMaxLabel;
        private Panel timeCountPanel;
        private Label timeCountLabel;

        public string PotionPicture
        {
            get
            {
                // Returns an empty string when the panel or its material is missing, so callers
                // never get null.
                if(potionPanel == null || potionPanel.DefaultMaterial == null)
                {
                    return "";
                }

                return potionPanel.DefaultMaterial.Name;
            }
            // Ignored until AssignReferences has found the panel.
            protected set
            {
                if (potionPanel != null)
                {
                    potionPanel.DefaultMaterial.Name = value;
                }
            }
        }

        public bool WinCountVisible
        {
            get
            {
                if(winCountPanel == null)
                {
                    return false;
                }

                return winCountPanel.Visible;
            }
            set
            {
                if (winCountPanel != null)
                {
                    winCountPanel.Visible = value;
                }
            }
        }

        public bool TimeCountVisible
        {
            get
            {
                if (timeCountPanel == null)
                {
                    return false;
                }

                return timeCountPanel.Visible;
            }
            set
            {
                if (timeCountPanel != null)
                {
                    timeCountPanel.Visible = value;
                }
            }
        }

        /// <summary>
        /// Text of the current win count; reads as 0 while the label has not been found. The max
        /// and time properties below follow the same pattern.
        /// </summary>
        public string WinCount
        {
            get
            {
                if (winCountLabel == null)
                {
                    return "0";
                }
                return winCountLabel.Text;
            }
            set
            {
                if (winCountLabel != null)
                {
                    winCountLabel.Text = value;
                }
            }
        }

        public string WinCountMax
        {
            get
            {
                if (winCountMaxLabel == null)
                {
                    return "0";
                }
                return winCountMaxLabel.Text;
            }
            set
            {
                if (winCountMaxLabel != null)
                {
                    winCountMaxLabel.Text = value;
                }
            }
        }

        public string TimeCount
        {
            get
            {
                if (timeCountLabel == null)
                {
                    return "0";
                }
                return timeCountLabel.Text;
            }
            set
            {
                if (timeCountLabel != null)
                {
                    timeCountLabel.Text = value;
                }
            }
        }

        public BaseBooster Booster
        {
            get
            {
                return booster;
            }
            set
            {
                booster = value;
                // Assigning a booster redraws the tile at once, so set it after AssignReferences
                // or the wrapped children are not there to update.
                Refresh();
            }
        }

        public BoosterActiveTile() : this(false) { }

        public BoosterActiveTile(bool constructFromContent)
            : base(constructFromContent)
        {
            contentName = "BoosterActiveTile";
        }

        public override void AssignReferences()
        {
            base.AssignReferences();
            potionPanel = this.GetChild<Panel>("PotionPicture", true);

            winCountPanel = this.GetChild<Panel>("WinPanel", true);
            timeCountPanel = this.GetChild<Panel>("TimePanel", true);

            winCountLabel = this.GetChild<Label>("WinCount", true);
            winCountMaxLabel = this.GetChild<Label>("WinCountMax", true);
            timeCountLabel = this.GetChild<Label>("TimeCount", true);
        }

        public override void Refresh()
        {
            base.Refresh();

            // The booster's Name is used as a localization key, with the maximum display value as
            // its argument.
            Title = Localization.Get(booster.Name, booster.GetMaxDisplayValue().ToString());
            PotionPicture = booster.ShopMaterialName;

            // Time boosters show only the time panel. Every other booster shows the win panel as
            // current and /max, for example 2 and /5.
            if (booster is TimeBooster)
            {
                TimeCount = booster.GetDisplayValue();

                TimeCountVisible = true;
                WinCountVisible = false;
            }
            else
            {
                WinCount = booster.GetDisplayValue();
                WinCountMax = "/" + booster.GetMaxDisplayValue();

                TimeCountVisible = false;
                WinCountVisible = true;
            }              
        }

        /// <summary>
        /// Only time boosters are advanced here, once per Update call, and their text is rewritten
        /// each time; win-count boosters change only when Refresh runs again.
        /// </summary>
        public override void Update()
        {
            base.Update();

            if(booster != null)
            {
                if(booster is TimeBooster)
                {
                    booster.Update();
                    TimeCount = booster.GetDisplayValue();
                }
            }
        }
    }
}
