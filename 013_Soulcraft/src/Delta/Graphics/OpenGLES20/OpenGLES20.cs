/*
 * Groups OpenGL ES 2.0 and EGL extension tokens into uint-backed enums, one enum per extension,
 * and each member casts to its raw uint token number. Members are listed by name, not by value,
 * and the same number often appears under several names or in several enums. The enums hold no
 * behaviour and no shared state.
 */
namespace Delta.Graphics.OpenGLES20
{
	/// <summary>
	/// There is no zero member, so default(AmdAlphaTest) is 0 with no name. The same is true of
	/// every enum here except KhrImage, NVDepthNonlinearEGL, NvDrawPath, NvPerfmon and NvSync.
	/// </summary>
	public enum AmdAlphaTest : uint
	{
		AlphaTestAmd = 3008,
		AlphaTestFuncAmd = 3009,
		AlphaTestRefAmd = 3010,
	}

	public enum AmdCompressed3dcTexture : uint
	{
		G3dcXAmd = 34809,
		G3dcXyAmd = 34810,
	}

	public enum AmdCompressedAtcTexture : uint
	{
		AtcRgbaExplicitAlphaAmd = 35987,
		/// <summary>
		/// Because members are listed by name, 34798 sits between 35987 and 35986; declaration
		/// order says nothing about numeric order.
		/// </summary>
		AtcRgbaInterpolatedAlphaAmd = 34798,
		AtcRgbAmd = 35986,
	}

	/// <summary>
	/// The eleven members fill 35783 through 35793 with no gaps: YuvAmd holds the lowest value and
	/// SamplerExternalNv12TiledAmd the highest.
	/// </summary>
	public enum AmdEglImageExternalLayoutSpecifier : uint
	{
		Nv12TiledAmd = 35788,
		Nv21Amd = 35786,
		SamplerExternalNv12TiledAmd = 35793,
		SamplerExternalNv21Amd = 35791,
		SamplerExternalUyvyAmd = 35790,
		SamplerExternalYuyvAmd = 35789,
		SamplerExternalYv12Amd = 35792,
		UyvyAmd = 35785,
		YuvAmd = 35783,
		YuyvAmd = 35784,
		Yv12Amd = 35787,
	}

	public enum AmdFogBlend : uint
	{
		FogColorAmd = 2918,
	}

	/// <summary>
	/// Sixteen logic operations fill 5376 to 5391, with ClearAmd first and SetAmd last. The other
	/// three members sit at unrelated values.
	/// </summary>
	public enum AmdLogicOp : uint
	{
		AndAmd = 5377,
		AndInvertedAmd = 5380,
		AndReverseAmd = 5378,
		ClearAmd = 5376,
		ColorLogicOpAmd = 3058,
		CopyAmd = 5379,
		CopyInvertedAmd = 5388,
		EquivAmd = 5385,
		InvertAmd = 5386,
		LogicOpModeAmd = 3056,
		NandAmd = 5390,
		NoopAmd = 5381,
		NorAmd = 5384,
		OrAmd = 5383,
		OrInvertedAmd = 5389,
		OrReverseAmd = 5387,
		SetAmd = 5391,
		TextureCompressionHint = 34031,
		XorAmd = 5382,
	}

	public enum AmdPanelSettings : uint
	{
		PanelAutoTexCompressionAmd = 34947,
		PanelModeIfdAmd = 34944,
		PanelModeIfhAmd = 34945,
		PanelPowerflagsOverrideAmd = 34946,
	}

	public enum AmdPerformanceMonitor : uint
	{
		CounterRangeAmd = 35777,
		CounterTypeAmd = 35776,
		PercentageAmd = 35779,
		PerfmonResultAmd = 35782,
		PerfmonResultAvailableAmd = 35780,
		PerfmonResultSizeAmd = 35781,
		UnsignedInt64Amd = 35778,
	}

	public enum AmdProgramBinaryZ400 : uint
	{
		Z400BinaryAmd = 34624,
	}

	public enum AndroidImageNativeBuffer : uint
	{
		NativeBufferAndroid = 12608,
	}

	/// <summary>
	/// All four values match AppleFramebufferMultisample, so a cast between the two enums maps
	/// DrawFramebufferAngle 36009 to DrawFramebufferApple, ReadFramebufferAngle 36008 to
	/// ReadFramebufferApple, and likewise for the two binding members.
	/// </summary>
	public enum AngleFramebufferBlit : uint
	{
		DrawFramebufferAngle = 36009,
		DrawFramebufferBindingAngle = 36006,
		ReadFramebufferAngle = 36008,
		ReadFramebufferBindingAngle = 36010,
	}

	/// <summary>
	/// These are the same three numbers as the matching Apple members: 36182, 36183 and 36011.
	/// </summary>
	public enum AngleFramebufferMultisample : uint
	{
		FramebufferIncompleteMultisampleAngle = 36182,
		MaxSamplesAngle = 36183,
		RenderbufferSamplesAngle = 36011,
	}

	public enum Apientryp : uint
	{
		Multisample = 32925,
		NvidiaPlatformBinaryNv = 35083,
	}

	public enum AppleFramebufferMultisample : uint
	{
		DrawFramebufferApple = 36009,
		DrawFramebufferBindingApple = 36006,
		FramebufferIncompleteMultisampleApple = 36182,
		MaxSamplesApple = 36183,
		ReadFramebufferApple = 36008,
		ReadFramebufferBindingApple = 36010,
		RenderbufferSamplesApple = 36011,
	}

	public enum AppleRgb422 : uint
	{
		Rgb422Apple = 35359,
		UnsignedShort88Apple = 34234,
		UnsignedShort88RevApple = 34235,
	}

	/// <summary>
	/// 32993 also appears in ExtBgra, ExtReadFormatBgra, ExtTextureFormatBgra8888 and
	/// ImgReadFormat, so all five enums hold that number under their own names.
	/// </summary>
	public enum AppleTextureFormatBgra8888 : uint
	{
		BgraExt = 32993,
	}

	public enum AppleTextureMaxLevel : uint
	{
		TextureMaxLevelApple = 33085,
	}

	public enum ArbHalfFloatPixel : uint
	{
		HalfFloatArb = 5131,
	}

	public enum ArbTextureRectangle : uint
	{
		MaxRectangleTextureSizeArb = 34040,
		ProxyTextureRectangleArb = 34039,
		Sampler2dRectArb = 35683,
		Sampler2dRectShadowArb = 35684,
		TextureBindingRectangleArb = 34038,
		TextureRectangleArb = 34037,
	}

	public enum ArmMaliShaderBinary : uint
	{
		MaliShaderBinaryArm = 36704,
	}

	public enum ExtBgra : uint
	{
		BgraExt = 32993,
		BgrExt = 32992,
	}

	public enum ExtBlendMinmax : uint
	{
		MaxExt = 32776,
		MinExt = 32775,
	}

	public enum ExtCgShader : uint
	{
		CgFragmentShaderExt = 35087,
		CgVertexShaderExt = 35086,
	}

	/// <summary>
	/// The three values 6144 to 6146 are consecutive, with ColorExt first.
	/// </summary>
	public enum ExtDiscardFramebuffer : uint
	{
		ColorExt = 6144,
		DepthExt = 6145,
		StencilExt = 6146,
	}

	public enum ExtPackedFloat : uint
	{
		R11fG11fB10fExt = 35898,
		RgbaSignedComponentsExt = 35900,
		UnsignedInt10f11f11fRevExt = 35899,
	}

	public enum ExtReadFormatBgra : uint
	{
		BgraExt = 32993,
		UnsignedShort1555RevExt = 33638,
		UnsignedShort4444RevExt = 33637,
	}

	public enum ExtTextureArray : uint
	{
		FramebufferAttachmentTextureLayerExt = 36052,
		MaxArrayTextureLayersExt = 35071,
		Sampler2dArrayExt = 36289,
		Texture2dArrayExt = 35866,
		TextureBinding2dArrayExt = 35869,
	}

	/// <summary>
	/// Both values are also members of ExtTextureCompressionS3tc, which adds 33778 and 33779 for
	/// Dxt3 and Dxt5, so a value of this enum cast to that one stays a named member.
	/// </summary>
	public enum ExtTextureCompressionDxt1 : uint
	{
		CompressedRgbaS3tcDxt1Ext = 33777,
		CompressedRgbS3tcDxt1Ext = 33776,
	}

	public enum ExtTextureCompressionLatc : uint
	{
		CompressedLuminanceAlphaLatc2Ext = 35954,
		CompressedLuminanceLatc1Ext = 35952,
		CompressedSignedLuminanceAlphaLatc2Ext = 35955,
		CompressedSignedLuminanceLatc1Ext = 35953,
	}

	public enum ExtTextureCompressionS3tc : uint
	{
		CompressedRgbaS3tcDxt1Ext = 33777,
		CompressedRgbaS3tcDxt3Ext = 33778,
		CompressedRgbaS3tcDxt5Ext = 33779,
		CompressedRgbS3tcDxt1Ext = 33776,
	}

	public enum ExtTextureFilterAnisotropic : uint
	{
		MaxTextureMaxAnisotropyExt = 34047,
		TextureMaxAnisotropyExt = 34046,
	}

	/// <summary>
	/// Bgra and BgraExt are aliases of 32993, so Enum.ToString on that value may return either
	/// name, while Enum.GetNames lists both.
	/// </summary>
	public enum ExtTextureFormatBgra8888 : uint
	{
		Bgra = 32993,
		BgraExt = 32993,
	}

	public enum ExtTextureLodBias : uint
	{
		MaxTextureLodBiasExt = 34045,
		TextureFilterControlExt = 34048,
		TextureLodBiasExt = 34049,
	}

	public enum ExtTextureType2101010Rev : uint
	{
		UnsignedInt2101010RevExt = 33640,
	}

	public enum H : uint
	{
		EglextVersion = 4,
	}

	public enum ImgContextPriority : uint
	{
		ContextPriorityHighImg = 12545,
		ContextPriorityLevelImg = 12544,
		ContextPriorityLowImg = 12547,
		ContextPriorityMediumImg = 12546,
	}

	public enum ImgMultisampledRenderToTexture : uint
	{
		FramebufferIncompleteMultisampleImg = 37172,
		MaxSamplesImg = 37173,
		RenderbufferSamplesImg = 37171,
		TextureSamplesImg = 37174,
	}

	public enum ImgProgramBinary : uint
	{
		SgxProgramBinaryImg = 37168,
	}

	/// <summary>
	/// There are two alias pairs here: Bgra and BgraImg share 32993, and UnsignedShort4444Rev and
	/// UnsignedShort4444RevImg share 33637. UnsignedShort1555Rev has no suffixed twin.
	/// </summary>
	public enum ImgReadFormat : uint
	{
		Bgra = 32993,
		BgraImg = 32993,
		UnsignedShort1555Rev = 33638,
		UnsignedShort4444Rev = 33637,
		UnsignedShort4444RevImg = 33637,
	}

	public enum ImgShaderBinary : uint
	{
		SgxBinaryImg = 35850,
	}

	/// <summary>
	/// The four formats run from 35840 to 35843, and in numeric order RGB comes before RGBA and
	/// 4bpp before 2bpp.
	/// </summary>
	public enum ImgTextureCompressionPvrtc : uint
	{
		CompressedRgbaPvrtc2bppv1Img = 35843,
		CompressedRgbaPvrtc4bppv1Img = 35842,
		CompressedRgbPvrtc2bppv1Img = 35841,
		CompressedRgbPvrtc4bppv1Img = 35840,
	}

	public enum KhrBindClientBuffer : uint
	{
		OpenvgImageKhr = 12438,
	}

	/// <summary>
	/// ConformantKhr is an attribute token, while the two Bit members are the single bits 32 and
	/// 64, which can be OR-ed into one uint, for example 96 for both.
	/// </summary>
	public enum KhrConfigAttribs : uint
	{
		ConformantKhr = 12354,
		VgAlphaFormatPreBitKhr = 64,
		VgColorspaceLinearBitKhr = 32,
	}

	public enum KhrGlRenderbufferImage : uint
	{
		GlRenderbufferKhr = 12473,
	}

	public enum KhrGlTexture2dImage : uint
	{
		GlTexture2dKhr = 12465,
		GlTextureLevelKhr = 12476,
	}

	public enum KhrGlTexture3dImage : uint
	{
		GlTexture3dKhr = 12466,
		GlTextureZoffsetKhr = 12477,
	}

	/// <summary>
	/// The six faces run from 12467 to 12472, alternating positive and negative per axis. For a
	/// face value v, v - 12467 gives 0 for +X, 1 for -X, 2 for +Y, and so on up to 5 for -Z.
	/// </summary>
	public enum KhrGlTextureCubemapImage : uint
	{
		GlTextureCubeMapNegativeXKhr = 12468,
		GlTextureCubeMapNegativeYKhr = 12470,
		GlTextureCubeMapNegativeZKhr = 12472,
		GlTextureCubeMapPositiveXKhr = 12467,
		GlTextureCubeMapPositiveYKhr = 12469,
		GlTextureCubeMapPositiveZKhr = 12471,
	}

	/// <summary>
	/// NoImageKhr is 0, so default(KhrImage) is a named member.
	/// </summary>
	public enum KhrImage : uint
	{
		NativePixmapKhr = 12464,
		NoImageKhr = 0,
	}

	public enum KhrImageBase : uint
	{
		ImagePreservedKhr = 12498,
	}

	/// <summary>
	/// Tokens, mostly between 12480 and 12495, sit alongside the single-bit values 1, 2, 128 and
	/// 256. The enum has no Flags attribute, so OR-ing bits gives a value whose ToString shows a
	/// number, for example 3, rather than names.
	/// </summary>
	public enum KhrLockSurface : uint
	{
		BitmapOriginKhr = 12488,
		BitmapPitchKhr = 12487,
		BitmapPixelAlphaOffsetKhr = 12492,
		BitmapPixelBlueOffsetKhr = 12491,
		BitmapPixelGreenOffsetKhr = 12490,
		BitmapPixelLuminanceOffsetKhr = 12493,
		BitmapPixelRedOffsetKhr = 12489,
		BitmapPointerKhr = 12486,
		FormatRgb565ExactKhr = 12480,
		FormatRgb565Khr = 12481,
		FormatRgba8888ExactKhr = 12482,
		FormatRgba8888Khr = 12483,
		LockSurfaceBitKhr = 128,
		LockUsageHintKhr = 12485,
		LowerLeftKhr = 12494,
		MapPreservePixelsKhr = 12484,
		MatchFormatKhr = 12355,
		OptimalFormatBitKhr = 256,
		ReadSurfaceBitKhr = 1,
		UpperLeftKhr = 12495,
		WriteSurfaceBitKhr = 2,
	}

	public enum KhrVgParentImage : uint
	{
		VgParentImageKhr = 12474,
	}

	/// <summary>
	/// Here CoverageBuffersNv and CoverageSamplesNv are 12512 and 12513, but the same names in
	/// NvCoverageSample are 36563 and 36564, so the enum chosen decides the number.
	/// </summary>
	public enum NVCoverageSampleEGL : uint
	{
		CoverageBuffersNv = 12512,
		CoverageSamplesNv = 12513,
	}

	/// <summary>
	/// DepthEncodingNoneNv is 0 and is therefore the default value of this enum.
	/// </summary>
	public enum NVDepthNonlinearEGL : uint
	{
		DepthEncodingNoneNv = 0,
		DepthEncodingNonlinearNv = 12515,
		DepthEncodingNv = 12514,
	}

	/// <summary>
	/// CoverageBufferBitNv is the single bit 32768, while every other member is a token from 36560
	/// to 36567.
	/// </summary>
	public enum NvCoverageSample : uint
	{
		CoverageAllFragmentsNv = 36565,
		CoverageAttachmentNv = 36562,
		CoverageAutomaticNv = 36567,
		CoverageBufferBitNv = 32768,
		CoverageBuffersNv = 36563,
		CoverageComponent4Nv = 36561,
		CoverageComponentNv = 36560,
		CoverageEdgeFragmentsNv = 36566,
		CoverageSamplesNv = 36564,
	}

	public enum NvDepthNonlinear : uint
	{
		DepthComponent16NonlinearNv = 36396,
	}

	/// <summary>
	/// Path commands use small numbers: MoveToNv 0, LineToNv 1, QuadraticBezierToNv 2,
	/// CubicBezierToNv 3, StartMarkerNv 32, CloseNv 33 and CloseFillNv 34. StrokeCap0Nv to
	/// StrokeCap3Nv are 64 to 67, the rest are large tokens, and MoveToNv is the default.
	/// </summary>
	public enum NvDrawPath : uint
	{
		CapButtNv = 36596,
		CapRoundNv = 36597,
		CapSquareNv = 36598,
		CapTriangleNv = 36599,
		CloseFillNv = 34,
		CloseNv = 33,
		CubicBezierToNv = 3,
		EvenOddNv = 36592,
		FillPathNv = 36632,
		FillRuleNv = 36569,
		JoinBevelNv = 36606,
		JoinClippedMiterNv = 36607,
		JoinMiterNv = 36604,
		JoinRoundNv = 36605,
		LineToNv = 1,
		MatrixPathCoord0Nv = 36616,
		MatrixPathCoord1Nv = 36617,
		MatrixPathCoord2Nv = 36618,
		MatrixPathCoord3Nv = 36619,
		MatrixPathToClipNv = 36612,
		MatrixStrokeToPathNv = 36613,
		MoveToNv = 0,
		NonZeroNv = 36593,
		PathQualityNv = 36568,
		QuadraticBezierToNv = 2,
		StartMarkerNv = 32,
		StrokeCap0Nv = 64,
		StrokeCap0StyleNv = 36576,
		StrokeCap1Nv = 65,
		StrokeCap1StyleNv = 36577,
		StrokeCap2Nv = 66,
		StrokeCap2StyleNv = 36578,
		StrokeCap3Nv = 67,
		StrokeCap3StyleNv = 36579,
		StrokeJoinStyleNv = 36584,
		StrokeMiterLimitNv = 36585,
		StrokePathNv = 36633,
	}

	public enum NvFence : uint
	{
		AllCompletedNv = 34034,
		FenceConditionNv = 34036,
		FenceStatusNv = 34035,
	}

	public enum NvFramebufferVertexAttribArray : uint
	{
		FramebufferAttachableNv = 34090,
		FramebufferAttachmentVertexAttribArrayHeightNv = 34098,
		FramebufferAttachmentVertexAttribArrayNormalizedNv = 34094,
		FramebufferAttachmentVertexAttribArrayOffsetNv = 34095,
		FramebufferAttachmentVertexAttribArraySizeNv = 34092,
		FramebufferAttachmentVertexAttribArrayStrideNv = 34097,
		FramebufferAttachmentVertexAttribArrayTypeNv = 34093,
		FramebufferAttachmentVertexAttribArrayWidthNv = 34096,
		VertexAttribArrayNv = 34091,
	}

	/// <summary>
	/// TextureComponentsNv and TextureInternalFormatNv both equal 4099, so they are aliases and
	/// compare equal.
	/// </summary>
	public enum NvGetTexImage : uint
	{
		TextureAlphaSizeNv = 32863,
		TextureBlueSizeNv = 32862,
		TextureBorderNv = 4101,
		TextureComponentsNv = 4099,
		TextureCompressedImageSizeNv = 34464,
		TextureCompressedNv = 34465,
		TextureDepthNv = 32881,
		TextureDepthSizeNv = 34890,
		TextureGreenSizeNv = 32861,
		TextureHeightNv = 4097,
		TextureIntensitySizeNv = 32865,
		TextureInternalFormatNv = 4099,
		TextureLuminanceSizeNv = 32864,
		TextureRedSizeNv = 32860,
		TextureWidthNv = 4096,
	}

	/// <summary>
	/// NvNvvaImage holds the same number, 12478, so a value cast between the two enums stays the
	/// same.
	/// </summary>
	public enum NvNvmaImage : uint
	{
		NvmaOutputSurfaceNv = 12478,
	}

	public enum NvNvvaImage : uint
	{
		NvvaOutputSurfaceNv = 12478,
	}

	public enum NvOmxIlSink : uint
	{
		OpenmaxIlBitNv = 16,
		SurfaceComponentHandleNv = 12445,
		SurfaceOmxIlCallbackDataNv = 12444,
		SurfaceOmxIlEmptyBufferDoneCallbackNv = 12443,
		SurfaceOmxIlEventCallbackNv = 12442,
	}

	/// <summary>
	/// DefaultPerfmarkerNv and NoPerfmonitorNv are both 0. The four Bit members 1, 16, 32 and 64
	/// are distinct bits, so, for example, the three API bits OR to 112.
	/// </summary>
	public enum NvPerfmon : uint
	{
		BadCurrentPerfmonitorNv = 4673,
		CounterDescriptionNv = 4661,
		CounterMaxNv = 4663,
		CounterNameNv = 4660,
		CounterValueTypeNv = 4664,
		DefaultPerfmarkerNv = 0,
		IsHardwareCounterNv = 4662,
		NoPerfmonitorNv = 0,
		PercentageValueNv = 4672,
		PerfmonitorHardwareCountersBitNv = 1,
		PerfmonitorOpenglEs2ApiBitNv = 64,
		PerfmonitorOpenglEsApiBitNv = 16,
		PerfmonitorOpenvgApiBitNv = 32,
		RawValueNv = 4665,
	}

	public enum NvReadBuffer : uint
	{
		FramebufferIncompleteReadBufferNv = 36060,
		ReadBufferNv = 3074,
	}

	public enum NvSwapHint : uint
	{
		FastestNv = 12517,
		SwapHintNv = 12516,
	}

	public enum NvSync : uint
	{
		AlreadySignaledNv = 12522,
		ConditionSatisfiedNv = 12524,
		/// <summary>
		/// 4294967295 is uint.MaxValue, which fits only because this enum is uint-backed; an
		/// int-backed enum would reject the constant at compile time.
		/// </summary>
		ForeverNv = 4294967295,
		NoSyncNv = 0,
		SignaledNv = 12520,
		SyncConditionNv = 12526,
		SyncFenceNv = 12527,
		/// <summary>
		/// NoSyncNv 0 is the default, and this single bit 1 sits beside the ten tokens that fill
		/// 12518 to 12527 without gaps.
		/// </summary>
		SyncFlushCommandsBitNv = 1,
		SyncPriorCommandsCompleteNv = 12518,
		SyncStatusNv = 12519,
		SyncTypeNv = 12525,
		TimeoutExpiredNv = 12523,
		UnsignaledNv = 12521,
	}

	public enum NvTextureRectangle : uint
	{
		GlTextureRectangleNvKhr = 12475,
		TextureRectangleNv = 8354,
	}

	public enum OesCompressedEtc1Rgb8Texture : uint
	{
		Etc1Rgb8Oes = 36196,
	}

	/// <summary>
	/// Ten formats span 35728 to 35737: the five Palette4 entries come first, then the five
	/// Palette8 entries, each group in the order Rgb8, Rgba8, R5G6B5, Rgba4, Rgb5A1.
	/// </summary>
	public enum OesCompressedPalettedTexture : uint
	{
		Palette4R5G6B5Oes = 35730,
		Palette4Rgb5A1Oes = 35732,
		Palette4Rgb8Oes = 35728,
		Palette4Rgba4Oes = 35731,
		Palette4Rgba8Oes = 35729,
		Palette8R5G6B5Oes = 35735,
		Palette8Rgb5A1Oes = 35737,
		Palette8Rgb8Oes = 35733,
		Palette8Rgba4Oes = 35736,
		Palette8Rgba8Oes = 35734,
	}

	public enum OesDepth24 : uint
	{
		DepthComponent24Oes = 33190,
	}

	public enum OesDepth32 : uint
	{
		DepthComponent32Oes = 33191,
	}

	public enum OesEglImageExternal : uint
	{
		RequiredTextureImageUnitsOes = 36200,
		SamplerExternalOes = 36198,
		TextureBindingExternalOes = 36199,
		TextureExternalOes = 36197,
	}

	public enum OesElementIndexUint : uint
	{
		UnsignedInt = 5125,
	}

	public enum OesGetProgramBinary : uint
	{
		NumProgramBinaryFormatsOes = 34814,
		ProgramBinaryFormatsOes = 34815,
		ProgramBinaryLengthOes = 34625,
	}

	public enum OesMapbuffer : uint
	{
		BufferAccessOes = 35003,
		BufferMappedOes = 35004,
		BufferMapPointerOes = 35005,
		WriteOnlyOes = 35001,
	}

	public enum OesPackedDepthStencil : uint
	{
		Depth24Stencil8Oes = 35056,
		DepthStencilOes = 34041,
		UnsignedInt248Oes = 34042,
	}

	public enum OesRgb8Rgba8 : uint
	{
		Rgb8Oes = 32849,
		Rgba8Oes = 32856,
	}

	public enum OesStandardDerivatives : uint
	{
		FragmentShaderDerivativeHintOes = 35723,
	}

	public enum OesStencil1 : uint
	{
		StencilIndex1Oes = 36166,
	}

	public enum OesStencil4 : uint
	{
		StencilIndex4Oes = 36167,
	}

	public enum OesTexture3d : uint
	{
		/// <summary>
		/// 36052 is the same number as FramebufferAttachmentTextureLayerExt in ExtTextureArray.
		/// </summary>
		FramebufferAttachmentTexture3dZoffsetOes = 36052,
		Max3dTextureSizeOes = 32883,
		Sampler3dOes = 35679,
		Texture3dOes = 32879,
		TextureBinding3dOes = 32874,
		TextureWrapROes = 32882,
	}

	public enum OesTextureHalfFloat : uint
	{
		HalfFloatOes = 36193,
	}

	public enum OesVertexArrayObject : uint
	{
		VertexArrayBindingOes = 34229,
	}

	public enum OesVertexType1010102 : uint
	{
		Int1010102Oes = 36343,
		UnsignedInt1010102Oes = 36342,
	}

	/// <summary>
	/// The ten texture query tokens fill 35794 to 35803, and StateRestore, the only member without
	/// the Qcom suffix, follows at 35804.
	/// </summary>
	public enum QcomExtendedGet : uint
	{
		StateRestore = 35804,
		TextureDepthQcom = 35796,
		TextureFormatQcom = 35798,
		TextureHeightQcom = 35795,
		TextureImageValidQcom = 35800,
		TextureInternalFormatQcom = 35797,
		TextureNumLevelsQcom = 35801,
		TextureObjectValidQcom = 35803,
		TextureTargetQcom = 35802,
		TextureTypeQcom = 35799,
		TextureWidthQcom = 35794,
	}

	/// <summary>
	/// The twelve members fill 36772 to 36783 with no gaps.
	/// </summary>
	public enum QcomMemoryExtension : uint
	{
		AllUsageQcom = 36783,
		ClientVertexArrayQcom = 36778,
		EglUsageQcom = 36780,
		G2dUsageQcom = 36781,
		HeapmemTotalAvailableQcom = 36776,
		HeapmemUsedThisProcessQcom = 36777,
		OtherGlUsageQcom = 36779,
		OtherUsageQcom = 36782,
		VmemLargestContiguousBlockRemainingQcom = 36775,
		VmemTotalAvailableQcom = 36772,
		VmemUsedAllProcessesQcom = 36774,
		VmemUsedThisProcessQcom = 36773,
	}

	public enum QcomPerfmonGlobalMode : uint
	{
		PerfmonGlobalModeQcom = 36768,
	}

	/// <summary>
	/// UnsignedShort1555Qcom is 36770 both here and in QcomTextureFormatXrgb, so that pixel type
	/// has the same number in either enum.
	/// </summary>
	public enum QcomTextureFormatArgb : uint
	{
		ArgbQcom = 36771,
		UnsignedShort1555Qcom = 36770,
	}

	public enum QcomTextureFormatXrgb : uint
	{
		UnsignedShort1555Qcom = 36770,
		XrgbQcom = 36769,
	}
}
