using System;
using Delta.Rendering.Cameras;
using Delta.Utilities.Datatypes;

namespace Delta.Rendering
{
	/// <summary>
	/// The light of the 3D world: one directional light (the sun) and an ambient light. Meshes
	/// are lit with these values, and the shadow pass looks at the world from the sun.
	/// </summary>
	public static class Light
	{
		/// <summary>
		/// Ambient color used when a level sets none.
		/// </summary>
		public static readonly Color DefaultAmbientColor = new Color(0.3f, 0.3f, 0.3f);

		/// <summary>
		/// Sun color used when a level sets none.
		/// </summary>
		public static readonly PreciseColor DefaultDirectionalColor = new PreciseColor(1.0f, 1.0f, 1.0f);

		/// <summary>
		/// Distance of the shadow view from the point it looks at.
		/// </summary>
		private const float ShadowViewDistance = 50.0f;

		private static Vector direction;

		/// <summary>
		/// Gets or sets the normalized direction from the world toward the sun.
		/// </summary>
		public static Vector Direction
		{
			get { return direction; }
			set
			{
				direction = value;
				if (direction.LengthSquared > 0)
				{
					direction.Normalize();
				}
			}
		}

		/// <summary>
		/// Gets or sets the color of the ambient light.
		/// </summary>
		public static Color AmbientColor { get; set; }

		/// <summary>
		/// Gets or sets the color of the sun, which may be brighter than white.
		/// </summary>
		public static PreciseColor DirectionalColor { get; set; }

		/// <summary>
		/// Gets the view projection the shadow pass renders with, set by UpdateLightBasedOnCamera.
		/// </summary>
		public static Matrix LightViewProjectionMatrix { get; private set; }

		static Light()
		{
			Direction = new Vector(-1, -1, 1);
			AmbientColor = DefaultAmbientColor;
			DirectionalColor = DefaultDirectionalColor;
			LightViewProjectionMatrix = Matrix.Identity;
		}

		/// <summary>
		/// Places the shadow view: it looks from the sun at the target and covers what a camera at
		/// the given position with the given field of view (radians) sees around the target.
		/// </summary>
		public static void UpdateLightBasedOnCamera(Vector target, Vector cameraPosition, float fieldOfView)
		{
			float cameraDistance = Vector.Distance(cameraPosition, target);
			// The width the camera sees at the target's distance, with some room for shadows cast
			// from outside the view.
			float extent = 2.0f * cameraDistance * (float)Math.Tan(fieldOfView * 0.5f) * 1.5f;
			if (extent <= 0)
			{
				extent = 1.0f;
			}

			Vector lightPosition = target + Direction * ShadowViewDistance;
			Matrix view = BaseCamera.CreateLookAt(lightPosition, target, BaseCamera.UpVector);
			Matrix projection = BaseCamera.CreateOrthographic(extent, extent, 0.1f, ShadowViewDistance * 2.0f);
			LightViewProjectionMatrix = view * projection;
		}
	}
}
