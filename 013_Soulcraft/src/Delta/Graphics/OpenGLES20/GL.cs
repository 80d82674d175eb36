/*
 * Three uint-backed enums hold OpenGL ES extension constants. SgisTextureLod lists its members out
 * of numeric order, so don't rely on declaration order.
 */
using Android.Graphics;
using Android.Views;
using Android.Util;

namespace Delta.Graphics.OpenGLES20
{
	public enum QcomWriteonlyRendering : uint
	{
		WriteonlyRenderingQcom = 34851u
	}

	public enum SgisTextureLod : uint
	{
		TextureBaseLevelSgis = 33084u,
		TextureMaxLevelSgis = 33085u,
		TextureMaxLodSgis = 33083u,
		TextureMinLodSgis = 33082u
	}

	public enum VivShaderBinary : uint
	{
		ShaderBinaryViv = 36804u
	}
}
