/*
 * Drives the level's light direction from its own position: the light points from ZeroPoint toward
 * the sun, and Render draws that link.
 */
using Android.Runtime;
using Delta.Rendering.Basics.Drawing;
using Delta.Utilities.Datatypes;
using Soulcraft.Level;

namespace Soulcraft.Entities
{
    /// <summary>
    /// This entity can be used to change ambient lighting based on its position
    /// </summary>
    [Preserve(AllMembers = true)]
    public class SunEntity : BaseEntity
    {
        public override Vector Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                // With MoveZeroPoint on, ZeroPoint shifts by the same delta and the direction
                // stays fixed. At Position (0,0,10) with ZeroPoint at the origin, moving to
                // (5,0,10) shifts ZeroPoint to (5,0,0), and the direction stays (0,0,10).
                if(MoveZeroPoint)
                {
                    ZeroPoint += (value - Position);
                }

                Vector lightDirection = (value - ZeroPoint);
                // Until the entity belongs to a level, including during construction, no light
                // direction is set.
                if (ParentLevel != null)
                {
                    ParentLevel.LightDirection = lightDirection;
                }
               
                base.Position = value;
            }
        }
        public Vector ZeroPoint { get; set; }
        public bool MoveZeroPoint { get; set; }

        public SunEntity()
            : this(Vector.Zero, Vector.Zero) { }

        public SunEntity(Vector setPosition)
            : this(setPosition, Vector.Zero) { }

        public SunEntity(Vector setPosition, Vector setOrientation)
            : base(setPosition, setOrientation)
        {
            // ZeroPoint starts at the spawn position, so the light direction is zero until the sun
            // moves.
            ZeroPoint = setPosition;
        }

        /// <summary>
        /// Render extra indicators (zero point, direction)
        /// </summary>
        public override void Render()
        {
            base.Render();

            Line.Draw(Position, ZeroPoint, Color.Yellow);
            Vector offset = new Vector(0.25f, 0.25f, 0.25f);
            Box.DrawOutline(ZeroPoint - offset, ZeroPoint + offset, Color.Grey);
        }
    }
}
