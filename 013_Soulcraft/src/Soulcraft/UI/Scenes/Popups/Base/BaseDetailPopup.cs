/*
 * Shows two outside tiles, LeftCard and RightCard, inside the popup's CardLeft and CardRight
 * panels while it is open. AssignReferences must run before Open so the panels are found, and the
 * cards must be assigned before Open; a card is skipped if it or its panel is null. Open puts each
 * card into its panel with its details button hidden and input off. Close turns the cards' input
 * back on and empties both panels before the base close.
 */
using Delta;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.Engine;
using Soulcraft.Equipment;
using Soulcraft.Level;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Controls;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Base;

namespace Soulcraft.UI.Scenes.Popups.Base
{
    [Delta.UserInterface.Base.HideFromEditor]
    public class BaseDetailPopup : BasePopupScene
    {
        public BaseTile LeftCard;
        public BaseTile RightCard;
        protected Panel leftCardPanel;
        protected Panel rightCardPanel;

        /// <summary>
        /// Both shorter constructors fall through to the full one with the right-hand button set,
        /// and they don't build from content unless asked.
        /// </summary>
        public BaseDetailPopup() : this(false, ButtonFlags.Right) { }
        public BaseDetailPopup(bool constructFromContent) : this(constructFromContent, ButtonFlags.Right) { }
        public BaseDetailPopup(bool constructFromContent, ButtonFlags setButtonFlags) : base(constructFromContent, setButtonFlags) { }

        public override void AssignReferences()
        {
            base.AssignReferences();

            leftCardPanel = GetChild<Panel>("CardLeft", true);
            rightCardPanel = GetChild<Panel>("CardRight", true);
        }

        public override void Close()
        {           
            if(LeftCard != null)
            {
                LeftCard.ShowDetailsButton = true;
                LeftCard.HandleInput = true;
            }
            if(RightCard != null)
                RightCard.HandleInput = true;

            // Open adds the cards again each time, so emptying the panels here keeps a reopened
            // popup from adding them a second time.
            if(leftCardPanel != null)
                leftCardPanel.RemoveAll();
            if(rightCardPanel != null)
                rightCardPanel.RemoveAll();

            base.Close();
        }

        public override void Open()
        {
            base.Open();

            if(leftCardPanel != null && LeftCard != null)
            {
                LeftCard.ShowDetailsButton = false;
                leftCardPanel.Add(LeftCard);
                leftCardPanel.HandleInput = false;
                LeftCard.HandleInput = false;
            }
            if(rightCardPanel != null && RightCard != null)
            {
                RightCard.ShowDetailsButton = false;
                rightCardPanel.Add(RightCard);
                rightCardPanel.HandleInput = false;
                RightCard.HandleInput = false;
            }

            // This runs after base.Open, so the Back setup is applied last.
            if (buttonBar[3] != null)
            {
                rootScene.SetupButton(buttonBar[3], ActionButtonState.Back);
            }
        }
    }
}
