using BralaVan;
using Delta.ContentSystem.Graphics;
using Delta.ContentSystem.Graphics.ShaderFeatures;
using Delta.Graphics;
using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Graphics;

namespace Delta.Rendering.Basics.Materials
{
	/// <summary>
	/// The look of something drawn: its image (the diffuse map), the shader and the layer it is
	/// drawn in. The fog and glow values are shared by all materials.
	/// </summary>
	public class BaseMaterial
	{
		/// <summary>
		/// Gets or sets the fog color and the distances the fog starts and ends at.
		/// </summary>
		public static Color FogColor { get; set; }
		public static float FogStart { get; set; }
		public static float FogEnd { get; set; }

		/// <summary>
		/// Gets or sets how strongly glowing parts shine.
		/// </summary>
		public static float GlowScale { get; set; }

		static BaseMaterial()
		{
			FogColor = Color.Black;
			FogStart = 100.0f;
			FogEnd = 200.0f;
			GlowScale = 1.0f;
		}

		private Image diffuseImage;

		/// <summary>
		/// Gets the material data: the shader and the maps by name.
		/// </summary>
		public MaterialData Data { get; private set; }

		private string name;

		/// <summary>
		/// Gets or sets the name of the material, which is the name of its image; a new name
		/// draws the image of that name.
		/// </summary>
		public string Name
		{
			get { return name; }
			set
			{
				if (name != value)
				{
					name = value;
					diffuseImage = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets the layer the material is drawn in.
		/// </summary>
		public RenderLayer DrawLayer { get; set; }

		/// <summary>
		/// Gets the image, loaded on first use; null for a material without image.
		/// </summary>
		public Image DiffuseImage
		{
			get
			{
				if (diffuseImage == null && !string.IsNullOrEmpty(Name))
				{
					diffuseImage = Image.Create(Name);
				}
				return diffuseImage;
			}
			protected set { diffuseImage = value; }
		}

		/// <summary>
		/// Gets how the material is blended onto what is behind it.
		/// </summary>
		public BlendMode BlendMode
		{
			get { return DiffuseImage != null ? DiffuseImage.BlendMode : BlendMode.Translucency; }
		}

		/// <summary>
		/// Creates a material that draws the image of the given name.
		/// </summary>
		public BaseMaterial(string imageName)
			: this(new MaterialData { DiffuseMapName = imageName ?? "" })
		{
		}

		/// <summary>
		/// Creates a material from material data.
		/// </summary>
		public BaseMaterial(MaterialData setData)
		{
			Data = setData;
			Name = setData.DiffuseMapName;
			DrawLayer = RenderLayer.Normal;
		}

		/// <summary>
		/// Gets the shader named in the data, or the one with the given features when none is
		/// named.
		/// </summary>
		internal Shader GetShader(ShaderFeatureFlags fallbackFeatures)
		{
			if (!string.IsNullOrEmpty(Data.ShaderName))
			{
				return MaterialManager.Instance.GetShader(Data.ShaderName);
			}
			return Shader.Create(fallbackFeatures);
		}

		/// <summary>
		/// Draws a geometry of the 3D world with this material.
		/// </summary>
		public void Draw(Geometry geometry, Matrix world, Matrix[] boneMatrices, PreciseColor blendColor)
		{
			ShaderFeatureFlags features = ShaderFeatureFlags.DynamicDirectionalLighting;
			if (boneMatrices != null)
			{
				features |= ShaderFeatureFlags.UseSkinning;
			}
			MaterialManager.Instance.Add(new GeometryDrawCall(DrawLayer, geometry, this, features, world,
				boneMatrices, blendColor, false));
		}

		public override string ToString()
		{
			return GetType().Name + "(" + Name + ", " + DrawLayer + ")";
		}
	}
}
