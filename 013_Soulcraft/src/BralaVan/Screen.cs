using System;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;

namespace BralaVan
{
	/// <summary>
	/// The screen in quadratic space: the longer side of the viewport runs from 0 to 1 and the
	/// shorter side is centred on 0.5, so a landscape 16:9 screen covers (0, 0.21875) to
	/// (1, 0.78125). 3D positions map to it through ViewProjection3D, which the camera sets.
	/// </summary>
	public static class Screen
	{
		#region Fields
		private static float actualHeight;
		#endregion

		#region Properties
		/// <summary>
		/// Visible part of quadratic space.
		/// </summary>
		public static Rectangle Area { get; set; }

		public static Color BackgroundColor { get; set; }

		/// <summary>
		/// Viewport width divided by its height.
		/// </summary>
		public static float AspectRatio { get; private set; }

		/// <summary>
		/// Viewport width in pixels.
		/// </summary>
		public static float ActualWidth { get; private set; }

		/// <summary>
		/// Inverse of the camera view, its Translation is the camera position.
		/// </summary>
		public static Matrix ViewInverse { get; set; }

		/// <summary>
		/// View times projection of the 3D camera.
		/// </summary>
		public static Matrix ViewProjection3D { get; set; }

		/// <summary>
		/// Extra projection applied to 2D drawing.
		/// </summary>
		public static Matrix AdditionalProjectionMatrix { get; private set; }
		#endregion

		#region Constructors
		static Screen()
		{
			Area = Rectangle.One;
			AspectRatio = 1.0f;
			ActualWidth = 1.0f;
			actualHeight = 1.0f;
			ViewInverse = Matrix.Identity;
			ViewProjection3D = Matrix.Identity;
			AdditionalProjectionMatrix = Matrix.Identity;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Updates Area and AspectRatio from the viewport of the application window.
		/// </summary>
		public static void CalculateAspectRatio()
		{
			CalculateAspectRatio(Application.Window.ViewportPixelWidth, Application.Window.ViewportPixelHeight);
		}

		/// <summary>
		/// Updates Area and AspectRatio for a viewport of the given pixel size.
		/// </summary>
		public static void CalculateAspectRatio(float pixelWidth, float pixelHeight)
		{
			if (pixelWidth <= 0 || pixelHeight <= 0)
				return;
			ActualWidth = pixelWidth;
			actualHeight = pixelHeight;
			AspectRatio = pixelWidth / pixelHeight;
			Area = pixelWidth >= pixelHeight
				? new Rectangle(0, (1 - pixelHeight / pixelWidth) / 2, 1, pixelHeight / pixelWidth)
				: new Rectangle((1 - pixelWidth / pixelHeight) / 2, 0, pixelWidth / pixelHeight, 1);
		}

		/// <summary>
		/// Quadratic position of a pixel position in the viewport.
		/// </summary>
		public static Point ToQuadraticSpace(Point pixelPosition)
		{
			float pixelsPerUnit = Math.Max(ActualWidth, actualHeight);
			return new Point(Area.Left + pixelPosition.X / pixelsPerUnit, Area.Top + pixelPosition.Y / pixelsPerUnit);
		}

		/// <summary>
		/// Quadratic size of a size in pixels.
		/// </summary>
		public static Size ToQuadraticSpace(Size pixelSize)
		{
			return pixelSize / Math.Max(ActualWidth, actualHeight);
		}

		/// <summary>
		/// Screen position of a 3D position in quadratic space; Z holds the depth (0 near to 1 far
		/// inside the view).
		/// </summary>
		public static Vector Project(Vector position)
		{
			Matrix matrix = ViewProjection3D;
			float w = position.X * matrix.M14 + position.Y * matrix.M24 + position.Z * matrix.M34 + matrix.M44;
			Vector projected = Vector.Transform(position, matrix) / w;
			return new Vector(Area.Left + (projected.X + 1) / 2 * Area.Width,
				Area.Top + (1 - projected.Y) / 2 * Area.Height, projected.Z);
		}

		/// <summary>
		/// Ray from the camera through the given quadratic screen position.
		/// </summary>
		public static Ray GetRayFromScreenPoint(Point screenPosition)
		{
			float x = (screenPosition.X - Area.Left) / Area.Width * 2 - 1;
			float y = 1 - (screenPosition.Y - Area.Top) / Area.Height * 2;
			Matrix inverse = ViewProjection3D.Inverse;
			Vector near = Unproject(new Vector(x, y, 0), inverse);
			Vector far = Unproject(new Vector(x, y, 1), inverse);
			return new Ray(near, Vector.Normalize(far - near));
		}

		public static void SetAdditionalProjectionMatrix(Matrix setMatrix)
		{
			AdditionalProjectionMatrix = setMatrix;
		}

		private static Vector Unproject(Vector projected, Matrix inverse)
		{
			float w = projected.X * inverse.M14 + projected.Y * inverse.M24 + projected.Z * inverse.M34 + inverse.M44;
			return Vector.Transform(projected, inverse) / w;
		}
		#endregion
	}
}
