namespace Delta.Rendering.Basics.Fonts
{
  /// <summary>
  /// Alignment types for text. This will result in a correct layout.
  /// </summary>
  public enum TextAlignmentType
  {
    /// <summary>
    /// Center is zero, so unset text alignment is Center, not TopLeft.
    /// </summary>
    Center,
    TopLeft,
    Left,
    Right,
    /// <summary>
    /// Horizontally centered at the top of the area.
    /// </summary>
    Top,
    /// <summary>
    /// Horizontally centered at the bottom of the area.
    /// </summary>
    Bottom,
  }
}
