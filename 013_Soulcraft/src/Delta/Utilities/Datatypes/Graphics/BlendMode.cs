/*
 * Lists blend modes from Opaque (0, the default) through LightEffect (5).
 */
namespace Delta.Utilities.Datatypes.Graphics
{
    public enum BlendMode
    {
        Opaque,
        AlphaTest,
        Translucency,
        Additive,
        Subtractive,
        LightEffect
    }
}
