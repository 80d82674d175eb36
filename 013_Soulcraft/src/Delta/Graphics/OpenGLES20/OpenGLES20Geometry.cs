using System;
using Android.Runtime;
using Delta.ContentSystem.Graphics;
using Delta.Graphics.BaseOpenGL;
using OpenTK.Graphics.ES20;

namespace Delta.Graphics.OpenGLES20
{
    /// <summary>
    /// Geometry in OpenGL ES 2.0 vertex and index buffers. Static data is uploaded once, dynamic
    /// data again whenever it changed; buffers only grow.
    /// </summary>
    [Preserve(AllMembers = true)]
    internal class OpenGLES20Geometry : Geometry
    {
        #region Fields
        private int vertexBuffer = -1;
        private int indexBuffer = -1;
        private int vertexBufferCapacity;
        private int indexBufferCapacity;
        private int numberOfVertices;
        private int numberOfIndices;
        #endregion

        #region Constructors
        public OpenGLES20Geometry(GeometryData setMeshData)
            : base(setMeshData)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Uploads the used vertices and indices of the data.
        /// </summary>
        internal override void Create(Shader shader)
        {
            All usage = Data.IsStatic ? All.StaticDraw : All.DynamicDraw;
            int vertexBytes = Data.VertexDataLengthInBytes * Data.NumberOfUsedVertices;
            if (vertexBuffer == -1 || Data.MaxNumberOfVertices > vertexBufferCapacity)
            {
                if (vertexBuffer != -1)
                    GL.DeleteBuffers(1, ref vertexBuffer);
                GL.GenBuffers(1, out vertexBuffer);
                vertexBufferCapacity = Data.MaxNumberOfVertices;
                GL.BindBuffer(All.ArrayBuffer, vertexBuffer);
                GL.BufferData(All.ArrayBuffer, (IntPtr)(vertexBufferCapacity * Data.VertexDataLengthInBytes), IntPtr.Zero, usage);
            }
            else
                GL.BindBuffer(All.ArrayBuffer, vertexBuffer);
            if (vertexBytes > 0)
                GL.BufferSubData(All.ArrayBuffer, IntPtr.Zero, (IntPtr)vertexBytes, Data.GetVerticesBytes());
            numberOfVertices = Data.NumberOfUsedVertices;

            numberOfIndices = Data.NumberOfUsedIndices;
            if (numberOfIndices == 0)
                return;
            if (indexBuffer == -1 || Data.Indices.Length > indexBufferCapacity)
            {
                if (indexBuffer != -1)
                    GL.DeleteBuffers(1, ref indexBuffer);
                GL.GenBuffers(1, out indexBuffer);
                indexBufferCapacity = Data.Indices.Length;
                GL.BindBuffer(All.ElementArrayBuffer, indexBuffer);
                GL.BufferData(All.ElementArrayBuffer, (IntPtr)(indexBufferCapacity * sizeof(ushort)), IntPtr.Zero, usage);
            }
            else
                GL.BindBuffer(All.ElementArrayBuffer, indexBuffer);
            GL.BufferSubData(All.ElementArrayBuffer, IntPtr.Zero, (IntPtr)(numberOfIndices * sizeof(ushort)), Data.Indices);
        }

        /// <summary>
        /// Draws the geometry with the shader in use, uploading it first when needed.
        /// </summary>
        internal override void Render(Shader shader)
        {
            if (vertexBuffer == -1 || (!Data.IsStatic && Data.HasDataChanged))
            {
                Create(shader);
                Data.HasDataChanged = false;
            }
            GL.BindBuffer(All.ArrayBuffer, vertexBuffer);
            OpenGLES20Graphic.SetupVertexFormat((BaseOpenGLShader)shader, Data.Format);
            All drawMode = OpenGLES20Graphic.GetDrawMode(Data.IsLineData);
            if (!Data.IsLineData && numberOfIndices > 0)
            {
                GL.BindBuffer(All.ElementArrayBuffer, indexBuffer);
                GL.DrawElements(drawMode, numberOfIndices, All.UnsignedShort, IntPtr.Zero);
            }
            else
                GL.DrawArrays(drawMode, 0, numberOfVertices);
            if (!Data.IsStatic)
                Data.ResetUsedVerticesAndIndices();
        }

        public override void Dispose()
        {
            if (vertexBuffer != -1)
                GL.DeleteBuffers(1, ref vertexBuffer);
            if (indexBuffer != -1)
                GL.DeleteBuffers(1, ref indexBuffer);
            InvalidateNative();
        }

        /// <summary>
        /// Forgets the buffers of a lost graphics context; they are made again on next use.
        /// </summary>
        public override void InvalidateNative()
        {
            vertexBuffer = -1;
            indexBuffer = -1;
            vertexBufferCapacity = 0;
            indexBufferCapacity = 0;
        }
        #endregion
    }
}
