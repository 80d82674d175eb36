/*
 * Base for collision shapes: each keeps its current and previous position, so callers can derive
 * per-step movement and a box covering it.
 */
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Delta.Rendering.Basics.Drawing;

namespace WelveVio.Geometry.Primitives
{
  public abstract class Primitive
  {
    #region Properties
    public PrimitiveType Type { get; private set; }
    
    public Vector Position { get; set; }
    public Vector LastPosition { get; set; }
    /// <summary>
    /// Setting Movement keeps Position and moves LastPosition back by the value.
    /// </summary>
    public Vector Movement 
    { 
      get { return Position - LastPosition; } 
      set { this.LastPosition = this.Position - value; }
    }

    public Vector Orientation { get; set; }

    /// <summary>
    /// Movement of about one hundredth of a unit or more counts as a change.
    /// </summary>
    public bool PositionChanged
    { get { return this.Movement.Length >= 0.010000001f; } }
    #endregion

    public Primitive(PrimitiveType setType)
    {
      this.Type = setType;      
      this.Position = Vector.Zero;
      this.LastPosition = Vector.Zero;
      this.Orientation = Vector.Zero;
    }

    /// <summary>
    /// The default is a default-constructed box; shapes with extent override it.
    /// </summary>
    public virtual BoundingBox GetBoundingBox()
    { return new BoundingBox(); }

    public virtual BoundingBox GetMovingBoundingBox()
    { return GetBoundingBox(); }

    public abstract void Draw(Color color);
  }
}
