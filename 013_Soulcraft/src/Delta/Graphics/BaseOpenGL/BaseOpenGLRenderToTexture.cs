using Android.Runtime;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.Graphics.BaseOpenGL
{
	/// <summary>
	/// Render target drawn into through an OpenGL frame buffer object with a color texture, a
	/// depth texture or both. The GL objects are made on first use (MakeSureIsLoaded).
	/// </summary>
	[Preserve(AllMembers = true)]
	public abstract class BaseOpenGLRenderToTexture : RenderToTexture
	{
		#region Fields
		protected int fboId = -1;
		protected int textureId = -1;
		protected int depthTextureId = -1;
		#endregion

		#region Properties
		public int ImageHandle
		{
			get
			{
				MakeSureIsLoaded();
				return textureId;
			}
		}

		public int DepthHandle
		{
			get
			{
				MakeSureIsLoaded();
				return depthTextureId;
			}
		}
		#endregion

		#region Constructors
		protected BaseOpenGLRenderToTexture(string setTextureName, Size setSize, bool setHasDepthTexture,
			bool setIsShadowProjected, bool setIsDepthOnly)
			: base(setTextureName, setSize, setHasDepthTexture, setIsShadowProjected, setIsDepthOnly)
		{
		}
		#endregion

		#region Methods
		/// <summary>
		/// Forgets the GL objects of a lost graphics context; they are made again on next use.
		/// </summary>
		public override void Invalidate()
		{
			fboId = -1;
			textureId = -1;
			depthTextureId = -1;
		}

		/// <summary>
		/// OpenGL ES render targets cannot be read back into image files.
		/// </summary>
		public override void WriteToFile()
		{
			Log.Warning("Unable to write render target '" + Name + "' to a file on OpenGL", false);
		}
		#endregion
	}
}
