using System;
using BralaVan;
using Delta.Utilities.Datatypes;

namespace Delta.Rendering.Cameras
{
	/// <summary>
	/// A camera in the 3D world. The camera created or activated last is the current one; each
	/// frame it computes its view and projection and hands them to the screen, which projects
	/// world points with them.
	/// </summary>
	public abstract class BaseCamera
	{
		/// <summary>
		/// Default field of view: 45 degrees.
		/// </summary>
		public const float DefaultFieldOfView = (float)Math.PI / 4.0f;

		/// <summary>
		/// Default distance of the near and the far clipping plane.
		/// </summary>
		public const float DefaultNearPlane = 0.1f;
		public const float DefaultFarPlane = 100.0f;

		/// <summary>
		/// The direction that is up in the world.
		/// </summary>
		public static readonly Vector UpVector = Vector.UnitZ;

		/// <summary>
		/// Gets the camera the world is seen through, or null.
		/// </summary>
		public static BaseCamera Current { get; private set; }

		/// <summary>
		/// Gets or sets where the camera is.
		/// </summary>
		public virtual Vector Position { get; set; }

		/// <summary>
		/// Gets or sets the point the camera looks at.
		/// </summary>
		public abstract Vector Target { get; set; }

		/// <summary>
		/// Gets the normalized direction from the position to the target.
		/// </summary>
		public Vector LookDirection
		{
			get
			{
				Vector direction = Target - Position;
				if (direction.LengthSquared == 0)
				{
					return Vector.UnitY;
				}
				direction.Normalize();
				return direction;
			}
		}

		/// <summary>
		/// Gets or sets the vertical field of view in radians.
		/// </summary>
		public float FOV { get; set; }

		/// <summary>
		/// Gets or sets the distance of the near clipping plane.
		/// </summary>
		public float NearPlane { get; set; }

		/// <summary>
		/// Gets or sets the distance of the far clipping plane.
		/// </summary>
		public float FarPlane { get; set; }

		/// <summary>
		/// Gets the view matrix of the last update.
		/// </summary>
		public Matrix View { get; private set; }

		/// <summary>
		/// Gets the projection matrix of the last update.
		/// </summary>
		public Matrix Projection { get; private set; }

		/// <summary>
		/// Gets whether this is the current camera.
		/// </summary>
		public bool IsActive
		{
			get { return Current == this; }
		}

		/// <summary>
		/// Creates the camera and makes it the current one.
		/// </summary>
		protected BaseCamera(Vector setPosition)
		{
			Position = setPosition;
			FOV = DefaultFieldOfView;
			NearPlane = DefaultNearPlane;
			FarPlane = DefaultFarPlane;
			// Make sure the camera manager runs the current camera every frame.
			CameraManager.Instance.ToString();
			Current = this;
		}

		/// <summary>
		/// Makes this the current camera; false if it already was.
		/// </summary>
		public virtual bool Activate()
		{
			if (Current == this)
			{
				return false;
			}
			Current = this;
			UpdateMatrices();
			return true;
		}

		/// <summary>
		/// Updates the camera once per frame while it is the current one.
		/// </summary>
		public virtual void Run()
		{
			UpdateMatrices();
		}

		/// <summary>
		/// Stops using the camera; afterwards no camera is current if this one was.
		/// </summary>
		public virtual void Dispose()
		{
			if (Current == this)
			{
				Current = null;
			}
		}

		/// <summary>
		/// Computes the view and projection from position, target and field of view, and gives
		/// them to the screen when this is the current camera.
		/// </summary>
		protected void UpdateMatrices()
		{
			View = CreateLookAt(Position, Target, UpVector);
			float aspectRatio = Screen.AspectRatio > 0 ? Screen.AspectRatio : 1.0f;
			Projection = CreatePerspective(FOV, aspectRatio, NearPlane, FarPlane);
			if (Current == this)
			{
				Screen.ViewInverse = View.Inverse;
				Screen.ViewProjection3D = View * Projection;
			}
		}

		/// <summary>
		/// Creates a view matrix at the eye looking at the target (right-handed, row vectors).
		/// </summary>
		internal static Matrix CreateLookAt(Vector eye, Vector target, Vector up)
		{
			Vector back = eye - target;
			if (back.LengthSquared == 0)
			{
				back = -Vector.UnitY;
			}
			back.Normalize();
			Vector right = Vector.Cross(up, back);
			if (right.LengthSquared == 0)
			{
				// Looking straight along the up direction: any right vector will do.
				right = Vector.Cross(Vector.UnitY, back);
			}
			right.Normalize();
			Vector cameraUp = Vector.Cross(back, right);

			return new Matrix(
				right.X, cameraUp.X, back.X, 0,
				right.Y, cameraUp.Y, back.Y, 0,
				right.Z, cameraUp.Z, back.Z, 0,
				-Vector.Dot(right, eye), -Vector.Dot(cameraUp, eye), -Vector.Dot(back, eye), 1);
		}

		/// <summary>
		/// Creates a perspective projection; depth runs from 0 at the near plane to 1 at the far
		/// plane.
		/// </summary>
		internal static Matrix CreatePerspective(float fieldOfView, float aspectRatio, float nearPlane,
			float farPlane)
		{
			float yScale = 1.0f / (float)Math.Tan(fieldOfView * 0.5f);
			float xScale = yScale / aspectRatio;
			float depth = nearPlane - farPlane;
			return new Matrix(
				xScale, 0, 0, 0,
				0, yScale, 0, 0,
				0, 0, farPlane / depth, -1,
				0, 0, nearPlane * farPlane / depth, 0);
		}

		/// <summary>
		/// Creates an orthographic projection of a box of the given width and height; depth runs
		/// from 0 at the near plane to 1 at the far plane.
		/// </summary>
		internal static Matrix CreateOrthographic(float width, float height, float nearPlane, float farPlane)
		{
			float depth = nearPlane - farPlane;
			return new Matrix(
				2.0f / width, 0, 0, 0,
				0, 2.0f / height, 0, 0,
				0, 0, 1.0f / depth, 0,
				0, 0, nearPlane / depth, 1);
		}

		public override string ToString()
		{
			return GetType().Name + "(Position=" + Position + ", Target=" + Target + ")";
		}
	}
}
