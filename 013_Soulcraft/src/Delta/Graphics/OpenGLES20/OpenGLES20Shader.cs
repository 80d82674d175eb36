using Android.Runtime;
using BralaVan.Dynamic;
using Delta.ContentSystem.Graphics;
using Delta.ContentSystem.Graphics.ShaderFeatures;
using Delta.Graphics.BaseOpenGL;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using OpenTK.Graphics.ES20;

namespace Delta.Graphics.OpenGLES20
{
    /// <summary>
    /// GLSL ES shader program.
    /// </summary>
    [Preserve(AllMembers = true)]
    internal class OpenGLES20Shader : BaseOpenGLShader
    {
        public OpenGLES20Shader(string setShaderName)
            : base(setShaderName)
        {
        }

        public OpenGLES20Shader(ShaderFeatureFlags setShaderFlags)
            : base(setShaderFlags)
        {
        }

        public OpenGLES20Shader(ShaderData setShaderData)
            : base(setShaderData)
        {
        }

        protected override bool CompileShader(bool isVertexShader, string shaderCode, ref int shader)
        {
            shader = GL.CreateShader(isVertexShader ? All.VertexShader : All.FragmentShader);
            GL.ShaderSource(shader, shaderCode);
            GL.CompileShader(shader);
            int compileResult;
            GL.GetShader(shader, All.CompileStatus, out compileResult);
            return compileResult != 0;
        }

        protected override string GetShaderErrorLog(int shader, bool killShader)
        {
            string message = GL.GetShaderInfoLog(shader);
            if (killShader)
                GL.DeleteShader(shader);
            return message;
        }

        protected override int CreateProgram(int vertexShader, int fragmentShader)
        {
            int programHandle = GL.CreateProgram();
            GL.AttachShader(programHandle, vertexShader);
            GL.AttachShader(programHandle, fragmentShader);
            return programHandle;
        }

        protected override bool LinkProgram()
        {
            GL.LinkProgram(shaderHandle);
            int programLinked;
            GL.GetProgram(shaderHandle, All.LinkStatus, out programLinked);
            return programLinked != 0;
        }

        protected override void UseProgram()
        {
            GL.UseProgram(ShaderHandle);
        }

        protected override string GetProgramErrorLog()
        {
            return GL.GetProgramInfoLog(shaderHandle);
        }

        protected override void DeleteProgram()
        {
            GL.DeleteProgram(shaderHandle);
        }

        protected override int GetAttribLocation(string name)
        {
            return GL.GetAttribLocation(shaderHandle, name);
        }

        /// <summary>
        /// Null for names the program has no uniform of (or that the compiler removed).
        /// </summary>
        protected override object GetUniformHandle(ShaderUniformNames name)
        {
            if (ShaderHandle == -1)
                return null;
            int location = GL.GetUniformLocation(shaderHandle, name.ToString());
            return location == -1 ? null : (object)location;
        }

        protected override void SetUniform(object uniformId, bool value)
        {
            GL.Uniform1((int)uniformId, value ? 1 : 0);
        }

        protected override void SetUniform(object uniformId, float value)
        {
            GL.Uniform1((int)uniformId, value);
        }

        protected override void SetUniform(object uniformId, Vector value)
        {
            GL.Uniform3((int)uniformId, value.X, value.Y, value.Z);
        }

        protected override void SetUniform(object uniformId, ref Matrix value)
        {
            GL.UniformMatrix4((int)uniformId, 1, false, ref value.M11);
        }

        protected override void SetUniform(object uniformId, Matrix[] value)
        {
            GL.UniformMatrix4((int)uniformId, value.Length, false, ref value[0].M11);
        }

        protected override void SetUniform(object uniformId, Color value)
        {
            GL.Uniform4((int)uniformId, value.R, value.G, value.B, value.A);
        }

        protected override void SetUniform(object uniformId, PreciseColor value)
        {
            GL.Uniform4((int)uniformId, value.RedFloat, value.GreenFloat, value.BlueFloat, value.AlphaFloat);
        }

        protected override void SetUniform(object uniformId, Point value)
        {
            GL.Uniform2((int)uniformId, value.X, value.Y);
        }

        protected override void SetUniform(object uniformHandle, Image value)
        {
            var renderTarget = value as BaseOpenGLRenderToTexture;
            var image = value as BaseOpenGLImage;
            if (image != null)
                BindSampler(uniformHandle, image.ImageHandle);
            else if (renderTarget != null)
                BindSampler(uniformHandle, renderTarget.isDepthOnly ? renderTarget.DepthHandle : renderTarget.ImageHandle);
            else
                Log.Warning("The image '" + value + "' can not be used by OpenGL ES shaders.", false);
        }

        protected override void SetUniformDepth(object uniformHandle, Image value)
        {
            var renderTarget = value as BaseOpenGLRenderToTexture;
            if (renderTarget != null)
                BindSampler(uniformHandle, renderTarget.DepthHandle);
            else
                Log.Warning("The image '" + value + "' has no depth texture.", false);
        }

        /// <summary>
        /// Binds the texture to the next free texture unit and points the sampler at it.
        /// </summary>
        private void BindSampler(object uniformHandle, int textureHandle)
        {
            GL.ActiveTexture(All.Texture0 + nextFreeSampler);
            GL.BindTexture(All.Texture2D, textureHandle);
            GL.Uniform1((int)uniformHandle, nextFreeSampler);
            nextFreeSampler++;
        }

        /// <summary>
        /// Runs the delegate with this program in use; false if the program is not usable.
        /// </summary>
        public override bool Render(RunDelegate renderDelegate)
        {
            if (ShaderHandle == -1)
                return false;
            nextFreeSampler = 0;
            UseProgram();
            renderDelegate();
            return true;
        }
    }
}
