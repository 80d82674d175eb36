/*
 * Tells the player that no guardian is equipped, shows a randomly chosen guardian in a tile on the
 * left card, and sends the player to the guardian skills tab on back. Open attaches the back
 * handler and Close removes it again, so handlers do not pile up across openings.
 * SetupNoGuardianPopup fills the tile and the texts, and it is separate from Open.
 */
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Soulcraft.Guardian;
using Soulcraft.Helpers;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Tiles;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using RandomHelper = Soulcraft.Helpers.RandomHelper;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [UICache]
    public class NoGuardianEquippedPopup : BaseDetailPopup
    {
        public NoGuardianEquippedPopup() : this(false)
        {
        }

        public NoGuardianEquippedPopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.Close | ButtonFlags.Login)
        {
            contentName = "QuestDetails";
        }

        public override void Open()
        {
            base.Open();
            Program.RootScene.SetupButton(buttonBar[0], ActionButtonState.Back);
            buttonBar[0].Released += base.OnBack;
            Program.RootScene.SetupButton(buttonBar[3], ActionButtonState.Free);
        }

        public override void Close()
        {
            base.Close();
            buttonBar[0].Released -= base.OnBack;
        }

        public void SetupNoGuardianPopup()
        {
            GuardianTile guardianTile = rootScene.GetUIInstance<GuardianTile>();
            // The helper's result is shifted up by one to select among the three cases below, each
            // building that guardian for the current player.
            int randomChoice = RandomHelper.RandomInt(3) + 1;
            GuardianSpirit guardian = null;
            switch (randomChoice)
            {
                case 1:
                    guardian = new FireGuardian(rootScene.Player);
                    break;

                case 2:
                    guardian = new LightGuardian(rootScene.Player);
                    break;

                case 3:
                    guardian = new NatureGuardian(rootScene.Player);
                    break;
            }
            guardianTile.Spirit = guardian;
            LeftCard = guardianTile;
            HeaderText = Localization.Get("popuphead_no_guardian");
            DetailText = Localization.Get("popuptext_no_guardian");
        }

        public override void OnBack(BaseControl sender)
        {
            // After the base back handling, the popup closes and the guardian tab of the skills
            // page is shown.
            base.OnBack(sender);
            rootScene.ClosePopupScene();
            rootScene.SwitchTab(typeof(SkillsPage), typeof(SkillsGuardianPage));
        }
    }
}
