/*
 * Draws a quad over its parent's draw area, or over Screen.Area without a parent, textured with a
 * named material whose texture coordinates scroll over time. The constructor builds a material
 * using the TexturedColoredShader2D shader, plus a four-vertex, six-index geometry. Update
 * advances a wrapped texture offset and rewrites the vertex bytes. Draw marks the full quad as
 * used and renders it. Vertices are written as scaled shorts or as plain values, depending on the
 * material's compression flag.
 */
using System.IO;
using BralaVan;
using Delta.Graphics;
using Delta.ContentSystem.Graphics;
using Delta.ContentSystem.Graphics.Vertices;
using Delta.Rendering;
using Delta.Rendering.Basics.Materials;
using Delta.UserInterface.Base;
using Delta.UserInterface.Materials;
using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;

namespace Delta.UserInterface.Effects
{
    [Android.Runtime.Preserve(AllMembers = true)]
	public class AnimatedMaterialEffect : BaseEffect
	{
		/// <summary>
		/// Both layouts have the same element order, position, color and UV, which UpdateVertexData
		/// writes for each vertex.
		/// </summary>
		private VertexFormat Position2DColorTextured = new VertexFormat(new[]
			{
				new VertexElement(VertexElementType.Position2D, false),
				new VertexElement(VertexElementType.Color, false),
				new VertexElement(VertexElementType.TextureUV, false)
			});

		private VertexFormat Position2DColorTexturedCompressed = new VertexFormat(new[]
			{
				new VertexElement(VertexElementType.Position2D, true),
				new VertexElement(VertexElementType.Color, true),
				new VertexElement(VertexElementType.TextureUV, true)
			});

		/// <summary>
		/// Extra scroll speed, scaled by dynamicSpeedScale and added to defaultMoveSpeed on each
		/// Update.
		/// </summary>
		public Point DynamicMoveSpeed;
		/// <summary>
		/// Written as the color of all four vertices on every rewrite.
		/// </summary>
		public Color BlendColor;

		private string materialName;
		private RenderLayer drawLayer;
		private Material material;
		private Geometry geometry;
		private GeometryData geometryData;
		private bool compressedVertexData;
		/// <summary>
		/// Current UV shift, kept in the range 0 to 1 on each axis by Update.
		/// </summary>
		private Point textureOffset = Point.Zero;

		private Point defaultMoveSpeed;
		private float dynamicSpeedScale;
		private bool keepAspect;

		public AnimatedMaterialEffect(string materialName, RenderLayer drawLayer, Point defaultMoveSpeed, float dynamicSpeedScale, bool keepAspect)
		{
			DynamicMoveSpeed = Point.Zero;
			BlendColor = Color.White;

			this.materialName = materialName;
			this.drawLayer = drawLayer;

			this.defaultMoveSpeed = defaultMoveSpeed;
			this.dynamicSpeedScale = dynamicSpeedScale;
			this.keepAspect = keepAspect;

			this.Initialize();
		}

        #region BaseEffect

        public override void Update()
        {
            base.Update();

			// Example: offset 0.9, speed 0.5 and delta 0.3 give 1.05, which wraps to 0.05. Each
			// axis is wrapped by one step only, so a per-frame change of 1 or more leaves it out
			// of range.
			textureOffset += defaultMoveSpeed * Time.Delta;
			textureOffset += dynamicSpeedScale * DynamicMoveSpeed * Time.Delta;
			if (textureOffset.X >= 1) textureOffset.X--;
			if (textureOffset.Y >= 1) textureOffset.Y--;
			if (textureOffset.X < 0) textureOffset.X++;
			if (textureOffset.Y < 0) textureOffset.Y++;

			this.UpdateVertexData();
		}
        private void SaveCompressedPosition(Point pos, BinaryWriter writer)
        {
			// Positions and UVs are scaled by their compression constants and truncated to 16-bit
			// shorts.
			writer.Write((short)(pos.X * VertexElement.Position2DCompressionValue));
			writer.Write((short)(pos.Y * VertexElement.Position2DCompressionValue));
		}

        private void SaveCompressedUV(Point uv, BinaryWriter writer)
        {
			writer.Write((short)(uv.X * VertexElement.UVCompressionValue));
			writer.Write((short)(uv.Y * VertexElement.UVCompressionValue));
		}

        #endregion

        private void Initialize()
        {
			if (material == null)
			{
				MaterialData materialData = new MaterialData()
				{
					ShaderName = "TexturedColoredShader2D",
					DiffuseMapName = this.materialName
				};

				this.material = new Material(materialData);
				this.material.DrawLayer = this.drawLayer;
				// The vertex format chosen below follows the material's compression flag.
				this.compressedVertexData = this.material.IsCompressed;
			}
			VertexFormat vertexFormat = this.compressedVertexData ? this.Position2DColorTexturedCompressed : this.Position2DColorTextured;
			this.geometryData = new GeometryData("<AnimatedMaterialEffect>", 4, vertexFormat, 6, false, false);
			// Vertices are written top left 0, top right 1, bottom left 2, bottom right 3, so
			// these indices form triangles 0-3-1 and 0-2-3 covering the rectangle.
			this.geometryData.Indices[0] = 0;
			this.geometryData.Indices[1] = 3;
			this.geometryData.Indices[2] = 1;
			this.geometryData.Indices[3] = 0;
			this.geometryData.Indices[4] = 2;
			this.geometryData.Indices[5] = 3;
			// Vertex data is filled before Geometry.Create, so the geometry starts out holding the
			// quad.
			this.UpdateVertexData();
			this.geometry = Geometry.Create(this.geometryData);
		}

        private void UpdateVertexData()
        {
            // Rewinding makes each call overwrite the same four vertices instead of appending.
            this.geometryData.writer.Seek(0, SeekOrigin.Begin);

            Rectangle drawArea = this.Parent == null ? Screen.Area : this.Parent.DrawArea;
            Rectangle textureCoords = Rectangle.One;
            // The U span is the area aspect divided by the texture aspect, with V fixed at 0 to 1;
            // a 256 by 256 texture on an area twice as wide as tall gives U from 0 to 2.
            if (this.keepAspect)
            {
                Size size = this.material.PixelSize;
                float textureAspect = size.Width / size.Height;
                float screenAspect = drawArea.Width / drawArea.Height;
                textureCoords = new Rectangle(0f, 0f, 1f / textureAspect * screenAspect, 1f);
            }
            textureCoords = textureCoords.Move(textureOffset);

            if (this.material.IsCompressed)
            {
                this.SaveCompressedPosition(drawArea.TopLeft, this.geometryData.writer);
                this.BlendColor.Save(this.geometryData.writer);
                this.SaveCompressedUV(textureCoords.TopLeft, this.geometryData.writer);
                this.SaveCompressedPosition(drawArea.TopRight, this.geometryData.writer);
                this.BlendColor.Save(this.geometryData.writer);
                this.SaveCompressedUV(textureCoords.TopRight, this.geometryData.writer);
                this.SaveCompressedPosition(drawArea.BottomLeft, this.geometryData.writer);
                this.BlendColor.Save(this.geometryData.writer);
                this.SaveCompressedUV(textureCoords.BottomLeft, this.geometryData.writer);
                this.SaveCompressedPosition(drawArea.BottomRight, this.geometryData.writer);
                this.BlendColor.Save(this.geometryData.writer);
                this.SaveCompressedUV(textureCoords.BottomRight, this.geometryData.writer);
            }
            else
            {
                drawArea.TopLeft.Save(this.geometryData.writer);
                this.BlendColor.Save(this.geometryData.writer);
                textureCoords.TopLeft.Save(this.geometryData.writer);
                drawArea.TopRight.Save(this.geometryData.writer);
                this.BlendColor.Save(this.geometryData.writer);
                textureCoords.TopRight.Save(this.geometryData.writer);
                drawArea.BottomLeft.Save(this.geometryData.writer);
                this.BlendColor.Save(this.geometryData.writer);
                textureCoords.BottomLeft.Save(this.geometryData.writer);
                drawArea.BottomRight.Save(this.geometryData.writer);
                this.BlendColor.Save(this.geometryData.writer);
                textureCoords.BottomRight.Save(this.geometryData.writer);
            }
        }

        public override void Draw()
        {
            base.Draw();
            if (this.material != null && this.geometry != null)
            {
                // Used counts are reset and set to the full quad on every draw, and the data is
                // flagged as changed, so the bytes Update rewrote are used.
                this.geometryData.ResetUsedVerticesAndIndices();
                this.geometryData.AddNumberOfUsedVertices(4);
                this.geometryData.AddNumberOfUsedIndices(6);
                this.geometryData.HasDataChanged = true;
                this.material.Draw(this.geometry);
            }
        }
	}
}
