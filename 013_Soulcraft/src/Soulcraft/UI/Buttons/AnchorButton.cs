/*
 * A small icon button with sub-tab materials, used for the arrows in the card selectors.
 * HandleDirtyFlag centres the icon inside the button. DrawInputNotification always draws two
 * gamepad hint materials, one over each lower corner.
 */
using System.Diagnostics.CodeAnalysis;

using Delta;

namespace Soulcraft.UI.Buttons
{
    /// <summary>
    /// This class is only a styled button and used for the up/down arrows in the card selectors.
    /// </summary>
    public class AnchorButton : IconButton
	{
        public AnchorButton()
            : this(false)
        {
        }

        public AnchorButton(bool constructFromContent)
            : base(constructFromContent)
        {
            this.Size = new Delta.Utilities.Datatypes.Size( 0.078125f, 0.0625f );
            this.ButtonLabel.Text = "";
            this.ButtonLabel.FontColor = Delta.Utilities.Datatypes.Color.White;
            this.DefaultMaterial.Name = "SubTabNormal";
            this.DisabledMaterial.Name = "SubTabNormal";
            this.HoveredMaterial.Name = "SubTabMouseover";
            this.PressedMaterial.Name = "SubTabPressed";
            // The base may leave ActiveMaterial null, so one is created before it is named.
            if (this.ActiveMaterial == null)
                this.ActiveMaterial = new Delta.UserInterface.Materials.Material();
            this.ActiveMaterial.Name = "SubTabPressed";
        }

        /// <summary>
        /// Handles dirty flag.
        /// </summary>
        protected internal override void HandleDirtyFlag()
        {
            base.HandleDirtyFlag();

            // The icon is centred, e.g. a draw area of 0.08 by 0.064 gives an icon of 0.05 by
            // 0.044, inset 0.015 from the left and 0.01 from the top.
            float iconWidth = DrawArea.Width * 0.625f;
            float iconHeight = DrawArea.Height * 0.6875f;

            float iconLeft = DrawArea.Center.X - iconWidth * 0.5f;
            float iconTop = DrawArea.Center.Y - iconHeight * 0.5f;

            this.iconDrawArea = new Delta.Utilities.Datatypes.Rectangle(
                new Delta.Utilities.Datatypes.Point( iconLeft, iconTop ),
                new Delta.Utilities.Datatypes.Size( iconWidth, iconHeight ) );
        }

        protected override void DrawInputNotification()
        {
            // Entries 5 and 6 of the shared ActionButtonMaterials list are used directly. Unlike
            // ActionButton, nothing checks InputNotificationElements first, so the hints are drawn
            // whenever this method is called.
            Delta.UserInterface.Materials.Material leftNotification = UIGamepadHandler.ActionButtonMaterials[5];
            Delta.UserInterface.Materials.Material rightNotification = UIGamepadHandler.ActionButtonMaterials[6];

            // Both hints use the left material's size, multiplied by ScaleOrientationFactor.
            Delta.Utilities.Datatypes.Size notificationSize = leftNotification.Size * this.ScaleOrientationFactor;
            Delta.Utilities.Datatypes.Rectangle area = new Delta.Utilities.Datatypes.Rectangle();
            area.Size = notificationSize;
            // The first hint is centred horizontally on the button's left edge, with its bottom
            // flush with the button's bottom.
            area.Position = new Delta.Utilities.Datatypes.Point( this.DrawArea.Left - notificationSize.WidthHalf,
                this.DrawArea.Bottom - notificationSize.Height );
            leftNotification.Draw( area, BralaVan.Screen.Area);

            // The second hint is placed the same way, but on the right edge.
            area.Position = new Delta.Utilities.Datatypes.Point( this.DrawArea.Right - notificationSize.WidthHalf,
               this.DrawArea.Bottom - notificationSize.Height );
            rightNotification.Draw( area, BralaVan.Screen.Area );
        }
	}
}
