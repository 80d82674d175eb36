/*
 * A mesh preview popup that animates the previewed skin in place. Open resets baseMatrix to
 * identity and, for four known mesh names, replaces it with a fixed rotation and translation. Only
 * SuperEpicSword is flagged as ethereal; any other mesh name keeps the identity placement. On
 * every update, a swinging Z rotation is multiplied with baseMatrix into the skin's PreviewMatrix,
 * and the ethereal mesh also has its emissive colour pulsed.
 */
using BralaVan;
using Delta.UserInterface.Base;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;

using Soulcraft.Equipment;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Popups.Base;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [UICache]
    public class EtherealItemPreviewPopup : MeshPreviewPopup
    {
        //Variables
        private bool isEthereal = false;
        /// <summary>
        /// The per-mesh placement chosen in Open and combined with the swing rotation on every
        /// update.
        /// </summary>
        private Matrix baseMatrix;

        //Construction
        public EtherealItemPreviewPopup() : this( false )
        {
        }

        public EtherealItemPreviewPopup( bool constructFromContent ) : base( constructFromContent, ButtonFlags.Right )
        {
            contentName = "GoldSkinDetails";
        }

        //Methods
        public override void Open()
        {
            // The reset runs before base.Open so that each opening starts from identity, even for
            // mesh names that match no case.
            baseMatrix = Matrix.Identity;
            base.Open();
            
            isEthereal = false;

            switch( PreviewSkin.MeshName )
            {
                case "EpicAxe":
                    {
                        Matrix mRotation = Matrix.CreateRotationY( 100 );
                        Matrix mTranslation = Matrix.CreateTranslation( 0.75f, 0, 1.1f );

                        Matrix.Multiply( ref mRotation, ref mTranslation, ref baseMatrix );
                        break;
                    }

                case "EpicHammer":
                    {
                        Matrix meshRot = Matrix.CreateRotationY( 80 );
                        Matrix mRotation = Matrix.CreateRotationX( 180 );
                        // The product is written back into meshRot, which then feeds the final
                        // multiply with the translation.
                        Matrix.Multiply( ref meshRot, ref mRotation, ref meshRot );
                        Matrix mTranslation = Matrix.CreateTranslation( 0.75f, 0, 0.95f );

                        Matrix.Multiply( ref meshRot, ref mTranslation, ref baseMatrix );
                        break;
                    }

                case "EpicSword":
                    {
                        Matrix mRotation = Matrix.CreateRotationY( 100 );
                        Matrix mTranslation = Matrix.CreateTranslation( 0.75f, 0, 1.1f );

                        Matrix.Multiply( ref mRotation, ref mTranslation, ref baseMatrix );
                        break;
                    }

                case "SuperEpicSword":
                    {
                        Matrix mRotationY = Matrix.CreateRotationY( 100 );
                        Matrix mRotationZ = Matrix.CreateRotationZ( 30 );
                        Matrix.Multiply( ref mRotationY, ref mRotationZ, ref mRotationY );

                        Vector vecTranslation = new Vector( -0.4f, -1f, -0.25f );
                        Matrix mTranslation = Matrix.CreateTranslation( vecTranslation );

                        Matrix.Multiply( ref mTranslation, ref mRotationY, ref baseMatrix );
                        isEthereal = true;
                        break;
                    }
            }
        }

        //Methods
        protected override void UpdateControl()
        {
            base.UpdateControl();

            //Rotate
            float rotationSpeed = 120;
            // The angle swings between -120 and 120 along a sine of the elapsed milliseconds
            // divided by 60; at 0 ms it is 0.
            float rotationAngle = MathHelper.Sin( Time.Milliseconds / 60.0f ) * rotationSpeed;
            Matrix mRot = Matrix.CreateRotationZ( rotationAngle );
            Matrix.Multiply( ref mRot, ref baseMatrix, ref PreviewSkin.PreviewMatrix );

            if(isEthereal)
            {
                //Pulsate colors
                float emissiveFactor = MathHelper.Sin( Time.Milliseconds / 8.5f ) * 60;
                // Positive sine values are clamped to 0, so lightness stays at 1 and only dips
                // toward 0 when the sine is negative. Example: a sine of -0.5 gives 0.5.
                float lightness = System.Math.Min( 0, (float) MathHelper.Sin( emissiveFactor ) ) + 1;

                previewModel.EmissiveColor = new PreciseColor( lightness, lightness, lightness );
            }
        }
    }
}
