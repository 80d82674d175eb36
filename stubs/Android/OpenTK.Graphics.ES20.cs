// Stands in for the Android host: OpenGL ES 2.0 (OpenTK.Graphics.ES20) on a renderer stand-in that draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace OpenTK.Graphics.ES20
{
	public enum All
	{
		NoError = 0,
		Triangles = 4,
		TriangleStrip = 5,
		Lequal = 515,
		Front = 1028,
		Back = 1029,
		FrontAndBack = 1032,
		CullFace = 2884,
		DepthTest = 2929,
		Viewport = 2978,
		Blend = 3042,
		ScissorBox = 3088,
		ScissorTest = 3089,
		UnpackAlignment = 3317,
		PackAlignment = 3333,
		MaxTextureSize = 3379,
		Texture2D = 3553,
		UnsignedByte = 5121,
		UnsignedShort = 5123,
		UnsignedInt = 5125,
		Float = 5126,
		DepthComponent = 6402,
		Alpha = 6406,
		Rgb = 6407,
		Rgba = 6408,
		Luminance = 6409,
		LuminanceAlpha = 6410,
		Vendor = 7936,
		Renderer = 7937,
		Version = 7938,
		Extensions = 7939,
		Nearest = 9728,
		Linear = 9729,
		NearestMipmapNearest = 9984,
		LinearMipmapNearest = 9985,
		TextureMagFilter = 10240,
		TextureMinFilter = 10241,
		TextureWrapS = 10242,
		TextureWrapT = 10243,
		Repeat = 10497,
		UnsignedShort4444 = 32819,
		TextureBinding2D = 32873,
		ClampToEdge = 33071,
		CompressedRgbS3tcDxt1Ext = 33776,
		CompressedRgbaS3tcDxt3Ext = 33778,
		CompressedRgbaS3tcDxt5Ext = 33779,
		Texture0 = 33984,
		ActiveTexture = 34016,
		MaxRenderbufferSize = 34024,
		TextureCubeMap = 34067,
		TextureCubeMapPositiveX = 34069,
		AtcRgbaInterpolatedAlphaAmd = 34798,
		MaxVertexAttribs = 34921,
		MaxTextureImageUnits = 34930,
		ArrayBuffer = 34962,
		ElementArrayBuffer = 34963,
		ArrayBufferBinding = 34964,
		ElementArrayBufferBinding = 34965,
		StreamDraw = 35040,
		StaticDraw = 35044,
		DynamicDraw = 35048,
		FragmentShader = 35632,
		VertexShader = 35633,
		ShaderType = 35663,
		CompileStatus = 35713,
		LinkStatus = 35714,
		ValidateStatus = 35715,
		InfoLogLength = 35716,
		AttachedShaders = 35717,
		ActiveUniforms = 35718,
		ActiveAttributes = 35721,
		ShadingLanguageVersion = 35724,
		CurrentProgram = 35725,
		CompressedRgbPvrtc4Bppv1Img = 35840,
		CompressedRgbPvrtc2Bppv1Img = 35841,
		CompressedRgbaPvrtc4Bppv1Img = 35842,
		AtcRgbAmd = 35986,
		AtcRgbaExplicitAlphaAmd = 35987,
		FramebufferBinding = 36006,
		RenderbufferBinding = 36007,
		FramebufferComplete = 36053,
		FramebufferIncompleteAttachment = 36054,
		FramebufferIncompleteMissingAttachment = 36055,
		FramebufferIncompleteDimensions = 36057,
		FramebufferUnsupported = 36061,
		ColorAttachment0 = 36064,
		DepthAttachment = 36096,
		Framebuffer = 36160,
		Renderbuffer = 36161,
		Etc1Rgb8Oes = 36196,
	}

	[Flags]
	public enum ClearBufferMask
	{
		DepthBufferBit = 256,
		StencilBufferBit = 1024,
		ColorBufferBit = 16384,
	}

	public enum ArbDrawBuffers
	{
	}

	/// <summary>
	/// OpenGL ES 2.0 on a renderer stand-in. It hands out object names, keeps the state that
	/// queries read back (bindings, viewport, enabled capabilities, texture sizes, framebuffer
	/// attachments, shader sources, attribute and uniform locations), answers every status query
	/// as a working driver does, and draws nothing.
	/// </summary>
	public static class GL
	{
		private sealed class ShaderObject
		{
			public All Type;
			public string Source = "";
			public bool Compiled;
		}

		private sealed class ProgramObject
		{
			public readonly List<int> Shaders = new List<int>();
			public readonly Dictionary<string, int> BoundAttributes = new Dictionary<string, int>();
			public Dictionary<string, int> Attributes = new Dictionary<string, int>();
			public Dictionary<string, int> Uniforms = new Dictionary<string, int>();
			public bool Linked;
		}

		private static readonly object sync = new object();
		private static readonly Regex declaration = new Regex(@"\b(attribute|uniform)\s+(?:(?:lowp|mediump|highp)\s+)?\w+\s+([^;]+);");
		private static readonly Dictionary<int, (int Width, int Height)> textures = new Dictionary<int, (int, int)>();
		private static readonly Dictionary<int, (int Width, int Height)> renderbuffers = new Dictionary<int, (int, int)>();
		private static readonly Dictionary<int, Dictionary<All, (bool IsTexture, int Name)>> framebuffers = new Dictionary<int, Dictionary<All, (bool, int)>>();
		private static readonly HashSet<int> buffers = new HashSet<int>();
		private static readonly Dictionary<int, ShaderObject> shaders = new Dictionary<int, ShaderObject>();
		private static readonly Dictionary<int, ProgramObject> programs = new Dictionary<int, ProgramObject>();
		private static readonly Dictionary<All, int> bindings = new Dictionary<All, int>();
		private static readonly HashSet<All> enabled = new HashSet<All>();
		private static readonly int[] viewport = new int[4];
		private static readonly int[] scissor = new int[4];
		private static int lastTexture, lastBuffer, lastFramebuffer, lastRenderbuffer, lastShaderOrProgram;
		private static int activeTexture, currentProgram;

		#region Queries
		public static string GetString(All name)
		{
			switch (name)
			{
				case All.Vendor: return "Android host";
				case All.Renderer: return "Renderer stand-in";
				case All.Version: return "OpenGL ES 2.0";
				case All.ShadingLanguageVersion: return "OpenGL ES GLSL ES 1.00";
				case All.Extensions:
					return "GL_OES_depth_texture GL_OES_packed_depth_stencil GL_OES_rgb8_rgba8 GL_OES_element_index_uint " +
						"GL_OES_texture_npot GL_OES_compressed_ETC1_RGB8_texture GL_EXT_texture_format_BGRA8888";
				default: return null;
			}
		}

		/// <summary>
		/// Always NoError in this stub, even after a call GL would reject, so no error ever shows
		/// here.
		/// </summary>
		public static All GetError()
		{
			return All.NoError;
		}

		public static void GetInteger(All pname, int[] data)
		{
			lock (sync)
			{
				switch (pname)
				{
					case All.Viewport: Array.Copy(viewport, data, 4); return;
					case All.ScissorBox: Array.Copy(scissor, data, 4); return;
				}
				data[0] = GetIntegerValue(pname);
			}
		}

		public static void GetInteger(All pname, out int data)
		{
			lock (sync)
				data = pname == All.Viewport ? viewport[0] : pname == All.ScissorBox ? scissor[0] : GetIntegerValue(pname);
		}

		private static int GetIntegerValue(All pname)
		{
			switch (pname)
			{
				case All.MaxTextureSize:
				case All.MaxRenderbufferSize: return 4096;
				case All.MaxVertexAttribs: return 16;
				case All.MaxTextureImageUnits: return 8;
				case All.ActiveTexture: return (int)All.Texture0 + activeTexture;
				case All.CurrentProgram: return currentProgram;
				case All.TextureBinding2D: return Bound(All.Texture2D);
				case All.ArrayBufferBinding: return Bound(All.ArrayBuffer);
				case All.ElementArrayBufferBinding: return Bound(All.ElementArrayBuffer);
				case All.FramebufferBinding: return Bound(All.Framebuffer);
				case All.RenderbufferBinding: return Bound(All.Renderbuffer);
				// A query this switch does not know reads 0 here, where GL raises GL_INVALID_ENUM
				// and leaves the data unchanged.
				default: return 0;
			}
		}

		private static int Bound(All target)
		{
			return bindings.TryGetValue(target, out int name) ? name : 0;
		}

		public static bool IsEnabled(All cap)
		{
			lock (sync)
				return enabled.Contains(cap);
		}
		#endregion

		#region State
		public static void Viewport(int x, int y, int width, int height)
		{
			lock (sync)
			{
				viewport[0] = x; viewport[1] = y; viewport[2] = width; viewport[3] = height;
			}
		}

		public static void Scissor(int x, int y, int width, int height)
		{
			lock (sync)
			{
				scissor[0] = x; scissor[1] = y; scissor[2] = width; scissor[3] = height;
			}
		}

		public static void Enable(All cap)
		{
			lock (sync)
				enabled.Add(cap);
		}

		public static void Disable(All cap)
		{
			lock (sync)
				enabled.Remove(cap);
		}

		/// <summary>
		/// These calls keep no state and draw nothing in this stub, so cleared colour, masks, depth
		/// and blend settings are never applied.
		/// </summary>
		public static void ClearColor(float red, float green, float blue, float alpha) { }
		public static void Clear(ClearBufferMask mask) { }
		public static void ColorMask(bool red, bool green, bool blue, bool alpha) { }
		public static void DepthMask(bool flag) { }
		public static void DepthFunc(All func) { }
		public static void CullFace(All mode) { }
		public static void BlendFunc(All sfactor, All dfactor) { }
		public static void PixelStore(All pname, int param) { }
		public static void Flush() { }
		public static void Finish() { }

		/// <summary>
		/// Only the unit is kept here: texture bindings stay one per target, not one per unit as in
		/// GL, so binding a texture on unit 1 replaces what unit 0 reads back.
		/// </summary>
		public static void ActiveTexture(All texture)
		{
			lock (sync)
				activeTexture = texture - All.Texture0;
		}
		#endregion

		#region Textures
		public static void GenTextures(int n, out int textures)
		{
			var names = new int[1];
			GenTextures(n, names);
			textures = names[0];
		}

		public static void GenTextures(int n, int[] names)
		{
			lock (sync)
				for (int i = 0; i < n; i++)
				{
					names[i] = ++lastTexture;
					textures[names[i]] = (0, 0);
				}
		}

		public static void DeleteTextures(int n, ref int textures)
		{
			DeleteTextures(n, new[] { textures });
		}

		public static void DeleteTextures(int n, int[] names)
		{
			lock (sync)
				for (int i = 0; i < n; i++)
				{
					textures.Remove(names[i]);
					if (Bound(All.Texture2D) == names[i])
						bindings[All.Texture2D] = 0;
				}
		}

		public static void BindTexture(All target, int texture)
		{
			lock (sync)
			{
				bindings[target] = texture;
				if (texture != 0 && !textures.ContainsKey(texture))
					textures[texture] = (0, 0);
			}
		}

		public static void TexParameter(All target, All pname, int param) { }
		public static void TexParameter(All target, All pname, float param) { }
		public static void GenerateMipmap(All target) { }

		public static void TexImage2D(All target, int level, int internalformat, int width, int height, int border, All format, All type, IntPtr pixels)
		{
			SetTextureSize(target, level, width, height);
		}

		public static void TexImage2D<T>(All target, int level, int internalformat, int width, int height, int border, All format, All type, T[] pixels) where T : struct
		{
			SetTextureSize(target, level, width, height);
		}

		public static void TexImage2D<T>(All target, int level, int internalformat, int width, int height, int border, All format, All type, ref T pixels) where T : struct
		{
			SetTextureSize(target, level, width, height);
		}

		public static void CompressedTexImage2D(All target, int level, All internalformat, int width, int height, int border, int imageSize, IntPtr data)
		{
			SetTextureSize(target, level, width, height);
		}

		/// <summary>
		/// Only the level 0 size is kept and the pixels are dropped; a cube face, e.g.
		/// TextureCubeMapPositiveX + 2, sizes the texture bound to TextureCubeMap.
		/// </summary>
		private static void SetTextureSize(All target, int level, int width, int height)
		{
			if (level != 0)
				return;
			lock (sync)
			{
				int texture = Bound(target >= All.TextureCubeMapPositiveX && target < All.TextureCubeMapPositiveX + 6 ? All.TextureCubeMap : target);
				if (texture != 0)
					textures[texture] = (width, height);
			}
		}

		/// <summary>
		/// Always gives zeros in this stub, unlike GL, which reads the framebuffer's pixels.
		/// </summary>
		public static void ReadPixels<T>(int x, int y, int width, int height, All format, All type, T[] pixels) where T : struct
		{
			Array.Clear(pixels, 0, pixels.Length);
		}
		#endregion

		#region Buffers and drawing
		public static void GenBuffers(int n, out int buffers)
		{
			var names = new int[1];
			GenBuffers(n, names);
			buffers = names[0];
		}

		public static void GenBuffers(int n, int[] names)
		{
			lock (sync)
				for (int i = 0; i < n; i++)
				{
					names[i] = ++lastBuffer;
					buffers.Add(names[i]);
				}
		}

		public static void DeleteBuffers(int n, ref int buffers)
		{
			DeleteBuffers(n, new[] { buffers });
		}

		public static void DeleteBuffers(int n, int[] names)
		{
			lock (sync)
				for (int i = 0; i < n; i++)
				{
					buffers.Remove(names[i]);
					foreach (All target in new[] { All.ArrayBuffer, All.ElementArrayBuffer })
						if (Bound(target) == names[i])
							bindings[target] = 0;
				}
		}

		public static void BindBuffer(All target, int buffer)
		{
			lock (sync)
			{
				bindings[target] = buffer;
				if (buffer != 0)
					buffers.Add(buffer);
			}
		}

		public static void BufferData(All target, IntPtr size, IntPtr data, All usage) { }
		public static void BufferData<T>(All target, IntPtr size, T[] data, All usage) where T : struct { }
		public static void BufferSubData(All target, IntPtr offset, IntPtr size, IntPtr data) { }
		public static void BufferSubData<T>(All target, IntPtr offset, IntPtr size, T[] data) where T : struct { }
		public static void EnableVertexAttribArray(int index) { }
		public static void DisableVertexAttribArray(int index) { }
		public static void VertexAttribPointer(int index, int size, All type, bool normalized, int stride, IntPtr ptr) { }
		public static void DrawArrays(All mode, int first, int count) { }
		public static void DrawElements(All mode, int count, All type, IntPtr indices) { }
		#endregion

		#region Framebuffers and renderbuffers
		public static void GenFramebuffers(int n, out int framebuffers)
		{
			lock (sync)
			{
				framebuffers = ++lastFramebuffer;
				GL.framebuffers[framebuffers] = new Dictionary<All, (bool, int)>();
			}
		}

		public static void DeleteFramebuffers(int n, ref int framebuffers)
		{
			lock (sync)
			{
				GL.framebuffers.Remove(framebuffers);
				if (Bound(All.Framebuffer) == framebuffers)
					bindings[All.Framebuffer] = 0;
			}
		}

		public static void BindFramebuffer(All target, int framebuffer)
		{
			lock (sync)
			{
				bindings[target] = framebuffer;
				if (framebuffer != 0 && !framebuffers.ContainsKey(framebuffer))
					framebuffers[framebuffer] = new Dictionary<All, (bool, int)>();
			}
		}

		public static void FramebufferTexture2D(All target, All attachment, All textarget, int texture, int level)
		{
			Attach(target, attachment, true, texture);
		}

		public static void FramebufferRenderbuffer(All target, All attachment, All renderbuffertarget, int renderbuffer)
		{
			Attach(target, attachment, false, renderbuffer);
		}

		private static void Attach(All target, All attachment, bool isTexture, int name)
		{
			lock (sync)
			{
				if (!framebuffers.TryGetValue(Bound(target), out Dictionary<All, (bool, int)> attachments))
					return;
				if (name == 0)
					attachments.Remove(attachment);
				else
					attachments[attachment] = (isTexture, name);
			}
		}

		/// <summary>
		/// The window's own framebuffer is always complete. A framebuffer object is complete when
		/// it has an attachment and all its attachments have one non-empty size.
		/// </summary>
		public static All CheckFramebufferStatus(All target)
		{
			lock (sync)
			{
				if (!framebuffers.TryGetValue(Bound(target), out Dictionary<All, (bool IsTexture, int Name)> attachments))
					return All.FramebufferComplete;
				if (attachments.Count == 0)
					return All.FramebufferIncompleteMissingAttachment;
				var sizes = new List<(int Width, int Height)>();
				foreach ((bool IsTexture, int Name) attached in attachments.Values)
				{
					var images = attached.IsTexture ? textures : renderbuffers;
					if (!images.TryGetValue(attached.Name, out (int Width, int Height) size) || size.Width == 0 || size.Height == 0)
						return All.FramebufferIncompleteAttachment;
					sizes.Add(size);
				}
				// For a 256x256 texture and a 256x128 renderbuffer the sizes differ, so this gives
				// IncompleteDimensions; formats are never checked, so unlike GL any internal
				// format counts as renderable.
				return sizes.Distinct().Count() == 1 ? All.FramebufferComplete : All.FramebufferIncompleteDimensions;
			}
		}

		public static void GenRenderbuffers(int n, out int renderbuffers)
		{
			lock (sync)
			{
				renderbuffers = ++lastRenderbuffer;
				GL.renderbuffers[renderbuffers] = (0, 0);
			}
		}

		public static void DeleteRenderbuffers(int n, ref int renderbuffers)
		{
			// The binding is left on the deleted name in this stub, unlike GL, which unbinds a
			// bound renderbuffer it deletes and detaches it from the bound framebuffer.
			lock (sync)
				GL.renderbuffers.Remove(renderbuffers);
		}

		public static void BindRenderbuffer(All target, int renderbuffer)
		{
			lock (sync)
				bindings[target] = renderbuffer;
		}

		public static void RenderbufferStorage(All target, All internalformat, int width, int height)
		{
			lock (sync)
			{
				int renderbuffer = Bound(target);
				if (renderbuffer != 0)
					renderbuffers[renderbuffer] = (width, height);
			}
		}
		#endregion

		#region Shaders and programs
		public static int CreateShader(All type)
		{
			lock (sync)
			{
				shaders[++lastShaderOrProgram] = new ShaderObject { Type = type };
				return lastShaderOrProgram;
			}
		}

		public static void ShaderSource(int shader, string source)
		{
			lock (sync)
				if (shaders.TryGetValue(shader, out ShaderObject shaderObject))
					shaderObject.Source = source ?? "";
		}

		public static void CompileShader(int shader)
		{
			// Every source compiles here, even an empty or broken one, and the info log stays
			// empty, unlike GL, which can fail the compile.
			lock (sync)
				if (shaders.TryGetValue(shader, out ShaderObject shaderObject))
					shaderObject.Compiled = true;
		}

		public static void GetShader(int shader, All pname, out int @params)
		{
			lock (sync)
			{
				shaders.TryGetValue(shader, out ShaderObject shaderObject);
				@params = pname switch
				{
					All.CompileStatus => shaderObject != null && shaderObject.Compiled ? 1 : 0,
					All.ShaderType => shaderObject == null ? 0 : (int)shaderObject.Type,
					_ => 0,
				};
			}
		}

		public static string GetShaderInfoLog(int shader)
		{
			return "";
		}

		public static void DeleteShader(int shader)
		{
			// Removed at once in this stub, unlike GL, which keeps a shader still attached to a
			// program until it is detached, so a later link here skips it.
			lock (sync)
				shaders.Remove(shader);
		}

		public static int CreateProgram()
		{
			lock (sync)
			{
				programs[++lastShaderOrProgram] = new ProgramObject();
				return lastShaderOrProgram;
			}
		}

		public static void AttachShader(int program, int shader)
		{
			lock (sync)
				if (programs.TryGetValue(program, out ProgramObject programObject) && !programObject.Shaders.Contains(shader))
					programObject.Shaders.Add(shader);
		}

		public static void DetachShader(int program, int shader)
		{
			lock (sync)
				if (programs.TryGetValue(program, out ProgramObject programObject))
					programObject.Shaders.Remove(shader);
		}

		public static void BindAttribLocation(int program, int index, string name)
		{
			lock (sync)
				if (programs.TryGetValue(program, out ProgramObject programObject))
					programObject.BoundAttributes[name] = index;
		}

		/// <summary>
		/// Links the program: every attribute and uniform its shaders declare gets a location.
		/// Attributes keep a location bound before linking and take the lowest free ones otherwise;
		/// uniforms are numbered in order of declaration, an array taking one location an element.
		/// </summary>
		public static void LinkProgram(int program)
		{
			// Linking always succeeds here, even with no shaders, and every declared variable gets
			// a location whether used or not, unlike GL, which drops inactive ones. E.g. "uniform
			// mat4 bones[3];" gives bones and bones[0] location 0, bones[1] 1, bones[2] 2.
			lock (sync)
			{
				if (!programs.TryGetValue(program, out ProgramObject programObject))
					return;
				var attributes = new List<string>();
				var uniforms = new Dictionary<string, int>();
				foreach (int shader in programObject.Shaders)
				{
					if (!shaders.TryGetValue(shader, out ShaderObject shaderObject))
						continue;
					foreach (Match match in declaration.Matches(shaderObject.Source))
						foreach (string declared in match.Groups[2].Value.Split(','))
						{
							Match variable = Regex.Match(declared, @"^\s*(\w+)\s*(?:\[\s*(\d+)\s*\])?");
							string name = variable.Groups[1].Value;
							if (match.Groups[1].Value == "attribute")
							{
								if (!attributes.Contains(name))
									attributes.Add(name);
							}
							else if (!uniforms.ContainsKey(name))
								uniforms[name] = variable.Groups[2].Success ? int.Parse(variable.Groups[2].Value) : 0;
						}
				}
				programObject.Attributes = new Dictionary<string, int>();
				var used = new HashSet<int>();
				foreach (string name in attributes)
					if (programObject.BoundAttributes.TryGetValue(name, out int bound))
					{
						programObject.Attributes[name] = bound;
						used.Add(bound);
					}
				int next = 0;
				foreach (string name in attributes)
					if (!programObject.Attributes.ContainsKey(name))
					{
						while (used.Contains(next))
							next++;
						programObject.Attributes[name] = next;
						used.Add(next);
					}
				programObject.Uniforms = new Dictionary<string, int>();
				int location = 0;
				foreach (KeyValuePair<string, int> uniform in uniforms)
				{
					if (uniform.Value == 0)
						programObject.Uniforms[uniform.Key] = location++;
					else
						for (int i = 0; i < uniform.Value; i++)
						{
							if (i == 0)
								programObject.Uniforms[uniform.Key] = location;
							programObject.Uniforms[uniform.Key + "[" + i + "]"] = location++;
						}
				}
				programObject.Linked = true;
			}
		}

		public static void GetProgram(int program, All pname, out int @params)
		{
			lock (sync)
			{
				programs.TryGetValue(program, out ProgramObject programObject);
				@params = programObject == null ? 0 : pname switch
				{
					All.LinkStatus => programObject.Linked ? 1 : 0,
					All.ValidateStatus => programObject.Linked ? 1 : 0,
					All.AttachedShaders => programObject.Shaders.Count,
					All.ActiveAttributes => programObject.Attributes.Count,
					All.ActiveUniforms => programObject.Uniforms.Keys.Count(name => !name.EndsWith("]")),
					_ => 0,
				};
			}
		}

		public static string GetProgramInfoLog(int program)
		{
			return "";
		}

		public static void ValidateProgram(int program) { }

		public static void UseProgram(int program)
		{
			lock (sync)
				currentProgram = program;
		}

		public static void DeleteProgram(int program)
		{
			// Removed at once here and the current program reset to 0, unlike GL, which keeps a
			// program in use until it is replaced and only then deletes it.
			lock (sync)
			{
				programs.Remove(program);
				if (currentProgram == program)
					currentProgram = 0;
			}
		}

		public static int GetAttribLocation(int program, string name)
		{
			lock (sync)
				return programs.TryGetValue(program, out ProgramObject programObject) && programObject.Attributes.TryGetValue(name, out int location) ? location : -1;
		}

		public static int GetUniformLocation(int program, string name)
		{
			lock (sync)
				return programs.TryGetValue(program, out ProgramObject programObject) && programObject.Uniforms.TryGetValue(name, out int location) ? location : -1;
		}

		/// <summary>
		/// Uniform values are dropped in this stub, where GL would keep them in the program.
		/// </summary>
		public static void Uniform1(int location, int x) { }
		public static void Uniform1(int location, float x) { }
		public static void Uniform2(int location, float x, float y) { }
		public static void Uniform3(int location, float x, float y, float z) { }
		public static void Uniform4(int location, float x, float y, float z, float w) { }
		public static void Uniform1(int location, int count, float[] value) { }
		public static void Uniform3(int location, int count, float[] value) { }
		public static void Uniform4(int location, int count, float[] value) { }
		public static void UniformMatrix4(int location, int count, bool transpose, float[] value) { }
		public static void UniformMatrix4(int location, int count, bool transpose, ref float value) { }
		#endregion
	}
}
