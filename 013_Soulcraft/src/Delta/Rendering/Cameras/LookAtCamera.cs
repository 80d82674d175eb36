using Delta.InputSystem;
using Delta.Utilities.Datatypes;

namespace Delta.Rendering.Cameras
{
	/// <summary>
	/// Camera at a position looking at a target. While it is not locked, the mouse wheel moves it
	/// toward or away from its target.
	/// </summary>
	public class LookAtCamera : BaseCamera
	{
		/// <summary>
		/// World units the camera moves per unit of mouse wheel movement.
		/// </summary>
		private const float ZoomSpeed = 0.01f;

		/// <summary>
		/// Closest the wheel brings the camera to its target.
		/// </summary>
		private const float MinimumDistance = 0.5f;

		/// <summary>
		/// The point the camera looks at.
		/// </summary>
		protected Vector target;

		/// <summary>
		/// Gets or sets the point the camera looks at.
		/// </summary>
		public override Vector Target
		{
			get { return target; }
			set { target = value; }
		}

		/// <summary>
		/// Gets or sets whether user input is ignored.
		/// </summary>
		public bool IsLocked { get; set; }

		/// <summary>
		/// Gets or sets the distance between position and target; setting it moves the position
		/// along the look direction.
		/// </summary>
		public float Distance
		{
			get { return (Target - Position).Length; }
			set { Position = Target - LookDirection * value; }
		}

		/// <summary>
		/// Creates a camera at the position that looks at the origin.
		/// </summary>
		public LookAtCamera(Vector setPosition)
			: this(setPosition, Vector.Zero)
		{
		}

		/// <summary>
		/// Creates a camera at the position that looks at the target.
		/// </summary>
		public LookAtCamera(Vector setPosition, Vector setTarget)
			: base(setPosition)
		{
			target = setTarget;
			UpdateMatrices();
		}

		/// <summary>
		/// Zooms with the mouse wheel when not locked, then updates the view.
		/// </summary>
		public override void Run()
		{
			if (!IsLocked && Input.ActiveDevice == InputSystem.Devices.DeviceType.Mouse)
			{
				float wheel = Input.Mouse.ScrollWheelDelta;
				if (wheel != 0)
				{
					float newDistance = Distance - wheel * ZoomSpeed;
					Distance = newDistance < MinimumDistance ? MinimumDistance : newDistance;
				}
			}
			base.Run();
		}

		/// <summary>
		/// Applies a changed position or target right away instead of on the next frame.
		/// </summary>
		protected void UpdatePosition()
		{
			UpdateMatrices();
		}
	}
}
