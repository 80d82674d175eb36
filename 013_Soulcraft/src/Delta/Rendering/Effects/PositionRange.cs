/*
 * Holds one range per axis and draws a random vector from them, while HasValues tracks whether any
 * axis range differs from Range.Zero.
 */
using Delta.Utilities.Datatypes;

namespace Delta.Rendering.Effects
{
  public struct PositionRange
  {
    public static readonly PositionRange None;

    internal bool HasValues;
    private Range x;
    private Range y;
    private Range z;

    public Range X
    {
      get { return x; }
      set { x = value; CheckValueRange(); }
    }

    public Range Y
    {
      get { return y; }
      set { y = value; CheckValueRange(); }
    }

    public Range Z
    {
      get { return z; }
      set { z = value; CheckValueRange(); }
    }

    public Vector RandomValue
    {
      get
      {
        return new Vector(x.RandomValue, y.RandomValue, z.RandomValue);
      }
    }

    /// <summary>
    /// Runs after each axis setter, so HasValues stays current only when ranges are assigned
    /// through X, Y or Z.
    /// </summary>
    private void CheckValueRange()
    {
      HasValues = (x != Range.Zero || y != Range.Zero || z != Range.Zero);
    }
  }
}
