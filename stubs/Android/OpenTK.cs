// Stands in for the Android host: the OpenTK types of Android's OpenTK-1.0 that the engine uses.
using System;
using Android.Content;
using Android.Views;
using OpenTK.Graphics;

namespace OpenTK
{
	public struct ContextHandle : IEquatable<ContextHandle>
	{
		public static readonly ContextHandle Zero = new ContextHandle(IntPtr.Zero);

		public ContextHandle(IntPtr h)
		{
			Handle = h;
		}

		public IntPtr Handle { get; }

		public bool Equals(ContextHandle other) { return Handle == other.Handle; }

		public override bool Equals(object obj) { return obj is ContextHandle other && Equals(other); }

		public override int GetHashCode() { return Handle.GetHashCode(); }
	}

	public class FrameEventArgs : EventArgs
	{
		public FrameEventArgs(double elapsed)
		{
			Time = elapsed;
		}

		public double Time { get; }
	}
}

namespace OpenTK.Platform
{
	public interface IWindowInfo : IDisposable
	{
	}
}

namespace OpenTK.Graphics
{
	[Flags]
	public enum GraphicsContextFlags
	{
		Default = 0,
		Embedded = 4,
	}

	public enum GLVersion
	{
		ES1 = 1,
		ES2 = 2,
	}

	/// <summary>
	/// Bits of each colour channel of a frame buffer.
	/// </summary>
	public struct ColorFormat : IEquatable<ColorFormat>
	{
		public static readonly ColorFormat Empty = new ColorFormat(0);

		public ColorFormat(int bpp)
		{
			switch (bpp)
			{
				case 32: Red = Green = Blue = Alpha = 8; break;
				case 24: Red = Green = Blue = 8; Alpha = 0; break;
				case 16: Red = 5; Green = 6; Blue = 5; Alpha = 0; break;
				default: Red = Green = Blue = Alpha = 0; break;
			}
		}

		public ColorFormat(int red, int green, int blue, int alpha)
		{
			Red = red;
			Green = green;
			Blue = blue;
			Alpha = alpha;
		}

		public int Red { get; }
		public int Green { get; }
		public int Blue { get; }
		public int Alpha { get; }

		public bool Equals(ColorFormat other)
		{
			return Red == other.Red && Green == other.Green && Blue == other.Blue && Alpha == other.Alpha;
		}

		public override bool Equals(object obj) { return obj is ColorFormat other && Equals(other); }

		public override int GetHashCode() { return HashCode.Combine(Red, Green, Blue, Alpha); }

		public override string ToString() { return string.Format("{0} ({1}{2}{3}{4})", Red + Green + Blue + Alpha, Red, Green, Blue, Alpha); }
	}

	public class GraphicsMode
	{
		public GraphicsMode()
		{
		}

		public IntPtr? Index { get; protected set; }
	}

	public interface IGraphicsContext : IDisposable
	{
		bool IsCurrent { get; }
		bool IsDisposed { get; }
		bool VSync { get; set; }
		int SwapInterval { get; set; }
		bool ErrorChecking { get; set; }
		GraphicsMode GraphicsMode { get; }
		void SwapBuffers();
		void MakeCurrent(OpenTK.Platform.IWindowInfo window);
		void Update(OpenTK.Platform.IWindowInfo window);
		void LoadAll();
	}

	public interface IGraphicsContextInternal
	{
		IGraphicsContext Implementation { get; }
		ContextHandle Context { get; }
		IntPtr GetAddress(string function);
		void LoadAll();
	}
}

namespace OpenTK.Platform.Android
{
	/// <summary>
	/// A SurfaceView that renders with OpenGL ES. Deriving views make the context when the surface
	/// comes and run the frames themselves.
	/// </summary>
	public class GameViewBase : SurfaceView
	{
		public GameViewBase(Context context)
			: base(context)
		{
		}

		public IGraphicsContext GraphicsContext { get; set; }

		public int Width { get; set; }

		public int Height { get; set; }

		protected virtual void CreateFrameBuffer()
		{
		}

		public virtual void MakeCurrent()
		{
		}

		public virtual void Run()
		{
		}

		public virtual void Run(double updateRate)
		{
		}

		public virtual void SwapBuffers()
		{
		}

		public virtual void Close()
		{
		}

		protected virtual void OnLoad(EventArgs e)
		{
		}

		protected virtual void OnResize(EventArgs e)
		{
		}

		protected virtual void OnRenderFrame(FrameEventArgs e)
		{
		}
	}
}
