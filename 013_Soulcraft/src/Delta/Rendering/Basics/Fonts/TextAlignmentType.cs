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
  }
}
