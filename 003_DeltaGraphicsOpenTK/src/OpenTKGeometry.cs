using System;
using Delta.ContentSystem.Graphics;
using BralaVan;
using Delta.Graphics.BaseOpenGL;
using OpenTK.Graphics.OpenGL;

namespace Delta.Graphics.OpenTK
{
    /// <summary>
    /// Geometry class extension with OpenTK rendering support
    /// </summary>
    public class OpenTKGeometry : Geometry
    {
        /// <summary>
        /// Constructor for generating geometry data from mesh data.
        /// This will initialize the CPU readonly data
        /// </summary>
        public OpenTKGeometry(GeometryData setMeshData)
            : base(setMeshData)
        {
            vao1 = new VaoData();
            vao2 = new VaoData();

            updateVao = vao1;
            renderVao = vao1;

            // Line data is drawn as separate line segments, everything else as a triangle list.
            drawMode = Data.IsLineData ? BeginMode.Lines : BeginMode.Triangles;
        }

        #region Create

        private VaoData updateVao;
        private VaoData renderVao;

        private VaoData vao1;
        private VaoData vao2;

        private BeginMode drawMode = BeginMode.Triangles;

        /// <summary>
        /// Virtual method to create the graphic device render data
        /// </summary>
        internal override unsafe void Create(Shader shader)
        {
            bool updateVertices = true;
            bool updateIndices = true;

            // To reduce the geometry GPU bandwidth we can cache it's GPU data and do not update
            // when data hash code has not been changed (meaning it must be same)
            if (!Data.IsStatic)
            {
                int verticesHashCode = Data.GetVerticesHashCode();
                // A matching hash alone is not enough; a buffer must also exist, otherwise the
                // first upload would be skipped.
                if (updateVao.LastHashCodeVertices == verticesHashCode && updateVao.NativeVertexBufferID >= 0)
                {
                    updateVertices = false;
                }

                // The hash is stored even when the upload is skipped, so the next frame compares
                // against the latest data.
                updateVao.LastHashCodeVertices = verticesHashCode;

                if (Data.NumberOfUsedIndices > 0)
                {
                    int indicesHashCode = Data.GetIndicesHashCode();
                    if (updateVao.LastHashCodeIndices == indicesHashCode && updateVao.NativeIndexBufferID >= 0)
                    {
                        updateIndices = false;
                    }

                    updateVao.LastHashCodeIndices = indicesHashCode;
                }
            }

            // Get the VAO handle
            if (updateVao.NativeVertexArrayID == -1)
            {
                // An ID of -1 marks a VAO that has not been generated yet; after InvalidateNative
                // every VAO starts at -1 again.
                GL.GenVertexArrays(1, out updateVao.NativeVertexArrayID);
            }

            // Bind so we store the state of the VAO (vertex data source etc.)
            GL.BindVertexArray(updateVao.NativeVertexArrayID);
            
            // Create vertex buffer
            if (updateVertices)
            {
                // The buffer only grows: it is reallocated when more vertices are needed than
                // before and reused otherwise, so shrinking data keeps the larger buffer.
                if (Data.MaxNumberOfVertices > updateVao.CurrentMaxNumberOfVertices)
                {
                    updateVao.CurrentMaxNumberOfVertices = Data.MaxNumberOfVertices;

                    if (updateVao.NativeVertexBufferID != -1)
                    {
                        GL.DeleteBuffers(1, ref updateVao.NativeVertexBufferID);
                    }

                    GL.GenBuffers(1, out updateVao.NativeVertexBufferID);
                    GL.BindBuffer(BufferTarget.ArrayBuffer, updateVao.NativeVertexBufferID);
                    // Allocates storage without data; the real vertices are copied below with
                    // BufferSubData. Size example: 100 vertices at 32 bytes each give 3200 bytes.
                    GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)(updateVao.CurrentMaxNumberOfVertices * Data.Format.LengthInBytes), IntPtr.Zero, Data.IsStatic ? BufferUsageHint.StaticDraw : BufferUsageHint.DynamicDraw);
                    // The vertex format is recorded into the bound VAO only when the buffer is
                    // recreated, because a reused buffer keeps the attribute setup stored in the
                    // VAO.
                    OpenTKGraphic.SetupVertexFormat(shader as OpenTKShader, Data.Format);
                }
                else
                {
                    GL.BindBuffer(BufferTarget.ArrayBuffer, updateVao.NativeVertexBufferID);
                }
                byte[] verticesBytes = Data.GetVerticesBytes();

                // Only the used vertices are uploaded, not the whole reserved capacity.
                int length = Data.VertexDataLengthInBytes * Data.NumberOfUsedVertices;
                // Taking the address of element 0 throws if the vertex byte array is empty.
                fixed (byte* ptr = &verticesBytes[0])
                {
                    GL.BufferSubData(BufferTarget.ArrayBuffer, IntPtr.Zero, (IntPtr)(length), (IntPtr)ptr);
                }

                updateVao.NumberOfUsedVertices = Data.NumberOfUsedVertices;
            }

            if (Data.NumberOfUsedIndices > 0)
            {
                // Create index buffer
                if (updateIndices)
                {
                    // Portions doesn't use the same indexbuffer they need to, so keep track of indify length, and create a new IB if the indify length isn't large enough
                    if (Data.Indices.Length > updateVao.CurrentMaxNumberOfIndices)
                    {
                        updateVao.CurrentMaxNumberOfIndices = Data.Indices.Length;

                        if (updateVao.NativeIndexBufferID != -1)
                        {
                            GL.DeleteBuffers(1, ref updateVao.NativeIndexBufferID);
                        }

                        GL.GenBuffers(1, out updateVao.NativeIndexBufferID);
                        GL.BindBuffer(BufferTarget.ElementArrayBuffer, updateVao.NativeIndexBufferID);
                        // Indices are 16 bit, so each takes two bytes and vertex indices above
                        // 65535 cannot be addressed.
                        GL.BufferData(BufferTarget.ElementArrayBuffer, (IntPtr)(updateVao.CurrentMaxNumberOfIndices * sizeof(ushort)), IntPtr.Zero, Data.IsStatic ? BufferUsageHint.StaticDraw : BufferUsageHint.DynamicDraw);
                    }
                    else
                    {
                        GL.BindBuffer(BufferTarget.ElementArrayBuffer, updateVao.NativeIndexBufferID);
                    }

                    ushort[] indices = Data.Indices;

                    // For example, 600 used indices upload 1200 bytes.
                    int indexLength = Data.NumberOfUsedIndices * sizeof(ushort);
                    fixed (ushort* indexPtr = &indices[0])
                    {
                        GL.BufferSubData(BufferTarget.ElementArrayBuffer, IntPtr.Zero, (IntPtr)(indexLength), (IntPtr)(indexPtr));
                    }

                    updateVao.NumberOfUsedIndices = Data.NumberOfUsedIndices;
                }
            }
        }
        #endregion

        #region Render

        /// <summary>
        /// Virtual method to render geometry on device, assumes that stream source and other
        /// prerequisites to render the primitives are set before this
        /// </summary>
        internal override void Render(Shader shader)
        {
            // Create the geometry GPU information, if it doesn't exist
            if ((!Data.IsStatic && Data.HasDataChanged) || renderVao.NativeVertexArrayID == -1)
            {
                Create(shader);
            }

            if (renderVao.NativeVertexArrayID != -1)
            {
                // Bind so the VAO can draw it
                GL.BindVertexArray(renderVao.NativeVertexArrayID);

                // If we are an anti aliased enabled line, we 'll disable depth mask for the
                // duration of the rendering, because otherwise we'll get weirdness when alpha lines
                // still write depth values
                if (Data.IsLineData)
                {
                    // Depth writes are turned off only for anti-aliased lines so translucent line
                    // edges do not hide what is drawn after them, and are restored right after the
                    // draw.
                    bool antialias = Settings.AntiAliasing != BralaVan.Dynamic.PlatformAntiAliasing.None;
                    if (antialias)
                        GL.DepthMask(false);

                    GL.DrawArrays(drawMode, 0, renderVao.NumberOfUsedVertices);

                    if (antialias)
                        GL.DepthMask(true);
                }
                // Render index based batch
                else if (renderVao.NumberOfUsedIndices > 0)
                {
                    // The offset is zero because the index buffer bound in the VAO is read from
                    // its start.
                    GL.DrawElements(drawMode, renderVao.NumberOfUsedIndices, DrawElementsType.UnsignedShort, IntPtr.Zero);
                }
                // Render non-indexed vertex array
                else
                {
                    GL.DrawArrays(drawMode, 0, renderVao.NumberOfUsedVertices);
                }
            }

            if (!Data.IsStatic)
            {
                // Dynamic geometry is refilled each frame, so the used counts are reset after
                // drawing.
                Data.ResetUsedVerticesAndIndices();
            }
        }

        #endregion

        /// <summary>
        /// Dispose a native vao data buffers
        /// </summary>
        protected void DisposeVaoData(VaoData vaoData)
        {
            // Index buffer, vertex buffer and VAO are each deleted only if created, and reset to
            // -1 so a second dispose does nothing.
            if (vaoData.NativeIndexBufferID != -1)
            {
                GL.DeleteBuffers(1, ref vaoData.NativeIndexBufferID);
                vaoData.NativeIndexBufferID = -1;
            }

            if (vaoData.NativeVertexBufferID != -1)
            {
                GL.DeleteBuffers(1, ref vaoData.NativeVertexBufferID);
                vaoData.NativeVertexBufferID = -1;
            }

            if (vaoData.NativeVertexArrayID != -1)
            {
                GL.DeleteVertexArrays(1, ref vaoData.NativeVertexArrayID);
                vaoData.NativeVertexArrayID = -1;
            }

            // Resetting the capacities forces new buffers to be allocated on the next Create.
            vaoData.CurrentMaxNumberOfVertices = -1;
            vaoData.CurrentMaxNumberOfIndices = -1;
        }

        /// <summary>
        /// Virtual method to dispose the used native device resources
        /// </summary>
        public override void Dispose()
        {
            DisposeVaoData(vao1);
            DisposeVaoData(vao2);
        }

        public override void InvalidateNative()
        {
            // Replaces the VAO records without deleting GL objects, so the handles are dropped
            // rather than freed and every buffer is rebuilt on next render.
            vao1 = new VaoData();
            vao2 = new VaoData();

            updateVao = vao1;
            renderVao = vao1;
        }
    }
}
