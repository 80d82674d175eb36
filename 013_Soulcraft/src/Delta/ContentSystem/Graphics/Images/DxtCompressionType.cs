/*
 * Names image compression kinds; with no explicit values, members are numbered 0 to 9 in order,
 * Uncompressed being 0.
 */
namespace Delta.ContentSystem.Graphics.Images;

public enum DxtCompressionType
{
    Uncompressed,
    Dxt1,
    Dxt2,
    Dxt3,
    Dxt4,
    Dxt5,
    Dx10,
    Atc,
    AtcA,
    AtcI
}
