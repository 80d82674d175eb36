/*
 * Gathers Android device facts for the engine: core count, RAM figures, shader version, a
 * persistent device identifier, physical display size, and a wake lock that keeps the screen on.
 * Values that cannot change are computed once, either in the static constructor or on first
 * access, and cached in nullable fields. RAM and CPU usage are re-read on every access.
 * SetKeepScreenOn records the requested state, which StoreKeepScreenOnAndDisable and
 * ReStoreKeepScreenOn use to release and reacquire the lock.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.IO;
using Delta.Utilities.Helpers;
using Delta.Utilities.Datatypes;

namespace Delta.Platforms.MonoDroid
{
    /// <summary>
    /// Do not put that class into the Delta.Platform namespace! It is an extension to the Delta.Platform.SystemInformation!
    /// </summary>
    [Android.Runtime.Preserve(AllMembers=true)]
    public static class SystemInformation
    {
        static SystemInformation()
        {
            MachineName = Build.Device;
            CoreCount = GetCpuCount();
            // SDK level 8 or newer is treated as supporting shader version 2.0, anything older as
            // 1.1. It is set before the log line because MaxVertexShader reads it.
            MaxPixelShader = (int)Build.VERSION.SdkInt >= 8 ? new Version(2, 0) : new Version(1, 1);

            Log.ExtraHardwareInfo = Log.ExtraHardwareInfo + ", MaxVertexShader: " + MaxVertexShader + " MaxPixelShader: " + MaxPixelShader;
            
            // CoreCount is passed in, so it must be set before this line.
            cpuUsage = new CpuUsage(CoreCount);
        }

        private static int GetCpuCount()
        {
            var data = File.ReadAllText("/proc/cpuinfo");
            // Each replacement shortens the text by one character, so the length difference counts
            // the occurrences: four processor lines give 4. The result is never below 1.
            var strWithoutOldValue = data.Replace("processor", "processo");
            return MathHelper.Max(data.Length - strWithoutOldValue.Length, 1);
        }

        /// <summary>
        /// RAM figures are in megabytes and are refreshed by UpdateRamInfo on every read of the
        /// matching property.
        /// </summary>
        private static float maxRam = 0;
        private static float usedRam = 0;
        private static float availableRam = 0;
        /// <summary>
        /// Null until first computed; after that they hold their value for the rest of the process.
        /// </summary>
        private static long? deviceIdentifier = null;
        private static Size? displaySize = null;
        private static bool? isSmallDevice = null;
        private static CpuUsage cpuUsage;
        /// <summary>
        /// The keep-screen-on state last requested, kept while the lock is temporarily released.
        /// </summary>
        private static bool wakeLockActive = false;
        public static string MachineName { get; private set; }
        public static float CpuSpeed { get; private set; }
        public static int CoreCount { get; private set; }

        public static float MaxRam {
            get {
                UpdateRamInfo();

                return maxRam;
            }
        }

        public static float UsedRam {
            get {
                UpdateRamInfo();

                return usedRam;
            }
        }

        public static float AvailableRam {
            get {
                UpdateRamInfo();

                return availableRam;
            }
        }

        public static bool IsShaderSupported { get { return MaxPixelShader.Major > 0; } }

        public static Version MaxVertexShader { get { return MaxPixelShader; } }
        public static Version MaxPixelShader { get; private set; }

        private static void UpdateRamInfo()
        {

            string[] processVmStats = File.ReadAllLines("/proc/meminfo");

            foreach (string items in processVmStats)
            {
                if (items.StartsWith("MemFree:"))
                {
                    // Spaces, tabs, the unit and the label are stripped to leave the kilobyte
                    // number, which integer division turns into megabytes: "MemFree: 512000 kB"
                    // gives 500.
                    string free = items.Replace(" ", "").Replace("\t", "").Replace("kB", "").Replace("MemFree:", "");
                    availableRam = int.Parse(free) / 1024;
                }
                else if (items.StartsWith("MemTotal:"))
                {
                    string max = items.Replace(" ", "").Replace("\t", "").Replace("kB", "").Replace("MemTotal:", "");
                    maxRam = int.Parse(max) / 1024;
                }
            }

            // Used RAM is total minus free.
            usedRam = maxRam - availableRam;
        }

        public static float[] CpuUsage {
            get {
                // The per-core usage is refreshed before the array is returned.
                cpuUsage.Update();

                return cpuUsage.relCpuTimes;
            }
        }

        public static long? DeviceIdentifier {
            get {
                if (!deviceIdentifier.HasValue) {
                    // The identifier is kept in setup.dat in the base data directory, so it stays
                    // the same across runs.
                    string deviceIdentIdentifierPath = Delta.Utilities.Helpers.DirectoryHelper.GetBaseDataDirectory() + "/setup.dat";

                    if (FileHelper.Exists(deviceIdentIdentifierPath)) {
                        string deviceIdentifierStr = FileHelper.GetText(deviceIdentIdentifierPath);
                        long converter = 0;
                        // Content that does not parse is replaced by a new identifier, just as a
                        // missing file is.
                        if (Int64.TryParse(deviceIdentifierStr, out converter)) {
                            deviceIdentifier = converter;
                        } else {
                            GenerateAndStoreNewDeviceIdentifier(deviceIdentIdentifierPath);
                        }
                    } else {
                        GenerateAndStoreNewDeviceIdentifier(deviceIdentIdentifierPath);
                    }
                }
                return deviceIdentifier;
            }
        }

        public static Size DisplaySize {
            get {
                if (!displaySize.HasValue) {
                    Android.Util.DisplayMetrics metrics = new Android.Util.DisplayMetrics();
                    MonoDroidActivity.Current.WindowManager.DefaultDisplay.GetMetrics(metrics);

                    // Pixels divided by dots per inch give inches per axis, and the longer side
                    // becomes the width: 1920 by 1080 pixels at 480 dpi gives 4 by 2.25.
                    float widthInInch = metrics.WidthPixels / metrics.Xdpi;
                    float heightInInch = metrics.HeightPixels / metrics.Ydpi;

                    float sizeX = MathHelper.Max(widthInInch, heightInInch);
                    float sizeY = MathHelper.Min(widthInInch, heightInInch);

                    displaySize = new Size(sizeX, sizeY);

                    Android.Util.Log.Info("DPI", "#### device size is: "+displaySize);
                }
                return displaySize.Value;
            }
        }

        public static bool IsSmallDevice
        {
            get {
                if (!isSmallDevice.HasValue)
                {
                    Android.Util.DisplayMetrics metrics = new Android.Util.DisplayMetrics();
                    MonoDroidActivity.Current.WindowManager.DefaultDisplay.GetMetrics(metrics);

                    float widthInInch = metrics.WidthPixels / metrics.Xdpi;
                    float heightInInch = metrics.HeightPixels / metrics.Ydpi;

                    float sizeX = MathHelper.Max(widthInInch, heightInInch);

                    Android.Util.Log.Info("DPI", "#### device size in inch: " + sizeX);
                    // A longer side under 5 inches counts as small, so the 4-inch example above is
                    // small.
                    isSmallDevice = sizeX < 5;
                }
                return isSmallDevice == true;
            }
        }

        private static PowerManager.WakeLock wakeLock;

        public static void SetKeepScreenOn(bool keepOn) {
            // The wake lock is created once, on first use; without a power service no lock is
            // created and the call has no effect.
            if (wakeLock == null) {
                PowerManager pm = (PowerManager)MonoDroidActivity.Current.GetSystemService(Context.PowerService);

                if (pm != null) {
                    wakeLock = pm.NewWakeLock(WakeLockFlags.ScreenBright, "SoulcraftLock");
                }
            }

            if (wakeLock != null) {
                // The state is recorded before acquiring or releasing, so the store and restore
                // methods can follow it.
                wakeLockActive = keepOn;
                if (keepOn) {
                    wakeLock.Acquire();
                } else {
                    wakeLock.Release();
                }
            }
        }

        public static void StoreKeepScreenOnAndDisable() {
            try {
                // Releases the lock but leaves wakeLockActive set, so ReStoreKeepScreenOn can
                // reacquire it; exceptions are logged, not thrown.
                if (wakeLockActive) {
                    if (wakeLock != null) {
                        wakeLock.Release();
                    }
                }
            }
            catch (Exception ex) {
                Log.Warning(ex.ToString());
            }
        }

        private static void GenerateAndStoreNewDeviceIdentifier(string filePath) {
            // Sets the cached value and writes it to the file, so later reads and later runs see
            // the same identifier.
            deviceIdentifier = RandomHelper.CreateDeviceIdentifier();
            File.WriteAllText(filePath, deviceIdentifier.ToString());
        }

        public static void ReStoreKeepScreenOn() {
            try {
                // Reacquires only if keep-screen-on was the state last requested.
                if (wakeLockActive) {
                    if (wakeLock != null) {
                        wakeLock.Acquire();
                    }
                }
            }
            catch (Exception ex) {
                Log.Warning(ex.ToString());
            }
        }

        public static string GetDeviceLanguage() {
            // Returns the language code of the default Java locale.
            return Java.Util.Locale.Default.Language;
        }
    }
}
