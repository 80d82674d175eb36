using BralaVan;
using Delta.ContentSystem.Graphics;
using Delta.ContentSystem.Graphics.ShaderFeatures;
using Delta.Graphics;
using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;

namespace Delta.Rendering.Basics.Materials
{
	/// <summary>
	/// An image drawn in screen space with a material's own shader, e.g. a render target drawn
	/// through a post screen shader that also reads a depth and a blur map.
	/// </summary>
	public class Material2D : BaseMaterial
	{
		/// <summary>
		/// Gets or sets the image drawn instead of the image named in the material data.
		/// </summary>
		public RenderToTexture DiffuseMap
		{
			get { return DiffuseImage as RenderToTexture; }
			set { DiffuseImage = value; }
		}

		/// <summary>
		/// Gets or sets the render target whose depth the shader reads.
		/// </summary>
		public RenderToTexture DepthMap { get; set; }

		/// <summary>
		/// Gets or sets the blurred render target the shader adds.
		/// </summary>
		public RenderToTexture AdditiveBlurMap { get; set; }

		/// <summary>
		/// Gets or sets the sampling offsets of blur shaders, in texture coordinates.
		/// </summary>
		public Vector BlurKernelOffset { get; set; }

		/// <summary>
		/// Creates a material that draws the render target with the named shader.
		/// </summary>
		public Material2D(RenderToTexture renderTarget, string shaderName)
			: this(new MaterialData { ShaderName = shaderName })
		{
			DiffuseImage = renderTarget;
		}

		/// <summary>
		/// Creates a material that draws the image of the given name.
		/// </summary>
		public Material2D(string imageName)
			: this(new MaterialData { DiffuseMapName = imageName ?? "" })
		{
		}

		/// <summary>
		/// Creates a material that draws the image of the given name with the named shader.
		/// </summary>
		public Material2D(string imageName, string shaderName)
			: this(new MaterialData { DiffuseMapName = imageName ?? "", ShaderName = shaderName })
		{
		}

		/// <summary>
		/// Creates a material from material data.
		/// </summary>
		public Material2D(MaterialData setData)
			: base(setData)
		{
			DrawLayer = RenderLayer.UI;
			BlurKernelOffset = Vector.Zero;
		}

		/// <summary>
		/// Draws the image over the area.
		/// </summary>
		public void Draw(Rectangle area)
		{
			Draw(area, Screen.Area);
		}

		/// <summary>
		/// Draws the image over the area, cut off outside the clip area.
		/// </summary>
		public void Draw(Rectangle area, Rectangle clipArea)
		{
			Image image = DiffuseImage;
			Rectangle uv = image != null ? image.uv : Rectangle.One;
			if (!BaseMaterialColored.Clip(ref area, ref uv, clipArea))
			{
				return;
			}

			var quads = new QuadsDrawCall(DrawLayer, image, this, ShaderFeatureFlags.UI2D, BlendMode, Color.White, true);
			quads.AddQuad(area, uv, 0.0f);
			quads.SetMaterialUniforms = SetPostScreenUniforms;
			MaterialManager.Instance.Add(quads);
		}

		private void SetPostScreenUniforms(Shader shader)
		{
			if (DepthMap != null)
			{
				shader.SetDepth(ShaderUniformNames.ShadowMap, DepthMap);
			}
			if (AdditiveBlurMap != null)
			{
				shader.Set(ShaderUniformNames.AdditiveBlurMap, AdditiveBlurMap);
			}
			shader.Set(ShaderUniformNames.BlurKernelOffset, BlurKernelOffset);
			shader.Set(ShaderUniformNames.GlowScale, GlowScale);
		}
	}
}
