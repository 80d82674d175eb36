namespace Delta.Graphics.OpenTK
{
    /// <summary>
    /// The native objects of one vertex array object: the VAO with its vertex and index buffer,
    /// their capacities and what was uploaded last. An ID of -1 means not created yet.
    /// </summary>
    public class VaoData
    {
        public int NativeVertexArrayID = -1;
        public int NativeVertexBufferID = -1;
        public int NativeIndexBufferID = -1;

        public int CurrentMaxNumberOfVertices = -1;
        public int CurrentMaxNumberOfIndices = -1;

        public int NumberOfUsedVertices;
        public int NumberOfUsedIndices;

        public int LastHashCodeVertices;
        public int LastHashCodeIndices;
    }
}
