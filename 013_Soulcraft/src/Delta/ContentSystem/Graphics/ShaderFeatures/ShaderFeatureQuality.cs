using System;
using BralaVan.Dynamic;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.ShaderFeatures
{
	/// <summary>
	/// Maps each feature flag's name to the lowest device quality that can run it.
	/// </summary>
	public class ShaderFeatureQuality
	{
		/// <summary>
		/// Gets the quality with its name in string.
		/// </summary>
		/// <param name="flagAsString">The shader feature's name.</param>
		/// <returns>The quality of shader feature.</returns>
		public static PlatformQuality GetQuality(string flagAsString)
		{
			// Matching is by exact, case-sensitive name, so any renamed or newly added flag must
			// also be added here.
			switch (flagAsString)
			{
				case "Basic":
				case "UI2D":
				case "VertexCompression":
				case "LightMap":
				case "NoTexturing":
				case "UseSkinning":
				case "AmbientDiffuse":
				case "ColoredVertices":
					return PlatformQuality.Low;

				case "GenerateShadowMap":
				case "AlphaTest":
				case "UseShadowMap":
				case "DynamicDirectionalLighting":
					return PlatformQuality.Medium;

				case "Water":
				case "DynamicPointLight":
				// Parallax and ParallaxMap are separate names, and both map to High.
				case "Parallax":
				case "Specular":
				case "EmissiveMap":
				case "ParallaxMap":
				case "SpecularMap":
				case "SpecularDiffuse":
				case "NormalMap":
				case "HeightMap":
				case "DynamicSecondPointLight":
				case "DetailMapping":
				case "PostScreenHDR":
				case "PerPixelLighting":
				case "Fog":
				case "Fresnel":
				case "PostScreenBlurOrGlow":
				case "PostScreenDownsample":
				case "PostScreenColorAdjust":
					return PlatformQuality.High;
			}
			// An unknown name logs a warning and falls back to Best, the strictest level, so the
			// feature is kept off weaker devices.
			Log.Warning("Can not find the right quality of '" + flagAsString + "' ShaderFeatureFlag.", false);
			return PlatformQuality.Best;
		}

		/// <summary>
		/// Gets the quality with its enum value.
		/// </summary>
		/// <param name="flag">Enum value.</param>
		/// <returns>The quality of shader feature.</returns>
		public static PlatformQuality GetQuality(ShaderFeatureFlags flag)
		{
			// Relies on the enum name matching a case label; a combined flag's ToString gives a
			// comma-separated list, which matches no case and lands on Best.
			return GetQuality(flag.ToString());
		}
	}
}
