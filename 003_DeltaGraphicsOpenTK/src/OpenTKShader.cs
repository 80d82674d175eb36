namespace Delta.Graphics.OpenTK
{
    using global::OpenTK.Graphics.OpenGL;
    using BralaVan;
    using Delta.Graphics.BaseOpenGL;
    using Delta.Utilities.Datatypes;
    using Delta.ContentSystem.Graphics;
    using Delta.Utilities.Helpers;
    using Delta.ContentSystem.Graphics.ShaderFeatures;
    using BralaVan.Dynamic;

    /// <summary>
    /// OpenGL shader
    /// </summary>
    internal class OpenTKShader : BaseOpenGLShader
    {
        /// <summary>
        /// Static because the active texture unit is context-wide, not per shader. It is cached to
        /// skip redundant ActiveTexture calls. Code that changes the active unit elsewhere must
        /// keep this in step, or a later bind may go to the wrong unit.
        /// </summary>
        private static TextureUnit lastActiveTextureUnit = TextureUnit.Texture0;

        /// <summary>
        /// Initializes a new instance of the OpenTKShader class.
        /// Load Shader based on shaderNameOrShaderCode with default feature flags.
        /// </summary>
        /// <param name="setShaderName">Name of the shader.</param>
        public OpenTKShader(string setShaderName)
            : base(setShaderName)
        {
        }

        /// <summary>
        /// Initializes a new instance of the OpenTKShader class.
        /// Create virtual shader based on setShaderFlags. (Won't be stored or reloadable)
        /// </summary>
        /// <param name="setShaderFlags">A set of ShaderFeatures.</param>
        public OpenTKShader(ShaderFeatureFlags setShaderFlags)
            : base(setShaderFlags)
        {
        }

        /// <summary>
        /// Initializes a new instance of the OpenTKShader class.
        /// Create procedural shader based on shaderData with default feature flags.
        /// Shader wont be reloadable.
        /// </summary>
        /// <param name="setShaderData">The shader content (only shader structure).</param>
        public OpenTKShader(ShaderData setShaderData)
            : base(setShaderData)
        {
        }

        /// <summary>
        /// Compile a custom shader
        /// </summary>
        /// <param name="isVertexShader">Flag whether it's a vertex shader</param>
        /// <param name="shaderCode">Shader code</param>
        /// <param name="shader">Handle to the shader</param>
        /// <returns>True if successful</returns>
        protected override bool CompileShader(bool isVertexShader, string shaderCode, ref int shader)
        {
            if (OpenTKGraphic.Device == null)
            {
                throw new System.NotSupportedException("OpenTKShader(" + data.Name + ") cannot be used when OpenTKGraphic has not been initialized!\nThere must be something wrong with creating the graphic device: " + Settings.Debug.GraphicModule);
            }

            shader = GL.CreateShader(isVertexShader ? ShaderType.VertexShader : ShaderType.FragmentShader);
            // Passing the exact length means the source needs no terminator.
            int holdLength = shaderCode.Length;
            GL.ShaderSource(shader, 1, new[] { shaderCode }, ref holdLength);
            GL.CompileShader(shader);

            // See if compilation succeeded
            int compileResult = 0;
            GL.GetShader(shader, ShaderParameter.CompileStatus, out compileResult);
            // A nonzero status means success. On failure the caller can read the reason through
            // GetShaderErrorLog.
            return compileResult != 0;
        }

        /// <summary>
        /// Gets shader error message log.
        /// </summary>
        /// <param name="shader">Shader handle</param>
        /// <param name="killShader">False => do not modify shader, True => shader is no longer valid</param>
        /// <returns>Error message</returns>
        protected override string GetShaderErrorLog(int shader, bool killShader)
        {
            string message = GL.GetShaderInfoLog(shader);

            // After deletion the GL shader handle must not be used again.
            if (killShader)
            {
                GL.DeleteShader(shader);
                shader = -1;
            }

            return message;
        }

        /// <summary>
        /// Creates OpenGL program handle
        /// </summary>
        /// <param name="vertexShader">Vertex shader handle</param>
        /// <param name="fragmentShader">Fragment shader handle</param>
        /// <returns>Program handle</returns>
        protected override int CreateProgram(int vertexShader, int fragmentShader)
        {
            // The program is returned unlinked; LinkProgram links shaderHandle.
            int programHandle = GL.CreateProgram();
            GL.AttachShader(programHandle, vertexShader);
            GL.AttachShader(programHandle, fragmentShader);
            return programHandle;
        }

        /// <summary>
        /// Link the program
        /// </summary>
        /// <returns>True if successful</returns>
        protected override bool LinkProgram()
        {
            GL.LinkProgram(shaderHandle);

            // See if linking succeeded
            int programLinked;
            GL.GetProgram(shaderHandle, ProgramParameter.LinkStatus, out programLinked);
            return programLinked != 0;
        }

        /// <summary>
        /// Use this program
        /// </summary>
        protected override void UseProgram()
        {
            GL.UseProgram(ShaderHandle);
        }

        /// <summary>
        /// Gets program error message log.
        /// </summary>
        /// <returns>Error message</returns>
        protected override string GetProgramErrorLog()
        {
            int infoLogLength;
            GL.GetProgram(shaderHandle, ProgramParameter.InfoLogLength, out infoLogLength);
            return GL.GetProgramInfoLog(shaderHandle);
        }

        /// <summary>
        /// Delete program handle
        /// </summary>
        protected override void DeleteProgram()
        {
            GL.DeleteProgram(shaderHandle);
        }

        /// <summary>
        /// Gets a specific attribute
        /// </summary>
        /// <param name="name">Name of the specific attribute</param>
        /// <returns>Attribute handle</returns>
        protected override int GetAttribLocation(string name)
        {
            return GL.GetAttribLocation(shaderHandle, name);
        }

        /// <summary>
        /// Gets a specific uniform
        /// </summary>
        /// <param name="name">Name of the specific uniform</param>
        /// <returns>Reference to the uniform object used for further usage or -1 if no such uniform exists</returns>
        protected override object GetUniformHandle(ShaderUniformNames name)
        {
            // name for uniform should be in shader src code as "uniform float myFloat;"
            int result = GL.GetUniformLocation(shaderHandle, name.ToString());
            // GL returns -1 for unknown names and for uniforms the compiler removed. Mapping this
            // to null lets callers skip them, because the setters cast the handle to int and need
            // a non-null value.
            if (result == -1)
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Sets a specific boolean uniform to the given value
        /// </summary>
        /// <param name="uniformId">Reference to the uniform which is to be used, as returned by GetUniformHandle</param>
        /// <param name="value">New value</param>
        protected override void SetUniform(object uniformId, bool value)
        {
            // true is sent as 1 and false as 0.
            GL.Uniform1((int)uniformId, (uint)(value ? 1 : 0));
        }

        /// <summary>
        /// Sets a specific float uniform to the given value
        /// </summary>
        /// <param name="uniformId">Reference to the uniform which is to be used, as returned by GetUniformHandle</param>
        /// <param name="value">New value</param>
        protected override void SetUniform(object uniformId, float value)
        {
            GL.Uniform1((int)uniformId, value);
        }

        /// <summary>
        /// Sets a specific Vector uniform to the given value
        /// </summary>
        /// <param name="uniformId">Reference to the uniform which is to be used, as returned by GetUniformHandle</param>
        /// <param name="value">New value</param>
        protected override void SetUniform(object uniformId, Vector value)
        {
            GL.Uniform3((int)uniformId, value.X, value.Y, value.Z);
        }

        /// <summary>
        /// Sets a specific Matrix uniform to the given value
        /// </summary>
        /// <param name="uniformId">Reference to the uniform which is to be used, as returned by GetUniformHandle</param>
        /// <param name="value">New value</param>
        protected override void SetUniform(object uniformId, ref Matrix value)
        {
            // Passes the address of M11 as the start of 16 floats, so Matrix must store its
            // elements contiguously in the order GL expects without transposing.
            GL.UniformMatrix4((int)uniformId, 1, false, ref value.M11);
        }

        /// <summary>
        /// Sets a specific Matrix[] uniform to the given array
        /// </summary>
        /// <param name="uniformId">Reference to the uniform which is to be used, as returned by GetUniformHandle</param>
        /// <param name="value">New values array</param>
        protected override void SetUniform(object uniformId, Matrix[] value)
        {
            // The array must not be empty, or value[0] throws. The count is in matrices, e.g. 3
            // matrices send 48 floats.
            GL.UniformMatrix4((int)uniformId, value.Length, false, ref value[0].M11);
        }

        /// <summary>
        /// Sets a specific Color uniform to the given value
        /// </summary>
        /// <param name="uniformId">Reference to the uniform which is to be used, as returned by GetUniformHandle</param>
        /// <param name="value">New value</param>
        protected override void SetUniform(object uniformId, Color value)
        {
            GL.Uniform4((int)uniformId, value.R, value.G, value.B, value.A);
        }

        /// <summary>
        /// Sets a specific PreciseColor uniform to the given value
        /// </summary>
        /// <param name="uniformId">Reference to the uniform which is to be used, as returned by GetUniformHandle</param>
        /// <param name="value">New value</param>
        protected override void SetUniform(object uniformId, PreciseColor value)
        {
            GL.Uniform4((int)uniformId, value.RedFloat, value.GreenFloat, value.BlueFloat, value.AlphaFloat);
        }

        /// <summary>
        /// Sets a specific Point uniform to the given value
        /// </summary>
        /// <param name="uniformId">Reference to the uniform which is to be used, as returned by GetUniformHandle</param>
        /// <param name="value">New value</param>
        protected override void SetUniform(object uniformId, Point value)
        {
            GL.Uniform2((int)uniformId, value.X, value.Y);
        }

        /// <summary>
        /// Sets a specific Image uniform to the given value
        /// </summary>
        /// <param name="uniformHandle">Reference to the uniform which is to be used, as returned by GetUniformHandle</param>
        /// <param name="value">New value</param>
        protected override void SetUniformDepth(object uniformHandle, Image value)
        {
            // A null handle or image does nothing and uses no sampler unit.
            if (uniformHandle != null && value != null)
            {
                int imageHandle = 0;

                // Only render targets have a depth texture. Anything else is warned about and
                // texture 0 is bound in its place.
                BaseOpenGLRenderToTexture ortt = value as BaseOpenGLRenderToTexture;
                if (ortt != null)
                {
                    imageHandle = ortt.DepthHandle;
                }
                else
                {
                    Log.Warning("The given value: '" + value + "' is not supported in OpenGL.");
                }

                // Each sampler set takes the next unit, e.g. nextFreeSampler 2 gives Texture2.
                TextureUnit newUnit = TextureUnit.Texture0 + nextFreeSampler;
                if (newUnit != lastActiveTextureUnit)
                {
                    lastActiveTextureUnit = newUnit;
                    GL.ActiveTexture(newUnit);
                }

                GL.BindTexture(TextureTarget.Texture2D, imageHandle);
                // The sampler uniform takes the unit index, not the enum value, e.g. Texture3
                // minus Texture0 gives 3.
                GL.Uniform1((int)uniformHandle, (int)newUnit - (int)TextureUnit.Texture0);
                nextFreeSampler++;
            }
        }

        /// <summary>
        /// Sets a specific Image uniform to the given value
        /// </summary>
        /// <param name="uniformHandle">Reference to the uniform which is to be used, as returned by GetUniformHandle</param>
        /// <param name="value">New value</param>
        protected override void SetUniform(object uniformHandle, Image value)
        {
            if (uniformHandle != null && value != null)
            {
                int imageHandle = 0;

                BaseOpenGLImage goi = value as BaseOpenGLImage;
                BaseOpenGLRenderToTexture ortt;
                if (goi != null)
                {
                    imageHandle = goi.ImageHandle;
                }
                else if ((ortt = value as BaseOpenGLRenderToTexture) != null)
                {
                    // Depth-only targets have no color texture, so their depth texture is bound
                    // instead.
                    imageHandle = ortt.isDepthOnly ? ortt.DepthHandle : ortt.ImageHandle;
                }
                else
                {
                    Log.Warning("The given value: '" + value + "' is not supported in OpenGL.");
                }

                TextureUnit newUnit = TextureUnit.Texture0 + nextFreeSampler;
                if (newUnit != lastActiveTextureUnit)
                {
                    lastActiveTextureUnit = newUnit;
                    GL.ActiveTexture(newUnit);
                }

                GL.BindTexture(TextureTarget.Texture2D, imageHandle);
                GL.Uniform1((int)uniformHandle, (int)newUnit - (int)TextureUnit.Texture0);
                nextFreeSampler++;
            }
        }

        /// <summary>
        /// Render with shader
        /// </summary>
        /// <param name="renderDelegate">The render delegate</param>
        /// <returns>True if shader was usable</returns>
        public override bool Render(RunDelegate renderDelegate)
        {
            // -1 means there is no usable program. The delegate is not run and false is returned.
            if (ShaderHandle == -1)
            {
                return false;
            }

            UseProgram();
            renderDelegate();

            return true;
        }
    }
}
