/*
 * Selects a texture sampling filter: Nearest (0, the default) or Linear.
 */
namespace Delta.Utilities.Datatypes.Graphics
{
    public enum TextureFilterMode
    {
        Nearest,
        Linear
    }
}
