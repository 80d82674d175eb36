/*
 * Builds and draws a flat grid of quads used as a ground, water or sky plane in a level, scrolling
 * its texture and animating a sine-based wave height every frame. Setters that change size,
 * tessellation or material inputs call ReInitialize, which creates the material if needed, picks a
 * float or compressed vertex layout, and rebuilds the index buffer, vertex buffer and geometry.
 * Each frame, Tick moves the plane to follow the camera. Render then advances the texture and wave
 * offsets, rewrites heights, normals and UVs, uploads the whole vertex buffer and draws with a
 * matrix that undoes the compression scale. Setting Position also shifts textureOffset, so with
 * MoveFactor 1 the texture keeps its place in the world while the mesh follows the camera.
 */
using Delta.ContentSystem.Graphics;
using Delta.ContentSystem.Graphics.Vertices;
using BralaVan;
using Delta.Graphics;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.UserInterface.Materials;
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using WelveVio.Geometry.Primitives;
using System;
using System.ComponentModel;
using System.Globalization;
using Soulcraft.Engine;
using Plane = WelveVio.Geometry.Primitives.Plane;

namespace Soulcraft.Level
{
	/// <summary>
	/// ExpandableObjectConverter lets a property grid open a plane and edit these properties in
	/// place. The parameterless constructor does not build any geometry, so ReInitialize must run
	/// (through a setter, the second constructor or LoadFromXml) before Render is called.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class BackgroundPlane : IXmlSavable
	{
		#region Properties

		[Browsable(true)]
		[Category("General")]
		[Description("If the plane is updated and rendered at all")]
		public bool Enabled { get; set; }

		[Browsable(true)]
		[Category("Rendering")]
		[Description("If the plane should always face the camera. Note: Set MoveFactor to 0, enable Unlit, use CameraDistance")]
		public bool FaceCamera { get; set; }

		[Browsable(true)]
		[Category("General")]
		[Description("Width of plane")]
		public float Width
		{
			get
			{
				return width;
			}
			set
			{
				// Any width change rebuilds all buffers and the geometry right away, so setting
				// Width and Height one after the other rebuilds twice.
				width = value;
				ReInitialize();
			}
		}
		private float width;

		[Browsable(true)]
		[Category("General")]
		[Description("Height of plane")]
		public float Height
		{
			get
			{
				return height;
			}
			set
			{
				height = value;
				ReInitialize();
			}
		}
		private float height;

		[Browsable(true)]
		[Category("Rendering")]
		[Description("If plane uses directional lighting, or no lighting")]
		public bool UnLit
		{
			get
			{
				return unLit;
			}
			set
			{
				unLit = value;
				// Clearing the material makes ReInitialize build a new one, because the shader
				// choice depends on this flag.
				material = null;
				ReInitialize();
			}
		}
		private bool unLit;

		[Browsable(true)]
		[Category("Water")]
		[Description("If plane uses advanced water shader")]
		public bool AdvancedWaterShader
		{
			get
			{
				return advancedWaterShader;
			}
			set
			{
				advancedWaterShader = value;
				material = null;
				ReInitialize();
			}
		}
		private bool advancedWaterShader;

		[Browsable(true)]
		[Category("Rendering")]
		[Description("How often the plane quads get cut in 4 pieces. Max of 7.")]
		public int TessellationIterations
		{
			get
			{
				return tessellationIterations;
			}
			set
			{
				tessellationIterations = value;
				// Clamped to 0..7, so 9 becomes 7 and -1 becomes 0. At 7 the grid has 129 x 129 =
				// 16641 vertices, so the largest index, 16640, still fits the ushort indices.
				if (tessellationIterations > 7)
					tessellationIterations = 7;
				if (tessellationIterations < 0)
					tessellationIterations = 0;
				ReInitialize();
			}
		}
		private int tessellationIterations;

		[Browsable(true)]
		[Category("Rendering")]
		[Description("Material used to display the plane")]
		public string MaterialName
		{
			get
			{
				return materialName;
			}
			set
			{
				materialName = value;
				material = null;
				ReInitialize();
			}
		}
		private string materialName;

		[Browsable(true)]
		[DisplayName("WaterNormalMap")]
		[Description("Normal map used for the advanced water shader")]
		public string WaterNormalMap
		{
			get
			{
				return waterNormalMap;
			}
			set
			{
				waterNormalMap = value;
				material = null;
				ReInitialize();
			}
		}
		private string waterNormalMap;

		[Browsable(true)]
		[DisplayName("WaterReflectionCubeMap")]
		[Description("Second normal map used for the advanced water shader")]
		public string ReflectionCubeMap
		{
			get
			{
				return reflectionCubeMap;
			}
			set
			{
				reflectionCubeMap = value;
				material = null;
				ReInitialize();
			}
		}
		private string reflectionCubeMap;

		[Browsable(true)]
		[DisplayName("WaterColor")]
		[Description("Normal map used for the advanced water shader")]
		public Color WaterColor
		{
			get
			{
				return waterColor;
			}
			set
			{
				waterColor = value;
				material = null;
				ReInitialize();
			}
		}
		private Color waterColor;

		/// <summary>
		/// The wave, animation and repeat values below do not rebuild anything; UpdateVertices
		/// reads them again every frame.
		/// </summary>
		[Browsable(true)]
		[Category("Wave")]
		[Description("Height of waves (-height to +height)")]
		public float WaveHeight { get; set; }

		[Browsable(true)]
		[Category("Wave")]
		[Description("Animation speed of waves")]
		public float WaveSpeed { get; set; }

		[Browsable(true)]
		[Category("Wave")]
		[Description("Size of individual wave")]
		public float WaveLength { get; set; }

		[Browsable(true)]
		[Category("Rendering")]
		[Description("U/V animation of texture. Used to simulate flow.")]
		public Point TextureAnimation { get; set; }

		[Browsable(true)]
		[Category("Rendering")]
		[Description("Wave function animation. Used to simulate flow.")]
		public Point WaveAnimation { get; set; }

		[Browsable(true)]
		[Category("Rendering")]
		[Description("How often the texture gets repeated over whole plane")]
		public float TextureRepeat { get; set; }

		[Browsable(true)]
		[Category("General")]
		[Description("Position of plane. Z is important for placing water/lava  planes. X/Y normally get autocalculated if MoveWithCamera is true")]
		public Vector Position
		{
			get { return position; }
			set
			{
				// The move is turned into texture units so the texture scrolls with the plane. For
				// example, with Width 10, TextureRepeat 2 and MoveFactor 1, a move of 5 along X
				// adds 5 / (10 / 2) = 1 to textureOffset.X, which is one full repeat. With
				// MoveFactor 0 the texture does not scroll.
				Vector diff = value - position;
				diff.X = diff.X * MoveFactor / (Width / TextureRepeat);
				diff.Y = diff.Y * MoveFactor / (Height / TextureRepeat);
				position = value;
				textureOffset = new Point(textureOffset.X + diff.X, textureOffset.Y + diff.Y);
			}
		}
		private Vector position;

		[Browsable(true)]
		[Category("Rendering")]
		[Description("Rotates plane around Z axis. Used to align plane with camera")]
		public float ZRotation { get; set; }

		/// <summary>
		/// Also scales the world position that is added to the wave sample point in UpdateVertices,
		/// so the waves shift by the same amount as the texture.
		/// </summary>
		[Browsable(true)]
		[Category("Rendering")]
		[Description("If set to 1. the camera moves over an endless plane. If set to 0, the plane stays the same all the time")]
		public float MoveFactor { get; set; }

		[Browsable(true)]
		[Category("General")]
		[Description("If the plane automatically moves with camera. Leave at true.")]
		public bool MoveWithCamera { get; set; }

		[Browsable(true)]
		[Category("Rendering")]
		[Description("The distance to camera in FaceCamera mode. Used for sky.")]
		public float CameraDistance { get; set; }

		[Browsable(true)]
		[Category("Rendering")]
		[Description("Intensity of shadow relative to wave height")]
		public float ShadowIntensity { get; set; }
		#endregion Properties

		#region Fields
		/// <summary>
		/// Rebuilt by ReInitialize whenever it is null. Shader-related setters and LoadFromXml set
		/// it to null for that reason.
		/// </summary>
		public Material material;

		/// <summary>
		/// UV scroll, kept to the fractional part in Render. It also moves whenever Position is
		/// set.
		/// </summary>
		private Point textureOffset;
		private Point waveOffset;
		/// <summary>
		/// CPU-side copy of every vertex. It is filled through its short or float view and uploaded
		/// as bytes on each Render.
		/// </summary>
		private ArrayWrapper vertexData;
		private int vertexCount;
		private int indexCount;
		/// <summary>
		/// Vertices per grid side, 2^TessellationIterations + 1.
		/// </summary>
		private int vertexStride;
		private int quadCount;
		/// <summary>
		/// Taken from the material, and decides whether vertices are stored as scaled shorts or as
		/// floats.
		/// </summary>
		private bool compressedVertexData;
		private GeometryData geometryData;
		private Geometry geometry;
		private Matrix renderMatrix;
		/// <summary>
		/// The four layouts are Position plus UV, and Position plus Normal plus UV, each in a float
		/// and a compressed version. The bool argument marks an element as compressed.
		/// </summary>
		private VertexFormat Position3DTextured = new VertexFormat(new VertexElement(VertexElementType.Position3D, false), new VertexElement(VertexElementType.TextureUV, false));
		private VertexFormat Position3DTexturedCompressed = new VertexFormat(new VertexElement(VertexElementType.Position3D, true), new VertexElement(VertexElementType.TextureUV, true));
		private VertexFormat PositionNormalTextured = new VertexFormat(new VertexElement(VertexElementType.Position3D, false), new VertexElement(VertexElementType.Normal, false), new VertexElement(VertexElementType.TextureUV, false));
		private VertexFormat PositionNormalTexturedCompressed = new VertexFormat(new VertexElement(VertexElementType.Position3D, true), new VertexElement(VertexElementType.Normal, true), new VertexElement(VertexElementType.TextureUV, true));
		/// <summary>
		/// Size of one vertex counted in shorts (compressed) or floats. UpdateVertices steps back
		/// by it to read neighbouring heights.
		/// </summary>
		private int vertexFormatLength;
		/// <summary>
		/// Scale applied to positions and heights before they are stored. It is 1 for float data,
		/// and Render divides by it again.
		/// </summary>
		private float compressionScaleFactor;

		public const string BackgroundPlaneKeyword = "BackgroundPlane";
		private const String EnabledProperty = "Enabled";
		private const String FaceCameraProperty = "FaceCamera";
		private const String WidthProperty = "Width";
		private const String HeightProperty = "Height";
		private const String UnLitProperty = "UnLit";
		private const String TessellationIterationsProperty = "TessellationIterations";
		private const String MaterialNameProperty = "MaterialName";
		private const String WaveHeightProperty = "WaveHeight";
		private const String WaveSpeedProperty = "WaveSpeed";
		private const String WaveLengthProperty = "WaveLength";
		private const String TextureAnimationProperty = "TextureAnimation";
		private const String TextureRepeatProperty = "TextureRepeat";
		private const String PositionProperty = "Position";
		private const String ZRotationProperty = "ZRotation";
		private const String MoveFactorProperty = "MoveFactor";
		private const String MoveWithCameraProperty = "MoveWithCamera";
		private const String CameraDistanceProperty = "CameraDistance";
		private const String ShadowIntensityProperty = "ShadowIntensity";
		private const String WaveAnimationProperty = "WaveAnimation";
		private const String WaterNormalMapNameProperty = "WaterNormalMap";
		private const String ReflectionMapNameProperty = "ReflectionMap";
		private const String WaterColorProperty = "WaterColor";
		private const String AdvancedWaterShaderProperty = "AdvancedWaterShader";

		#endregion Fields

		#region Constructors

		public BackgroundPlane()
		{
			Enabled = true;
			FaceCamera = false;

			WaveHeight = 0;
			WaveSpeed = 0;
			WaveLength = 10;
			TextureAnimation = Point.Zero;
			TextureRepeat = 1;

			MoveFactor = 0;
			ZRotation = 0;

			MoveWithCamera = true;
			CameraDistance = 50;
			ShadowIntensity = 4;

			WaveAnimation = Point.Zero;

			// Sets the backing fields directly, so no ReInitialize runs here and no geometry
			// exists yet.
			renderMatrix = Matrix.Identity;
			position = Vector.Zero;
			width = 10f;
			height = 10f;
			tessellationIterations = 0;
			materialName = "";
			waterNormalMap = "";
			reflectionCubeMap = "";
			unLit = true;
		}

		public BackgroundPlane(float width, float height, int tessellationIterations, string materialName,
			bool unLit)
			: this()
		{
			this.width = width;
			this.height = height;
			this.tessellationIterations = tessellationIterations;
			this.materialName = materialName;
			this.unLit = unLit;

			// Runs once, after every backing field is set, instead of once per setter.
			ReInitialize();
		}

		#endregion Constructors

		#region Methods

		public void Dispose()
		{
			// The null check lets Dispose be called more than once, and lets it be called before
			// any geometry was created.
			if (geometry != null)
			{
				geometry.Dispose();
				geometry = null;
			}
		}

		private void ReInitialize()
		{
			// A material is only made when none exists. compressedVertexData is read from the new
			// material, so it keeps its old value until the material is rebuilt.
			if (material == null)
			{
				// AdvancedWaterShader takes precedence. Otherwise UnLit picks between the plain
				// textured shader and the directional-lit one.
				var materialData = new MaterialData {
					ShaderName = AdvancedWaterShader ? "TexturedShader3DWater" : (UnLit ? "TexturedShader3D" : "DirectionalTextured"),
					DiffuseMapName = MaterialName,
					NormalMapName = WaterNormalMap,
					ReflectionCubeMapName = ReflectionCubeMap,
					WaterColor = WaterColor
				};
				material = new Material(materialData);
				material.DrawLayer = RenderLayer.Front;
				compressedVertexData = material.IsCompressed;
			}

			// Unlit planes drop the normal element, which changes the vertex size and the offsets
			// used in both vertex loops.
			VertexFormat vertexFormat = UnLit
				? (compressedVertexData ? Position3DTexturedCompressed : Position3DTextured)
				: (compressedVertexData ? PositionNormalTexturedCompressed : PositionNormalTextured);

			// Converts bytes to elements: 2 bytes per short when compressed, 4 bytes per float
			// otherwise.
			vertexFormatLength = vertexFormat.LengthInBytes / (vertexFormat.IsCompressed ? 2 : 4);

			// Example with 2 iterations: stride 5, 25 vertices, 16 quads and 96 indices. With 0
			// iterations there is one quad of 4 vertices and 6 indices.
			vertexStride = MathHelper.Round(MathHelper.Pow(2, tessellationIterations)) + 1;
			vertexCount = vertexStride * vertexStride;
			quadCount = MathHelper.Round(MathHelper.Pow(4, tessellationIterations));
			indexCount = quadCount * 6;

			vertexData = new ArrayWrapper(vertexCount * vertexFormat.LengthInBytes);
			geometryData = new GeometryData("<BackgroundPlane>", vertexCount, vertexFormat, indexCount, false, false);
			InitializeIndices();
			// Indices are written first, but neither method depends on the other. Both depend on
			// vertexStride and on the fresh buffers created just above.
			InitializeVertices();
			// The old geometry is released only after the new data is ready, and is then replaced
			// by geometry built from it.
			if (geometry != null)
			{
				geometry.Dispose();
				geometry = null;
			}
			geometry = Geometry.Create(geometryData);
		}

		/// <summary>
		/// Each grid cell becomes two triangles: top-left, top-right, bottom-right, then top-left,
		/// bottom-right, bottom-left. With stride 2 the single cell gives 0,1,3,0,3,2.
		/// </summary>
		private void InitializeIndices()
		{
			int arrayIndex = 0;

			var segmentsPerSide = vertexStride - 1;
			for (int y = 0; y < segmentsPerSide; y++)
				for (int x = 0; x < segmentsPerSide; x++)
				{
					geometryData.Indices[arrayIndex++] = (ushort)((y * vertexStride) + x);
					geometryData.Indices[arrayIndex++] = (ushort)((y * vertexStride) + x + 1);
					geometryData.Indices[arrayIndex++] = (ushort)(((y + 1) * vertexStride) + x + 1);
					geometryData.Indices[arrayIndex++] = (ushort)((y * vertexStride) + x);
					geometryData.Indices[arrayIndex++] = (ushort)(((y + 1) * vertexStride) + x + 1);
					geometryData.Indices[arrayIndex++] = (ushort)(((y + 1) * vertexStride) + x);
				}
		}

		private void InitializeVertices()
		{
			// Fits the larger side into 200 units for compressed data. For example, Width 50 and
			// Height 20 give a factor of 4, so the positions span -100..100 on X. A max of 1 stops
			// sides smaller than 1 from scaling up further.
			compressionScaleFactor = compressedVertexData
				? (200f / MathHelper.Max(1f, MathHelper.Max(Width, Height)))
				: 1f;

			var scaledWidth = Width * compressionScaleFactor;
			var scaledHeight = Height * compressionScaleFactor;

			var segmentsPerSide = vertexStride - 1;
			float halfWidth = scaledWidth / 2f;
			float halfHeight = scaledHeight / 2f;

			float stepX = scaledWidth / segmentsPerSide;
			float stepY = scaledHeight / segmentsPerSide;
			// UVs run from 0 to TextureRepeat across the grid. The same step is used for U and V,
			// so the texture repeats the same number of times on both axes.
			float stepU = TextureRepeat / segmentsPerSide;

			// The UV grid is rotated by ZRotation, the same angle Render uses to rotate the mesh.
			float sinA = MathHelper.Sin(ZRotation);
			float cosA = MathHelper.Cos(ZRotation);

			if (compressedVertexData)
			{
				var vertices = vertexData.ShortData;
				var verticesSB = vertexData.SignedByteData;

				int index = 0;
				for (int y = 0; y < vertexStride; y++)
				{
					float ySf = -halfHeight + (y * stepY);
					for (int x = 0; x < vertexStride; x++)
					{
						// Positions are centred on the plane origin and stored as shorts after
						// multiplying by a fixed factor. Z starts at 0 because UpdateVertices
						// fills in the wave height.
						vertices[index++] = (short)(((-halfWidth + (x * stepX)) * 163.835f));
						vertices[index++] = (short)(ySf * 163.835f);
						vertices[index++] = (short)(0 * 163.835f);
						// Skips the fourth position short without writing it.
						index++; // mode (float 1f)
						if (!UnLit)
						{
							// The normal is three signed bytes written through the byte view, at
							// the byte offset of the current short slot, and it takes two short
							// slots. It starts flat as (0, 0, 127).
							verticesSB[index * 2] = 0x00; // normal x
							verticesSB[index * 2 + 1] = 0x00; // normal y
							verticesSB[index * 2 + 2] = (sbyte)(1f * 0x7F); // normal z
							index += 2;
						}
						var textureX = stepU * x;
						var textureY = stepU * y;
						// Compressed UVs are stored as shorts after multiplying by a fixed factor,
						// with textureOffset added before rotation is applied to the grid
						// coordinate.
						vertices[index++] = (short)((textureOffset.X + ((textureX * cosA) - (textureY * sinA))) * 4095.875f);
						vertices[index++] = (short)((textureOffset.Y + ((textureX * sinA) + (textureY * cosA))) * 4095.875f);
					}
				}
			}
			else
			{
				var vertices = vertexData.FloatData;

				int index = 0;
				for (int y = 0; y < vertexStride; y++)
				{
					float ySf = -halfHeight + (y * stepY);
					for (int x = 0; x < vertexStride; x++)
					{
						vertices[index++] = -halfWidth + (x * stepX);
						vertices[index++] = ySf;
						vertices[index++] = 0;
						if (!UnLit)
						{
							vertices[index++] = 0;
							vertices[index++] = 0;
							vertices[index++] = 1f;
						}
						var textureX = stepU * x;
						var textureY = stepU * y;
						vertices[index++] = textureOffset.X + ((textureX * cosA) - (textureY * sinA));
						// In the float layout, V is stored as TextureRepeat minus the rotated
						// value.
						vertices[index++] = TextureRepeat - (textureOffset.Y + ((textureX * sinA) + (textureY * cosA)));
					}
				}
			}
		}

		/// <summary>
		/// The height is a product of three sines, so it is zero wherever any factor is zero, for
		/// example whenever Sin(time) is 0. It is multiplied by compressionScaleFactor to match the
		/// scaled positions. The caller multiplies by WaveHeight.
		/// </summary>
		private float GetHeight(float x, float y, float time)
		{
			return MathHelper.Sin(x * 360f / WaveLength) * MathHelper.Sin(y * 360f / WaveLength) * MathHelper.Sin(time) * compressionScaleFactor;
		}

		/// <summary>
		/// Rewrites only Z, normals and UVs on each frame; X and Y stay as InitializeVertices wrote
		/// them. The vertices are visited in the same order as in InitializeVertices, so the
		/// running index lands on the same slots.
		/// </summary>
		private void UpdateVertices()
		{
			// Milliseconds wrap every 36000 before scaling. With WaveSpeed 1, time runs from 0 to
			// 360, and 9000 ms gives 90.
			float time = Time.Milliseconds % 36000 * WaveSpeed / 100f;
			var segmentsPerSide = vertexStride - 1;
			float stepU = TextureRepeat / segmentsPerSide;
			float sinA = MathHelper.Sin(ZRotation);
			float cosA = MathHelper.Cos(ZRotation);

			float stepX;
			float stepY;
			// Wave sample spacing uses the unscaled size, so the wave pattern does not depend on
			// the compression scale.
			float widthX = Width / segmentsPerSide;
			float heightY = Height / segmentsPerSide;

			Vector n = Vector.Zero;
			float h = 0;
			float hx = 0;
			float hy = 0;

			if (compressedVertexData)
			{
				// Heights read back from the buffer are in scaled units. Dividing by the scale
				// turns the slope back into unscaled units before ShadowIntensity is applied.
				float factor = ShadowIntensity / compressionScaleFactor;

				short[] vertices = vertexData.ShortData;
				sbyte[] verticesSB = vertexData.SignedByteData;
				int length = vertexData.ShortLength;

				int index = 0;
				for (int y = 0; y < vertexStride; y++)
					for (int x = 0; x < vertexStride; x++)
					{
						index += 2; // Skip X and Y
						stepX = x * widthX;
						stepY = y * heightY;

						// The sample point is the wave offset, plus the plane's world position
						// times MoveFactor, plus the vertex's rotated local offset. With
						// MoveFactor 1 the waves stay in place while the plane follows the camera.
						h = GetHeight(waveOffset.X + (Position.X * MoveFactor) + ((stepX * cosA) - (stepY * sinA)),
							waveOffset.Y + (Position.Y * MoveFactor) + ((stepX * sinA) + (stepY * cosA)), time) * WaveHeight;

						vertices[index++] = (short)(h * 163.835f);
						index++; // mode

						if (!UnLit)
						{
							// Reads the Z of the previous vertex and of the vertex one row up,
							// both already written during this pass. The index wraps around the
							// buffer end, so for the first column and row it reads values left
							// from the previous frame.
							hx = vertices[(index - 2 - vertexFormatLength + length) % length] / 163.835f;
							hy = vertices[(index - 2 - (vertexFormatLength * vertexStride) + length) % length] / 163.835f;

							// A forward difference to each neighbour gives the tilt. For example,
							// a neighbour 0.1 higher with factor 4 gives a component of 0.4 before
							// normalising with Z = 1.
							n.X = (hx - h) * factor;
							n.Y = (hy - h) * factor;
							n.Z = 1f;
							n.Normalize();

							// The unit normal is scaled to the signed byte range with 127.
							verticesSB[index * 2] = (sbyte)Math.Round(n.X * 127); // normal x
							verticesSB[index * 2 + 1] = (sbyte)Math.Round(n.Y * 127); // normal y
							verticesSB[index * 2 + 2] = (sbyte)Math.Round(n.Z * 127); // normal z
							index += 2;
						}

						stepX = stepU * x;
						stepY = stepU * y;

						vertices[index++] = (short)((textureOffset.X + ((stepX * cosA) - (stepY * sinA))) * 4095.875f);
						vertices[index++] = (short)((textureOffset.Y + ((stepX * sinA) + (stepY * cosA))) * 4095.875f);
					}
			}
			else
			{
				float[] vertices = vertexData.FloatData;
				int length = vertexData.FloatLength;

				var index = 0;
				for (int y = 0; y < vertexStride; y++)
					for (int x = 0; x < vertexStride; x++)
					{
						index += 2; // Skip X and Y
						stepX = x * widthX;
						stepY = y * heightY;

						h = GetHeight(waveOffset.X + (Position.X * MoveFactor) + ((stepX * cosA) - (stepY * sinA)),
							waveOffset.Y + (Position.Y * MoveFactor) + ((stepX * sinA) + (stepY * cosA)), time) * WaveHeight;

						vertices[index++] = h;

						if (!UnLit)
						{
							// Same neighbour lookup as the compressed branch, but counted in
							// floats; here the current Z sits at index - 1.
							hx = vertices[(index - 1 - vertexFormatLength + length) % length];
							hy = vertices[(index - 1 - (vertexFormatLength * vertexStride) + length) % length];

							n.X = (hx - h) * ShadowIntensity;
							n.Y = (hy - h) * ShadowIntensity;
							n.Z = 1f;
							n.Normalize();

							vertices[index++] = n.X; // normal x
							vertices[index++] = n.Y; // normal y
							vertices[index++] = n.Z; // normal z
						}

						// The UVs are rewritten every frame, so changes to TextureRepeat,
						// ZRotation and textureOffset show up without a rebuild.
						stepX = stepU * x;
						stepY = stepU * y;

						vertices[index++] = textureOffset.X + ((stepX * cosA) - (stepY * sinA));
						vertices[index++] = TextureRepeat - (textureOffset.Y + ((stepX * sinA) + (stepY * cosA)));
					}
			}
		}

		/// <summary>
		/// Builds axes from the inverse view: x is perpendicular to the camera's right and up
		/// vectors, and the other two axes are crossed from it. Assigning x to Front points the
		/// plane's local XY face along x. Only the rotation axes change; the translation is set
		/// later by Render.
		/// </summary>
		private void SetupBillboardTransform(ref Matrix transform)
		{
			Vector x = Vector.Cross(Screen.ViewInverse.Right, Screen.ViewInverse.Up);
			Vector y = Screen.ViewInverse.Up;
			x.Normalize();
			Vector z = Vector.Cross(y, x);
			Vector z2 = Vector.Cross(x, z);
			transform.Right = z;
			transform.Up = z2;
			transform.Front = x;
		}

		public void Tick()
		{
			if (!Enabled)
				return;

			// Setting Position here also scrolls textureOffset, through the setter.
			if (MoveWithCamera)
			{
				var dirVector = -Screen.ViewInverse.Front;
				dirVector.Normalize();

				// Sky mode places the plane CameraDistance units along the view direction, which
				// is the negated Front of the inverse view.
				if (FaceCamera)
					Position = Screen.ViewInverse.Translation + (dirVector * CameraDistance);
				else
				{
					// Otherwise, the ray through the screen centre is intersected with a
					// horizontal plane at the current height. The plane moves to that spot and
					// keeps its Z.
					var plane = new Plane(Vector.UnitZ, new Vector(0, 0, Position.Z));
					var spot = PhysicsHelper.GetPlaneIntersectionFromScreenPoint(Point.Half, plane);
					var z = Position.Z;

					Position = new Vector(spot.X, spot.Y, z);
				}
			}
		}

		public void Render()
		{
			if (!Enabled)
				return;

			// The offset advances with the frame delta and is then cut to its fractional part, so
			// 2.3 becomes 0.3 and -1.7 becomes -0.7. This keeps the UVs from growing without
			// bound.
			textureOffset += TextureAnimation * Time.Delta;
			var wholeNumberOffset = (int)textureOffset.X;
			textureOffset.X -= wholeNumberOffset;
			wholeNumberOffset = (int)textureOffset.Y;
			textureOffset.Y -= wholeNumberOffset;
			waveOffset += WaveAnimation * Time.Delta;

			UpdateVertices();

			// Marks the whole grid as used on every frame and writes the complete vertex byte
			// array, so the geometry is re-uploaded in full each time.
			geometryData.ResetUsedVerticesAndIndices();
			geometryData.AddNumberOfUsedVertices(vertexCount);
			geometryData.AddNumberOfUsedIndices(indexCount);
			geometryData.writer.Write(vertexData.ByteData);
			geometryData.HasDataChanged = true;

			// The order is rotation, then billboard axes (which replace the rotation axes), then
			// scale by the inverse compression factor to restore the real size, then translation
			// to Position.
			renderMatrix = Matrix.Identity;
			if (ZRotation != 0)
				renderMatrix = Matrix.CreateRotationZ(ZRotation);
			if (FaceCamera)
				SetupBillboardTransform(ref renderMatrix);
			var scaleMatrix = Matrix.CreateScale(1 / compressionScaleFactor);
			Matrix.Multiply(ref renderMatrix, ref scaleMatrix, ref renderMatrix);
			renderMatrix.Translation = Position;

			material.Draw(geometry, renderMatrix, null, PreciseColor.Unused);
		}

		/// <summary>
		/// No identifier is stored; the argument is ignored.
		/// </summary>
		public void SetIdentifier(int identifier)
		{
		}

		public int GetIdentifier(bool tellIfIdentifierNeeded)
		{
			// Returns -1 whatever the argument is.
			return -1;
		}

		public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			// Every property is stored as an attribute on one node. Numbers use the invariant
			// culture so they read back the same on any locale, while bools, vectors, points and
			// colours use their own ToString.
			var node = info.SaveToXml(parentNode, BackgroundPlaneKeyword, this);

			node.AddAttribute(EnabledProperty, Enabled.ToString());
			node.AddAttribute(FaceCameraProperty, FaceCamera.ToString());
			node.AddAttribute(UnLitProperty, UnLit.ToString());
			node.AddAttribute(MoveWithCameraProperty, MoveWithCamera.ToString());
			node.AddAttribute(MaterialNameProperty, MaterialName);

			node.AddAttribute(WaterNormalMapNameProperty, WaterNormalMap);
			node.AddAttribute(ReflectionMapNameProperty, ReflectionCubeMap);
			node.AddAttribute(WaterColorProperty, WaterColor.ToString());
			node.AddAttribute(AdvancedWaterShaderProperty, AdvancedWaterShader.ToString());

			node.AddAttribute(TessellationIterationsProperty, TessellationIterations.ToString(CultureInfo.InvariantCulture.NumberFormat));
			node.AddAttribute(WidthProperty, Width.ToString(CultureInfo.InvariantCulture.NumberFormat));
			node.AddAttribute(HeightProperty, Height.ToString(CultureInfo.InvariantCulture.NumberFormat));
			node.AddAttribute(WaveHeightProperty, WaveHeight.ToString(CultureInfo.InvariantCulture.NumberFormat));
			node.AddAttribute(WaveSpeedProperty, WaveSpeed.ToString(CultureInfo.InvariantCulture.NumberFormat));
			node.AddAttribute(WaveLengthProperty, WaveLength.ToString(CultureInfo.InvariantCulture.NumberFormat));
			node.AddAttribute(TextureRepeatProperty, TextureRepeat.ToString(CultureInfo.InvariantCulture.NumberFormat));
			node.AddAttribute(ZRotationProperty, ZRotation.ToString(CultureInfo.InvariantCulture.NumberFormat));
			node.AddAttribute(CameraDistanceProperty, CameraDistance.ToString(CultureInfo.InvariantCulture.NumberFormat));
			node.AddAttribute(MoveFactorProperty, MoveFactor.ToString(CultureInfo.InvariantCulture.NumberFormat));
			node.AddAttribute(ShadowIntensityProperty, ShadowIntensity.ToString(CultureInfo.InvariantCulture.NumberFormat));
			node.AddAttribute(PositionProperty, Position.ToString());
			node.AddAttribute(TextureAnimationProperty, TextureAnimation.ToString());
			node.AddAttribute(WaveAnimationProperty, WaveAnimation.ToString());

			return node;
		}

		public void LoadFromXml(XmlNode node, XmlInfo info)
		{
			// The backing fields are assigned directly, so the setters' material clearing,
			// clamping and rebuilds are skipped until the single ReInitialize at the end. Position
			// does go through its setter, so loading it also shifts textureOffset.
			Enabled = bool.Parse(node.GetAttribute(EnabledProperty, false));
			FaceCamera = bool.Parse(node.GetAttribute(FaceCameraProperty, false));
			unLit = bool.Parse(node.GetAttribute(UnLitProperty, false));
			MoveWithCamera = bool.Parse(node.GetAttribute(MoveWithCameraProperty, false));
			materialName = node.GetAttribute(MaterialNameProperty, false);

			tessellationIterations = int.Parse(node.GetAttribute(TessellationIterationsProperty, false),
				NumberStyles.Integer, CultureInfo.InvariantCulture.NumberFormat);
			width = float.Parse(node.GetAttribute(WidthProperty, false), NumberStyles.Float,
				CultureInfo.InvariantCulture.NumberFormat);
			height = float.Parse(node.GetAttribute(HeightProperty, false), NumberStyles.Float,
				CultureInfo.InvariantCulture.NumberFormat);
			WaveHeight = float.Parse(node.GetAttribute(WaveHeightProperty, false), NumberStyles.Float,
				CultureInfo.InvariantCulture.NumberFormat);
			WaveSpeed = float.Parse(node.GetAttribute(WaveSpeedProperty, false), NumberStyles.Float,
				CultureInfo.InvariantCulture.NumberFormat);
			WaveLength = float.Parse(node.GetAttribute(WaveLengthProperty, false), NumberStyles.Float,
				CultureInfo.InvariantCulture.NumberFormat);
			TextureRepeat = float.Parse(node.GetAttribute(TextureRepeatProperty, false), NumberStyles.Float,
				CultureInfo.InvariantCulture.NumberFormat);
			ZRotation = float.Parse(node.GetAttribute(ZRotationProperty, false), NumberStyles.Float,
				CultureInfo.InvariantCulture.NumberFormat);
			CameraDistance = float.Parse(node.GetAttribute(CameraDistanceProperty, false), NumberStyles.Float,
				CultureInfo.InvariantCulture.NumberFormat);
			MoveFactor = float.Parse(node.GetAttribute(MoveFactorProperty, false), NumberStyles.Float,
				CultureInfo.InvariantCulture.NumberFormat);
			Position = Vector.FromString(node.GetAttribute(PositionProperty, false));
			TextureAnimation = Point.FromString(node.GetAttribute(TextureAnimationProperty, false));

			// Files older than these versions lack the attributes, so the constructor defaults
			// stay: ShadowIntensity 4 and WaveAnimation zero.
			if (info.CheckVersion(9))
				ShadowIntensity = float.Parse(node.GetAttribute(ShadowIntensityProperty, false), NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat);
			if (info.CheckVersion(12))
				WaveAnimation = Point.FromString(node.GetAttribute(WaveAnimationProperty, false));

			// Levels saved before the flag was written lack it and keep the plain shader.
			string advancedWater = node.GetAttribute(AdvancedWaterShaderProperty, false);
			if (advancedWater != "")
				advancedWaterShader = bool.Parse(advancedWater);

			// These go through the setters, so each one clears the material and runs ReInitialize.
			// It runs once more at the end.
			if (info.CheckVersion(142))
			{
				WaterNormalMap = node.GetAttribute(WaterNormalMapNameProperty, false);
				ReflectionCubeMap = node.GetAttribute(ReflectionMapNameProperty, false);
				WaterColor = Color.FromString(node.GetAttribute(WaterColorProperty, false));
			}

			// Without this setting the plane is forced to a single flat, unlit quad. Clearing the
			// material makes ReInitialize pick the unlit shader again.
			if (!Setup.HdPhysics)
			{
				tessellationIterations = 0;
				WaveHeight = 0;
				unLit = true;
				material = null;
			}

			ReInitialize();
		}

		#endregion Methods
	}
}
