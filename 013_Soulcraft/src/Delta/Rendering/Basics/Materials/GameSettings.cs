using BralaVan;

namespace Delta.Rendering.Basics.Materials
{
	/// <summary>
	/// Converts the pixels of the 1024 x 768 design resolution into screen space.
	/// </summary>
	public static class GameSettings
	{
		/// <summary>
		/// Width and height of the design resolution in pixels.
		/// </summary>
		public const int DesignPixelWidth = 1024;
		public const int DesignPixelHeight = 768;

		/// <summary>
		/// Gets the screen space width of one design pixel.
		/// </summary>
		public static float PixelWidth
		{
			get { return Screen.Area.Width / DesignPixelWidth; }
		}

		/// <summary>
		/// Gets the screen space height of one design pixel.
		/// </summary>
		public static float PixelHeight
		{
			get { return Screen.Area.Height / DesignPixelHeight; }
		}
	}
}
