using System.Collections.Generic;
using BralaVan.Dynamic;
using BralaVan.Dynamic.Attributes;
using Delta.ContentSystem.Graphics;
using Delta.ContentSystem.Graphics.ShaderFeatures;
using Delta.Utilities.Datatypes;

namespace Delta.Graphics
{
	/// <summary>
	/// Shader program of the graphic module, made from shader content. Render runs a delegate
	/// with the shader in use; inside it the Set methods fill the uniforms and geometries are
	/// drawn with it.
	/// </summary>
	[Require(typeof(Graphic))]
	[Setting(SettingItems.GraphicModule, true)]
	public abstract class Shader
	{
		#region Fields
		private static readonly Dictionary<ShaderFeatureFlags, Shader> shadersByFlags = new Dictionary<ShaderFeatureFlags, Shader>();

		protected ShaderData data;
		private readonly Dictionary<ShaderUniformNames, object> uniformHandles = new Dictionary<ShaderUniformNames, object>();
		#endregion

		#region Properties
		public ShaderData Data
		{
			get
			{
				return data;
			}
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Shader from the shader content of the given name.
		/// </summary>
		protected Shader(string setShaderName)
			: this(new ShaderData(setShaderName))
		{
			data.Load();
		}

		/// <summary>
		/// Shader from the shader content with the given features.
		/// </summary>
		protected Shader(ShaderFeatureFlags setShaderFlags)
			: this(new ShaderData(setShaderFlags))
		{
		}

		protected Shader(ShaderData setShaderData)
		{
			data = setShaderData;
		}
		#endregion

		#region Methods
		/// <summary>
		/// The shader with the given features, created once per combination.
		/// </summary>
		public static Shader Create(ShaderFeatureFlags shaderFlags)
		{
			lock (shadersByFlags)
			{
				Shader shader;
				if (!shadersByFlags.TryGetValue(shaderFlags, out shader))
				{
					shader = Factory.Create<Shader>(shaderFlags);
					shadersByFlags.Add(shaderFlags, shader);
				}
				return shader;
			}
		}

		public void Set(ShaderUniformNames name, bool value)
		{
			object handle = GetUniform(name);
			if (handle != null)
				SetUniform(handle, value);
		}

		public void Set(ShaderUniformNames name, float value)
		{
			object handle = GetUniform(name);
			if (handle != null)
				SetUniform(handle, value);
		}

		public void Set(ShaderUniformNames name, Vector value)
		{
			object handle = GetUniform(name);
			if (handle != null)
				SetUniform(handle, value);
		}

		public void Set(ShaderUniformNames name, Matrix value)
		{
			object handle = GetUniform(name);
			if (handle != null)
				SetUniform(handle, ref value);
		}

		public void Set(ShaderUniformNames name, Matrix[] value)
		{
			object handle = GetUniform(name);
			if (handle != null)
				SetUniform(handle, value);
		}

		public void Set(ShaderUniformNames name, Color value)
		{
			object handle = GetUniform(name);
			if (handle != null)
				SetUniform(handle, value);
		}

		public void Set(ShaderUniformNames name, PreciseColor value)
		{
			object handle = GetUniform(name);
			if (handle != null)
				SetUniform(handle, value);
		}

		public void Set(ShaderUniformNames name, Point value)
		{
			object handle = GetUniform(name);
			if (handle != null)
				SetUniform(handle, value);
		}

		public void Set(ShaderUniformNames name, Image value)
		{
			object handle = GetUniform(name);
			if (handle != null)
				SetUniform(handle, value);
		}

		/// <summary>
		/// Binds the depth texture of a render target to the given sampler.
		/// </summary>
		public void SetDepth(ShaderUniformNames name, Image value)
		{
			object handle = GetUniform(name);
			if (handle != null)
				SetUniformDepth(handle, value);
		}

		/// <summary>
		/// Handles are looked up once per name; null for uniforms the shader does not have.
		/// </summary>
		private object GetUniform(ShaderUniformNames name)
		{
			object handle;
			if (!uniformHandles.TryGetValue(name, out handle))
			{
				handle = GetUniformHandle(name);
				uniformHandles.Add(name, handle);
			}
			return handle;
		}

		/// <summary>
		/// Forgets the uniform handles, e.g. after the shader program was made again.
		/// </summary>
		protected void ClearUniformHandles()
		{
			uniformHandles.Clear();
		}

		public override string ToString()
		{
			return GetType().Name + " Name=" + data.Name + ", Flags=" + data.Flags;
		}
		#endregion

		#region Abstract methods
		/// <summary>
		/// Uses the shader for everything the delegate draws; false if the shader is not usable.
		/// </summary>
		public abstract bool Render(RunDelegate renderDelegate);

		protected abstract object GetUniformHandle(ShaderUniformNames name);

		protected abstract void SetUniform(object uniformId, bool value);

		protected abstract void SetUniform(object uniformId, float value);

		protected abstract void SetUniform(object uniformId, Vector value);

		protected abstract void SetUniform(object uniformId, ref Matrix value);

		protected abstract void SetUniform(object uniformId, Matrix[] value);

		protected abstract void SetUniform(object uniformId, Color value);

		protected abstract void SetUniform(object uniformId, PreciseColor value);

		protected abstract void SetUniform(object uniformId, Point value);

		protected abstract void SetUniform(object uniformHandle, Image value);

		protected abstract void SetUniformDepth(object uniformHandle, Image value);
		#endregion
	}
}
