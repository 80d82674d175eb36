/*
 * Wraps an OpenGL texture handle for an Image. LoadData picks a format from the file extension and
 * hands the loading to the abstract LoadNativeData of a platform subclass. It then caches the
 * resulting int handle per filename in AllImageHandles. UpdateData stores that handle in
 * imageHandle, and DisposeData releases it and puts -1 back; -1 is the "not loaded" marker that
 * ImageHandle and MakeSureIsLoaded check before calling Load. When a load fails, LoadFallbackData
 * builds a small checkerboard texture and UpdateData gives it 4x4 opaque metadata.
 */
using System;
using Delta.Utilities.Datatypes;
using Delta.Graphics;
using Delta.InputSystem;
using Delta.Utilities.Helpers;
using BralaVan.Dynamic.Attributes;

namespace Delta.Graphics
{
	/// <summary>
	/// OpenGL Texture wrapper which can load textures and holds an handle.
	/// </summary>
	[Android.Runtime.Preserve(AllMembers = true)]
	internal abstract class BaseOpenGLImage : Image
	{
		#region Constants
		/// <summary>
		/// Edge length in pixels of the fallback checkerboard, and of the size UpdateData reports
		/// after a failed load.
		/// </summary>
		private const int DefaultTextureDimension = 4;
		#endregion Constants

		#region Fields
		/// <summary>
		/// -1 means no texture is held; any other value is the int handle that came in through
		/// UpdateData.
		/// </summary>
		protected int imageHandle = -1;
		protected bool IsSkyCubeMap;
		/// <summary>
		/// These flags are set by LoadData from the file extension before LoadNativeData runs, so a
		/// subclass can read them while it loads.
		/// </summary>
		protected bool IsPvrTexture;
		protected bool IsRgba4Texture;
		protected bool IsPngTexture;
		protected bool IsDdsTexture;
		protected bool IsEtcTexture;
		#endregion Fields

		#region Properties
		public int ImageHandle 
		{ 
			get
			{ 
				// Reading the handle while it is -1 triggers Load, even after an earlier load
				// failed; MakeSureIsLoaded does not retry in that case.
				if (imageHandle == -1)
				{
					Load();
				}
				return imageHandle;
			}
		}
		#endregion Properties

		#region Constructors
		public BaseOpenGLImage(string setContentName)
			: base(setContentName)
		{
		}
		#endregion Constructors

		#region Methods

		#region Protected Methods
		protected override object LoadFallbackData()
		{
			const byte high = 192;
			const byte low = 90;
			// Holds 16 RGB pixels (48 bytes) for a 4x4 texture. Each row alternates the 192 and 90
			// grays and starts with the opposite one from the row before, which gives a
			// checkerboard.
			byte[] rgbData = new byte[] 
			{ 
				high, high, high, low, low, low, high, high, high, low, low, low,
				low, low, low, high, high, high, low, low, low, high, high, high,
				high, high, high, low, low, low, high, high, high, low, low, low,
				low, low, low, high, high, high, low, low, low, high, high, high,
			};
			int textureHandle = 0;
			// Passing false turns off linear filtering, so the checker squares keep hard edges
			// when the texture is stretched.
			CreateTexture2D(rgbData, new Size(DefaultTextureDimension), ref textureHandle, false);
			return textureHandle;
		}

		protected override void UpdateData(object nativeData)
		{
            base.UpdateData(nativeData);
			// nativeData must be a boxed int handle, which is what LoadData, LoadFallbackData and
			// the cache all return.
			imageHandle = (int)nativeData;
			if (data.FailedToLoad)
			{
				// After a failed load the image is described as a 4x4 opaque texture with
				// Rectangle.One for both rectangles, matching the fallback checkerboard.
				data.SetImageMetaData(new Size(DefaultTextureDimension), Utilities.Datatypes.Graphics.BlendMode.Opaque, false, Rectangle.One, Rectangle.One, 0, 0.0f, null);
			}
		}

		protected override void DisposeData(object nativeData)
		{
			// The texture is only released when a handle is held and there is native data.
			// imageHandle goes back to -1 in every case, so the next ImageHandle read loads again.
			if (imageHandle != -1 && nativeData != null)
			{
				DisposeTexture();
			}
			imageHandle = -1;
		}

		/// <summary>
		/// Returns loaded image.
		/// </summary>
		protected override object LoadData(string filename)
		{
			object tempImageHandle = -1;
			// A filename that was loaded before returns its cached handle, so images of the same
			// file share one texture and LoadNativeData runs once per filename.
			if (AllImageHandles.TryGetValue(filename, out tempImageHandle))
			{
				return tempImageHandle;
			}
			// Opaque, Additive and LightEffect blending load without alpha; every other blend mode
			// asks for it.
			bool hasAlpha = data.BlendMode != Utilities.Datatypes.Graphics.BlendMode.Opaque &&
				data.BlendMode != Utilities.Datatypes.Graphics.BlendMode.Additive &&
				data.BlendMode != Utilities.Datatypes.Graphics.BlendMode.LightEffect;
			Size originalSize = PixelSize;
			// Matching is on the exact ending and is case-sensitive, so ".PNG" sets no flag. Files
			// ending in ".atc" count as DDS, and ".etc2" counts as ETC.
			IsPvrTexture = filename.EndsWith(".pvr");
			IsRgba4Texture = filename.EndsWith(".rgba4");
			IsDdsTexture = filename.EndsWith(".dds") || filename.EndsWith(".atc");
			IsPngTexture = filename.EndsWith(".png");
			IsEtcTexture = filename.EndsWith(".etc") || filename.EndsWith(".etc2");
			string pixelFormat = "";
			// The size written back through originalSize and the returned pixel format are not
			// used further in this method.
			object textureHandle = LoadNativeData(filename, hasAlpha, ref originalSize, out pixelFormat);
			// The handle is unboxed to int here, so LoadNativeData must return a boxed int.
			AllImageHandles.Add(filename, (int)textureHandle);
			return textureHandle;
		}
		#endregion Protected Methods

		#region Overriden (Public Methods)
		public override bool HasSameAtlasImage(Image other)
		{
			// Null and images of any other type never match.
			if (other == null || !(other is BaseOpenGLImage))
			{
				return false;
			}
			// Both handles are read through ImageHandle, so either image is loaded first if it is
			// still at -1. Two images of the same file match because LoadData caches handles by
			// filename.
			return ImageHandle == (other as BaseOpenGLImage).ImageHandle;
		}

		public override void MakeSureIsLoaded()
		{
			// Skips images whose load already failed, so repeated calls do not retry them.
			if (imageHandle == -1 && !data.FailedToLoad)
			{
				Load();
			}
		}

		protected abstract void SetTextureParameters(int wrapMode, int magFilterMode, int minFilterMode);

		protected abstract void CreateTexture2D(byte[] rgbData, Size size, ref int textureHandle, bool useLinearFiltering);

		protected abstract void DisposeTexture();

		/// <summary>
		/// Returns the native handle as a boxed int and may update totalImageSize through the ref
		/// parameter.
		/// </summary>
		protected abstract object LoadNativeData(string filename, bool hasAlpha, ref Size totalImageSize, out string pixelFormatUsed);
		#endregion Overriden (Public Methods)

		#endregion Methods

	}
}
