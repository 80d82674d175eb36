// Stands in for the Android host: EGL 1.0 of javax.microedition.khronos.egl, over the renderer stand-in.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Android.Runtime;

namespace Javax.Microedition.Khronos.Egl
{
	public class EGLDisplay : Java.Lang.Object
	{
	}

	public class EGLSurface : Java.Lang.Object
	{
	}

	/// <summary>
	/// A frame buffer configuration: its attributes and their values.
	/// </summary>
	public class EGLConfig : Java.Lang.Object
	{
		internal EGLConfig(Dictionary<int, int> attributes)
		{
			Attributes = attributes;
		}

		internal Dictionary<int, int> Attributes { get; }
	}

	public class EGLContext : Java.Lang.Object
	{
		private static readonly IEGL egl = new RendererEgl();
		private static int lastHandle;

		public EGLContext()
		{
		}

		internal EGLContext(bool created)
			: base(new IntPtr(Interlocked.Increment(ref lastHandle)), JniHandleOwnership.DoNotTransfer)
		{
		}

		public static IEGL EGL { get { return egl; } }
	}

	public interface IEGL : IJavaObject
	{
	}

	public interface IEGL10 : IEGL
	{
		EGLDisplay EglGetDisplay(Java.Lang.Object nativeDisplay);
		bool EglInitialize(EGLDisplay display, int[] majorMinor);
		bool EglTerminate(EGLDisplay display);
		bool EglChooseConfig(EGLDisplay display, int[] attribList, EGLConfig[] configs, int configSize, int[] numConfig);
		bool EglGetConfigAttrib(EGLDisplay display, EGLConfig config, int attribute, int[] value);
		EGLContext EglCreateContext(EGLDisplay display, EGLConfig config, EGLContext shareContext, int[] attribList);
		EGLSurface EglCreateWindowSurface(EGLDisplay display, EGLConfig config, Java.Lang.Object nativeWindow, int[] attribList);
		bool EglMakeCurrent(EGLDisplay display, EGLSurface draw, EGLSurface read, EGLContext context);
		bool EglSwapBuffers(EGLDisplay display, EGLSurface surface);
		bool EglDestroySurface(EGLDisplay display, EGLSurface surface);
		bool EglDestroyContext(EGLDisplay display, EGLContext context);
		string EglQueryString(EGLDisplay display, int name);
	}

	public abstract class EGL10 : Java.Lang.Object
	{
		public const int EglAlphaSize = 12321;
		public const int EglBlueSize = 12322;
		public const int EglGreenSize = 12323;
		public const int EglRedSize = 12324;
		public const int EglDepthSize = 12325;
		public const int EglStencilSize = 12326;
		public const int EglSamples = 12337;
		public const int EglSampleBuffers = 12338;
		public const int EglNone = 12344;
		public const int EglRenderableType = 12352;
		public const int EglExtensions = 12373;

		public static readonly EGLContext EglNoContext = new EGLContext();
		public static readonly EGLSurface EglNoSurface = new EGLSurface();
	}

	/// <summary>
	/// EGL of a device whose GPU is the renderer stand-in: it offers OpenGL ES 1 and 2 frame
	/// buffers of 8888, 888 and 565 colour, makes contexts and window surfaces, and paces each
	/// buffer swap to a 60 Hz display.
	/// </summary>
	internal sealed class RendererEgl : Java.Lang.Object, IEGL10
	{
		private const int OpenGLESBit = 1;
		private const int OpenGLES2Bit = 4;
		private static readonly TimeSpan FrameTime = TimeSpan.FromSeconds(1.0 / 60);

		private static readonly EGLConfig[] configs =
		{
			Config(8, 8, 8, 8, 24, 8),
			Config(8, 8, 8, 0, 24, 8),
			Config(5, 6, 5, 0, 16, 0),
		};

		private readonly EGLDisplay display = new EGLDisplay();
		private readonly Stopwatch clock = Stopwatch.StartNew();
		private TimeSpan nextFrame;

		private static EGLConfig Config(int red, int green, int blue, int alpha, int depth, int stencil)
		{
			return new EGLConfig(new Dictionary<int, int>
			{
				{ EGL10.EglRedSize, red }, { EGL10.EglGreenSize, green }, { EGL10.EglBlueSize, blue },
				{ EGL10.EglAlphaSize, alpha }, { EGL10.EglDepthSize, depth }, { EGL10.EglStencilSize, stencil },
				{ EGL10.EglSampleBuffers, 0 }, { EGL10.EglSamples, 0 },
				{ EGL10.EglRenderableType, OpenGLESBit | OpenGLES2Bit },
			});
		}

		public EGLDisplay EglGetDisplay(Java.Lang.Object nativeDisplay)
		{
			return display;
		}

		public bool EglInitialize(EGLDisplay display, int[] majorMinor)
		{
			if (majorMinor != null && majorMinor.Length >= 2)
			{
				majorMinor[0] = 1;
				majorMinor[1] = 4;
			}
			return true;
		}

		public bool EglTerminate(EGLDisplay display)
		{
			return true;
		}

		/// <summary>
		/// Answers the configurations that meet every requested attribute: at least the requested
		/// size of each buffer, and every requested client API. An attribute it does not know fails
		/// the call, as EGL_BAD_ATTRIBUTE does.
		/// </summary>
		public bool EglChooseConfig(EGLDisplay display, int[] attribList, EGLConfig[] configs, int configSize, int[] numConfig)
		{
			var matching = new List<EGLConfig>();
			foreach (EGLConfig config in RendererEgl.configs)
			{
				bool matches = true;
				for (int i = 0; attribList != null && i + 1 < attribList.Length && attribList[i] != EGL10.EglNone; i += 2)
				{
					int attribute = attribList[i];
					int wanted = attribList[i + 1];
					if (!config.Attributes.TryGetValue(attribute, out int value))
						return false;
					if (attribute == EGL10.EglRenderableType ? (value & wanted) != wanted : value < wanted)
						matches = false;
				}
				if (matches)
					matching.Add(config);
			}
			int count = configs == null ? matching.Count : Math.Min(matching.Count, configSize);
			for (int i = 0; configs != null && i < count; i++)
				configs[i] = matching[i];
			numConfig[0] = count;
			return true;
		}

		public bool EglGetConfigAttrib(EGLDisplay display, EGLConfig config, int attribute, int[] value)
		{
			if (!config.Attributes.TryGetValue(attribute, out int result))
				return false;
			value[0] = result;
			return true;
		}

		public EGLContext EglCreateContext(EGLDisplay display, EGLConfig config, EGLContext shareContext, int[] attribList)
		{
			// Always succeeds with a new context in this stub, whatever the configuration, share
			// context or attribute list, where EGL can fail and return EglNoContext.
			return new EGLContext(true);
		}

		public EGLSurface EglCreateWindowSurface(EGLDisplay display, EGLConfig config, Java.Lang.Object nativeWindow, int[] attribList)
		{
			return new EGLSurface();
		}

		/// <summary>
		/// Binds nothing in this stub and always succeeds, unlike EGL, which makes the context and
		/// surfaces current on the calling thread.
		/// </summary>
		public bool EglMakeCurrent(EGLDisplay display, EGLSurface draw, EGLSurface read, EGLContext context)
		{
			return true;
		}

		/// <summary>
		/// Nothing is shown here: the call only waits for the next 1/60 s slot, so a swap 5 ms
		/// after the previous one returned sleeps about 11.7 ms.
		/// </summary>
		public bool EglSwapBuffers(EGLDisplay display, EGLSurface surface)
		{
			lock (clock)
			{
				TimeSpan now = clock.Elapsed;
				if (nextFrame > now)
					Thread.Sleep(nextFrame - now);
				nextFrame = (nextFrame > now ? nextFrame : now) + FrameTime;
			}
			return true;
		}

		public bool EglDestroySurface(EGLDisplay display, EGLSurface surface)
		{
			return true;
		}

		public bool EglDestroyContext(EGLDisplay display, EGLContext context)
		{
			return true;
		}

		public string EglQueryString(EGLDisplay display, int name)
		{
			return name == EGL10.EglExtensions ? "EGL_KHR_image EGL_KHR_image_base EGL_KHR_gl_texture_2D_image EGL_KHR_fence_sync EGL_ANDROID_image_native_buffer" : null;
		}
	}
}
