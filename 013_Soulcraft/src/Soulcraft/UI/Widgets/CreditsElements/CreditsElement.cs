/*
 * Holds the shared state of one scrolling credits entry: its kind, draw rectangle, spacing margins
 * and the fade values the credits widget updates each frame. Subclasses draw themselves in Draw,
 * which does nothing here.
 */
using Delta.Utilities.Datatypes;


namespace Soulcraft.UI.Widgets.CreditsElements
{
    public abstract class CreditsElement
    {
        #region Properties

        public CreditsElementType ElementType { get; private set; }

        public Rectangle DrawArea { get; protected set; }

        /// <summary>
        /// Moving the element rebuilds DrawArea at the new top-left corner and keeps its width and
        /// height.
        /// </summary>
        public Point Position 
        {
            get { return DrawArea.TopLeft; }
            set 
            {
                DrawArea = new Rectangle(value.X, value.Y, DrawArea.Width, DrawArea.Height);
            }
        }

        public Point Margin { get; set; }

        public float FadeValue { get; set; }
        public float FadeIn { get; set; }
        public float FadeOut { get; set; }

        #endregion Properties

        #region Constructor

        public CreditsElement(CreditsElementType elementType)
        {
            this.ElementType = elementType;
            // Defaults: a 0.5 by 0.1 area at the origin, no margin, fully hidden, and 0.1 fade
            // distances in each direction.
            DrawArea = new Rectangle(0.0f, 0.0f, 0.5f, 0.1f);
            Margin = new Point(0.0f, 0.0f);
            FadeValue = 0.0f;
            FadeIn = 0.1f;
            FadeOut = 0.1f;
        }

        #endregion Constructor

        #region Methods

        public virtual void Draw() { }

        #endregion Methods
    }
}
