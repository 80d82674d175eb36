/*
 * Holds one fixed tooltip color for each difficulty level and picks among them with a switch, with
 * Tutorial sharing the Easy color.
 */
using Delta.Utilities.Datatypes;

namespace Soulcraft.Level
{
  /// <summary>
  /// Colors used in level selection tooltips
  /// </summary>
  internal struct DifficultyColors
  {
    /// <summary>
    /// All five colors set their fourth component to 1.
    /// </summary>
    public static readonly Color Easy = new Color(1f, 1f, 1f, 1f);
    public static readonly Color Medium = new Color(0.105f, 0.902f, 0f, 1f);
    public static readonly Color Hard = new Color(1f, 0.925f, 0.098f, 1f);
    public static readonly Color VeryHard = new Color(1f, 0.494f, 0f, 1f);
    public static readonly Color Insane = new Color(0.99f, 0.25f, 0.133f, 1f);

    public static Color GetColorByDifficulty(DifficultyType difficulty)
    {
      switch (difficulty)
      {
        case DifficultyType.Tutorial:
        case DifficultyType.Easy:
          return Easy;
        case DifficultyType.Medium:
          return Medium;
        case DifficultyType.Hard:
          return Hard;
        case DifficultyType.VeryHard:
          return VeryHard;
        case DifficultyType.Insane:
          return Insane;
        // Any other value, including a difficulty added to the enum later, falls back to the Easy
        // color instead of throwing.
        default:
          return Easy;
      }
    }
  }
}
