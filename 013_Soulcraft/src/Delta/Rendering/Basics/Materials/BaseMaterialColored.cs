using BralaVan;
using Delta.ContentSystem.Graphics;
using Delta.ContentSystem.Graphics.ShaderFeatures;
using Delta.Utilities.Datatypes;

namespace Delta.Rendering.Basics.Materials
{
	/// <summary>
	/// A material tinted with a blend color whose image can hold several animation frames side
	/// by side, played at AnimationSpeed frames per second.
	/// </summary>
	public class BaseMaterialColored : BaseMaterial
	{
		/// <summary>
		/// Pixels of an image that make up the width of the screen, which gives the screen size
		/// of a material.
		/// </summary>
		public const float PixelsPerScreenWidth = 1024.0f;

		private bool loopAnimation;
		private long animationStartMilliseconds;
		private int stoppedFrame;
		private bool isStopped;
		private float animationSpeed;
		private bool hasAnimationSpeed;

		/// <summary>
		/// Gets or sets the color the image is multiplied with.
		/// </summary>
		public Color BlendColor;

		/// <summary>
		/// Gets or sets the animation speed in frames per second; by default the speed the image
		/// content gives.
		/// </summary>
		public float AnimationSpeed
		{
			get
			{
				if (!hasAnimationSpeed)
				{
					return DiffuseImage != null && DiffuseImage.data != null ? DiffuseImage.AnimationSpeed : 0.0f;
				}
				return animationSpeed;
			}
			set
			{
				animationSpeed = value;
				hasAnimationSpeed = true;
			}
		}

		/// <summary>
		/// Gets whether the animation is playing; an animated image plays until it is stopped.
		/// </summary>
		public bool IsPlaying
		{
			get { return !isStopped && IsAnimated; }
		}

		/// <summary>
		/// Gets the number of animation frames in the image, at least one.
		/// </summary>
		public int AnimationFrameCount
		{
			get
			{
				if (DiffuseImage == null || DiffuseImage.data == null)
				{
					return 1;
				}
				int frames = DiffuseImage.data.NumberOfAnimatedImages;
				return frames > 1 ? frames : 1;
			}
		}

		/// <summary>
		/// Gets whether the image holds more than one frame.
		/// </summary>
		public bool IsAnimated
		{
			get { return AnimationFrameCount > 1; }
		}

		/// <summary>
		/// Gets the frame shown now.
		/// </summary>
		public int CurrentFrame
		{
			get
			{
				int frameCount = AnimationFrameCount;
				if (!IsPlaying || frameCount == 1)
				{
					return stoppedFrame % frameCount;
				}

				float seconds = (Time.Milliseconds - animationStartMilliseconds) / 1000.0f;
				if (seconds < 0)
				{
					return 0;
				}
				int frame = (int)(seconds * AnimationSpeed);
				if (loopAnimation)
				{
					return frame % frameCount;
				}
				return frame < frameCount ? frame : frameCount - 1;
			}
		}

		/// <summary>
		/// Gets the size of the image in pixels; a material without image has no size.
		/// </summary>
		public Size PixelSize
		{
			get { return DiffuseImage != null ? DiffuseImage.PixelSize : Size.Zero; }
		}

		/// <summary>
		/// Gets the size the image has on the screen when its pixels are drawn one to one on a
		/// screen that is PixelsPerScreenWidth pixels wide.
		/// </summary>
		public Size Size
		{
			get { return PixelSize / PixelsPerScreenWidth; }
		}

		public BaseMaterialColored(string imageName)
			: this(new MaterialData { DiffuseMapName = imageName ?? "" })
		{
		}

		public BaseMaterialColored(MaterialData setData)
			: base(setData)
		{
			BlendColor = Color.White;
			loopAnimation = true;
			animationStartMilliseconds = Time.Milliseconds;
		}

		/// <summary>
		/// Plays the animation from its first frame.
		/// </summary>
		public void StartAnimation()
		{
			StartAnimation(true, 0.0f);
		}

		/// <summary>
		/// Plays the animation from its first frame, repeating it or stopping at the last frame.
		/// </summary>
		public void StartAnimation(bool loop)
		{
			StartAnimation(loop, 0.0f);
		}

		/// <summary>
		/// Plays the animation from its first frame after the delay in seconds.
		/// </summary>
		public void StartAnimation(bool loop, float delay)
		{
			loopAnimation = loop;
			animationStartMilliseconds = Time.Milliseconds + (long)(delay * 1000);
			isStopped = false;
		}

		/// <summary>
		/// Stops the animation at the frame shown now.
		/// </summary>
		public void StopAnimation()
		{
			stoppedFrame = CurrentFrame;
			isStopped = true;
		}

		/// <summary>
		/// Stops the animation and shows the given frame.
		/// </summary>
		public void SetAnimationFrame(int frame)
		{
			isStopped = true;
			stoppedFrame = frame < 0 ? 0 : frame;
		}

		/// <summary>
		/// Gets the part of the texture that holds the current frame: the image area split into
		/// AnimationFrameCount columns.
		/// </summary>
		protected Rectangle GetFrameUV()
		{
			Rectangle uv = DiffuseImage != null ? DiffuseImage.uv : Rectangle.One;
			int frameCount = AnimationFrameCount;
			if (frameCount == 1)
			{
				return uv;
			}
			float frameWidth = uv.Width / frameCount;
			return new Rectangle(uv.Left + CurrentFrame * frameWidth, uv.Top, frameWidth, uv.Height);
		}

		/// <summary>
		/// Queues the current frame drawn over the area in screen space, turned by rotation
		/// degrees. Without rotation the part outside the clip area is cut off, texture
		/// coordinates included.
		/// </summary>
		protected void DrawInScreenSpace(Rectangle area, Rectangle clipArea, float rotation)
		{
			// A flipped area (negative width or height) is drawn unflipped with mirrored texture
			// coordinates.
			Rectangle uv = GetFrameUV();
			if (area.XFlipped)
			{
				area.XFlipped = false;
				uv.XFlipped = !uv.XFlipped;
			}
			if (area.YFlipped)
			{
				area.YFlipped = false;
				uv.YFlipped = !uv.YFlipped;
			}

			if (rotation == 0.0f && !Clip(ref area, ref uv, clipArea))
			{
				return;
			}

			ShaderFeatureFlags features = ShaderFeatureFlags.UI2D | ShaderFeatureFlags.ColoredVertices;
			if (DiffuseImage == null)
			{
				features |= ShaderFeatureFlags.NoTexturing;
			}
			var quads = new QuadsDrawCall(DrawLayer, DiffuseImage, this, features, BlendMode, BlendColor, true);
			quads.AddQuad(area, uv, rotation);
			MaterialManager.Instance.Add(quads);
		}

		/// <summary>
		/// Cuts the area down to the clip area and the texture coordinates in the same proportion.
		/// Returns false when nothing is left.
		/// </summary>
		internal static bool Clip(ref Rectangle area, ref Rectangle uv, Rectangle clipArea)
		{
			if (area.Width <= 0 || area.Height <= 0)
			{
				return false;
			}

			float left = area.Left > clipArea.Left ? area.Left : clipArea.Left;
			float top = area.Top > clipArea.Top ? area.Top : clipArea.Top;
			float right = area.Right < clipArea.Right ? area.Right : clipArea.Right;
			float bottom = area.Bottom < clipArea.Bottom ? area.Bottom : clipArea.Bottom;
			if (right <= left || bottom <= top)
			{
				return false;
			}

			float uvPerWidth = uv.Width / area.Width;
			float uvPerHeight = uv.Height / area.Height;
			uv = new Rectangle(uv.Left + (left - area.Left) * uvPerWidth, uv.Top + (top - area.Top) * uvPerHeight,
				(right - left) * uvPerWidth, (bottom - top) * uvPerHeight);
			area = new Rectangle(left, top, right - left, bottom - top);
			return true;
		}
	}
}
