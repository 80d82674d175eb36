/*
 * Maps each DifficultyType to its display text and colour. Also looks up, through the progress
 * manager, the player level that unlocks an info tile's content.
 */
using Soulcraft.Level;

namespace Soulcraft.Helpers
{
	/// <summary>
	/// Helper class for handling difficulty types.
	/// </summary>
	public static class DifficultyHelper
	{
		/// <summary>
		/// Returns the localized difficulty.
		/// </summary>
		/// <param name="difficultyType">Difficulty type.</param>
		/// <returns>Localized string.</returns>
		public static string GetLocalizedDifficulty(DifficultyType difficultyType)
		{
			// Keys run from difficulty1 for Easy to difficulty5 for Insane. Any other value falls
			// back to the Easy text.
			switch(difficultyType)
			{
				case DifficultyType.Easy:
					return Delta.UserInterface.I18n.Localization.Get("difficulty1");
				case DifficultyType.Medium:
					return Delta.UserInterface.I18n.Localization.Get("difficulty2");
				case DifficultyType.Hard:
					return Delta.UserInterface.I18n.Localization.Get("difficulty3");
				case DifficultyType.VeryHard:
					return Delta.UserInterface.I18n.Localization.Get("difficulty4");
				case DifficultyType.Insane:
					return Delta.UserInterface.I18n.Localization.Get("difficulty5");
				default:
					return Delta.UserInterface.I18n.Localization.Get("difficulty1");
			}
		}

		/// <summary>
		/// Returns the color of the difficulty.
		/// </summary>
		/// <param name="difficultyType">Difficulty type.</param>
		/// <returns>Color.</returns>
		public static Delta.Utilities.Datatypes.Color GetDifficultyColor(DifficultyType difficultyType)
		{
			// Colours are RGB components in the range 0 to 1. Unlike the text lookup, an unlisted
			// value gets the tile colour TileColor_BlueGray rather than Easy's colour.
			switch(difficultyType)
			{
				case DifficultyType.Easy:
					return new Delta.Utilities.Datatypes.Color(1f, 1f, 1f);
				case DifficultyType.Medium:
					return new Delta.Utilities.Datatypes.Color(0.105f, 0.902f, 0f);
				case DifficultyType.Hard:
					return new Delta.Utilities.Datatypes.Color(1f, 0.925f, 0.098f);
				case DifficultyType.VeryHard:
					return new Delta.Utilities.Datatypes.Color(1f, 0.494f, 0f);
				case DifficultyType.Insane:
					return new Delta.Utilities.Datatypes.Color(0.99f, 0.25f, 0.133f);
				default:
					return Soulcraft.UI.Scenes.Tiles.BaseTile.TileColor_BlueGray;
			}
		}

		/// <summary>
		/// Returns the player level that unlocks the content an info tile tells about: the required
		/// level of its progress entry (the info type's name without "Unlock", e.g. "Survival"),
		/// zero when there is no entry.
		/// </summary>
		/// <param name="infoType">Info type.</param>
		/// <returns>The unlock level.</returns>
		public static int GetUnlockLevel(Soulcraft.UI.Tiles.GenericInfoTile.InfoType infoType)
		{
			// Replace strips every occurrence of "Unlock", wherever it appears in the enum name,
			// before the name is used as the progress key.
			Soulcraft.Progress.ProgressData data = Soulcraft.Progress.ProgressManager.Instance.GetProgressData(
				infoType.ToString().Replace("Unlock", ""));
			return data == null ? 0 : data.RequiredLevel;
		}
	}
}
