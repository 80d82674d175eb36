/*
 * Vertical placement has the same member order as VerticalAlignmentType, so integer casts between
 * the two match.
 */
namespace Delta.Platforms.MonoDroid
{
  /// <summary>Vertical Alignments</summary>
  public enum VerticalAlignment
  {
    Top,
    Bottom,
    Center,
    Strech,
  }
}
