using Delta.Graphics;
using Delta.Utilities.Datatypes;

namespace Delta.Rendering.Models
{
	/// <summary>
	/// Holds the shadow map: the depth of the world seen from the sun, rendered in the shadow
	/// pass and read by materials that receive shadows.
	/// </summary>
	public static class ShadowManager
	{
		/// <summary>
		/// Width and height of the shadow map in pixels.
		/// </summary>
		public const int ShadowMapSize = 1024;

		private static RenderToTexture shadowRenderTarget;

		/// <summary>
		/// Gets the shadow map, created on first use.
		/// </summary>
		public static RenderToTexture ShadowRenderTarget
		{
			get
			{
				if (shadowRenderTarget == null)
				{
					shadowRenderTarget = RenderToTexture.Create(new Size(ShadowMapSize, ShadowMapSize), true, true, true);
				}
				return shadowRenderTarget;
			}
		}
	}
}
