/*
 * Static front end for the active graphics backend. The Factory creates a singleton subclass the
 * first time Instance is read. The static render-state properties cache the current value and call
 * the abstract Switch methods on that instance only when a value changes. A window resize calls
 * ResetDevice, which flags a reset; the next Run then resizes the viewport, forces culling,
 * blending and depth writing to known values, and raises DeviceReset. WasJustResized stays true
 * from ResetDevice until the end of the following Run.
 */
using System;
using System.Linq;
using BralaVan;
using BralaVan.Dynamic;
using BralaVan.Dynamic.Attributes;
using Engine = BralaVan;
using Delta.Graphics;
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Graphics;
using Delta.Utilities.Helpers;

namespace Delta.Graphics
{
	/// <summary>
	/// Graphic is a GraphicModule and is therefore invoked by reflection.
	/// </summary>
	[Singleton]
	[Setting(SettingItems.GraphicModule)]
	[Android.Runtime.Preserve(AllMembers = true)]
	public abstract class Graphic : Engine.Dynamic.DynamicModule, Engine.Dynamic.IGraphic
	{
		#region Fields
		private static Graphic graphic;
		/// <summary>
		/// Starting from a value that matches no blend mode means the first assignment to
		/// ActiveBlendMode always reaches SwitchBlendMode.
		/// </summary>
		private static BlendMode blendModeValue = (BlendMode)(-1); // set to impossible value.

		private static bool depthWriteEnabled = true;
		private static bool isTextureFilteringOnValue = false;
		private static bool isBackFaceCullingOnValue = false;
		private static bool isDepthBufferOnValue = false;

		protected bool needDeviceReset;
		#endregion

		#region Events
		public static event RunDelegate DeviceReset;
		#endregion

		#region Properties
		protected internal static Graphic Instance
		{
			get
			{
				// The instance is created on first access. If the factory yields nothing, a
				// warning is logged and the process exits with code 0.
				if (graphic == null)
				{
					graphic = Factory.Create<Graphic>();
					if (graphic == null)
					{
						Log.Warning(string.Format("The application will quit now because the GraphicModule from Settings.xml (even with fallback) " +
							"cannot be found: {0}. Please make sure that the setting is correct there and we got some working graphic " +
							"module in this directory (Xna, OpenTK, DirectX, etc.)!", Settings.Debug.GraphicModule), false);
						System.Environment.Exit(0);
					}
				}
				return graphic;
			}
		}

		public static bool NeedsYFlip { get; protected set; }

		public static BlendMode ActiveBlendMode
		{
			get
			{
				return blendModeValue;
			}
			set
			{
				if (blendModeValue != value)
				{
					// The stored mode is the one the backend returns, which can differ from the
					// requested value.
					blendModeValue = Instance.SwitchBlendMode(value);
				}
			}
		}

		public static bool DepthWrite
		{
			get
			{
				return depthWriteEnabled;
			}
			set
			{
				if (depthWriteEnabled != value)
				{
					depthWriteEnabled = value;
					Instance.SwitchDepthWrite(depthWriteEnabled);
				}
			}
		}

		public static bool IsTextureFilteringOn
		{
			get
			{
				return isTextureFilteringOnValue;
			}
			set
			{
				// this is checked in here to save performance so everywhere else this could be used.
				if (value != isTextureFilteringOnValue)
				{
					// As with blending, the cached flag takes the backend's result rather than the
					// requested value.
					isTextureFilteringOnValue = Instance.SwitchTextureFiltering(value);
				}
			}
		}

		public static bool IsBackFaceCullingOn
		{
			get
			{
				return isBackFaceCullingOnValue;
			}
			set
			{
				if (value != isBackFaceCullingOnValue)
				{
					isBackFaceCullingOnValue = value;
					Instance.SwitchBackFaceCulling(value);
				}
			}
		}

		public static bool IsDepthBufferOn
		{
			get
			{
				return isDepthBufferOnValue;
			}
			set
			{
				// There is no change check here, so every assignment reaches SwitchDepthBuffer.
				// When the setting forbids a depth buffer, the cached value stays as it was.
				if (Settings.UseDepthBuffer)
				{
					isDepthBufferOnValue = value;
					Instance.SwitchDepthBuffer(value);
				}
				else
				{
					Log.Warning("Unable to switch depth buffer on because Settings does not allow to UseDepthBuffer, please change " +
						"that to true in order to use 3D!", false);
				}
			}
		}

		/// <summary>
		/// We need to ignore the first drawing event which is when the window is set a new resolution.
		/// </summary>
		internal static bool WasJustResized { get; private set; }
		#endregion

		#region Constructors
		protected Graphic(string setName)
			: base(setName, typeof(Application))
		{
			// The module stays marked invalid until the first ResetDevice, which the resize event
			// triggers.
			isValid = false;
			Application.Window.ResizeEvent += ResetDevice;
		}
		#endregion Constructors

		#region Methods

		#region Public Methods
		public virtual void Dispose()
		{
		}
		#endregion Public Methods

		#region Internal Methods
		public void ResetDevice()
		{
			needDeviceReset = true;
			WasJustResized = true; // we need to ignore the first Draw() because that is the resolution reset instead of actual drawing.
			isValid = true;
		}

		public override void Run()
		{
			// The reset runs either after a resize has called ResetDevice or when the Application
			// asks for one.
			if (needDeviceReset || Application.NeedDeviceReset)
			{
				needDeviceReset = false;
				// A viewport with zero width or height leaves the previous viewport size in place.
				if (Application.Window.ViewportPixelWidth > 0 && Application.Window.ViewportPixelHeight > 0)
				{
                    SetViewportSize(Application.Window.ViewportPixelWidth, Application.Window.ViewportPixelHeight);
				}

				// The cache is written directly and the backend is called, so culling is on after
				// every reset whatever the cache held before.
				isBackFaceCullingOnValue = true;
				SwitchBackFaceCulling(isBackFaceCullingOnValue);

				// Switching to Opaque first and then to Translucency makes the backend see a real
				// change. The cache is written directly because the setter would skip an unchanged
				// value.
				SwitchBlendMode(BlendMode.Opaque);
				blendModeValue = BlendMode.Translucency;
				SwitchBlendMode(blendModeValue);

				// The setter ignores unchanged values, so this toggle guarantees that
				// SwitchDepthWrite(true) runs. Starting from true it calls false and then true;
				// starting from false only the second assignment calls through.
				DepthWrite = false; // just set them opposite once each rule because they are static.
				DepthWrite = true;
				SwitchDitheringAndNicestHints(false, false, false);

				if (DeviceReset != null)
				{
					DeviceReset();
				}
			}
			// Cleared at the end of every Run, so WasJustResized is only true between ResetDevice
			// and the end of the next Run.
			WasJustResized = false;
		}

		public virtual void PrepareRendering()
		{
			bool useDepthBuffer = Settings.UseDepthBuffer;

			// This is a non-short-circuit OR. The screen is cleared when the background has any
			// alpha or a depth buffer is in use; a fully transparent background without a depth
			// buffer skips the clear.
			if (Screen.BackgroundColor.AlphaByte != 0 | useDepthBuffer)
			{
				Clear(Screen.BackgroundColor, useDepthBuffer);
			}
		}
		#endregion Internal Methods

		#endregion Methods

		#region Abstract Methods
		/// <summary>
		/// Returns the mode the backend actually set, which ActiveBlendMode stores.
		/// </summary>
		protected abstract BlendMode SwitchBlendMode(BlendMode wishedBlendMode);

		protected abstract void SwitchDepthWrite(bool enabled);

		protected abstract bool SwitchTextureFiltering(bool switchToOn);

		protected abstract void SwitchBackFaceCulling(bool switchToOn);

		protected abstract void SwitchDepthBuffer(bool switchToOn);

		protected abstract void SwitchDitheringAndNicestHints(bool useDithering, bool usePerspectiveCorrection, bool otherHints);

		protected abstract void SetViewportSize(int width, int height);

		protected abstract void Clear(Color clearColor, bool clearDepthBuffer);

		public abstract void Show();
		#endregion Abstract Methods
	}
}
