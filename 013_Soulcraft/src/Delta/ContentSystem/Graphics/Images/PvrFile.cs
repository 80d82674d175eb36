/*
 * Reads PVR texture files with a version 2 or version 3 header and returns the raw PVRTC, ETC or
 * RGBA4444 bytes for a chosen range of mipmap levels. GetCompressedData opens the file and calls
 * LoadPvrHeader, which reads the header and leaves the stream at the first pixel byte.
 * GetCompressedData then fills a PvrInfo from the header and the file extension. It walks the
 * mipmap chain from the largest level down, adding up level sizes to learn how many bytes to skip
 * and how many to read. For RGBA4444 that walk is done by GetMipmapOffset from width, height and
 * bytes per pixel; for block formats it is done inline with block sizes.
 */
#region Using Statements

using System.IO;
using Android.Runtime;
using Delta.Utilities.Helpers;

#endregion

namespace Delta.ContentSystem.Graphics.Images
{
	/// <summary>
	/// Preserve keeps the Android linker from stripping these members.
	/// </summary>
	[Preserve(AllMembers = true)]
	public class PvrFile
	{
		// this struct has to be the same as the header of the file to load
		[Preserve(AllMembers = true)]
		internal struct PvrHeader
		{
			/// <summary>
			/// LoadPvrHeader always stores 52 here, the byte count of both header layouts it reads,
			/// rather than a value from the file.
			/// </summary>
			public uint headerLength;
			public uint height;
			public uint width;
			/// <summary>
			/// Counts the levels below the top one, so readers add 1 to get the level count.
			/// </summary>
			public uint numMipmaps;
			/// <summary>
			/// Only bit 0x8000 is read from this, as the alpha flag.
			/// </summary>
			public uint flags;
			public uint dataLength;
			public uint bpp;
			/// <summary>
			/// Bitmasks, tag and surface count are skipped on load and always left 0.
			/// </summary>
			public uint bitmaskRed;
			public uint bitmaskGreen;
			public uint bitmaskBlue;
			public uint bitmaskAlpha;
			public uint pvrTag;
			public uint numSurfs;

			internal PvrHeader(uint setHeaderLength, uint setHeight, uint setWidth, uint setNumMipmaps, uint setFlags, uint setDataLength, uint setBpp, uint setBitmaskRed, uint setBitmaskGreen, uint setBitmaskBlue, uint setBitmaskAlpha, uint setPvrTag, uint setNumSurfs)
			{
				headerLength = setHeaderLength;
				height       = setHeight;
				width        = setWidth;
				numMipmaps   = setNumMipmaps;
				flags        = setFlags;
				dataLength   = setDataLength;
				bpp          = setBpp;
				bitmaskRed   = setBitmaskRed;
				bitmaskGreen = setBitmaskGreen;
				bitmaskBlue  = setBitmaskBlue;
				bitmaskAlpha = setBitmaskAlpha;
				pvrTag       = setPvrTag;
				numSurfs     = setNumSurfs;
			}
		}

		// this struct has to be the same as the header of the file to load... See PVRTexLib/PVRTTypes.hpp
		[Preserve(AllMembers = true)]
		internal struct PvrHeaderV3
		{
			public uint version;
			public uint flags;
			public ulong pixelFormat;
			public uint colourSpace;
			public uint channelType;
			public uint height;
			public uint width;
			public uint depth;
			public uint numSurfaces;
			public uint numFaces;
			public uint mipMapCount;
			public uint metaDataSize;
		};

		[Preserve(AllMembers = true)]
		public struct PvrInfo
		{
			/// <summary>
			/// After GetCompressedData these are the dimensions of the first loaded level, which is
			/// smaller than the image when levels are skipped.
			/// </summary>
			public int Width;
			public int Height;
			public PvrCompressionType CompressionType;
			/// <summary>
			/// Byte size of the first loaded level only; the returned data array holds every loaded
			/// level.
			/// </summary>
			public int DataLength;
			public int NumberOfMipmaps;

			/// <summary>
			/// Block fields are set only for the block formats and stay 0 for RGBA4444.
			/// </summary>
			public int BlockWidthInPixel;
			public int BlockHeightInPixel;
			public int MinBlockWidth;
			public int MinBlockHeight;

			public bool HasAlpha;

			public int BlockSizeInByte;
			public int Bpp;
		}

		[Preserve]
		internal static PvrHeader LoadPvrHeader(Stream stream)
		{
			// Used only as a target for discarded bytes; 52 is large enough for both reads into
			// it.
			var cache = new byte[52];

			// skip the id
			stream.Read(cache, 0, 4);

			// The reader is not disposed, because disposing a BinaryReader closes the underlying
			// stream, and GetCompressedData keeps reading pixels from that stream.
			var binaryReader = new BinaryReader(stream);

			if (cache[3] == 3) // end char of PVR3 magic char
			{
				// Version 3 reads 4 magic bytes plus 4 + 8 + 9 * 4 field bytes, 52 in total like
				// version 2, and then metaSize bytes of metadata.
				uint version    = binaryReader.ReadUInt32();
				ulong pixelType = binaryReader.ReadUInt64();

				//Skip unused header values
				uint colorspace  = binaryReader.ReadUInt32();
				uint channelType = binaryReader.ReadUInt32();

				uint height      = binaryReader.ReadUInt32();
				uint width       = binaryReader.ReadUInt32();
				uint depth       = binaryReader.ReadUInt32();
				uint surfaces    = binaryReader.ReadUInt32();
				uint faces       = binaryReader.ReadUInt32();
				uint mipmapCount = binaryReader.ReadUInt32();
				uint metaSize    = binaryReader.ReadUInt32();
				stream.Read(new byte[metaSize], 0, (int)metaSize); //We don't need metadata, but we need to read it to progress the pointer

				// Version 3 counts every level, but callers add 1 as version 2 does, so 1 is taken
				// off here. A count of 0 wraps to uint.MaxValue, and adding 1 wraps back to 0.
				// Pixel formats 0 to 3 are PVRTC 2bpp RGB, 2bpp RGBA, 4bpp RGB and 4bpp RGBA.
				uint alphaFlag = (pixelType == 1 || pixelType == 3) ? 0x00008000u : 0u;
				// Any bpp other than 4 makes GetCompressedData pick PVRTC2, so formats 0, 1 and
				// any other number end up there.
				uint bppV3     = (pixelType == 2 || pixelType == 3) ? 4u : 8u;
				// Version 3 has no data length field. GetCompressedData computes level sizes from
				// the dimensions and never reads dataLength.
				return new PvrHeader(52, height, width, mipmapCount - 1, alphaFlag, 52, bppV3, 0, 0, 0, 0, 0, 0);
			}

			//Pass over to PVR v2
			uint heightV2          = binaryReader.ReadUInt32();
			uint widthV2           = binaryReader.ReadUInt32();
			uint numMipmaps        = binaryReader.ReadUInt32();
			uint flags             = binaryReader.ReadUInt32();
			uint dataLength        = binaryReader.ReadUInt32();
			uint bpp               = binaryReader.ReadUInt32();

			// bit mask, alpha...
			stream.Read(cache, 0, 24);

			return new PvrHeader(52, heightV2, widthV2, numMipmaps, flags, dataLength, bpp, 0, 0, 0, 0, 0, 0);
		}

		/// <summary>
		/// Example: an 8x8 image at 2 bytes per pixel, with wantedLevel 1 and withLowerMipmaps
		/// false. Level 0 adds 128 to the offset. Level 1 is 4x4, so totalSize becomes 32, mipWidth
		/// becomes 4, and the loop breaks. The method returns 128.
		/// </summary>
		public static int GetMipmapOffset(int w, int h, int bytesPerPixel, int wantedLevel, bool withLowerMipmaps, out int totalSize, out int mipWidth, out int mipHeight, out int loadedMipLevels)
		{
			int offset = 0;
			int level  = 0;

			totalSize       = 0;
			loadedMipLevels = 0;
			mipWidth        = 0;
			mipHeight       = 0;

			int size = w * h * bytesPerPixel;

			// Levels that are narrower or shorter than 2 pixels are not walked, so a 1xN tail
			// level is never counted.
			while (w >= 2 && h >= 2)
			{
				size = w * h * bytesPerPixel;

				if (level < wantedLevel)
				{
					offset += size;
				}
				else
				{
					// Only the first loaded level sets the reported dimensions; later levels only
					// add to totalSize.
					if (loadedMipLevels == 0)
					{
						mipWidth  = w;
						mipHeight = h;
					}

					totalSize += size;
					loadedMipLevels += 1;

					if (!withLowerMipmaps)
					{
						break;
					}
				}

				w /= 2;
				h /= 2;
				level++;
			}

			// Reached when wantedLevel lies past the walked levels or the image is under 2 pixels
			// on a side. It then reports the last computed size and the current w and h as one
			// level.
			if (loadedMipLevels == 0)
			{
				totalSize       = size;
				mipWidth        = w;
				mipHeight       = h;
				loadedMipLevels = 1;
			}

			return offset;
		}

		/// <summary>
		/// Skips skipMipLevels levels and returns the next level, or that level and every smaller
		/// one when loadMipmaps is set.
		/// </summary>
		public static void GetCompressedData(string relativeContentPath, out PvrInfo imageInfo, out byte[] data, int skipMipLevels, bool loadMipmaps)
		{
			imageInfo = new PvrInfo();
			using (var stream = FileHelper.OpenFileAsStream(relativeContentPath, true))
			{
				PvrHeader header = LoadPvrHeader(stream);

				imageInfo.Bpp    = (int)header.bpp;
				imageInfo.Width  = (int)header.width;
				imageInfo.Height = (int)header.height;

				imageInfo.HasAlpha        = ((header.flags & 0x00008000) == 0x00008000);
				// The extension decides before the header does. If none of the three extensions
				// match, a header bpp of 4 means PVRTC4 and any other value means PVRTC2.
				imageInfo.CompressionType = relativeContentPath.EndsWith(".etc") ? PvrCompressionType.ETC1 : relativeContentPath.EndsWith(".etc2") ? PvrCompressionType.ETC2 : relativeContentPath.EndsWith(".rgba4") ? PvrCompressionType.RGBA4444 : imageInfo.Bpp == 4 ? PvrCompressionType.PVRTC4 : PvrCompressionType.PVRTC2;

				switch (imageInfo.CompressionType)
				{
					case PvrCompressionType.PVRTC4:
						// PVRTC4 stores each 4x4 block in 8 bytes and needs at least 2x2 blocks,
						// so even a 4x4 level takes 32 bytes.
						imageInfo.BlockSizeInByte     = 8;
						imageInfo.BlockWidthInPixel   = 4;
						imageInfo.BlockHeightInPixel  = 4;
						imageInfo.MinBlockWidth       = 2;
						imageInfo.MinBlockHeight      = 2;
						break;

					case PvrCompressionType.PVRTC2:
						imageInfo.BlockSizeInByte     = 8;
						imageInfo.BlockWidthInPixel   = 8;
						imageInfo.BlockHeightInPixel  = 4;
						imageInfo.MinBlockWidth       = 2;
						imageInfo.MinBlockHeight      = 2;
						break;

					case PvrCompressionType.RGBA4444:
						// The mipmap count set here is replaced by the result of GetMipmapOffset.
						imageInfo.Bpp = 4*4;
						imageInfo.NumberOfMipmaps = 1;
						imageInfo.HasAlpha = true;
						break;

					case PvrCompressionType.ETC1:
						// ETC1 needs only one block each way, so a 2x2 level still takes 8 bytes.
						imageInfo.BlockSizeInByte     = 8;
						imageInfo.BlockWidthInPixel   = 4;
						imageInfo.BlockHeightInPixel  = 4;
						imageInfo.MinBlockWidth       = 1;
						imageInfo.MinBlockHeight      = 1;
						break;

					case PvrCompressionType.ETC2:
						imageInfo.BlockSizeInByte    = 16;
						imageInfo.BlockWidthInPixel  = 4;
						imageInfo.BlockHeightInPixel = 4;
						imageInfo.MinBlockWidth      = 1;
						imageInfo.MinBlockHeight     = 1;
						imageInfo.HasAlpha           = true;
						break;
				}

				int dataLength;
				int mipWidth;
				int mipHeight;
				int loadedMipLevels;

				if (imageInfo.CompressionType == PvrCompressionType.RGBA4444)
				{
					// Passes 2 bytes per pixel. The chain length comes from the dimensions, not
					// from header.numMipmaps.
					int offset = GetMipmapOffset(imageInfo.Width, imageInfo.Height, 2, skipMipLevels, loadMipmaps, out dataLength, out mipWidth, out mipHeight, out loadedMipLevels);
					if (loadedMipLevels > 1)
					{
						System.Console.WriteLine("Warning: Mipmaps currently not supported for RGBA4: " + relativeContentPath);
					}

					// This equals mipWidth * mipHeight * 2, the first loaded level only.
					imageInfo.DataLength        = mipWidth * mipHeight * 4*4/8;
					imageInfo.Width             = mipWidth;
					imageInfo.Height            = mipHeight;
					imageInfo.NumberOfMipmaps   = loadedMipLevels;

					data = new byte[dataLength];

					if (offset > 0)
					{
						stream.Read(new byte[offset], 0, offset);
					}
					// With throwOnEndOfStream false, a short file yields fewer bytes, and the
					// unread tail of data stays zero.
					stream.ReadAtLeast(data, dataLength, false);
				}
				else
				{
					imageInfo.NumberOfMipmaps   = (int)header.numMipmaps + 1;

					int mipLevelWidth           = imageInfo.Width;
					int mipLevelHeight          = imageInfo.Height;

					int mipDataLength           = mipLevelWidth;
					int mipDataheight           = mipLevelHeight;

					// Level size is blocks across times blocks down times bytes per block, each
					// block count raised to the format minimum. For example, PVRTC4 at 64x64 gives
					// 16 * 16 * 8 = 2048 bytes, and PVRTC2 gives 8 * 16 * 8 = 1024 bytes.
					int currentSize             = MathHelper.Max(imageInfo.MinBlockWidth, mipLevelWidth / imageInfo.BlockWidthInPixel) * MathHelper.Max(imageInfo.MinBlockHeight, mipLevelHeight / imageInfo.BlockHeightInPixel) * imageInfo.BlockSizeInByte;

					int initialDataLength       = 0;
					int totalDataLength         = 0;
					int loadedMipmaps           = 0;

					int dataSize                = 0;
					int offset                  = 0;

					int level                   = 0;

					// Levels before skipMipLevels add to offset and later levels add to
					// totalDataLength. Without loadMipmaps, the loop stops after the first loaded
					// level.
					while (level < (int)(header.numMipmaps + 1))
					{
						dataSize = currentSize;

						if (level < skipMipLevels)
						{
							offset += dataSize;
						}
						else
						{
							if (loadedMipmaps == 0)
							{
								mipDataLength   = mipLevelWidth;
								mipDataheight   = mipLevelHeight;
								initialDataLength = dataSize;
							}

							totalDataLength   += dataSize;
							loadedMipmaps     += 1;

							if (!loadMipmaps)
							{
								break;
							}
						}

						// Dimensions never drop below 1, so tail levels keep the minimum block
						// count.
						mipLevelWidth   = MathHelper.Max(1, mipLevelWidth / 2);
						mipLevelHeight  = MathHelper.Max(1, mipLevelHeight / 2);
						currentSize     = MathHelper.Max(imageInfo.MinBlockWidth, mipLevelWidth / imageInfo.BlockWidthInPixel) * MathHelper.Max(imageInfo.MinBlockHeight, mipLevelHeight / imageInfo.BlockHeightInPixel) * imageInfo.BlockSizeInByte;
						level += 1;
					}

					// Reached when skipMipLevels is at or past the level count. totalDataLength
					// stays 0 here, so data comes back empty.
					if (loadedMipmaps == 0)
					{
						initialDataLength = dataSize;
						loadedMipmaps = 1;

						mipDataLength = mipLevelWidth;
						mipDataheight = mipLevelHeight;
					}

					imageInfo.DataLength        = initialDataLength;
					imageInfo.NumberOfMipmaps   = loadedMipmaps;
					imageInfo.Width             = mipDataLength;
					imageInfo.Height            = mipDataheight;

					data = new byte[totalDataLength];

					if (offset > 0)
					{
						stream.Read(new byte[offset], 0, offset);
					}
					// The count actually read is kept so that a truncated file triggers the
					// warning below.
					var read = stream.ReadAtLeast(data, totalDataLength, false);

					if (read < totalDataLength)
					{
						System.Console.WriteLine(FileHelper.GetFilename(relativeContentPath) + ": insufficient data in image/mipmap");
					}
				}
			}
		}
	}
}
