/*
 * Loads texture files into OpenGL ES 2.0 textures and picks an upload path by file kind.
 * LoadNativeData reads PVR, ETC and RGBA4 data through PvrFile, DDS data through DdsFile and PNG
 * data through PngFile, and reads raw bytes straight from the asset stream when no reader produced
 * data. It then generates imageHandle, sets wrap and filter modes through SetTextureParameters,
 * and uploads either six cube-map faces or a 2D texture with its mipmap chain. CreateTexture2D
 * builds a plain RGB texture from a byte array, and DisposeTexture deletes imageHandle and resets
 * it to -1. Both creation paths throw unless OpenGLES20Graphic is initialized.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

using Android.Runtime;

using BralaVan;
using BralaVan.Dynamic;
using BralaVan.Dynamic.Attributes;

using OpenTK.Graphics.ES20;

using static BralaVan.Settings;
using Delta.ContentSystem.Graphics.Images;

using Delta.Utilities.Helpers;
using Delta.Utilities.Datatypes;
using Delta.ContentSystem.Graphics;
using Delta.Graphics.BaseOpenGL;

namespace Delta.Graphics.OpenGLES20
{
    /// <summary>
    /// Provides methods and properties for image manipulation in an OpenGLES20 environment.
    /// </summary>
    [Priority(75)]
    [Preserve(AllMembers = true)]
    class OpenGLES20Image : BaseOpenGLImage
    {
        /// <summary>
        /// GL_COMPRESSED_RGB8_ETC2
        /// </summary>
        private const All CompressedRgb8Etc2 = (All)0x9278;

        #region Constructor

        /// <summary>
        /// Creates a new OpenGLES20 image using the specified content name.
        /// </summary>
        /// <param name="setContentName">The path to content.</param>
        public OpenGLES20Image(string setContentName)
            : base(setContentName)
        {
            
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Sets the texture parameters, must be REBIND before use.
        /// </summary>
        protected override void SetTextureParameters(int wrapMode, int magFilterMode, int minFilterMode)
        {
            // Parameters apply to whatever texture is currently bound on the chosen target, so the
            // caller binds the cube map or 2D texture first, and IsSkyCubeMap must agree with that
            // binding.
            if (IsSkyCubeMap)
            {
                // S and T get the same wrap mode; the R coordinate of the cube map is left at its
                // default.
                GL.TexParameter(All.TextureCubeMap, All.TextureWrapS, wrapMode);
                GL.TexParameter(All.TextureCubeMap, All.TextureWrapT, wrapMode);
                GL.TexParameter(All.TextureCubeMap, All.TextureMagFilter, magFilterMode);
                GL.TexParameter(All.TextureCubeMap, All.TextureMinFilter, minFilterMode);
            }
            else
            {
                GL.TexParameter(All.Texture2D, All.TextureWrapS, wrapMode);
                GL.TexParameter(All.Texture2D, All.TextureWrapT, wrapMode);
                GL.TexParameter(All.Texture2D, All.TextureMagFilter, magFilterMode);
                GL.TexParameter(All.Texture2D, All.TextureMinFilter, minFilterMode);
            }
        }

        /// <summary>
        /// Creates a specific 2D texture.
        /// </summary>
        protected override void CreateTexture2D(byte[] rgbData, Size size, ref int textureHandle, bool useLinearFiltering)
        {
            // Every GL call below needs a live context, so this fails early with the graphic
            // module named in the message.
            if (!OpenGLES20Graphic.Initialized)
                throw new NotSupportedException("OpenGLES20Image(" + Name + ") cannot be used when OpenGLES20 has not been initialized!\nThere must be something wrong with creating the graphic device: " + Debug.GraphicModule);

            // The new texture name goes into the caller's ref variable, so the caller owns it and
            // must delete it later.
            GL.GenTextures(1, out textureHandle);
            GL.BindTexture(All.Texture2D, textureHandle);

            // Edges clamp; both filters are linear or both nearest, with no mipmap filter because
            // only level 0 is uploaded.
            SetTextureParameters((int)All.ClampToEdge, useLinearFiltering ? (int)All.Linear : (int)All.Nearest, useLinearFiltering ? (int)All.Linear : (int)All.Nearest);

            // Level 0 is uploaded as RGB bytes, three per pixel, so a 4x2 image reads 24 bytes; a
            // failure is only logged and leaves the texture bound without data.
            try { GL.TexImage2D<byte>(All.Texture2D, 0, (int)All.Rgb, (int)size.Width, (int)size.Height, 0, All.Rgb, All.UnsignedByte, rgbData); }
            catch (Exception e)
            {
                Log.Warning("Failed to GL.TexImage2D: " + e, false);
            }
        }

        /// <summary>
        /// Disposes the texture.
        /// </summary>
        protected override void DisposeTexture()
        {
            // The GL delete is skipped once the application has stopped, but the handle is reset
            // either way so later code sees the texture as unloaded.
            if (Application.IsRunning)
                GL.DeleteTextures(1, ref imageHandle);

            imageHandle = -1;
        }

        /// <summary>
        /// Loads specified image, can only be used after window is created (Graphic is loaded).
        /// </summary>
        protected override object LoadNativeData(string filename, bool hasAlpha, ref Size totalImageSize, out string pixelFormatUsed)
        {
            // Same context guard as CreateTexture2D; nothing can be generated or uploaded without
            // it.
            if (!OpenGLES20Graphic.Initialized)
                throw new NotSupportedException("OpenGLES20Image(" + data.Name + ") cannot be used when OpenGLES20Graphic has not been initialized!\nThere must be something wrong with creating the graphic device: " + Debug.GraphicModule);

            // Stays null unless one of the readers below fills it, and null sends the load into
            // the raw-file fallback.
            byte[] imageData = null;
            
            //DDS, PVR and ETC textures are uploaded compressed.
            bool loadedCompressed = IsPvrTexture || IsDdsTexture || IsEtcTexture;

            // These defaults let the format switches further down read ddsInfo and pvrInfo on
            // every path, even when that reader never ran.
            DxtCompressionType ddsCompressionType = DxtCompressionType.Dxt5;
            DdsFile.DdsInfo ddsInfo = new DdsFile.DdsInfo();
            PvrFile.PvrInfo pvrInfo = new PvrFile.PvrInfo();

            // Level count including the base level; the mip loop only runs for levels past the
            // first.
            int numberOfMipmaps = 0;

            All glCompressedFormat;

            // PVR, RGBA4 and ETC files share the PVR container reader, which receives
            // SkipMipLevels and the UsesMipmaps choice.
            if (IsPvrTexture || IsRgba4Texture || IsEtcTexture)
            {
                if(IsRgba4Texture)
                {
                    UsesMipmaps = false;
                    //RGBA4 textures with mipmaps become garbage after rendering.
                }

                PvrFile.GetCompressedData(filename, out pvrInfo, out imageData, SkipMipLevels, UsesMipmaps);
                // The file header overrides the caller's hasAlpha and size, and both are passed
                // back through the parameters.
                hasAlpha = pvrInfo.HasAlpha;
                totalImageSize = new Size(pvrInfo.Width, pvrInfo.Height);
                numberOfMipmaps = pvrInfo.NumberOfMipmaps;
            }
            else if (IsDdsTexture)
            {
                // The DDS reader fills ddsInfo and imageData; ddsInfo drives format choice, block
                // size and the cube-map decision below.
                ddsCompressionType = DdsFile.GetCompressedData(filename, out ddsInfo, ref imageData);

                hasAlpha = ddsInfo.HasAlpha;
                totalImageSize = new Size(ddsInfo.Width, ddsInfo.Height);
                numberOfMipmaps = ddsInfo.NumberOfMipmaps;

                if (filename.Contains("NormalMap"))
                    numberOfMipmaps = 1; //Normal map mipmaps look bad, disable them.

                // Taken from the DDS header; it decides whether the six-face cube-map branch runs
                // below.
                IsSkyCubeMap = ddsInfo.UseCubeMap;
            }
            else if (IsPngTexture)
            {
                // A name starting with '<' turns mipmaps on, and the same flag is passed for both
                // mipmap arguments of the PNG reader.
                bool mipmap = data.Name.StartsWith("<");
                PngFile.GetUnCompressedData(filename, out totalImageSize, out hasAlpha, ref imageData, SkipMipLevels, mipmap, mipmap);
            }
            else if (filename.Contains("AtlasTexture"))
            {
                // Atlas textures carry their size in the file name: for a name like X.512.256.ext
                // the second and third dot parts give width 512 and height 256; if parsing fails,
                // totalImageSize keeps its incoming value. No data is read here, so the fallback
                // loads the file.
                string[] filenameSplit = FileHelper.GetFilename(filename).Split('.');
                if(filenameSplit.Length >= 3)
                {
                    int width = 0;
                    int height = 0;
                    if(int.TryParse( filenameSplit[1], out width ) && int.TryParse( filenameSplit[2], out height ))
                    {
                        totalImageSize = new Size(width, height);
                    }
                }
            }

            bool hasNoImageData = imageData == null;
            // Any path that left imageData null, including atlas textures and unknown kinds, reads
            // raw pixels from the file.
            if (hasNoImageData) //Fallback to RGBA8 (if not already set)
            {
                // Mipmaps are turned off first so the offset and length below cover a single
                // level.
                UsesMipmaps = false;
                // Raw data is treated as 4 bytes per pixel with alpha and 3 without.
                int pixelSizeInBytes = hasAlpha ? 4 : 3;
                // Returns the byte offset of the wanted level and outputs its data length, its
                // size after SkipMipLevels, and the level count.
                int mipmapOffset = PvrFile.GetMipmapOffset((int)totalImageSize.Width, (int)totalImageSize.Height, pixelSizeInBytes, SkipMipLevels, UsesMipmaps, out int dataLength, out int newWidth, out int newHeight, out int mipMapLevelCount);
                
                // Size and level count are replaced by the values computed for the chosen level.
                numberOfMipmaps = mipMapLevelCount;
                totalImageSize = new Size(newWidth, newHeight);

                if (numberOfMipmaps > 1)
                    Console.WriteLine("Warning: Mipmaps currently not supported for RGBA8: " + filename);

                // The buffer holds exactly dataLength bytes.
                imageData = new byte[dataLength];

                using (Stream stream = FileHelper.OpenFileAsStream(filename, useAssetManager:true))
                {
                    // Stream.Read fills imageData starting at index mipmapOffset, reading from the
                    // start of the stream.
                    stream.Read(imageData, mipmapOffset, dataLength);
                }
            }

            // Default format label; the branches below replace it with the format actually
            // uploaded.
            glCompressedFormat = All.Rgb;

            // Generate handles
            GL.GenTextures(1, out imageHandle);

            if (IsSkyCubeMap)
            {
                GL.BindTexture(All.TextureCubeMap, imageHandle);

                // Cube maps: mag follows UseFiltering; min is linear with filtering, otherwise
                // nearest-mipmap-nearest when there is more than one level, else nearest.
                SetTextureParameters((int)All.ClampToEdge, UseFiltering ? (int)All.Linear : (int)All.Nearest, UseFiltering ? (int)All.Linear : numberOfMipmaps > 1 ? (int)All.NearestMipmapNearest : (int)All.Nearest);

                #region Pin byte[] to allow pointer access (cast to IntPtr)

                // Maps the DDS compression type to the matching GL compressed format; any other
                // type leaves the format at Rgb.
                switch (ddsInfo.CompressionType)
                {
                    case DxtCompressionType.Dxt1: glCompressedFormat = All.CompressedRgbS3tcDxt1Ext; break;
                    case DxtCompressionType.Dxt3: glCompressedFormat = All.CompressedRgbaS3tcDxt3Ext; break;
                    case DxtCompressionType.Dxt5: glCompressedFormat = All.CompressedRgbaS3tcDxt5Ext; break;
                    case DxtCompressionType.Atc: glCompressedFormat = All.AtcRgbAmd; break;
                    case DxtCompressionType.AtcA: glCompressedFormat = All.AtcRgbaExplicitAlphaAmd; break;
                    case DxtCompressionType.AtcI: glCompressedFormat = All.AtcRgbaInterpolatedAlphaAmd; break;
                }

                // Pinning keeps the garbage collector from moving imageData while GL reads through
                // a raw pointer; the finally block frees it even if an upload throws.
                GCHandle glowerHandle = GCHandle.Alloc(imageData, GCHandleType.Pinned);
                try
                {
                    IntPtr dataPointer = glowerHandle.AddrOfPinnedObject();
                    // Faces +X, -X, +Y, -Y, +Z, -Z are consecutive GL enum values, so adding i
                    // walks them; each face takes ddsInfo.DataLength bytes, so with 8192 bytes per
                    // face the sixth face starts at byte 40960. Only level 0 of each face is
                    // uploaded.
                    for (int i = 0; i < 6; i++)
                    {
                        GL.CompressedTexImage2D(All.TextureCubeMapPositiveX + i, 0, glCompressedFormat, ddsInfo.Width, ddsInfo.Height, 0, ddsInfo.DataLength, dataPointer);
                        // Pointer arithmetic uses the 64-bit or 32-bit integer form to match the
                        // process pointer size.
                        dataPointer = new IntPtr((Environment.Is64BitProcess ? dataPointer.ToInt64() : dataPointer.ToInt32()) + ddsInfo.DataLength);
                    }
                }
                finally { glowerHandle.Free(); }

                #endregion
            }
            else
            {
                GL.BindTexture(All.Texture2D, imageHandle);
                int wrapMode = (int)All.ClampToEdge;

                // Textures whose names contain these words are tiled, so they repeat; all others
                // clamp.
                if (Name.Contains("Detail") || Name.Contains("Water") || Name.Contains("Height") || Name.Contains("Floor") || Name.Contains("Ground") || Name.Contains("Tileable"))
                    wrapMode = (int)All.Repeat;

                // Min filter: with filtering, linear-mipmap-nearest when there is more than one
                // level and linear otherwise; without filtering, nearest-mipmap-nearest or
                // nearest.
                SetTextureParameters( wrapMode, UseFiltering ? (int)All.Linear : (int)All.Nearest, UseFiltering ? (numberOfMipmaps > 1 ? (int)All.LinearMipmapNearest : (int)All.Linear) : numberOfMipmaps > 1 ? (int)All.NearestMipmapNearest : (int)All.Nearest);

                #region Pin byte[] to allow pointer access (cast to IntPtr)
                // Defaults for raw data: one byte per channel, RGB, with the size and length of
                // the loaded buffer.
                All pixelType = All.UnsignedByte;
                glCompressedFormat = All.Rgb;

                int imageWidth = (int)totalImageSize.Width;
                int imageHeight = (int)totalImageSize.Height;
                int imageDataLength = imageData.Length;

                // Block geometry for sizing compressed mip levels: 4x4 pixel blocks of 8 bytes and
                // at least one block per side, unless the DDS or PVR branch below overrides it.
                int minBlockWidth = 1;
                int minBlockHeight = 1;
                int blockWidthPixel = 4;
                int blockHeightPixel = 4;
                int blockSizeInByte = 8;

                if (IsDdsTexture)
                {
                    switch (ddsInfo.CompressionType)
                    {
                        case DxtCompressionType.Dxt1: glCompressedFormat = All.CompressedRgbS3tcDxt1Ext; break;
                        case DxtCompressionType.Dxt3: glCompressedFormat = All.CompressedRgbaS3tcDxt3Ext; break;
                        case DxtCompressionType.Dxt5: glCompressedFormat = All.CompressedRgbaS3tcDxt5Ext; break;
                        case DxtCompressionType.Atc: glCompressedFormat = All.AtcRgbAmd; break;
                        case DxtCompressionType.AtcA: glCompressedFormat = All.AtcRgbaExplicitAlphaAmd; break;
                        case DxtCompressionType.AtcI: glCompressedFormat = All.AtcRgbaInterpolatedAlphaAmd; break;
                    }

                    loadedCompressed = true;
                    // A CompressionType of 0 is treated as uncompressed pixels and uploaded as
                    // RGBA or RGB with TexImage2D.
                    if ((int)ddsInfo.CompressionType == 0)
                    {
                        glCompressedFormat = hasAlpha ? All.Rgba : All.Rgb;
                        loadedCompressed = false;
                    }

                    imageWidth = ddsInfo.Width;
                    imageHeight = ddsInfo.Height;
                    imageDataLength = ddsInfo.DataLength;
                    // Only the block byte size comes from the DDS header; block width and height
                    // stay 4.
                    blockSizeInByte = ddsInfo.MinimumMipmapByteSize;
                }
                else if (IsEtcTexture)
                {
                    // The PVR header separates ETC2 from ETC1, and each gets its own GL compressed
                    // format.
                    glCompressedFormat = pvrInfo.CompressionType == PvrCompressionType.ETC2 ? CompressedRgb8Etc2 : All.Etc1Rgb8Oes;

                    loadedCompressed = true;
                    imageDataLength = pvrInfo.DataLength;
                }
                else if (IsPvrTexture)
                {
                    // A PVR CompressionType of 0 selects 4bpp RGBA PVRTC; any other value selects
                    // 2bpp RGB.
                    glCompressedFormat = (int)pvrInfo.CompressionType == 0 ? All.CompressedRgbaPvrtc4Bppv1Img : All.CompressedRgbPvrtc2Bppv1Img;

                    loadedCompressed = true;
                    imageDataLength = pvrInfo.DataLength;
                    // PVRTC levels are sized with the block geometry the PVR reader reports
                    // instead of the 4x4 default.
                    minBlockWidth = pvrInfo.MinBlockWidth;
                    minBlockHeight = pvrInfo.MinBlockHeight;
                    blockWidthPixel = pvrInfo.BlockWidthInPixel;
                    blockHeightPixel = pvrInfo.BlockHeightInPixel;
                    blockSizeInByte = pvrInfo.BlockSizeInByte;
                }
                else
                {
                    glCompressedFormat = hasAlpha ? All.Rgba : All.Rgb;
                    // RGBA4 data is uploaded as packed 16-bit 4444 pixels; everything else uses
                    // one byte per channel.
                    pixelType = IsRgba4Texture ? All.UnsignedShort4444 : All.UnsignedByte;

                    loadedCompressed = false;
                }

                // Pinned for the same reason as the cube-map upload and freed in finally.
                GCHandle glHandle = GCHandle.Alloc(imageData, GCHandleType.Pinned);
                try
                {
                    IntPtr dataPointer = glHandle.AddrOfPinnedObject();

                    // The level loop handles compressed data or data with several levels; a single
                    // uncompressed level takes the simple path below.
                    if (loadedCompressed || numberOfMipmaps > 1)
                    {
                        int mipmapSize = 0;
                        if (loadedCompressed)
                        {
                            GL.CompressedTexImage2D(All.Texture2D, 0, glCompressedFormat, imageWidth, imageHeight, 0, imageDataLength, dataPointer); //No border in OpenGLES
                            // mipmapSize holds the byte size of the level just uploaded, which is
                            // how far the pointer moves to reach the next level.
                            mipmapSize = imageDataLength;
                        }
                        else
                        {
                            GL.TexImage2D(All.Texture2D, 0, (int)glCompressedFormat, imageWidth, imageHeight, 0, glCompressedFormat, pixelType, dataPointer); //No border in OpenGLES
                            mipmapSize = imageWidth * imageHeight * (hasAlpha ? 4 : 3);
                        }

                        int mipmapWidth = imageWidth;
                        int mipmapHeight = imageHeight;

                        int currentMipmapWidth = 0;
                        int currentMipmapHeight = 0;

                        // Each level halves the size down to 1. For a 256x256 texture with 8-byte
                        // 4x4 blocks, level 1 is 128x128, or 32x32 blocks of 8192 bytes; at 2x2,
                        // 2/4 is 0, so the minimum of one block gives 8 bytes.
                        for (int level = 1; level < numberOfMipmaps; ++level)
                        {
                            // Skips past the previous level, since levels are stored one after
                            // another in imageData.
                            dataPointer = new IntPtr((Environment.Is64BitProcess ? dataPointer.ToInt64() : dataPointer.ToInt32()) + mipmapSize);

                            mipmapWidth = MathHelper.Max(1, mipmapWidth / 2);
                            mipmapHeight = MathHelper.Max(1, mipmapHeight / 2);
                            currentMipmapWidth = MathHelper.Max(minBlockWidth, mipmapWidth / blockWidthPixel);
                            currentMipmapHeight = MathHelper.Max(minBlockHeight, mipmapHeight / blockHeightPixel);
                            // Compressed levels are sized by block count times block bytes, and
                            // uncompressed ones by pixels times 3 or 4 bytes.
                            mipmapSize = loadedCompressed ? currentMipmapWidth * currentMipmapHeight * blockSizeInByte : mipmapWidth * mipmapHeight * (hasAlpha ? 4 : 3);

                            if (loadedCompressed)
                            {
                                GL.CompressedTexImage2D(All.Texture2D, level, glCompressedFormat, mipmapWidth, mipmapHeight, 0, mipmapSize, dataPointer); //No border in OpenGLES
                            }
                            else
                            {
                                // A failed level is logged and the loop goes on to the next one.
                                try { GL.TexImage2D(All.Texture2D, level, (int)glCompressedFormat, mipmapWidth, mipmapHeight, 0, glCompressedFormat, pixelType, dataPointer); }
                                catch (Exception e)
                                {
                                    Log.Warning("Failed to GL.TexImage2D: " + e, false);
                                }
                            }
                        }
                    }
                    else //No mipmaps, only one image
                    {
                        // Single uncompressed level with the format and pixel type chosen above; a
                        // failure is only logged.
                        try { GL.TexImage2D(All.Texture2D, 0, (int)glCompressedFormat, imageWidth, imageHeight, 0, glCompressedFormat, pixelType, dataPointer); }
                        catch (Exception e)
                        {
                            Log.Warning("Failed to GL.TexImage2D: " + e, false);
                        }
                    }
                }
                finally { glHandle.Free(); }

                #endregion
            }

            // Reports the name of the GL format enum that was used, for example Rgb or
            // CompressedRgbaS3tcDxt5Ext; the returned object is the boxed texture handle.
            pixelFormatUsed = glCompressedFormat.ToString();
            return imageHandle;
        }

        #endregion
    }
}
