/*
 * Horizontal placement has the same member order as HorizontalAlignmentType, so integer casts
 * between the two match.
 */
namespace Delta.Platforms.MonoDroid
{
  /// <summary>Horizontal Alignments</summary>
  public enum HorizontalAlignment
  {
    Left,
    Right,
    Center,
    Strech,
  }
}
