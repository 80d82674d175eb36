/*
 * Declares delegate types matching native EGL extension entry points for images, surface locking,
 * performance monitoring, system time and fence sync, each paired with a public static field that
 * holds a callable instance. The fields start as null and nothing here assigns them, so they must
 * be filled before use; invoking an unassigned field throws NullReferenceException. EglTimeSource
 * calls GetSystemTimeFrequencyNV and GetSystemTimeNV in its constructor, so those two must be set
 * before one is created. Displays, surfaces, images, monitors and sync objects pass as raw void
 * pointers, so calls that take them need an unsafe context.
 */
using System;

using System.Runtime.InteropServices;
using System.Security;

namespace Delta.Graphics.OpenGLES20
{
    /// <summary>
    /// Holds only nested delegate types and static fields and has no instance state, so nothing is
    /// gained by creating an instance.
    /// </summary>
    class EGLExtensions
    {
        private const CallingConvention CallConv = CallingConvention.StdCall;

        // KHR_image
        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public unsafe delegate void* EglCreateImageKHR (void* dpy, void* ctx, KhrImage target, void* buffer, [Out] int* attrib_list);

        /// <summary>
        /// The KHR_image pair: CreateImageKHR returns the new image as a void pointer, which
        /// DestroyImageKHR takes back together with the display. On every delegate here, the two
        /// attributes make a delegate built from a native function pointer call it with stdcall and
        /// skip the runtime's security stack walk on each call.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public unsafe delegate bool EglDestroyImageKHR (void* dpy, void* image);

        /// <summary>
        /// Create and destroy are separate fields, so one can be assigned while the other is still
        /// null; check the one you invoke.
        /// </summary>
        public static EglCreateImageKHR CreateImageKHR;
        public static EglDestroyImageKHR DestroyImageKHR;

        // KHR_lock_surface
        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public unsafe delegate bool EglLockSurfaceKHR (void* display, void* surface, [Out] int* attrib_list);

        /// <summary>
        /// A bool return uses the default four-byte marshaling, so any nonzero native result reads
        /// as true and zero reads as false.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public unsafe delegate bool EglUnlockSurfaceKHR (void* display, void* surface);

        public static EglLockSurfaceKHR LockSurfaceKHR;
        public static EglUnlockSurfaceKHR UnlockSurfaceKHR;

        // NV_perfmon
        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public unsafe delegate void* EglCreatePerfMarkerNV();

        /// <summary>
        /// Monitors are created against a display with an integer mask, while markers take no
        /// arguments; both come back as opaque pointers.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public unsafe delegate void* EglCreatePerfMonitorNV (void* dpy, int mask);

        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public unsafe delegate bool EglDestroyPerfMarkerNV (void* marker);

        /// <summary>
        /// Destroying a monitor also needs its display, while destroying a marker needs only the
        /// marker itself.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public unsafe delegate bool EglDestroyPerfMonitorNV (void* dpy, void* monitor);

        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public unsafe delegate void* EglGetCurrentPerfMarkerNV();

        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public unsafe delegate void* EglGetCurrentPerfMonitorNV();

        /// <summary>
        /// The result is written through value, which must point to writable memory for one int.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public unsafe delegate bool EglGetPerfCounterAttribNV (void* monitor, void* counter, int pname, [Out] int* value);

        /// <summary>
        /// The caller supplies the counters buffer as an IntPtr and receives a count through
        /// num_counter.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public unsafe delegate bool EglGetPerfCountersNV (void* monitor, [Out] IntPtr counters, int counter_size, [Out] int* num_counter);

        /// <summary>
        /// Two 64-bit results are written through separate pointers, one into value and one into
        /// cycles.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public unsafe delegate bool EglGetPerfMarkerCounterNV (void* marker, void* counter, [Out] ulong* value, [Out] ulong* cycles);

        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public unsafe delegate bool EglMakeCurrentPerfMarkerNV (void* marker);

        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public unsafe delegate bool EglMakeCurrentPerfMonitorNV (void* monitor);

        /// <summary>
        /// The result comes back as a raw IntPtr with no managed string made; the caller converts
        /// it, for example with Marshal.PtrToStringAnsi.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public unsafe delegate IntPtr EglQueryPerfCounterStringNV (void* monitor, void* counter, int pname);

        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public unsafe delegate bool EglValidatePerfMonitorNV ([Out] int* num_passes);

        /// <summary>
        /// From here to the end of the group, the delegates take no pointers and are not marked
        /// unsafe, so safe code can invoke them; counter arrays still cross as IntPtr.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public delegate bool EglPerfMonitorAddCountersNV (int n, [Out] IntPtr counters);

        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public delegate bool EglPerfMonitorBeginExperimentNV();

        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public delegate bool EglPerfMonitorBeginPassNV (int n);

        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public delegate bool EglPerfMonitorEndExperimentNV();

        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public delegate bool EglPerfMonitorEndPassNV();

        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public delegate bool EglPerfMonitorRemoveAllCountersNV();

        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public delegate bool EglPerfMonitorRemoveCountersNV (int n, [Out] IntPtr counters);

        /// <summary>
        /// One field for each NV_perfmon delegate type above, all null until assigned.
        /// </summary>
        public static EglCreatePerfMarkerNV CreatePerfMarkerNV;
        public static EglCreatePerfMonitorNV CreatePerfMonitorNV;
        public static EglDestroyPerfMarkerNV DestroyPerfMarkerNV;
        public static EglDestroyPerfMonitorNV DestroyPerfMonitorNV;
        public static EglGetCurrentPerfMarkerNV GetCurrentPerfMarkerNV;
        public static EglGetCurrentPerfMonitorNV GetCurrentPerfMonitorNV;
        public static EglGetPerfCounterAttribNV GetPerfCounterAttribNV;
        public static EglGetPerfCountersNV GetPerfCountersNV;
        public static EglGetPerfMarkerCounterNV GetPerfMarkerCounterNV;
        public static EglMakeCurrentPerfMarkerNV MakeCurrentPerfMarkerNV;
        public static EglMakeCurrentPerfMonitorNV MakeCurrentPerfMonitorNV;
        public static EglQueryPerfCounterStringNV QueryPerfCounterStringNV;
        public static EglValidatePerfMonitorNV ValidatePerfMonitorNV;
        public static EglPerfMonitorAddCountersNV PerfMonitorAddCountersNV;
        public static EglPerfMonitorBeginExperimentNV PerfMonitorBeginExperimentNV;
        public static EglPerfMonitorBeginPassNV PerfMonitorBeginPassNV;
        public static EglPerfMonitorEndExperimentNV PerfMonitorEndExperimentNV;
        public static EglPerfMonitorEndPassNV PerfMonitorEndPassNV;
        public static EglPerfMonitorRemoveAllCountersNV PerfMonitorRemoveAllCountersNV;
        public static EglPerfMonitorRemoveCountersNV PerfMonitorRemoveCountersNV;

        // NV_system_time
        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public delegate ulong EglGetSystemTimeFrequencyNV ();
        /// <summary>
        /// Both return unsigned 64-bit values; EglTimeSource divides tick differences from
        /// GetSystemTimeNV by GetSystemTimeFrequencyNV to get seconds.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public delegate ulong EglGetSystemTimeNV ();
        public static EglGetSystemTimeFrequencyNV GetSystemTimeFrequencyNV;
        public static EglGetSystemTimeNV GetSystemTimeNV;

        // NV_sync
        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public unsafe delegate int EglClientWaitSyncNV (void* sync, int flags, ulong timeout);

        /// <summary>
        /// CreateFenceSyncNV returns the sync handle that the other NV_sync calls take.
        /// ClientWaitSyncNV takes a 64-bit timeout and returns an int status, not a bool.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public unsafe delegate void* EglCreateFenceSyncNV (void* dpy, NvSync condition, [Out] int* attrib_list);

        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public unsafe delegate bool EglDestroySyncNV (void* sync);

        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public unsafe delegate bool EglFenceNV (void* sync);

        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public unsafe delegate bool EglGetSyncAttribNV (void* sync, int attribute, [Out] int* value);

        /// <summary>
        /// Both the mode here and the condition in CreateFenceSyncNV are passed as NvSync values.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, UnmanagedFunctionPointer (CallingConvention.StdCall) ]
        public unsafe delegate bool EglSignalSyncNV (void* sync, NvSync mode);

        public static EglClientWaitSyncNV ClientWaitSyncNV;
        public static EglCreateFenceSyncNV CreateFenceSyncNV;
        public static EglDestroySyncNV DestroySyncNV;
        public static EglFenceNV FenceNV;
        public static EglGetSyncAttribNV GetSyncAttribNV;
        public static EglSignalSyncNV SignalSyncNV;
    }
}
