using OpenTK.Graphics.ES20;

namespace Delta.Platforms.MonoDroid
{
	/// <summary>
	/// Tells whether the current graphics context runs on a Tegra 4 chip, which renders the
	/// advanced shader features even where the graphics mode check says otherwise.
	/// </summary>
	internal static class Tegra4Helper
	{
		/// <summary>
		/// Needs a current graphics context.
		/// </summary>
		public static bool IsTegra4()
		{
			string renderer = GL.GetString(All.Renderer);
			return renderer != null && renderer.ToLower().Contains("tegra 4");
		}
	}
}
