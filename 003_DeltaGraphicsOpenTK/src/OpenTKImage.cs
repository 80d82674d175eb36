/*
 * Loads image files into OpenGL textures through OpenTK, picking a loader by file type: DDS, PVR
 * or RGBA4, PNG, or raw pixel bytes. LoadNativeData reads the bytes, creates a handle in
 * imageHandle, binds it as a 2D or cube map texture and uploads level 0 plus any mip levels.
 * DisposeTexture later deletes that same handle. SetTextureParameters acts on whatever texture is
 * bound, so callers bind first and then set parameters. CreateTexture2D is a separate path that
 * builds a plain RGB texture from bytes already in memory.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Delta.ContentSystem.Graphics.Images;
using BralaVan;
using BralaVan.Dynamic.Attributes;
using Delta.Graphics.BaseOpenGL;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using OpenTK.Graphics.OpenGL;

namespace Delta.Graphics.OpenTK
{
    /// <summary>
    /// Contains image data and handle
    /// </summary>
    [PriorityAttribute(75)]
    internal class OpenTKImage : BaseOpenGLImage
    {
        #region OpenTKImage ()

        /// <summary>
        /// Load an image from content by name
        /// </summary>
        public OpenTKImage(string setContentName)
            : base(setContentName)
        {
        }
        #endregion

        #region CreateTexture2D

        /// <summary>
        /// IsSkyCubeMap picks the target, so it must already hold the value for the texture just
        /// bound. LoadNativeData sets it from the DDS header before it gets here.
        /// </summary>
        protected override void SetTextureParameters(int wrapMode, int magFilterMode, int minFilterMode)
        {
            if (IsSkyCubeMap)
            {
                GL.TexParameter(TextureTarget.TextureCubeMap, TextureParameterName.TextureWrapS, wrapMode);
                GL.TexParameter(TextureTarget.TextureCubeMap, TextureParameterName.TextureWrapT, wrapMode);
                GL.TexParameter(TextureTarget.TextureCubeMap, TextureParameterName.TextureMagFilter, magFilterMode);
                GL.TexParameter(TextureTarget.TextureCubeMap, TextureParameterName.TextureMinFilter, minFilterMode);
            }
            else
            {
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, wrapMode);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, wrapMode);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, magFilterMode);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, minFilterMode);
            }
        }

        /// <summary>
        /// The upload declares RGB with unsigned bytes, so rgbData must hold width * height * 3
        /// bytes. Linear or nearest filtering applies to both minification and magnification, and
        /// no mip levels are created.
        /// </summary>
        protected override void CreateTexture2D(byte[] rgbData, Size size, ref int textureHandle, bool useLinearFiltering)
        {
            // Without a device no GL call is made; the caller gets handle 0 and only a warning.
            if (OpenTKGraphic.Device == null)
            {
                Log.Warning("Unable to create texture handle because OpenTK device is not initialized yet!");
                textureHandle = 0;
                return;
            }

            GL.GenTextures(1, out textureHandle);
            GL.BindTexture(TextureTarget.Texture2D, textureHandle);
            SetTextureParameters((int)All.Clamp, useLinearFiltering ? (int)All.Linear : (int)All.Nearest, useLinearFiltering ? (int)All.Linear : (int)All.Nearest);

            GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgb, (int)size.Width, (int)size.Height, 0, PixelFormat.Rgb, PixelType.UnsignedByte, rgbData);
        }

        /// <summary>
        /// The GL delete is skipped once Application.IsRunning is false.
        /// </summary>
        protected override void DisposeTexture()
        {
            if(Application.IsRunning)
                GL.DeleteTexture(imageHandle);
        }

        #endregion

        #region LoadNativeData

        protected override object LoadNativeData(string filename, bool hasAlpha, ref Size totalImageSize, out string pixelFormatUsed)
        {
            // A missing device is fatal here, unlike in CreateTexture2D, which only warns.
            if (OpenTKGraphic.Device == null)
                throw new NotSupportedException("OpenTKImage(" + data.Name + ") cannot be used when OpenTKGraphic has not been initialized!\n" +
                    "There must be something wrong with creating the graphic device: " + Settings.Debug.GraphicModule);

            // This only warns and loading continues. The raw path below then checks the byte
            // length against totalImageSize.
            if (PixelSize == Size.Zero)
            {
                Log.Warning("Unable to load image " + filename + " because PixelSize is not set! There is something wrong in the content, the image meta data should have been filled out!");
            }

            byte[] texData = null;

            // These defaults apply to non-DDS files: numberOfMips stays 0 unless the PVR loader
            // sets it, so PNG and raw files upload level 0 only.
            DdsFile.DdsInfo info = new DdsFile.DdsInfo();
            DxtCompressionType compressionType = DxtCompressionType.Dxt5;
            int numberOfMips = 0;
            int numberOfImages = 0;
            
            // Handle specialized loading types
            if (IsDdsTexture)
            {
                compressionType = DdsFile.GetCompressedData(filename, out info, ref texData);
                numberOfMips = info.NumberOfMipmaps;
                // IsSkyCubeMap has to be set before SetTextureParameters is called, so that the
                // cube map target is used.
                IsSkyCubeMap = info.UseCubeMap;
                totalImageSize = new Size(info.Width, info.Height);
            }
            else if (IsPvrTexture || IsRgba4Texture)
            {
                PvrFile.PvrInfo pvrInfo;
                PvrFile.GetCompressedData(filename, out pvrInfo, out texData, SkipMipLevels, UsesMipmaps);
                hasAlpha = pvrInfo.HasAlpha;
                totalImageSize = new Size(pvrInfo.Width, pvrInfo.Height);
                numberOfMips = pvrInfo.NumberOfMipmaps;
            }
            else if (IsPngTexture)
            {
                PngFile.GetUnCompressedData(filename, out totalImageSize, out hasAlpha, ref texData, SkipMipLevels, false, false);
            }
            else
            {
                texData = File.ReadAllBytes(filename);

                // Atlas textures carry their size in the file name. If parts 1 and 2 of a dot
                // split parse as 512 and 256, the size becomes 512 x 256.
                if (filename.Contains("AtlasTexture"))
                {
                    string texture = FileHelper.GetFilename(filename);
                    string[] split = texture.Split(new[] { '.' });
                    if (split.Length >= 3)
                    {
                        int width = 0;
                        int height = 0;
                        if (int.TryParse(split[1], out width) && int.TryParse(split[2], out height))
                        {
                            totalImageSize = new Size(width, height);
                        }
                    }
                }

                // Raw data must be exactly width * height * bytes per pixel. For example, 4 x 2
                // with alpha expects 32 bytes; any other length aborts with a null result.
                float expectedLength = totalImageSize.Width * totalImageSize.Height * (hasAlpha ? 4 : 3);
                if (texData.Length != expectedLength)
                {
                    Log.Warning("Data length does not fit (expected " + totalImageSize.Width + " * " + totalImageSize.Height + " * " + (hasAlpha ? 4 : 3) +
                        " bytes per pixel = " + (totalImageSize.Width * totalImageSize.Height * (hasAlpha ? 4 : 3)) + " bytes, but got only " + texData.Length +
                        " bytes from the raw file), unable to process raw image '" + filename + "', aborting loading!");
                    pixelFormatUsed = "None";
                    return null;
                }
            }

            // Add our uncompressed pixel format here
            PixelInternalFormat format = PixelInternalFormat.Rgba;

            // The handle goes into imageHandle, the field that DisposeTexture deletes.
            GL.GenTextures(1, out imageHandle);
            
            // This is a CubeMap! 
            if (info.UseCubeMap)
            {
                GL.BindTexture(TextureTarget.TextureCubeMap, imageHandle);
                // Mipmapped minification filters are used only when the file has more than one mip
                // level; otherwise min and mag use the same plain filter.
                SetTextureParameters((int)All.ClampToEdge, UseFiltering ? (int)All.Linear : (int)All.Nearest, UseFiltering ? (numberOfMips > 1 ? (int)All.LinearMipmapLinear : (int)All.Linear) : (numberOfMips > 1 ? (int)All.NearestMipmapNearest : (int)All.Nearest));

                GL.Enable(EnableCap.TextureCubeMap);

                // Dxt1 maps to an RGB format without alpha. Every other compression value,
                // including Dxt5, falls to the Dxt5 format.
                switch (compressionType)
                {
                    case DxtCompressionType.Dxt1:
                        format = PixelInternalFormat.CompressedRgbS3tcDxt1Ext;
                        break;
                    case DxtCompressionType.Dxt3:
                        format = PixelInternalFormat.CompressedRgbaS3tcDxt3Ext;
                        break;
                    default:
                        format = PixelInternalFormat.CompressedRgbaS3tcDxt5Ext;
                        break;
                }
                // Pinning keeps texData at a fixed address while GL reads through the raw pointer.
                // The finally block frees the pin even if an upload throws.
                GCHandle pinnedArray = GCHandle.Alloc(texData, GCHandleType.Pinned);
                try
                {
                    IntPtr pointer = pinnedArray.AddrOfPinnedObject();

                    // CubeMap sides are uploaded in DDS file as follows:
                    // Positive X, Negative X, Positive Y, Negative Y, Positive Z, Negative Z.
                    // So we can setup each side here

                    for (int i = 0; i < 6; i++)
                    {
                        // The GL cube face targets are consecutive in DDS face order, so PositiveX
                        // + i addresses face i. Each face takes info.DataLength bytes at level 0
                        // only.
                        GL.CompressedTexImage2D((TextureTarget) ((int) TextureTarget.TextureCubeMapPositiveX + i),
                            0, format, info.Width, info.Height, 0, info.DataLength, pointer);
                        pointer += info.DataLength;
                    }
                }
                finally
                {
                    pinnedArray.Free();
                }
            }
            // This is just an Image!
            else
            {
                GL.BindTexture(TextureTarget.Texture2D, imageHandle);

                // Texture names containing any of these words repeat across UV borders; all others
                // clamp to the edge.
                int wrap = (int) All.ClampToEdge;
                if (Name.Contains("Detail") || Name.Contains("Water") || Name.Contains("Height") ||
                    Name.Contains("Floor") || Name.Contains("Ground") || Name.Contains("Tileable"))
                {
                    wrap = (int) All.Repeat;
                }

                SetTextureParameters(wrap, UseFiltering ? (int)All.Linear : (int)All.Nearest, UseFiltering ? (numberOfMips > 1 ? (int)All.LinearMipmapLinear : (int)All.Linear) : (numberOfMips > 1 ? (int)All.NearestMipmapNearest : (int)All.Nearest));

                // An uncompressed DDS is uploaded through the raw branch below, which reuses
                // info.DataLength as the level 0 byte count.
                if (IsDdsTexture && compressionType == DxtCompressionType.Uncompressed)
                {
                    IsDdsTexture = false;
                }

                GCHandle pinnedArray = GCHandle.Alloc(texData, GCHandleType.Pinned);
                try
                {
                    IntPtr pointer = pinnedArray.AddrOfPinnedObject();

                    if (IsDdsTexture)
                    {
                        switch (compressionType)
                        {
                            case DxtCompressionType.Dxt1:
                                format = PixelInternalFormat.CompressedRgbS3tcDxt1Ext;
                                break;
                            case DxtCompressionType.Dxt3:
                                format = PixelInternalFormat.CompressedRgbaS3tcDxt3Ext;
                                break;
                            default:
                                format = PixelInternalFormat.CompressedRgbaS3tcDxt5Ext;
                                break;
                        }

                        // Level 0 uses the header size and length. Later levels compute their own
                        // sizes from it.
                        GL.CompressedTexImage2D(TextureTarget.Texture2D, 0 /* level */, format, info.Width, info.Height, 0 /* border */,
                            info.DataLength, pointer);

                        int dataLength = info.DataLength;
                        int sliceWidth = info.Width;
                        int sliceHeight = info.Height;

                        for (int i = 1; i < numberOfMips; i++)
                        {
                            pointer += dataLength;
                            // Each side halves and stays at least 1, and the byte count is the
                            // number of 4 x 4 blocks times info.MinimumMipmapByteSize. For
                            // example, level 1 of a 256 x 128 image is 128 x 64, which is 32 * 16
                            // = 512 blocks.
                            sliceWidth = MathHelper.Max(1, sliceWidth / 2);
                            sliceHeight = MathHelper.Max(1, sliceHeight / 2);
                            dataLength = MathHelper.Max(1, sliceWidth / 4) * MathHelper.Max(1, sliceHeight / 4) *
                                         info.MinimumMipmapByteSize;

                            GL.CompressedTexImage2D(TextureTarget.Texture2D, i, format, sliceWidth, sliceHeight, 0, dataLength,
                                pointer);
                        }
                    }
                    else
                    {
                        // Format and pixel layout follow hasAlpha. PVR files set hasAlpha from
                        // their header, and PNG files set it from the decoder.
                        format = hasAlpha ? PixelInternalFormat.Rgba : PixelInternalFormat.Rgb;
                        PixelFormat pixelFormat = hasAlpha ? PixelFormat.Rgba : PixelFormat.Rgb;
                        // RGBA4 data is packed 4 bits per channel in ushorts, which is why the
                        // byte estimate below uses 2 bytes per pixel.
                        GL.TexImage2D(TextureTarget.Texture2D, 0, format, (int)totalImageSize.Width, (int)totalImageSize.Height, 0 /* border */,
                            pixelFormat, IsRgba4Texture ? PixelType.UnsignedShort4444 : PixelType.UnsignedByte, pointer);

                        // For example, 256 x 256 RGB without a header length gives 196608 bytes.
                        // Level 1 is then 49152 bytes at 128 x 128.
                        int dataLength = info.DataLength > 0 ? info.DataLength :
                            (int)totalImageSize.Width * (int)totalImageSize.Height * (IsRgba4Texture ? 2 : (hasAlpha ? 4 : 3));
                        int sliceWidth = (int)totalImageSize.Width;
                        int sliceHeight = (int)totalImageSize.Height;

                        // Raw mip levels are uploaded when a top level length is known or computed; each
                        // level has a quarter of the previous bytes and half of each side, clamped
                        // to 1.
                        if (dataLength > 0 && numberOfMips > 1)
                        {
                            for (int i = 1; i < numberOfMips; i++)
                            {
                                pointer += dataLength;

                                dataLength = dataLength / 4;
                                sliceWidth = sliceWidth / 2;
                                sliceHeight = sliceHeight / 2;

                                if (sliceWidth < 1)
                                    sliceWidth = 1;

                                if (sliceHeight < 1)
                                    sliceHeight = 1;


                                GL.TexImage2D(TextureTarget.Texture2D, i, format, sliceWidth, sliceHeight, 0,
                                    pixelFormat, IsRgba4Texture ? PixelType.UnsignedShort4444 : PixelType.UnsignedByte, pointer);
                            }
                        }
                    }
                }
                finally
                {
                    pinnedArray.Free();
                }
            }

            texData = null;
            // The format name is reported back, for example Rgb or CompressedRgbaS3tcDxt5Ext. The
            // boxed handle is returned as the native data.
            pixelFormatUsed = format.ToString();
            return imageHandle;
        }
        #endregion
    }
}
