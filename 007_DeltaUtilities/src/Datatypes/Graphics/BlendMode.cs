/*
 * Declares two plain enums: six blend modes and two texture filter modes.
 */
namespace Delta.Utilities.Datatypes.Graphics
{
    public enum BlendMode
    {
        /// <summary>
        /// Unnumbered members count up from zero, so Opaque is 0 and LightEffect is 5.
        /// </summary>
        Opaque,
        AlphaTest,
        Translucency,
        Additive,
        Subtractive,
        LightEffect,
    }


    public enum TextureFilterMode
    {
        Nearest,
        Linear,
    }
}
