using System.Linq;
using Delta.UserInterface.Base;
using Delta.UserInterface.LayoutProperties;
using Soulcraft.Multiplayer;

namespace Soulcraft.UI.InGame.SoulcraftLayout
{
    /// <summary>
    /// Metadata for the soulcraft controller element.
    /// </summary>
    public class SoulcraftControllerLayoutData : LayoutData
    {
        // Properties

        /// <summary>
        /// Button radius.
        /// </summary>
        public float Radius
        {
            // Setting this marks the radius as set. Without that, Apply keeps the controller's own
            // radius.
            get { return radius; }
            set
            {
                // Set value
                radius = value;

                // Mark value as set
                isRadiusSet = true;
            }
        }

        /// <summary>
        /// Horizontal alignment of the indicator origin.
        /// </summary>
        public HorizontalAlignmentType OriginHorizontalAlignment
        {
            get { return originHorizontalAlignment; }
            set
            {
                // Set value
                originHorizontalAlignment = value;

                // Mark value as set
                isOriginHorizontalAlignmentSet = true;
            }
        }

        /// <summary>
        /// Vertical alignment of the indicator origin.
        /// </summary>
        public VerticalAlignmentType OriginVerticalAlignment
        {
            get { return originVerticalAlignment; }
            set
            {
                // Set value
                originVerticalAlignment = value;

                // Mark value as set
                isOriginVerticalAlignmentSet = true;
            }
        }

        /// <summary>
        /// Margin to apply at the indicator origin.
        /// </summary>
        public Margin OriginMargin
        {
            get { return originMargin; }
            set
            {
                // Set value
                originMargin = value;

                // Mark value as set
                isOriginMarginSet = true;
            }
        }

        // Constructors

        /// <summary>
        /// Creates new controller element layout data.
        /// </summary>
        public SoulcraftControllerLayoutData()
        {
            // Set radius to default value
            radius = 0.01f;
            // Starting as unset means the 0.01 default is never applied by itself.
            isRadiusSet = false;

            // Set default indicator origin
            originHorizontalAlignment = HorizontalAlignmentType.Center;
            // Each Origin* value is applied only when it has been set, so the layouts above must
            // assign all three to fully place the origin.
            isOriginHorizontalAlignmentSet = false;

            originVerticalAlignment = VerticalAlignmentType.Center;
            isOriginVerticalAlignmentSet = false;

            // The Zero default matters only when read through the getter. It is not applied unless
            // a caller assigns a margin.
            originMargin = Margin.Zero;
            isOriginMarginSet = false;
        }

        // Methods

        /// <summary>
        /// Applies the metadata to element.
        /// </summary>
        /// <param name="element">Element to apply the metadata to.</param>
        public override void Apply(BaseElement element)
        {
            // Apply from ancestor
            base.Apply(element);

            // Check element type
            if (element is SoulcraftController controller)
            {
                // Apply radius if set
                if (isRadiusSet)
                    controller.Radius = Radius;
                
                // Apply indicator origin horizontal alignment if set
                if (isOriginHorizontalAlignmentSet)
                    controller.OriginHorizontalAlignment = OriginHorizontalAlignment;

                // Apply indicator origin vertical alignment if set
                if (isOriginVerticalAlignmentSet)
                    controller.OriginVerticalAlignment = OriginVerticalAlignment;

                // Apply indicator origin margin if set
                if (isOriginMarginSet)
                    controller.OriginMargin = OriginMargin;
            }
        }

        // Fields

        /// <summary>
        /// Radius.
        /// </summary>
        private float radius;

        /// <summary>
        /// Is the radius set?
        /// </summary>
        private bool isRadiusSet;

        /// <summary>
        /// Indicator origin horizontal alignment.
        /// </summary>
        private HorizontalAlignmentType originHorizontalAlignment;

        /// <summary>
        /// Is the indicator origin horizontal alignment set?
        /// </summary>
        private bool isOriginHorizontalAlignmentSet;

        /// <summary>
        /// Indicator origin vertical alignment.
        /// </summary>
        private VerticalAlignmentType originVerticalAlignment;

        /// <summary>
        /// Is the indicator origin vertical alignment set?
        /// </summary>
        private bool isOriginVerticalAlignmentSet;

        /// <summary>
        /// Indicator origin margin.
        /// </summary>
        private Margin originMargin;

        /// <summary>
        /// Is the indicator origin margin set?
        /// </summary>
        private bool isOriginMarginSet;
    }
}
