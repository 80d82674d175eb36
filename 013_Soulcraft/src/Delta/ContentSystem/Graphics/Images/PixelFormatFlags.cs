/*
 * Pixel-format flag bits; each value is a distinct power of two, so flags combine by bitwise OR.
 */
namespace Delta.ContentSystem.Graphics.Images;

public enum PixelFormatFlags
{
    AlphaPixels = 1,
    Alpha = 2,
    FourCC = 4,
    Rgb = 64,
    Yuv = 512,
    Luminance = 131072
}
