/*
 * Shows the nonzero costs of a recommendation receipt in up to three price slots, each with an
 * icon and an amount. Refresh first hides all three slots. It then collects every positive gold,
 * souls and essence amount from Receipt under an icon name and fills the slots in the collection's
 * enumeration order. Finally it shows as many slots as there were positive amounts, capped at
 * three. AssignReferences must run before Refresh, because Refresh uses the panel and label fields
 * without checking them.
 */
using System.Collections.Generic;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Helpers.Recommendations;
using Soulcraft.Interfaces;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.Entities;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Delta.Utilities.Datatypes.AntiHack;

namespace Soulcraft.UI.Tiles
{
    [HideFromEditor]
    [UICache]
    public class ReceiptTile : BaseTile
    {
        #region Properties

        /// <summary>
        /// Dereferenced without a null check in Refresh, so it must be set before every refresh.
        /// </summary>
        public RecommendationReceipt Receipt { get; set; }

        /// <summary>
        /// Caps how many collected amounts are written into slots. Further positive amounts are
        /// counted but never displayed.
        /// </summary>
        const int MaxResourcesHandled = 3;
        #endregion

        #region Constuctors
        public ReceiptTile() 
            : this(false)
        { }
        public ReceiptTile(bool constructFromContent)
            : base(constructFromContent)
        {
            this.contentName = "RecommendationCostsTile";
        }
        #endregion

        #region References
        /// <summary>
        /// The three slots are used top, then middle, then bottom. Each has a container panel that
        /// controls visibility, an icon panel and an amount label.
        /// </summary>
        Panel topPricePanel;
        Panel topIconPanel;
        Label topCostLabel;
        Panel middlePricePanel;
        Panel middleIconPanel;
        Label middleCostLabel;
        Panel bottomPricePanel;
        Panel bottomIconPanel;
        Label bottomCostLabel;
        #endregion

        #region Initialization

        public override void AssignReferences()
        {
            base.AssignReferences();
            topPricePanel = GetChild<Panel>("PricePanel1");
            topIconPanel = GetChild<Panel>("PriceIcon1");
            topCostLabel = GetChild<Label>("PriceNumber1");
            middlePricePanel = GetChild<Panel>("PricePanel2");
            middleIconPanel = GetChild<Panel>("PriceIcon2");
            middleCostLabel = GetChild<Label>("PriceNumber2");
            bottomPricePanel = GetChild<Panel>("PricePanel3");
            bottomIconPanel = GetChild<Panel>("PriceIcon3");
            bottomCostLabel = GetChild<Label>("PriceNumber3");
        }

        #endregion

        #region Refresh

        public override void Refresh()
        {
            base.Refresh();

            // Every slot is hidden first, so a refresh with fewer costs than the last one does not
            // leave old slots showing. Hidden slots keep their previous icon and text.
            topPricePanel.Visible = false;
            middlePricePanel.Visible = false;
            bottomPricePanel.Visible = false;
            this.Title = Localization.Get("tilehead_receipt");

            // Keys are icon material names, values are the amounts. Add would throw on a repeated
            // key.
            Dictionary<string, SecureLong> rewardPicNames = new Dictionary<string, SecureLong>();
            // Counts every positive amount, including ones beyond the three that can be displayed.
            int counter = 0;

            if (Receipt.Gold.GetValue() > 0)
            {
                rewardPicNames.Add("MiniGold", Receipt.Gold);
                counter++;
            }
            if (Receipt.Souls.GetValue() > 0)
            {
                rewardPicNames.Add("MiniSouls", Receipt.Souls);
                counter++;
            }
            for (int i = 0; i < Receipt.Essences.Length; i++)
            {
                if (Receipt.Essences[i].GetValue() > 0)
                {
                    // The enum arithmetic happens before ToString, so essence index i takes the
                    // name of EssenceType value i + 1. Index 0 uses value 1, index 1 uses value 2,
                    // and so on.
                    rewardPicNames.Add("MiniEssence" + ((EssenceType)i + 1).ToString(), Receipt.Essences[i]);
                    counter++;
                }
            }

            List<Panel> icons = new List<Panel>();
            icons.Add(topIconPanel);
            icons.Add(middleIconPanel);
            icons.Add(bottomIconPanel);

            List<Label> iconlabels = new List<Label>();
            iconlabels.Add(topCostLabel);
            iconlabels.Add(middleCostLabel);
            iconlabels.Add(bottomCostLabel);

            int tileCounter = 0;
            foreach (KeyValuePair<string, SecureLong> t in rewardPicNames)
            {
                // The icon name doubles as the dictionary key, which the colour choice below also
                // tests.
                icons[tileCounter].DefaultMaterial.Name = t.Key;
                iconlabels[tileCounter].Text = t.Value.GetValue().ToString();
                if (t.Key.Equals("MiniGold"))
                {
                    iconlabels[tileCounter].FontColor = BaseTile.FontColor_Gold;
                }
                else if (t.Key.Equals("MiniSouls"))
                {
                    iconlabels[tileCounter].FontColor = BaseTile.FontColor_Souls;
                }
                else
                {
                    // Any key other than gold or souls is an essence and gets plain white text.
                    iconlabels[tileCounter].FontColor = Color.White;
                }
                tileCounter++;
                // Stops after the third slot so the fixed three-entry lists are never indexed out
                // of range.
                if (tileCounter >= MaxResourcesHandled)
                {
                    break;
                }
            }
            // The thresholds reveal slots from the top down. For example, gold 50, souls 0 and two
            // positive essences give counter 3, so all three slots show. With gold alone, only the
            // top slot shows.
            if (counter >= 3)
            {
                bottomPricePanel.Visible = true;
            }
            if (counter >= 2)
            {
                middlePricePanel.Visible = true;
            }
            if (counter >= 1)
            {
                topPricePanel.Visible = true;
            }
        }
        #endregion
    }
}
