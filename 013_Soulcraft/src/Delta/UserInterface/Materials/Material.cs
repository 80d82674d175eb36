using System.Globalization;
using BralaVan;
using Delta.ContentSystem.Graphics;
using Delta.ContentSystem.Graphics.ShaderFeatures;
using Delta.Graphics;
using Delta.Rendering;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.UserInterface.LayoutProperties;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;

namespace Delta.UserInterface.Materials
{
	/// <summary>
	/// Material of the user interface: an image drawn into an element's area, cut off at the
	/// element's clip area, keeping the image's aspect ratio as asked. Layouts save and load it.
	/// </summary>
	[global::Android.Runtime.Preserve(AllMembers = true)]
	public class Material : BaseMaterialColored, IXmlSavable
	{
		/// <summary>
		/// Xml node identifier.
		/// </summary>
		public const string Keyword = "Material";

		private const string NameProperty = "Name";
		private const string BlendColorProperty = "BlendColor";
		private const string KeepAspectRatioProperty = "KeepAspectRatio";
		private const string RotationProperty = "Rotation";

		/// <summary>
		/// Gets or sets how the image keeps its aspect ratio inside the draw area.
		/// </summary>
		public KeepAspectRatioType KeepAspectRatio { get; set; }

		/// <summary>
		/// Gets or sets the rotation in degrees.
		/// </summary>
		public float Rotation { get; set; }

		/// <summary>
		/// Gets the texture coordinates of the frame shown now.
		/// </summary>
		public Rectangle UV
		{
			get { return GetFrameUV(); }
		}

		/// <summary>
		/// Sets the frame shown, which stops the animation.
		/// </summary>
		public int CustomAnimationIndex
		{
			set { SetAnimationFrame(value); }
		}

		/// <summary>
		/// Gets whether the material's shader takes compressed vertices.
		/// </summary>
		public bool IsCompressed
		{
			get
			{
				Shader shader = GetShader(ShaderFeatureFlags.UI2D);
				return shader != null && shader.Data != null &&
					(shader.Data.Flags & ShaderFeatureFlags.VertexCompression) != 0;
			}
		}

		/// <summary>
		/// Creates a white material without image.
		/// </summary>
		public Material()
			: this(Color.White)
		{
		}

		/// <summary>
		/// Creates a material that draws the image of the given name.
		/// </summary>
		public Material(string imageName)
			: this(new MaterialData { DiffuseMapName = imageName ?? "" })
		{
		}

		/// <summary>
		/// Creates a material that fills its area with the color.
		/// </summary>
		public Material(Color color)
			: this(new MaterialData())
		{
			BlendColor = color;
		}

		/// <summary>
		/// Creates a material from material data.
		/// </summary>
		public Material(MaterialData setData)
			: base(setData)
		{
			DrawLayer = RenderLayer.UI;
			KeepAspectRatio = KeepAspectRatioType.None;
		}

		/// <summary>
		/// Draws the image into the area, cut off outside the clip area.
		/// </summary>
		public void Draw(Rectangle area, Rectangle clipArea)
		{
			DrawInScreenSpace(GetAspectArea(area), clipArea, Rotation);
		}

		/// <summary>
		/// Draws a geometry whose vertices are already in screen space with this material.
		/// </summary>
		public void Draw(Geometry geometry)
		{
			MaterialManager.Instance.Add(new GeometryDrawCall(DrawLayer, geometry, this,
				ShaderFeatureFlags.UI2D | ShaderFeatureFlags.ColoredVertices, Matrix.Identity, null,
				new PreciseColor(BlendColor), true));
		}

		/// <summary>
		/// Gets the part of the area the image is drawn into: the whole area, or an area centered
		/// in it with the image's aspect ratio.
		/// </summary>
		internal Rectangle GetAspectArea(Rectangle area)
		{
			Size pixelSize = PixelSize;
			if (KeepAspectRatio == KeepAspectRatioType.None || pixelSize.Width <= 0 || pixelSize.Height <= 0)
			{
				return area;
			}

			bool xFlipped = area.XFlipped;
			bool yFlipped = area.YFlipped;
			area.XFlipped = false;
			area.YFlipped = false;

			float aspectRatio = pixelSize.Width / pixelSize.Height;
			Size size;
			switch (KeepAspectRatio)
			{
				case KeepAspectRatioType.Width:
					size = new Size(area.Width, area.Width / aspectRatio);
					break;
				case KeepAspectRatioType.Height:
					size = new Size(area.Height * aspectRatio, area.Height);
					break;
				case KeepAspectRatioType.Origin:
					size = Size;
					break;
				default:
					size = area.Width / area.Height > aspectRatio
						? new Size(area.Height * aspectRatio, area.Height)
						: new Size(area.Width, area.Width / aspectRatio);
					break;
			}

			var aspectArea = Rectangle.FromCenter(area.Center, size);
			aspectArea.XFlipped = xFlipped;
			aspectArea.YFlipped = yFlipped;
			return aspectArea;
		}

		#region IXmlSavable

		public void SetIdentifier(int identifier)
		{
		}

		public int GetIdentifier(bool tellIfIdentifierNeeded)
		{
			return -1;
		}

		/// <summary>
		/// Saves the image name, blend color, aspect ratio handling and rotation.
		/// </summary>
		public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			XmlNode node = info.SaveToXml(parentNode, Keyword, this);
			node.AddAttribute(NameProperty, Name);
			node.AddAttribute(BlendColorProperty, BlendColor.ToString());
			node.AddAttribute(KeepAspectRatioProperty,
				((int)KeepAspectRatio).ToString(CultureInfo.InvariantCulture.NumberFormat));
			node.AddAttribute(RotationProperty, Rotation.ToString(CultureInfo.InvariantCulture.NumberFormat));
			return node;
		}

		/// <summary>
		/// Loads what SaveToXml saved; missing attributes keep their defaults.
		/// </summary>
		public void LoadFromXml(XmlNode node, XmlInfo info)
		{
			string name = node.GetAttribute(NameProperty);
			if (!string.IsNullOrEmpty(name))
			{
				Name = name;
			}
			string blendColor = node.GetAttribute(BlendColorProperty);
			if (!string.IsNullOrEmpty(blendColor))
			{
				BlendColor = Color.FromString(blendColor);
			}
			string keepAspectRatio = node.GetAttribute(KeepAspectRatioProperty);
			if (!string.IsNullOrEmpty(keepAspectRatio))
			{
				KeepAspectRatio = (KeepAspectRatioType)int.Parse(keepAspectRatio, CultureInfo.InvariantCulture.NumberFormat);
			}
			string rotation = node.GetAttribute(RotationProperty);
			if (!string.IsNullOrEmpty(rotation))
			{
				Rotation = float.Parse(rotation, CultureInfo.InvariantCulture.NumberFormat);
			}
		}

		#endregion
	}
}
