/*
 * Reads DDS texture files. ReadHeader parses the "DDS " magic and the header into a DdsInfo and
 * leaves the stream where the pixel data starts. GetImageInfo returns only that header info.
 * GetCompressedData loads the raw data of the base level, every mip level or all six cube faces
 * into one byte array and records each level's size and offset. GetUnCompressedData decodes one
 * mip level of a DXT1 file into packed RGB or RGBA bytes. Each public method opens its own stream,
 * so the calls share no state and need no order.
 */
using System;
using Android.Runtime;
using Delta.Utilities.Helpers;
using Delta.Utilities.Datatypes;
using System.IO;

namespace Delta.ContentSystem.Graphics.Images
{
    /// <summary>
    ///   DDS Files can be always opened with a stream reader, because all images stored in a file
    ///   will be saved in _one_ data file, that can be compressed (because DDS holds no info about
    ///   the used compression)
    /// </summary>
    [Preserve(AllMembers = true)]
    public class DdsFile
    {
        /// <summary>
        /// Masks for the blue, green and red fields of a 16-bit 5-6-5 color as DXT1 stores it;
        /// UnpackBGR565 uses them.
        /// </summary>
        private const int Bit0to4 = 0x1F;
        private const int Bit5to10 = 0x7E0;
        private const int Bit11to15 = 0xF800;

        /// <summary>
        /// After these four bytes, the reads in ReadHeader add up to 124 bytes, matching
        /// DdsHeaderSize, so pixel data starts 128 bytes into the file.
        /// </summary>
        private const int MagicSize = 4;
        private const string DdsMagic = "DDS ";
        private const int DdsHeaderSize = 124;

        /// <summary>
        /// Compressed formats store 4x4 pixel blocks, and width and height are divided by this to
        /// count blocks. For example, 256 pixels wide gives 64 blocks per row.
        /// </summary>
        private const int DxtBlockSizeInPixel = 4;

        /// <summary>
        /// Each FourCC code matched in ReadHeader is paired with the bytes one 4x4 block takes in
        /// that format: 8 for DXT1 and ATC, 16 for the rest.
        /// </summary>
        private const string Dxt1Magic = "DXT1";
        private const int Dxt1BlockSizeInByte = 8;

        private const string Dxt3Magic = "DXT3";
        private const int Dxt3BlockSizeInByte = 16;

        private const string Dxt5Magic = "DXT5";
        private const int Dxt5BlockSizeInByte = 16;

        private const string AtcMagic = "ATC ";
        private const int AtcBlockSizeInByte = 8;
        private const string AtcAMagic = "ATCA";
        private const int AtcABlockSizeInByte = 16;
        private const string AtcIMagic = "ATCI";
        private const int AtcIBlockSizeInByte = 16;



        /// <summary>
        /// Only the header is parsed, and the stream is disposed right after, so no pixel data is
        /// read.
        /// </summary>
        public static DdsInfo GetImageInfo(string filename)
        {
             DdsInfo ddsInfo;
            using (var stream = FileHelper.OpenFileAsStream(filename, true))
            {
                ddsInfo = ReadHeader(stream);
            }
            return ddsInfo;
        }

        /// <summary>
        ///   Get the data of a compressed DDS image.
        /// </summary>
        /// <param name="relativeContentPath"> The relative DDS file content path. </param>
        /// <param name="data"> The compressed data bytes of the image (DxtCompression). </param>
        /// <returns> Returns if the read data is compressed and if so in which format. </returns>
        public static DxtCompressionType GetCompressedData(string relativeContentPath, out DdsInfo imageInfo, ref byte[] data)
        {
            using (var stream = FileHelper.OpenFileAsStream(relativeContentPath, true))
            {
                // A missing file is reported here as FileNotFoundException before ReadHeader
                // touches the stream.
                if (stream == null)
                {
                    throw new FileNotFoundException("Couldn't find the dds file '" + relativeContentPath + "' for getting the compressed data.");
                }

                // After this call the stream sits right after the header, where the base level's
                // data begins.
                imageInfo = ReadHeader(stream);
                int blockSizeInByte = 0;
                // This is the default for DXT3, DXT5, ATCA, ATCI and uncompressed files, and the
                // DXT1 and ATC cases lower it to 8. It is the smallest byte size a compressed mip
                // level is given.
                imageInfo.MinimumMipmapByteSize = Dxt3BlockSizeInByte; // 0 or more

                // Chooses the block size per format, and the 16-byte formats also force HasAlpha
                // on, whatever the header's alpha flag said. Uncompressed files match no case and
                // keep blockSizeInByte at 0.
                switch (imageInfo.CompressionType)
                {
                    case DxtCompressionType.Dxt1:
                        imageInfo.MinimumMipmapByteSize = Dxt1BlockSizeInByte; // 0 or more
                        blockSizeInByte = Dxt1BlockSizeInByte;
                        break;
                    case DxtCompressionType.Dxt3:
                        blockSizeInByte = Dxt3BlockSizeInByte;
                        imageInfo.HasAlpha = true;
                        break;
                    case DxtCompressionType.Dxt5:
                        blockSizeInByte = Dxt5BlockSizeInByte;
                        imageInfo.HasAlpha = true;
                        break;
                    case DxtCompressionType.Atc:
                        imageInfo.MinimumMipmapByteSize = AtcBlockSizeInByte; // 0 or more
                        blockSizeInByte = AtcBlockSizeInByte;
                        break;
                    case DxtCompressionType.AtcA:
                        blockSizeInByte = AtcABlockSizeInByte;
                        imageInfo.HasAlpha = true;
                        break;
                    case DxtCompressionType.AtcI:
                        blockSizeInByte = AtcIBlockSizeInByte;
                        imageInfo.HasAlpha = true;
                        break;
                }

                // calculate the block counts

                // 1 or more
                int blockWidthPerLine = imageInfo.Width / DxtBlockSizeInPixel;
                // Example: a 256x128 DXT1 image has 64 blocks per row and 32 block rows. Stride is
                // then 64*8 = 512 bytes, and the base level takes 64*32*8 = 16384 bytes.
                int blockHeightPerLine = imageInfo.Height / DxtBlockSizeInPixel;
                imageInfo.Stride = blockWidthPerLine * blockSizeInByte;

                var size = blockWidthPerLine * blockHeightPerLine * blockSizeInByte;
                // Uncompressed data is sized per pixel instead. For example, 64x64 at 24 bits is
                // 64*64*3 = 12288 bytes.
                if (imageInfo.CompressionType == DxtCompressionType.Uncompressed)
                {
                    size = imageInfo.Width * imageInfo.Height * (imageInfo.BitCount / 8);
                    // Only 24-bit data without the alpha flag, or 32-bit data with it, gets past
                    // this check. Any other pairing throws, such as 32 bits with no alpha flag.
                    if (((imageInfo.HasAlpha) ? 4 : 3) != (imageInfo.BitCount / 8))
                    {
                        throw new Exception("Sorry, RGBX format is not supported yet, if a DDS is uncompressed, it has to be in the RGB 888 or RGBA 8888 format. BitCount=" + imageInfo.BitCount + ", HasAlpha=" + imageInfo.Height);
                    }
                }
                // DataLength covers the base level only, a single face for cube maps, because the
                // multiplication by six happens later; mip levels are described in mipmapInfo.
                imageInfo.DataLength = size;

                var startOffset = 0;
                var mipmapSize = size;
                var width = imageInfo.Width;
                var height = imageInfo.Height;
                // Slot i-1 describes mip level i below the base image; the base level itself is
                // described by the DdsInfo fields.
                if (imageInfo.NumberOfMipmaps > 0)
                {
                    imageInfo.mipmapInfo = new MipInfo[imageInfo.NumberOfMipmaps];
                }
                // Each pass halves both sides, never below 1, and sizes the level. Continuing the
                // 256x128 DXT1 example, level 1 is 128x64 with 32*16*8 = 4096 bytes at offset
                // 16384. Level 2 is 64x32 with 2048 bytes at offset 20480.
                for (int i = 1; i < imageInfo.NumberOfMipmaps; i++)
                {
                    width = MathHelper.Max(1, width / 2);
                    height = MathHelper.Max(1, height / 2);

                    mipmapSize = imageInfo.CompressionType == DxtCompressionType.Uncompressed
                        ? width * height * (imageInfo.BitCount / 8)
                        : MathHelper.Max(1, width / 4) * MathHelper.Max(1, height / 4) * imageInfo.MinimumMipmapByteSize;
                    // Keeps a compressed level at one block or more. For example, a 2x2 DXT1 level
                    // gives 1*1*8 = 8 bytes.
                    if (imageInfo.CompressionType != DxtCompressionType.Uncompressed && mipmapSize < imageInfo.MinimumMipmapByteSize)
                    {
                        mipmapSize = imageInfo.MinimumMipmapByteSize;
                    }

                    MipInfo mip;
                    mip.Width = width;
                    mip.Height = height;
                    mip.DataLength = mipmapSize;
                    mip.Stride = MathHelper.Max(1, width / 4) * blockSizeInByte;
                    // Offsets count from the start of the data array: past the base level and
                    // every smaller level already placed.
                    mip.Offset = size + startOffset;

                    imageInfo.mipmapInfo[i - 1] = mip;

                    startOffset += mipmapSize;
                }

                // Files with both mip levels and the cube map flag are rejected. A cube map
                // without mips is read as six base-size faces back to back.
                if (imageInfo.NumberOfMipmaps != 0 && imageInfo.UseCubeMap)
                {
                    throw new NotImplementedException("MipMap and CubeMaps are not supported together yet.");
                }

                if (imageInfo.UseCubeMap)
                {
                    size *= 6;
                }

                // One buffer holds the base level (times six for a cube map) followed by all mip
                // levels, in file order.
                data = new byte[size + startOffset];
                // A single Read call may return fewer bytes than requested, so read until the
                // buffer is full or the stream ends; the warning below reports a mismatch.
                var readBytes = stream.ReadAtLeast(data, data.Length, false);

                // A short read only logs a warning, and the array keeps its computed length with
                // zeros in the unread tail.
                if (readBytes != (size + startOffset))
                {
                    Log.Warning("There is something wrong with the calculated byte size for the dds image " + relativeContentPath + ", readBytes=" + readBytes + ", expected: " + (data.Length), false);
                }

                if (imageInfo.CompressionType == DxtCompressionType.Uncompressed)
                {
                    // Swap the RED and BLUE values if uncompressed, because they are
                    // in the wrong order in DDS!
                    var bytesPerPixel = imageInfo.BitCount / 8;
                    // The loop steps over whole pixels, so only bytes 0 and 2 of each pixel trade
                    // places. With 4 bytes per pixel, the alpha byte at offset 3 stays where it
                    // is.
                    for (int i = 0; i < data.Length / bytesPerPixel; i ++)
                    {
                        // Swap R and B
                        var index1 = i * bytesPerPixel;
                        var index2 = i * bytesPerPixel + 2;

                        byte t = data[index1];
                        data[index1] = data[index2];
                        data[index2] = t;
                    }
                }

                // Uncompressed files return Uncompressed here, with the red and blue bytes already
                // swapped in data.
                return imageInfo.CompressionType;
            }
        }

        /// <summary>
        ///   Get the uncompressed data of a compressed DDS image.
        /// </summary>
        public static DxtCompressionType GetUnCompressedData(string relativeContentPath, out DdsInfo imageInfo, ref byte[] data, int mipMapLevel)
        {
            using (var stream = FileHelper.OpenFileAsStream(relativeContentPath, true))
            {
                imageInfo = ReadHeader(stream);

                // The output layout follows the header's alpha flag: 3 bytes per pixel (RGB)
                // without it and 4 (RGBA) with it.
                int bytesPerPixel = (imageInfo.HasAlpha ? 4 : 3);
                // The requested level's size is the base size divided by 2 to the power of the
                // level. For example, a 256x128 image at level 2 is decoded to 64x32.
                int width = imageInfo.Width / (int)MathHelper.Pow(2, mipMapLevel);
                int height = imageInfo.Height / (int)MathHelper.Pow(2, mipMapLevel);
                int arrayLength = width * height * bytesPerPixel;

                // A caller's array is reused when it is large enough, so it can be longer than the
                // decoded image; a smaller one is replaced.
                if (data == null)
                {
                    data = new byte[arrayLength];
                }
                else
                {
                    if (data.Length < arrayLength)
                    {
                        Log.Warning("Pre-allocated array too small, allocating new one. Given Size: " + data.Length + " Needed Size: " + arrayLength, false);
                        data = new byte[arrayLength];
                    }
                }

                // Walks from the base level down to the requested one. Each pass first skips the
                // previous level's blocks (none on the first pass), then works out the current
                // level's block layout, so afterwards the stream sits at the requested level. For
                // 256x128 at level 1, pass 0 skips nothing and counts 64*32 blocks. Pass 1 skips
                // 2048*8 = 16384 bytes and counts 32*16 blocks.
                var currentWidth = imageInfo.Width;
                var currentHeight = imageInfo.Height;
                var currentBlocksPerLine = 0;
                var currentBlockCount = 0;

                for (int i = 0; i <= mipMapLevel; i ++)
                {
                    // Skip over the size
                    stream.Position += currentBlockCount * Dxt1BlockSizeInByte;

                    currentBlocksPerLine = currentWidth / DxtBlockSizeInPixel;
                    currentBlockCount = currentBlocksPerLine * (currentHeight / DxtBlockSizeInPixel);

                    currentWidth /= 2;
                    currentHeight /= 2;
                }

                // Only DXT1 is decoded; every other compression type, uncompressed included,
                // throws NotImplementedException.
                switch (imageInfo.CompressionType)
                {
                    case DxtCompressionType.Dxt1:
                        {
                            // Both arrays are reused for every block.
                            var block = new byte[Dxt1BlockSizeInByte];
                            var colors = new PreciseColor[4];

                            // BlockCount / 4 represents the width of the matrix
                            for (int i = 0; i < currentBlockCount; i++)
                            {
                                // Blocks are stored row by row. With 32 blocks per line, block 33
                                // is block column 1 of block row 1, so its top-left pixel is (4,
                                // 4).
                                var baseX = (i % currentBlocksPerLine) * DxtBlockSizeInPixel;
                                var baseY = (i / currentBlocksPerLine) * DxtBlockSizeInPixel;

                                // Reads the next 8 bytes: two 16-bit endpoint colors and 32 bits
                                // of 2-bit indices. The pointer cast copies them as they are into
                                // Dxt1Block, so that struct's field order and size must match
                                // these bytes.
                                stream.Read(block, 0, Dxt1BlockSizeInByte);

                                Dxt1Block dxt1Block;
                                unsafe
                                {
                                    fixed (byte* ptrBlock = &block[0])
                                    {
                                        // Converts the byte[] to the Dxt1Block struct
                                        dxt1Block = *((Dxt1Block*)ptrBlock);
                                    }
                                }

                                colors[0] = UnpackBGR565(dxt1Block.Color0);
                                colors[1] = UnpackBGR565(dxt1Block.Color1);
                                // The DXT1 mode follows the endpoint order, compared here on the
                                // unpacked colors. If color 0 is greater, colors 2 and 3 blend the
                                // endpoints at one third and two thirds. Otherwise color 2 is
                                // their midpoint and color 3 is the fixed color built from (0, 0,
                                // 0, 255).
                                colors[2] = (colors[0].PackedBGRA > colors[1].PackedBGRA
                                                ? (2 * colors[0] + colors[1]) / 3
                                                : (colors[0] + colors[1]) / 2);
                                colors[3] = (colors[0].PackedBGRA > colors[1].PackedBGRA
                                                ? (colors[0] + 2 * colors[1]) / 3
                                                : new PreciseColor(0, 0, 0, 255));

                                // All four palette entries get A set to 255, so every decoded
                                // pixel gets the same alpha, including pixels that use color 3.
                                colors[0].A = 255;
                                colors[1].A = 255;
                                colors[2].A = 255;
                                colors[3].A = 255;

                                for (int y = 0; y < DxtBlockSizeInPixel; y++)
                                {
                                    for (int x = 0; x < DxtBlockSizeInPixel; x++)
                                    {
                                        // Uint refers to bit count, not byte.
                                        // 2x += 2
                                        // bits = 3 << 2x
                                        // masked = (x & bits) >> 2x == (x >> 2x) & 3
                                        var bitOffset = 2 * (DxtBlockSizeInPixel * y + x);
                                        // Each pixel owns two bits, row by row starting from the
                                        // lowest bits. Pixel (x 1, y 2) has bitOffset 2*(4*2+1) =
                                        // 18, so its palette index is bits 18 and 19 of Bits.
                                        var bitMask = (uint)(3 << bitOffset);

                                        var colorIndex = (dxt1Block.Bits & bitMask) >> bitOffset;

                                        // Each output pixel uses bytesPerPixel bytes (RGB or RGBA, as 0-255)
                                        var dataIndex = (baseX + x) * bytesPerPixel + (baseY + y) * bytesPerPixel * width;
                                        // Rows are as long as the decoded level's width. With
                                        // width 64, 3 bytes per pixel, baseX 4, x 1, baseY 8 and y
                                        // 0, the index is 5*3 + 8*3*64 = 1551.
                                        data[dataIndex] = colors[colorIndex].RedByte;
                                        data[dataIndex + 1] = colors[colorIndex].GreenByte;
                                        data[dataIndex + 2] = colors[colorIndex].BlueByte;
                                        // The alpha byte is written only in the 4-byte layout
                                        // chosen from the header flag.
                                        if (imageInfo.HasAlpha)
                                        {
                                            data[dataIndex + 3] = colors[colorIndex].AlphaByte;
                                        }
                                    }
                                }
                            }

                            break;
                        }
                    default: throw new NotImplementedException("Currently only DXT1 is supported");
                }

                stream.Close();

                // After this, the returned info describes the decoded level, not the file's base
                // level; the other fields keep the header's values.
                imageInfo.Width = width;
                imageInfo.Height = height;
            }
            // Always reports Uncompressed, since data now holds raw pixels.
            return DxtCompressionType.Uncompressed;
        }

        /// <summary>
        /// Reads the little-endian header fields in file order. The BinaryReader is not disposed,
        /// so the caller's stream stays open, positioned right after the header.
        /// </summary>
        private static DdsInfo ReadHeader(Stream stream)
        {
            DdsHeader header;

            // BinaryReader reads in little endian
            var reader = new BinaryReader(stream);

            // Read the header
            var magic = ArrayHelper.ConvertByteArrayToString(reader.ReadBytes(MagicSize));

            // Any other first four bytes throw before anything more is read, including a file
            // shorter than four bytes.
            if (!magic.Equals(DdsMagic))
            {
                throw new NotSupportedException("Wrong magic in DDS file. Expected 'DDS ', got: '" + magic + "'");
            }

            header.Size = reader.ReadUInt32();
            header.HeaderFlags = reader.ReadUInt32();
            header.Height = reader.ReadUInt32();
            header.Width = reader.ReadUInt32();
            header.PitchOrLinearSize = reader.ReadUInt32();
            header.Depth = reader.ReadUInt32();
            header.MipMapCount = reader.ReadUInt32();

            // Overread the reserved DWORDS
            reader.ReadBytes(4 * 11);

            // Pixel format block: the four-character code is read one byte at a time, so the bytes
            // of DXT1 become the string "DXT1" that the switch below matches.
            header.PixelFormat.Size = reader.ReadUInt32();
            header.PixelFormat.Flags = reader.ReadUInt32();
            header.PixelFormat.FourCC = ((char)reader.ReadByte() + "" + (char)reader.ReadByte() + "" + (char)reader.ReadByte() +
                                         (char)reader.ReadByte());
            header.PixelFormat.RGBBitCount = reader.ReadUInt32();
            header.PixelFormat.RBitMask = reader.ReadUInt32();
            header.PixelFormat.GBitMask = reader.ReadUInt32();
            header.PixelFormat.BBitMask = reader.ReadUInt32();
            header.PixelFormat.ABitMask = reader.ReadUInt32();

            header.SurfaceFlags = reader.ReadUInt32();

            header.CubemapFlags = reader.ReadUInt32();

            // Overread DDSCAPS2_RESERVED x 3
            reader.ReadBytes(12);

            // These are standard DDS pixel format flags: 0x1 marks alpha pixels and 0x4 marks a
            // FourCC-coded, compressed format.
            int flags = (int)header.PixelFormat.Flags;

            int alphaFlag = 1;
            var hasAlpha = (flags & alphaFlag) == alphaFlag;

            // UseCubeMap is true when bit 0x200, the cube map capability, is set in the second
            // caps word: OR-ing that bit in leaves the value unchanged only if it is already set.
            var info = new DdsInfo
            {
                Width = (int)header.Width,
                Height = (int)header.Height,
                HasAlpha = hasAlpha,
                NumberOfMipmaps = (int)header.MipMapCount,
                UseCubeMap = (header.CubemapFlags | 0x200) == header.CubemapFlags,
                BitCount = (int)header.PixelFormat.RGBBitCount
            };



            int compressedFlag = 4;
            // With the FourCC flag set, the code picks the compression type, and unknown codes
            // throw. Without the flag, the data counts as uncompressed whatever FourCC holds.
            if ((flags & compressedFlag) == compressedFlag)
            {
                switch (header.PixelFormat.FourCC)
                {
                    case Dxt1Magic:
                        info.CompressionType = DxtCompressionType.Dxt1;
                        break;
                    case Dxt3Magic:
                        info.CompressionType = DxtCompressionType.Dxt3;
                        break;
                    case Dxt5Magic:
                        info.CompressionType = DxtCompressionType.Dxt5;
                        break;
                    case AtcMagic:
                        info.CompressionType = DxtCompressionType.Atc;
                        break;
                    case AtcAMagic:
                        info.CompressionType = DxtCompressionType.AtcA;
                        break;
                    case AtcIMagic:
                        info.CompressionType = DxtCompressionType.AtcI;
                        break;
                    default:
                        throw new NotSupportedException(
                            "Wrong Pixelformat for compressed DDS file. Got: '" +
                            header.PixelFormat.FourCC + "', but currently only DXT1, DXT3, DXT5, Atc, AtcA and AtcI are supported)");
                }
            }
            else
            {
                info.CompressionType = DxtCompressionType.Uncompressed;
            }

            return info;
        }

        /// <summary>
        /// Moves each 5-6-5 field into the top bits of an 8-bit range without filling the low bits,
        /// so full intensity is 248 for red and blue and 252 for green. For example, 0xFFFF unpacks
        /// to R 248, G 252, B 248.
        /// </summary>
        private static PreciseColor UnpackBGR565(UInt16 color)
        {
            return new PreciseColor
               {
                   B = (color & Bit0to4) << 3,
                   G = (color & Bit5to10) >> 3,
                   R = (color & Bit11to15) >> 8
               };
        }

        /// <summary>
        ///   In this implementation, the data is _accessed_ in column __or__ row order
        ///   (depending on what you want to think), the data itself is referred to it's alignment
        ///   in such:
        ///   width = number of _bit blocks_ per line
        ///   height = number of _lines of blocks_
        /// </summary>
        public struct DdsInfo
        {
            /// <summary>
            /// Pixel size of the base level, or of the decoded level once GetUnCompressedData has
            /// run.
            /// </summary>
            public int Width;
            public int Height;
            public DxtCompressionType CompressionType;
            public bool HasAlpha;
            public int DataLength;
            public int NumberOfMipmaps;
            /// <summary>
            /// The byte size of one block of the format; GetCompressedData never gives a compressed
            /// mip level less than this.
            /// </summary>
            public int MinimumMipmapByteSize;
            public bool UseCubeMap;
            public int BitCount;
            /// <summary>
            /// Bytes per row of 4x4 blocks in the base level.
            /// </summary>
            public int Stride;
            /// <summary>
            /// One entry per level below the base, filled by GetCompressedData; null when the
            /// header reports no mips.
            /// </summary>
            public MipInfo[] mipmapInfo;
        }

        /// <summary>
        /// Holds the header fields in file order; ReadHeader skips the reserved words between them
        /// and does not store them.
        /// </summary>
        internal struct DdsHeader
        {
            public uint Size;
            public uint HeaderFlags;
            public uint Height;
            public uint Width;
            public uint PitchOrLinearSize;
            public uint Depth;
            public uint MipMapCount;
            public DdsPixelFormat PixelFormat;
            public uint SurfaceFlags;
            public uint CubemapFlags;
        }

        internal struct DdsPixelFormat
        {
            public uint Size;
            public uint Flags;
            public string FourCC;
            public uint RGBBitCount;
            public uint RBitMask;
            public uint GBitMask;
            public uint BBitMask;
            public uint ABitMask;
        }

        /// <summary>
        ///   The __bits__ specified how the two colors (of the given two) a each pixel will have.
        /// </summary>
        /// <seealso cref="http://en.wikipedia.org/wiki/S3_Texture_Compression#DXT1" />
        internal struct Dxt1Block
        {
            /// <summary>
            /// Color0 and Color1 are the two 5-6-5 endpoints, and Bits holds sixteen 2-bit palette
            /// indices. The struct must stay 8 bytes in this order for the pointer cast in
            /// GetUnCompressedData.
            /// </summary>
            public ushort Color0;
            public ushort Color1;
            public uint Bits;
        }

        /// <summary>
        /// Offset is where the level starts in the array filled by GetCompressedData, and Stride is
        /// bytes per row of blocks.
        /// </summary>
        public struct MipInfo
        {
            public int Width;
            public int Height;
            public int Offset;
            public int Stride;
            public int DataLength;
        }
    }
}
