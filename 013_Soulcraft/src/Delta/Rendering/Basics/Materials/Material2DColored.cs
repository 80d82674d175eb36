using BralaVan;
using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;

namespace Delta.Rendering.Basics.Materials
{
	/// <summary>
	/// A tinted, possibly animated image drawn in screen space, e.g. a user interface element;
	/// or a plain colored area.
	/// </summary>
	public class Material2DColored : BaseMaterialColored
	{
		/// <summary>
		/// Creates a material that draws the image of the given name.
		/// </summary>
		public Material2DColored(string imageName)
			: base(imageName)
		{
			DrawLayer = RenderLayer.UI;
		}

		/// <summary>
		/// Creates a material that fills its area with the color.
		/// </summary>
		public Material2DColored(Color color)
			: base("")
		{
			BlendColor = color;
			DrawLayer = RenderLayer.UI;
		}

		/// <summary>
		/// Draws the material over the area.
		/// </summary>
		public void Draw(Rectangle area)
		{
			Draw(area, 0.0f);
		}

		/// <summary>
		/// Draws the material over the area, turned by rotation degrees around its center.
		/// </summary>
		public void Draw(Rectangle area, float rotation)
		{
			DrawInScreenSpace(area, Screen.Area, rotation);
		}

		/// <summary>
		/// Draws the material over the area, cut off outside the clip area.
		/// </summary>
		public void Draw(Rectangle area, Rectangle clipArea, float rotation)
		{
			DrawInScreenSpace(area, clipArea, rotation);
		}
	}
}
