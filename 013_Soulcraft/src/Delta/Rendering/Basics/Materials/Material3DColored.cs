using Delta.ContentSystem.Graphics.ShaderFeatures;
using Delta.Rendering.Cameras;
using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.Rendering.Basics.Materials
{
	/// <summary>
	/// A tinted, possibly animated image drawn as a quad in the 3D world, e.g. a particle, a slash
	/// or a shadow blob. The billboard mode decides how the quad is turned toward the camera.
	/// </summary>
	public class Material3DColored : BaseMaterialColored
	{
		/// <summary>
		/// How the quad is turned; an unset mode faces the camera on all axes.
		/// </summary>
		public BillboardMode billboardMode;

		/// <summary>
		/// Creates a material that draws the image of the given name.
		/// </summary>
		public Material3DColored(string imageName)
			: base(imageName)
		{
			DrawLayer = RenderLayer.Front;
		}

		/// <summary>
		/// Draws the quad centered at the position, with the size in world units, turned by
		/// rotation degrees.
		/// </summary>
		public void Draw(Vector position, Size size, float rotation)
		{
			Draw(position, size, rotation, Vector.UnitZ);
		}

		/// <summary>
		/// Draws the quad centered at the position; quads created in a plane lie in the plane with
		/// the given normal.
		/// </summary>
		public void Draw(Vector position, Size size, float rotation, Vector normal)
		{
			Vector right, up;
			GetAxes(normal, out right, out up);

			if (rotation != 0.0f)
			{
				float sin = MathHelper.Sin(rotation);
				float cos = MathHelper.Cos(rotation);
				Vector turnedRight = right * cos + up * sin;
				up = up * cos - right * sin;
				right = turnedRight;
			}

			Vector halfRight = right * size.WidthHalf;
			Vector halfUp = up * size.HeightHalf;
			var quads = new QuadsDrawCall(DrawLayer, DiffuseImage, this, ShaderFeatureFlags.ColoredVertices,
				BlendMode, BlendColor, false);
			quads.AddQuad(position - halfRight + halfUp, position + halfRight + halfUp, position - halfRight - halfUp,
				position + halfRight - halfUp, GetFrameUV());
			MaterialManager.Instance.Add(quads);
		}

		/// <summary>
		/// Gets the right and up direction of the quad for the billboard mode.
		/// </summary>
		private void GetAxes(Vector normal, out Vector right, out Vector up)
		{
			Vector look = BaseCamera.Current != null ? BaseCamera.Current.LookDirection : Vector.UnitY;
			Vector cameraRight = Normalize(Vector.Cross(look, BaseCamera.UpVector), Vector.UnitX);

			if ((billboardMode & BillboardMode.CreateInXYPlane) != 0)
			{
				if (normal.LengthSquared == 0)
				{
					normal = Vector.UnitZ;
				}
				normal.Normalize();
				// The quad lies in the plane; without NoAxis it turns so its right side follows the
				// camera's right.
				Vector planeRight = (billboardMode & BillboardMode.NoAxis) != 0 ? Vector.UnitX : cameraRight;
				right = Normalize(planeRight - normal * Vector.Dot(planeRight, normal),
					Normalize(Vector.Cross(Vector.UnitY, normal), Vector.UnitX));
				up = Vector.Cross(normal, right);
			}
			else if ((billboardMode & BillboardMode.UpAxisOnly) != 0)
			{
				right = cameraRight;
				up = Vector.UnitZ;
			}
			else if ((billboardMode & BillboardMode.RightAxisOnly) != 0)
			{
				right = Vector.UnitX;
				up = Normalize(Vector.Cross(right, look), Vector.UnitZ);
			}
			else if ((billboardMode & BillboardMode.NoAxis) != 0)
			{
				right = Vector.UnitX;
				up = Vector.UnitZ;
			}
			else
			{
				right = cameraRight;
				up = Normalize(Vector.Cross(right, look), Vector.UnitZ);
			}
		}

		private static Vector Normalize(Vector vector, Vector fallback)
		{
			if (vector.LengthSquared < 0.000001f)
			{
				return fallback;
			}
			vector.Normalize();
			return vector;
		}
	}
}
