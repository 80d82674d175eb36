/*
 * Plain data holder that pairs a hint's type and alignment with the 2D material used to draw it;
 * the constructor stores all three.
 */
using Delta.Rendering.Basics.Materials;

namespace Soulcraft.Level
{
  public class Hint
  {
    public HintType HintType { get; set; }

    public HintAlignment HintAlignment { get; set; }

    public Material2DColored HintMaterial { get; set; }

    public Hint(HintType hintType, HintAlignment hintAlignment, Material2DColored hintMaterial)
    {
      this.HintType = hintType;
      this.HintAlignment = hintAlignment;
      this.HintMaterial = hintMaterial;
    }
  }
}
