/*
 * Names PVR texture compression kinds, numbered 0 to 4 in declaration order.
 */
namespace Delta.ContentSystem.Graphics.Images;

public enum PvrCompressionType
{
    PVRTC4,
    PVRTC2,
    RGBA4444,
    ETC1,
    ETC2
}
