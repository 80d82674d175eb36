using BralaVan.Dynamic;
using Delta.InputSystem;

namespace Delta.Rendering.Cameras
{
	/// <summary>
	/// Runs the current camera once per frame, so the screen projects with its view.
	/// </summary>
	public class CameraManager : DynamicModule
	{
		private static CameraManager instance;

		/// <summary>
		/// Gets the camera manager, creating it on first use.
		/// </summary>
		public static CameraManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new CameraManager();
				}
				return instance;
			}
		}

		private CameraManager()
			: base("CameraManager", typeof(Input))
		{
		}

		/// <summary>
		/// Runs the current camera, which hands its view and projection to the screen again.
		/// </summary>
		public override void Run()
		{
			if (BaseCamera.Current != null)
			{
				BaseCamera.Current.Run();
			}
		}
	}
}
