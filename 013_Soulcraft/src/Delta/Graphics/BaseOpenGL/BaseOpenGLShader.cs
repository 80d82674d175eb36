using System.Collections.Generic;
using Android.Runtime;
using Delta.ContentSystem.Graphics;
using Delta.ContentSystem.Graphics.ShaderFeatures;
using Delta.Utilities.Helpers;

namespace Delta.Graphics.BaseOpenGL
{
	/// <summary>
	/// GLSL shader program. The shader content holds the code of both stages in one text; it is
	/// compiled once per stage, with VERTEX_SHADER or FRAGMENT_SHADER defined, on first use.
	/// </summary>
	[Preserve(AllMembers = true)]
	public abstract class BaseOpenGLShader : Shader
	{
		#region Fields
		protected int shaderHandle = -1;
		/// <summary>
		/// Next texture unit for a sampler uniform, counted from 0 again in each Render.
		/// </summary>
		protected int nextFreeSampler;
		private readonly Dictionary<string, int> attributeLocations = new Dictionary<string, int>();
		#endregion

		#region Properties
		/// <summary>
		/// Handle of the linked program, -1 if the code does not compile or link.
		/// </summary>
		public int ShaderHandle
		{
			get
			{
				if (shaderHandle == -1)
					CreateShaderProgram();
				return shaderHandle;
			}
		}
		#endregion

		#region Constructors
		protected BaseOpenGLShader(string setShaderName)
			: base(setShaderName)
		{
		}

		protected BaseOpenGLShader(ShaderFeatureFlags setShaderFlags)
			: base(setShaderFlags)
		{
		}

		protected BaseOpenGLShader(ShaderData setShaderData)
			: base(setShaderData)
		{
		}
		#endregion

		#region Methods
		/// <summary>
		/// Location of the named vertex attribute, -1 if the program has none.
		/// </summary>
		internal int GetAttribute(string name)
		{
			int location;
			if (!attributeLocations.TryGetValue(name, out location))
			{
				location = ShaderHandle == -1 ? -1 : GetAttribLocation(name);
				attributeLocations.Add(name, location);
			}
			return location;
		}

		/// <summary>
		/// Drops the program handle without deleting it, for a lost graphics context; the program
		/// is made again on next use.
		/// </summary>
		public void InvalidateNative()
		{
			shaderHandle = -1;
			attributeLocations.Clear();
			ClearUniformHandles();
		}

		private void CreateShaderProgram()
		{
			int vertexShader = -1;
			int fragmentShader = -1;
			if (!CompileShader(true, "#define VERTEX_SHADER\n" + data.ShaderCode, ref vertexShader))
			{
				Log.Warning("Failed to compile vertex shader of '" + data.Name + "': " + GetShaderErrorLog(vertexShader, true), false);
				return;
			}
			if (!CompileShader(false, "#define FRAGMENT_SHADER\n" + data.ShaderCode, ref fragmentShader))
			{
				Log.Warning("Failed to compile fragment shader of '" + data.Name + "': " + GetShaderErrorLog(fragmentShader, true), false);
				return;
			}
			shaderHandle = CreateProgram(vertexShader, fragmentShader);
			if (!LinkProgram())
			{
				Log.Warning("Failed to link shader '" + data.Name + "': " + GetProgramErrorLog(), false);
				DeleteProgram();
				shaderHandle = -1;
			}
			attributeLocations.Clear();
			ClearUniformHandles();
		}
		#endregion

		#region Abstract methods
		protected abstract bool CompileShader(bool isVertexShader, string shaderCode, ref int shader);

		protected abstract string GetShaderErrorLog(int shader, bool killShader);

		protected abstract int CreateProgram(int vertexShader, int fragmentShader);

		protected abstract bool LinkProgram();

		protected abstract void UseProgram();

		protected abstract string GetProgramErrorLog();

		protected abstract void DeleteProgram();

		protected abstract int GetAttribLocation(string name);
		#endregion
	}
}
