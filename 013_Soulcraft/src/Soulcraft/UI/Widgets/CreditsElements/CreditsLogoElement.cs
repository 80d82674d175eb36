/*
 * Shows one material as a credits logo. Its height is fixed at 0.1 and its width follows the
 * material's pixel aspect ratio. Draw fades the material with the FadeValue set by the credits
 * widget.
 */
using Delta.Rendering.Basics.Materials;
using Delta.Utilities.Datatypes;

namespace Soulcraft.UI.Widgets.CreditsElements
{
    public class CreditsLogoElement : CreditsElement
    {
        #region Properties

        public Material2DColored Logo { get; set; }

        public Size Size 
        {
            get { return DrawArea.Size; }
            set 
            {
                DrawArea = new Rectangle(DrawArea.X, DrawArea.Y, value.Width, value.Height);
            }
        }

        #endregion Properties

        #region Constructor

        public CreditsLogoElement()
            : this("")
        {
        }

        /// <summary>
        /// An empty name gives a logo element with no material, which keeps the base draw area and
        /// draws nothing.
        /// </summary>
        public CreditsLogoElement(string materialName)
            : this(materialName == "" ? null : new Material2DColored(materialName))
        {
        }


        public CreditsLogoElement(Material2DColored setMaterial)
            : base(CreditsElementType.Logo)
        {
            Logo = setMaterial;
            float sizeY = 0.1f;
            if (Logo != null)
            {
                // Aspect ratio of the material, e.g. a 200 by 100 pixel image gives 2, so the area
                // is 0.2 wide and 0.1 high.
                float quotient = Logo.PixelSize.Width / Logo.PixelSize.Height;
                DrawArea = new Rectangle(0, 0, sizeY * quotient, sizeY);
            }
            // Margins and fade distances all follow the 0.1 height, giving a margin of (0.05,
            // 0.025) and fades of 0.1.
            Margin = new Point(sizeY * 0.5f, sizeY * 0.25f);
            FadeIn = FadeOut = sizeY;
        }

        #endregion Constructor

        #region Methods

        public override void Draw()
        {
            base.Draw();
            if (Logo != null)
            {
                // Rebuilds the blend color from its current value and FadeValue before drawing, so
                // the logo fades with its position in the panel.
                Logo.BlendColor = new Color(Logo.BlendColor, this.FadeValue);
                Logo.Draw(DrawArea, 0);
            }
        }

        #endregion Methods
    }
}
