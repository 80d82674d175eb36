/*
 * Abstract base for drawable shapes that keep a current and a previous position and derive their
 * movement from the difference. Subclasses must implement Draw and may override the bounding
 * boxes, which default to an empty box and to the static box.
 */
using System;
using Delta.Utilities.Datatypes;

namespace WelveVio.Geometry.Primitives
{
    public abstract class Primitive
    {
        public PrimitiveType Type { get; private set; }

        public Vector Position { get; set; }
        public Vector LastPosition { get; set; }
        public Vector Movement
        {
            get
            {
                return Position - LastPosition;
            }

            set
            {
                // Setting Movement keeps Position fixed and back-computes LastPosition: Position
                // (3,0,0) with value (1,0,0) gives LastPosition (2,0,0).
                LastPosition = Position - value;
            }
        }
        public Vector Orientation { get; set; }

        public bool PositionChanged
        {
            get
            {
                // Movement shorter than about 0.01 units counts as no change.
                return Movement.Length >= 0.010000001f;
            }
        }

        public Primitive(PrimitiveType setType)
        {
            Type = setType;
            Position = Vector.Zero;
            LastPosition = Vector.Zero;
            Orientation = Vector.Zero;
        }
        public abstract void Draw(Delta.Utilities.Datatypes.Color color);
        public virtual Delta.Utilities.Datatypes.Collisions.BoundingBox GetBoundingBox()
        {
            return new Delta.Utilities.Datatypes.Collisions.BoundingBox();
        }

        public virtual Delta.Utilities.Datatypes.Collisions.BoundingBox GetMovingBoundingBox()
        {
            return GetBoundingBox();
        }
    }
}
