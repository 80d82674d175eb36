using BralaVan;
using Delta.ContentSystem.Graphics.ShaderFeatures;
using Delta.Graphics;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;

namespace Delta.Rendering
{
	/// <summary>
	/// A geometry drawn with a material: a mesh in the 3D world, or prepared screen space
	/// vertices.
	/// </summary>
	internal class GeometryDrawCall : DrawCall
	{
		private readonly Geometry geometry;
		private readonly BaseMaterial material;
		private readonly ShaderFeatureFlags shaderFeatures;
		private readonly Matrix world;
		private readonly Matrix worldViewProjection;
		private readonly Matrix viewInverse;
		private readonly Matrix[] boneMatrices;
		private readonly PreciseColor blendColor;

		public GeometryDrawCall(RenderLayer setLayer, Geometry setGeometry, BaseMaterial setMaterial,
			ShaderFeatureFlags setShaderFeatures, Matrix setWorld, Matrix[] setBoneMatrices, PreciseColor setBlendColor,
			bool isScreenSpace)
			: base(setLayer)
		{
			geometry = setGeometry;
			material = setMaterial;
			shaderFeatures = setShaderFeatures;
			world = setWorld;
			boneMatrices = setBoneMatrices;
			blendColor = setBlendColor;
			viewInverse = Screen.ViewInverse;
			worldViewProjection = world *
				(isScreenSpace ? QuadsDrawCall.GetScreenProjection() : Screen.ViewProjection3D);
		}

		protected internal override void Render()
		{
			if (geometry == null)
			{
				return;
			}

			Shader shader = material.GetShader(shaderFeatures);
			Graphic.ActiveBlendMode = material.BlendMode;
			shader.Render(delegate
			{
				shader.Set(ShaderUniformNames.World, world);
				shader.Set(ShaderUniformNames.WorldViewProj, worldViewProjection);
				shader.Set(ShaderUniformNames.ViewInverse, viewInverse);
				if (boneMatrices != null)
				{
					shader.Set(ShaderUniformNames.SkinnedMatrices, boneMatrices);
				}
				if (material.DiffuseImage != null)
				{
					shader.Set(ShaderUniformNames.DiffuseMap, material.DiffuseImage);
				}
				shader.Set(ShaderUniformNames.BlendColor, blendColor);
				shader.Set(ShaderUniformNames.DirectionalLightDirection, Light.Direction);
				shader.Set(ShaderUniformNames.AmbientLightColor, Light.AmbientColor);
				shader.Set(ShaderUniformNames.DirectionalLightColor, Light.DirectionalColor);
				shader.Set(ShaderUniformNames.FogStart, BaseMaterial.FogStart);
				shader.Set(ShaderUniformNames.FogEnd, BaseMaterial.FogEnd);
				shader.Set(ShaderUniformNames.FogColor, BaseMaterial.FogColor);
				shader.Set(ShaderUniformNames.GlowScale, BaseMaterial.GlowScale);
				geometry.Render(shader);
			});
		}
	}
}
