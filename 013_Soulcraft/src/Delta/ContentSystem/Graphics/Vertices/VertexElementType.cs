/*
 * Kinds of per-vertex data a vertex layout can contain, numbered implicitly from 0 in declaration
 * order.
 */
namespace Delta.ContentSystem.Graphics.Vertices
{
    public enum VertexElementType
    {
        Position2D,
        Position3D,
        Normal,
        Tangent,
        Binormal,
        Color,
        TextureUV,
        TextureUVW,
        LightMapUV,
        ExtraUV,
        SkinIndices,
        SkinWeights
    }
}
