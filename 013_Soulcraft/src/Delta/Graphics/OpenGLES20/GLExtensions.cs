/*
 * Declares managed delegate types for OpenGL ES 2.0 vendor extension functions (AMD, ANGLE, APPLE,
 * ARB, EXT, IMG, NV, OES, QCOM) and a set of unsuffixed vertex-array calls, with one static field
 * per type to hold a callable instance. Each delegate is marked so it can be marshaled to or from
 * a native function pointer using one shared calling convention. Calls made through each delegate
 * skip the code-access security stack walk. The fields have no initializer, so each stays null
 * until assigned, and invoking an unassigned one throws NullReferenceException. Enum-typed
 * parameters come from OpenTK's ES20 bindings and reach native code as their underlying integer
 * values.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using OpenTK.Graphics.ES20;
using Delta.Graphics.OpenGLES20;

namespace Delta.Graphics.OpenGLES20
{
    /// <summary>
    /// Preserve with AllMembers tells the Xamarin.Android linker to keep every member, so delegate
    /// types and fields that nothing references by name survive a linked build.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    internal class GLExtensions {
			/// <summary>
			/// One calling convention is shared by every delegate below, and it decides how
			/// arguments are passed and who cleans the stack on each native call. Changing it
			/// changes every entry point at once, so it has to match the convention the driver's
			/// functions use.
			/// </summary>
			private const CallingConvention CallConv = CallingConvention.StdCall;
			
			/// <summary>
			/// SuppressUnmanagedCodeSecurity on each delegate removes the per-call permission
			/// demand that would otherwise walk the stack on every native call. AlphaFuncAMD passes
			/// only an enum and a float by value.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlAlphaFuncAMD(AmdAlphaTest func, float reference);
			public static GlAlphaFuncAMD AlphaFuncAMD;
			
			/// <summary>
			/// An unsafe delegate like this hands native code the float pointer as a raw address.
			/// The caller must pin the buffer, for example with fixed or stackalloc, for the length
			/// of the call and size it for whatever pname returns.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlFogfvAMD(AmdFogBlend pname, [Out] float* parameters);
			public static GlFogfvAMD FogfvAMD;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlLogicOpAMD(AmdLogicOp op);
			public static GlLogicOpAMD LogicOpAMD;
			
			/// <summary>
			/// A monitor id from GenPerfMonitorsAMD is started here and stopped with
			/// EndPerfMonitorAMD on the same id. Its counters are chosen beforehand with
			/// SelectPerfMonitorCountersAMD and read afterwards with GetPerfMonitorCounterDataAMD.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlBeginPerfMonitorAMD(uint monitor);
			public static GlBeginPerfMonitorAMD BeginPerfMonitorAMD;
			
			/// <summary>
			/// n is the number of ids read from monitors; with n = 3 the buffer must hold at least
			/// three uints. The [Out] mark adds no copying because a raw pointer is passed straight
			/// through.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlDeletePerfMonitorsAMD(int n, [Out] uint* monitors);
			public static GlDeletePerfMonitorsAMD DeletePerfMonitorsAMD;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlEndPerfMonitorAMD(uint monitor);
			public static GlEndPerfMonitorAMD EndPerfMonitorAMD;
			
			/// <summary>
			/// Writes n new monitor ids into the buffer; with n = 2 it fills monitors[0] and
			/// monitors[1], so a two-element pinned uint buffer is enough.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlGenPerfMonitorsAMD(int n, [Out] uint* monitors);
			public static GlGenPerfMonitorsAMD GenPerfMonitorsAMD;
			
			/// <summary>
			/// dataSize is a byte count, not an element count: a buffer of 8 uints is passed as
			/// dataSize 32, and bytesWritten reports how many of those bytes were filled.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlGetPerfMonitorCounterDataAMD(uint monitor, AmdPerformanceMonitor pname, int dataSize, [Out] uint* data, [Out] int* bytesWritten);
			public static GlGetPerfMonitorCounterDataAMD GetPerfMonitorCounterDataAMD;
			
			/// <summary>
			/// data is untyped because the shape of the result depends on pname, so the caller
			/// supplies a buffer large enough for that query.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlGetPerfMonitorCounterInfoAMD(uint group, uint counter, AmdPerformanceMonitor pname, void* data);
			public static GlGetPerfMonitorCounterInfoAMD GetPerfMonitorCounterInfoAMD;
			
			/// <summary>
			/// counterSize caps how many ids are written to counters. numCounters and
			/// maxActiveCounters are single ints, each written through its own pointer.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlGetPerfMonitorCountersAMD(uint group, [Out] int* numCounters, [Out] int* maxActiveCounters, int counterSize, [Out] uint* counters);
			public static GlGetPerfMonitorCountersAMD GetPerfMonitorCountersAMD;
			
			/// <summary>
			/// A StringBuilder parameter is marshaled as a native character buffer sized from the
			/// builder's capacity and copied back after the call. bufSize should therefore stay
			/// within that capacity; for example, new StringBuilder(64) pairs with bufSize 64.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlGetPerfMonitorCounterStringAMD(uint group, uint counter, int bufSize, [Out] int* length, [Out] StringBuilder counterString);
			public static GlGetPerfMonitorCounterStringAMD GetPerfMonitorCounterStringAMD;
			
			/// <summary>
			/// groupsSize limits how many group ids are written to groups, while numGroups receives
			/// a count through a separate pointer.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlGetPerfMonitorGroupsAMD([Out] int* numGroups, int groupsSize, [Out] uint* groups);
			public static GlGetPerfMonitorGroupsAMD GetPerfMonitorGroupsAMD;
			
			/// <summary>
			/// Follows the same buffer rule as the counter-string delegate: bufSize must not exceed
			/// the StringBuilder's capacity.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlGetPerfMonitorGroupStringAMD(uint group, int bufSize, [Out] int* length, [Out] StringBuilder groupString);
			public static GlGetPerfMonitorGroupStringAMD GetPerfMonitorGroupStringAMD;
			
			/// <summary>
			/// numCounters gives how many entries are passed in countersList for the given monitor
			/// and group. The bool is passed by value alongside them.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlSelectPerfMonitorCountersAMD(uint monitor, bool enable, uint group, int numCounters, [Out] uint* countersList);
			public static GlSelectPerfMonitorCountersAMD SelectPerfMonitorCountersAMD;
			
			/// <summary>
			/// Source and destination rectangles are given as corner pairs (x0,y0)-(x1,y1). mask is
			/// a bit set naming the buffers to copy, and filter picks the sampling used when the
			/// two sizes differ.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlBlitFramebufferANGLE(int srcX0, int srcY0, int srcX1, int srcY1, int dstX0, int dstY0, int dstX1, int dstY1, uint mask, AngleFramebufferBlit filter);
			public static GlBlitFramebufferANGLE BlitFramebufferANGLE;
			
			/// <summary>
			/// The ANGLE, APPLE and IMG multisample renderbuffer delegates share one parameter
			/// order: target, samples, format, width, height. They differ only in the enum types
			/// for target and format, so the same arguments cast to the matching enum work with any
			/// of them.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlRenderbufferStorageMultisampleANGLE(AngleFramebufferMultisample target, int samples, AngleFramebufferMultisample internalformat, int width, int height);
			public static GlRenderbufferStorageMultisampleANGLE RenderbufferStorageMultisampleANGLE;
			
			/// <summary>
			/// Results come back as integers through a raw pointer, so the same pinning and sizing
			/// rule applies as for the float-pointer queries.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlGetFixedvAMD(Apientryp pname, [Out] int* parameters);
			public static GlGetFixedvAMD GetFixedvAMD;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlRenderbufferStorageMultisampleAPPLE(AppleFramebufferMultisample target, int samples, AppleFramebufferMultisample internalformat, int width, int height);
			public static GlRenderbufferStorageMultisampleAPPLE RenderbufferStorageMultisampleAPPLE;
			
			/// <summary>
			/// Takes no arguments, so it acts on whatever framebuffers are bound at the time of the
			/// call; bind them before calling.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlResolveMultisampleFramebufferAPPLE();
			public static GlResolveMultisampleFramebufferAPPLE ResolveMultisampleFramebufferAPPLE;

            /// <summary>
            /// n is the number of entries read from bufs; with n = 2 the buffer must hold two enum
            /// values.
            /// </summary>
            [SuppressUnmanagedCodeSecurity]
            [UnmanagedFunctionPointer(CallConv)]
            public unsafe delegate void GlDrawBuffersARB(Int32 n,[Out] ArbDrawBuffers* bufs);
            public static GlDrawBuffersARB DrawBuffersARB;

            /// <summary>
            /// numAttachments counts the entries read from attachments for the given framebuffer
            /// target.
            /// </summary>
            [SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlDiscardFramebufferEXT(ExtDiscardFramebuffer target, Int32 numAttachments, [Out] ExtDiscardFramebuffer* attachments);
			public static GlDiscardFramebufferEXT DiscardFramebufferEXT;
			
			/// <summary>
			/// first and count are parallel arrays of primcount entries each. With primcount 3,
			/// draw i uses first[i] and count[i] for i = 0, 1 and 2.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlMultiDrawArraysEXT(All mode, [Out] int* first, [Out] int* count, int primcount);
			public static GlMultiDrawArraysEXT MultiDrawArraysEXT;
			
			/// <summary>
			/// count holds primcount entries, while indices is passed as a bare IntPtr. The caller
			/// lays out and pins whatever index data it points at.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlMultiDrawElementsEXT(All mode, [Out] int* count, All type, IntPtr indices, int primcount);
			public static GlMultiDrawElementsEXT MultiDrawElementsEXT;
			
			/// <summary>
			/// layer selects one slice of an array texture to attach at the given mip level.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlFramebufferTextureLayerEXT(ExtTextureArray target, ExtTextureArray attachment, uint texture, int level, int layer);
			public static GlFramebufferTextureLayerEXT FramebufferTextureLayerEXT;

			
			/// <summary>
			/// samples sets the sample count used when rendering into an ordinary 2D texture
			/// attachment, and level selects its mip level.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlFramebufferTexture2DMultisampleIMG(ImgMultisampledRenderToTexture target, ImgMultisampledRenderToTexture attachment, ImgMultisampledRenderToTexture textarget, uint texture, int level, int samples);
			public static GlFramebufferTexture2DMultisampleIMG FramebufferTexture2DMultisampleIMG;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlRenderbufferStorageMultisampleIMG(ImgMultisampledRenderToTexture target, int samples, ImgMultisampledRenderToTexture internalformat, int width, int height);
			public static GlRenderbufferStorageMultisampleIMG RenderbufferStorageMultisampleIMG;
			
			
			/// <summary>
			/// CoverageMaskNV and CoverageOperationNV each take a single flag or enum and need no
			/// buffers.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlCoverageMaskNV(bool mask);
			public static GlCoverageMaskNV CoverageMaskNV;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlCoverageOperationNV(NvCoverageSample operation);
			public static GlCoverageOperationNV CoverageOperationNV;
			
			/// <summary>
			/// Returns a uint id that is later passed as buffer to DrawPathbufferNV,
			/// PathbufferPathNV, PathbufferPositionNV and DeletePathbufferNV.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate uint GlCreatePathbufferNV(Int32 capacity);
			public static GlCreatePathbufferNV CreatePathbufferNV;
			
			/// <summary>
			/// commands is an untyped pointer to numCommands entries whose element type is given by
			/// datatype. The returned uint is the path id taken by DrawPathNV, the PathParameter
			/// delegates, PathVerticesNV and DeletePathNV.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate uint GlCreatePathNV(NvDrawPath datatype, int numCommands, IntPtr commands);
			public static GlCreatePathNV CreatePathNV;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate uint GlCreatePathProgramNV();
			public static GlCreatePathProgramNV CreatePathProgramNV;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlDeletePathbufferNV(uint buffer);
			public static GlDeletePathbufferNV DeletePathbufferNV;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlDeletePathNV(uint path);
			public static GlDeletePathNV DeletePathNV;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlDrawPathbufferNV(uint buffer, NvDrawPath mode);
			public static GlDrawPathbufferNV DrawPathbufferNV;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlDrawPathNV(uint path, NvDrawPath mode);
			public static GlDrawPathNV DrawPathNV;
			
			/// <summary>
			/// index is the slot inside the buffer that receives the path. PathbufferPositionNV
			/// sets the x, y placement for the same slot index.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlPathbufferPathNV(uint buffer, Int32 index, uint path);
			public static GlPathbufferPathNV PathbufferPathNV;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlPathbufferPositionNV(uint buffer, Int32 index, float x, float y);
			public static GlPathbufferPositionNV PathbufferPositionNV;
			
			/// <summary>
			/// value points to the matrix floats read for target, so the array has to be pinned for
			/// the call.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlPathMatrixNV(NvDrawPath target, [Out] float* value);
			public static GlPathMatrixNV PathMatrixNV;
			
			/// <summary>
			/// The float and int variants take the same path and parameter name; the caller picks
			/// one by the type of the value being set.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlPathParameterfNV(uint path, NvDrawPath paramType, float param);
			public static GlPathParameterfNV PathParameterfNV;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlPathParameteriNV(uint path, NvDrawPath paramType, int param);
			public static GlPathParameteriNV PathParameteriNV;
			
			/// <summary>
			/// vertices is a bare IntPtr, so layout and lifetime of the data it points to are left
			/// to the caller.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlPathVerticesNV(uint path, IntPtr vertices);
			public static GlPathVerticesNV PathVerticesNV;
			
			/// <summary>
			/// Fence ids come from GenFencesNV and are armed with SetFenceNV. They are polled with
			/// TestFenceNV, waited on with FinishFenceNV, queried with GetFenceivNV, and freed
			/// here, where n counts the ids read from fences.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlDeleteFencesNV(Int32 n, [Out] uint* fences);
			public static GlDeleteFencesNV DeleteFencesNV;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlFinishFenceNV(uint fence);
			public static GlFinishFenceNV FinishFenceNV;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlGenFencesNV(Int32 n, [Out] uint* fences);
			public static GlGenFencesNV GenFencesNV;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlGetFenceivNV(uint fence, NvFence pname, [Out] int* parameters);
			public static GlGetFenceivNV GetFenceivNV;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate bool GlIsFenceNV(uint fence);
			public static GlIsFenceNV IsFenceNV;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlSetFenceNV(uint fence, NvFence condition);
			public static GlSetFenceNV SetFenceNV;
			
			/// <summary>
			/// Returns a status without waiting, unlike FinishFenceNV, which makes it the call to
			/// use when polling.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate bool GlTestFenceNV(uint fence);
			public static GlTestFenceNV TestFenceNV;

			/// <summary>
			/// offset, width and height are pointer-sized IntPtr values, so they are 8 bytes in a
			/// 64-bit process while size and stride stay 32-bit ints.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlFramebufferVertexAttribArrayNV(NvFramebufferVertexAttribArray target, NvFramebufferVertexAttribArray attachment, NvFramebufferVertexAttribArray buffertarget, uint bufferobject, int size, NvFramebufferVertexAttribArray type, bool normalized, IntPtr offset, IntPtr width, IntPtr height, int stride);
			public static GlFramebufferVertexAttribArrayNV FramebufferVertexAttribArrayNV;
			
			/// <summary>
			/// img must be large enough for the compressed size of the requested level; the
			/// delegate performs no size checking.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlGetCompressedTexImageNV(NvGetTexImage target, Int32 level, void* img);
			public static GlGetCompressedTexImageNV GetCompressedTexImageNV;
			
			/// <summary>
			/// The output size depends on the level's dimensions, format and type. For example, a
			/// 64x64 level read as 4-byte RGBA pixels needs 64*64*4 = 16384 bytes at img.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlGetTexImageNV(NvGetTexImage target, Int32 level, NvGetTexImage format, NvGetTexImage type, void* img);
			public static GlGetTexImageNV GetTexImageNV;
			
			/// <summary>
			/// The fv and iv variants each write the result for pname through a float or int
			/// pointer respectively.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlGetTexLevelParameterfvNV(NvGetTexImage target, int level, NvGetTexImage pname, [Out] float* parameters);
			public static GlGetTexLevelParameterfvNV GetTexLevelParameterfvNV;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlGetTexLevelParameterivNV(NvGetTexImage target, int level, NvGetTexImage pname, [Out] int* parameters);
			public static GlGetTexLevelParameterivNV GetTexLevelParameterivNV;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlReadBufferNV(NvReadBuffer mode);
			public static GlReadBufferNV ReadBufferNV;
			
			/// <summary>
			/// image is an opaque EGL image handle passed as void*; nothing here takes ownership of
			/// it or releases it.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlEGLImageTargetRenderbufferStorageOES(All target, void* image);
			public static GlEGLImageTargetRenderbufferStorageOES EGLImageTargetRenderbufferStorageOES;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlEGLImageTargetTexture2DOES(All target, void* image);
			public static GlEGLImageTargetTexture2DOES EGLImageTargetTexture2DOES;
			
			/// <summary>
			/// bufSize is the byte capacity of binary. length receives the bytes written and
			/// binaryFormat receives the format, and both are what ProgramBinaryOES takes back to
			/// reload the program.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlGetProgramBinaryOES(uint program, Int32 bufSize, [Out] int* length, [Out] OesGetProgramBinary* binaryFormat, void* binary);
			public static GlGetProgramBinaryOES GetProgramBinaryOES;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlProgramBinaryOES(uint program, OesGetProgramBinary binaryFormat, void* binary, int length);
			public static GlProgramBinaryOES ProgramBinaryOES;
			
			/// <summary>
			/// parameters is a bare IntPtr to storage where a pointer is written, so the caller
			/// supplies pointer-sized space.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlGetBufferPointervOES(OesMapbuffer target, OesMapbuffer pname, IntPtr parameters);
			public static GlGetBufferPointervOES GetBufferPointervOES;
			
			/// <summary>
			/// The returned address is meant to be used only until UnmapBufferOES is called on the
			/// same target.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate IntPtr GlMapBufferOES(OesMapbuffer target, OesMapbuffer access);
			public static GlMapBufferOES MapBufferOES;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate bool GlUnmapBufferOES(OesMapbuffer target);
			public static GlUnmapBufferOES UnmapBufferOES;
			
			/// <summary>
			/// imageSize is the byte length of data; the compressed 3D upload and sub-upload
			/// delegates both take it right before the data pointer.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlCompressedTexImage3DOES(OesTexture3d target, int level, OesTexture3d internalformat, Int32 width, Int32 height, Int32 depth, int border, Int32 imageSize, void* data);
			public static GlCompressedTexImage3DOES CompressedTexImage3DOES;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlCompressedTexSubImage3DOES(OesTexture3d target, int level, Int32 xoffset, Int32 yoffset, Int32 zoffset, Int32 width, Int32 height, Int32 depth, OesTexture3d format, Int32 imageSize, void* data);
			public static GlCompressedTexSubImage3DOES CompressedTexSubImage3DOES;
			
			/// <summary>
			/// Copies a rectangle (x, y, width, height) from the current read framebuffer into
			/// slice zoffset at xoffset, yoffset. No client memory is involved, so this delegate
			/// needs no pointer.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlCopyTexSubImage3DOES(OesTexture3d target, int level, Int32 xoffset, Int32 yoffset, Int32 zoffset, Int32 x, Int32 y, Int32 width, int height);
			public static GlCopyTexSubImage3DOES CopyTexSubImage3DOES;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlFramebufferTexture3DOES(OesTexture3d target, OesTexture3d attachment, OesTexture3d textarget, uint texture, int level, int zoffset);
			public static GlFramebufferTexture3DOES FramebufferTexture3DOES;
			
			/// <summary>
			/// pixels points to width*height*depth texels of the given format and type. For
			/// example, 16x16x4 RGBA unsigned bytes is 1024 texels times 4, or 4096 bytes.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlTexImage3DOES(OesTexture3d target, int level, OesTexture3d internalformat, int width, int height, int depth, int border, OesTexture3d format, OesTexture3d type, void* pixels);
			public static GlTexImage3DOES TexImage3DOES;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlTexSubImage3DOES(OesTexture3d target, int level, int xoffset, int yoffset, int zoffset, int width, int height, int depth, OesTexture3d format, OesTexture3d type, void* pixels);
			public static GlTexSubImage3DOES TexSubImage3DOES;
			
			/// <summary>
			/// Vertex array ids come from GenVertexArraysOES, are bound here, checked with
			/// IsVertexArrayOES and released with DeleteVertexArraysOES.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlBindVertexArrayOES(uint array);
			public static GlBindVertexArrayOES BindVertexArrayOES;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlDeleteVertexArraysOES(Int32 n, [Out] uint* arrays);
			public static GlDeleteVertexArraysOES DeleteVertexArraysOES;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlGenVertexArraysOES(Int32 n, [Out] uint* arrays);
			public static GlGenVertexArraysOES GenVertexArraysOES;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate bool GlIsVertexArrayOES(uint array);
			public static GlIsVertexArrayOES IsVertexArrayOES;
			
			/// <summary>
			/// driverControl ids are the values listed by GetDriverControlsQCOM. The enable and
			/// disable delegates each toggle one id.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlDisableDriverControlQCOM(uint driverControl);
			public static GlDisableDriverControlQCOM DisableDriverControlQCOM;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlEnableDriverControlQCOM(uint driverControl);
			public static GlEnableDriverControlQCOM EnableDriverControlQCOM;
			
			/// <summary>
			/// size caps how many ids are written to driverControls, while num receives a count
			/// through its own pointer.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlGetDriverControlsQCOM([Out] Int32* num, Int32 size, [Out] uint* driverControls);
			public static GlGetDriverControlsQCOM GetDriverControlsQCOM;
			
			/// <summary>
			/// Follows the same StringBuilder rule as the other string queries: keep bufSize within
			/// the builder's capacity.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlGetDriverControlStringQCOM(uint driverControl, Int32 bufSize, [Out] int* length, [Out] StringBuilder driverControlString);
			public static GlGetDriverControlStringQCOM GetDriverControlStringQCOM;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlExtGetBufferPointervQCOM(QcomExtendedGet target, IntPtr parameters);
			public static GlExtGetBufferPointervQCOM ExtGetBufferPointervQCOM;
			
			/// <summary>
			/// The ExtGet*QCOM listing delegates share one shape: an output id array, its capacity
			/// as max*, and a count pointer. For example, maxBuffers 16 needs a pinned 16-entry
			/// uint array.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlExtGetBuffersQCOM([Out] uint* buffers, int maxBuffers, [Out] int* numBuffers);
			public static GlExtGetBuffersQCOM ExtGetBuffersQCOM;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlExtGetFramebuffersQCOM([Out] uint* framebuffers, int maxFramebuffers, [Out] int* numFramebuffers);
			public static GlExtGetFramebuffersQCOM ExtGetFramebuffersQCOM;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlExtGetRenderbuffersQCOM([Out] uint* renderbuffers, int maxRenderbuffers, [Out] int* numRenderbuffers);
			public static GlExtGetRenderbuffersQCOM ExtGetRenderbuffersQCOM;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlExtGetTexLevelParameterivQCOM(uint texture, QcomExtendedGet face, int level, QcomExtendedGet pname, [Out] int* parameters);
			public static GlExtGetTexLevelParameterivQCOM ExtGetTexLevelParameterivQCOM;
			
			/// <summary>
			/// The region is a box starting at (xoffset, yoffset, zoffset) that spans width by
			/// height by depth texels. It is written to texels in the given format and type.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlExtGetTexSubImageQCOM(QcomExtendedGet target, int level, Int32 xoffset, Int32 yoffset, Int32 zoffset, Int32 width, Int32 height, Int32 depth, QcomExtendedGet format, QcomExtendedGet type, void* texels);
			public static GlExtGetTexSubImageQCOM ExtGetTexSubImageQCOM;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlExtGetTexturesQCOM([Out] uint* textures, int maxTextures, [Out] int* numTextures);
			public static GlExtGetTexturesQCOM ExtGetTexturesQCOM;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlExtTexObjectStateOverrideiQCOM(QcomExtendedGet target, QcomExtendedGet pname, int param);
			public static GlExtTexObjectStateOverrideiQCOM ExtTexObjectStateOverrideiQCOM;
			
			/// <summary>
			/// Unlike the other string delegates there is no size argument, so the StringBuilder
			/// must already have enough capacity before the call.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlExtGetProgramBinarySourceQCOM(uint program, All shadertype, [Out] StringBuilder source, [Out] int* length);
			public static GlExtGetProgramBinarySourceQCOM ExtGetProgramBinarySourceQCOM;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlExtGetProgramsQCOM([Out] uint* programs, int maxPrograms, [Out] int* numPrograms);
			public static GlExtGetProgramsQCOM ExtGetProgramsQCOM;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlExtGetShadersQCOM([Out] uint* shaders, Int32 maxShaders, [Out] int* numShaders);
			public static GlExtGetShadersQCOM ExtGetShadersQCOM;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate bool GlExtIsProgramBinaryQCOM(uint program);
			public static GlExtIsProgramBinaryQCOM ExtIsProgramBinaryQCOM;
			
			/// <summary>
			/// The result is written through a long pointer, matching a native 64-bit integer.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlGetMemoryStatsQCOM(QcomMemoryExtension pname, QcomMemoryExtension usage, [Out] long* param);
			public static GlGetMemoryStatsQCOM GetMemoryStatsQCOM;
			
			/// <summary>
			/// maxcount bounds how many 64-bit values are written to param, and count receives the
			/// number reported.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlGetSizedMemoryStatsQCOM(Int32 maxcount, [Out] Int32* count, [Out] long* param);
			public static GlGetSizedMemoryStatsQCOM GetSizedMemoryStatsQCOM;
			
			/// <summary>
			/// StartTilingQCOM and EndTilingQCOM bracket rendering to one region, and both take a
			/// preserveMask bit set.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlEndTilingQCOM(uint preserveMask);
			public static GlEndTilingQCOM EndTilingQCOM;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlStartTilingQCOM(uint x, uint y, uint width, uint height, uint preserveMask);
			public static GlStartTilingQCOM StartTilingQCOM;
			
			/// <summary>
			/// These four unsuffixed vertex-array delegates have exactly the same signatures as the
			/// OES ones above, so one call site can use either set once the fields hold instances.
			/// </summary>
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate void GlBindVertexArray(uint array);
			public static GlBindVertexArray BindVertexArray;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlDeleteVertexArrays(Int32 n, [Out] uint* arrays);
			public static GlDeleteVertexArrays DeleteVertexArrays;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public unsafe delegate void GlGenVertexArrays(Int32 n, [Out] uint* arrays);
			public static GlGenVertexArrays GenVertexArrays;
			
			[SuppressUnmanagedCodeSecurity]
			[UnmanagedFunctionPointer(CallConv)]
			public delegate bool GlIsVertexArray(uint array);
			public static GlIsVertexArray IsVertexArray;
		}
}
