/*
 * Draws a software mouse cursor in one of four images and reports its images for preloading. The
 * constructor starts on the default image, creates one material per image and sizes the cursor
 * from the screen width. Draw is meant to run each frame and only draws while the mouse or
 * keyboard is the active input device and the system cursor is hidden. GetPreloadData adds the
 * name of each existing material to the preload data.
 */
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Delta.UserInterface.Materials;
using BralaVan;
using Delta.InputSystem.Devices;
using Delta.InputSystem;

namespace Soulcraft.UI
{
    public class Cursor : IPreloadable<BasePreloadData>
    {
        // The size of the cursor
        private Size size;
        // The materials to draw
        private Material defaultMaterial, attackMaterial, moveMaterial, magicMaterial;

        // The cursor image type
        public CursorImageType ImageType { get; set; }

        #region Constructor

        public Cursor()
        {
            ImageType = CursorImageType.Default;

            defaultMaterial = new Material("MousecursorIdle");
            attackMaterial = new Material("MousecursorAttack");
            moveMaterial = new Material("MousecursorMove");
            magicMaterial = new Material("MousecursorMagic");

            float width = Screen.ActualWidth;
            // A 64-pixel image shrunk to 70%, as a fraction of the screen width; on a 1280-wide
            // screen that is 64 / 1280 * 0.7 = 0.035.
            size = new Size(64 / width * 0.7f);
        }

        #endregion

        #region Draw

        public void Draw()
        {
            // The keyboard counts as well, so the cursor stays drawn after a key press; with any
            // other active device nothing is drawn.
            if (Delta.InputSystem.Input.ActiveDevice == DeviceType.Mouse || Delta.InputSystem.Input.ActiveDevice == DeviceType.Keyboard)
            {
                // Drawing only while the system cursor is hidden keeps the two pointers from
                // showing at once; Program's OverrideScene setter hides it when no scene is set or
                // a GameScene is set.
                if (BralaVan.Application.Window.IsCursorVisible == false)
                {
                    Rectangle mouseArea = new Rectangle(Delta.InputSystem.Input.Mouse.Position, size);
                    // An ImageType outside these four cases draws nothing.
                    switch (ImageType)
                    {
                        case CursorImageType.Default:
                            if (defaultMaterial != null)
                            {
                                defaultMaterial.Draw(mouseArea, Screen.Area);
                            }
                            break;
                        case CursorImageType.Attack:
                            if (attackMaterial != null)
                            {
                                attackMaterial.Draw(mouseArea, Screen.Area);
                            }
                            break;
                        case CursorImageType.Magic:
                            if (magicMaterial != null)
                            {
                                magicMaterial.Draw(mouseArea, Screen.Area);
                            }
                            break;
                        case CursorImageType.Move:
                            if (moveMaterial != null)
                            {
                                moveMaterial.Draw(mouseArea, Screen.Area);
                            }
                            break;
                    }
                }
            }



        }
        #endregion

        #region GetPreloadData

        /// <summary>
        /// Every non-null material is added, whichever image is currently selected.
        /// </summary>
        public void GetPreloadData(BasePreloadData data)
        {
            if (defaultMaterial != null)
            {
                data.AddUIMaterial(defaultMaterial.Name);
            }
            if (attackMaterial != null)
            {
                data.AddUIMaterial(attackMaterial.Name);
            }
            if (magicMaterial != null)
            {
                data.AddUIMaterial(magicMaterial.Name);
            }
            if (moveMaterial != null)
            {
                data.AddUIMaterial(moveMaterial.Name);
            }
        }
        #endregion
    }
}
