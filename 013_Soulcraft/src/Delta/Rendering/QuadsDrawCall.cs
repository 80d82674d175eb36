using System.Collections.Generic;
using BralaVan;
using Delta.ContentSystem.Graphics;
using Delta.ContentSystem.Graphics.ShaderFeatures;
using Delta.ContentSystem.Graphics.Vertices;
using Delta.Graphics;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Graphics;
using Delta.Utilities.Helpers;

namespace Delta.Rendering
{
	/// <summary>
	/// Textured, colored quads that share one image, e.g. a sprite, the glyphs of a text or the
	/// particles of an emitter; either in screen space or in the 3D world.
	/// </summary>
	internal class QuadsDrawCall : DrawCall
	{
		private static readonly VertexFormat ScreenQuadFormat = new VertexFormat(
			new VertexElement(VertexElementType.Position2D),
			new VertexElement(VertexElementType.Color),
			new VertexElement(VertexElementType.TextureUV));

		private static readonly VertexFormat WorldQuadFormat = new VertexFormat(
			new VertexElement(VertexElementType.Position3D),
			new VertexElement(VertexElementType.Color),
			new VertexElement(VertexElementType.TextureUV));

		private static GeometryData screenQuadData;
		private static Geometry screenQuadGeometry;
		private static GeometryData worldQuadData;
		private static Geometry worldQuadGeometry;

		private readonly Image image;
		private readonly BaseMaterial material;
		private readonly ShaderFeatureFlags shaderFeatures;
		private readonly BlendMode blendMode;
		private readonly Color color;
		private readonly bool isScreenSpace;
		private readonly Matrix projection;
		private readonly List<Vector> positions = new List<Vector>();
		private readonly List<Point> uvs = new List<Point>();

		/// <summary>
		/// Sets the uniforms a material's own shader needs besides the image, or null.
		/// </summary>
		internal System.Action<Shader> SetMaterialUniforms;

		/// <summary>
		/// Quads drawn with the image, or plain colored quads when the image is null. The shader is
		/// the material's (when given) or the one with the features. Screen space quads are given
		/// as rectangles, world quads as their four corners.
		/// </summary>
		public QuadsDrawCall(RenderLayer setLayer, Image setImage, BaseMaterial setMaterial,
			ShaderFeatureFlags setShaderFeatures, BlendMode setBlendMode, Color setColor, bool setIsScreenSpace)
			: base(setLayer)
		{
			image = setImage;
			material = setMaterial;
			shaderFeatures = setShaderFeatures;
			blendMode = setBlendMode;
			color = setColor;
			isScreenSpace = setIsScreenSpace;
			projection = isScreenSpace ? GetScreenProjection() : Screen.ViewProjection3D;
		}

		/// <summary>
		/// Gets the number of quads.
		/// </summary>
		public int NumberOfQuads
		{
			get { return positions.Count / 4; }
		}

		/// <summary>
		/// Adds a quad covering the area, turned by rotation degrees around its center.
		/// </summary>
		public void AddQuad(Rectangle area, Rectangle uv, float rotation)
		{
			var corners = new[] { area.TopLeft, area.TopRight, area.BottomLeft, area.BottomRight };
			if (rotation != 0.0f)
			{
				Point center = area.Center;
				float sin = MathHelper.Sin(rotation);
				float cos = MathHelper.Cos(rotation);
				for (int i = 0; i < corners.Length; i++)
				{
					Point offset = corners[i] - center;
					corners[i] = new Point(center.X + offset.X * cos - offset.Y * sin,
						center.Y + offset.X * sin + offset.Y * cos);
				}
			}
			foreach (Point corner in corners)
			{
				positions.Add(new Vector(corner.X, corner.Y, 0));
			}
			AddUV(uv);
		}

		/// <summary>
		/// Adds a world quad with the corners top-left, top-right, bottom-left and bottom-right.
		/// </summary>
		public void AddQuad(Vector topLeft, Vector topRight, Vector bottomLeft, Vector bottomRight, Rectangle uv)
		{
			positions.Add(topLeft);
			positions.Add(topRight);
			positions.Add(bottomLeft);
			positions.Add(bottomRight);
			AddUV(uv);
		}

		private void AddUV(Rectangle uv)
		{
			uvs.Add(uv.TopLeft);
			uvs.Add(uv.TopRight);
			uvs.Add(uv.BottomLeft);
			uvs.Add(uv.BottomRight);
		}

		/// <summary>
		/// Maps the screen area onto the device: left/top to -1/1, right/bottom to 1/-1, then
		/// applies the additional 2D projection of the screen.
		/// </summary>
		internal static Matrix GetScreenProjection()
		{
			Rectangle area = Screen.Area;
			float width = area.Width > 0 ? area.Width : 1.0f;
			float height = area.Height > 0 ? area.Height : 1.0f;
			var ortho = new Matrix(
				2.0f / width, 0, 0, 0,
				0, -2.0f / height, 0, 0,
				0, 0, 1, 0,
				-(area.Left + area.Right) / width, (area.Top + area.Bottom) / height, 0, 1);
			return ortho * Screen.AdditionalProjectionMatrix;
		}

		protected internal override void Render()
		{
			int vertexCount = positions.Count;
			if (vertexCount == 0)
			{
				return;
			}

			if (isScreenSpace && screenQuadData == null)
			{
				screenQuadData = new GeometryData("<ScreenQuads>", vertexCount, ScreenQuadFormat, vertexCount / 4 * 6,
					false, false);
				screenQuadGeometry = Geometry.Create(screenQuadData);
			}
			if (!isScreenSpace && worldQuadData == null)
			{
				worldQuadData = new GeometryData("<WorldQuads>", vertexCount, WorldQuadFormat, vertexCount / 4 * 6,
					false, false);
				worldQuadGeometry = Geometry.Create(worldQuadData);
			}
			GeometryData quadData = isScreenSpace ? screenQuadData : worldQuadData;
			Geometry quadGeometry = isScreenSpace ? screenQuadGeometry : worldQuadGeometry;

			quadData.ResetUsedVerticesAndIndices();
			quadData.AddNumberOfUsedVertices(vertexCount);
			quadData.AddNumberOfUsedIndices(vertexCount / 4 * 6);
			for (int quad = 0; quad < vertexCount / 4; quad++)
			{
				int vertex = quad * 4;
				for (int corner = 0; corner < 4; corner++)
				{
					quadData.SetVertexData(vertex + corner, positions[vertex + corner], uvs[vertex + corner], color,
						Vector.Zero, Vector.Zero);
				}
				// Two triangles over the corners top-left, top-right, bottom-left, bottom-right.
				int index = quad * 6;
				quadData.Indices[index] = (ushort)vertex;
				quadData.Indices[index + 1] = (ushort)(vertex + 3);
				quadData.Indices[index + 2] = (ushort)(vertex + 1);
				quadData.Indices[index + 3] = (ushort)vertex;
				quadData.Indices[index + 4] = (ushort)(vertex + 2);
				quadData.Indices[index + 5] = (ushort)(vertex + 3);
			}
			quadData.HasDataChanged = true;

			Shader shader = material != null ? material.GetShader(shaderFeatures) : Shader.Create(shaderFeatures);
			Graphic.ActiveBlendMode = blendMode;
			shader.Render(delegate
			{
				shader.Set(ShaderUniformNames.WorldViewProj, projection);
				if (image != null)
				{
					shader.Set(ShaderUniformNames.DiffuseMap, image);
				}
				if (SetMaterialUniforms != null)
				{
					SetMaterialUniforms(shader);
				}
				quadGeometry.Render(shader);
			});
		}
	}
}
