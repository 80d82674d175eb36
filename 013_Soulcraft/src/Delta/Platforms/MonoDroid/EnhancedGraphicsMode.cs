/*
 * Describes a requested GL surface and context configuration, adding context flags, context
 * version and buffer counts to OpenTK's GraphicsMode. Every value is set once in the
 * twelve-argument constructor, and the other constructors chain down to it. The ten-argument form
 * derives Buffers and CoverageBuffers from the sample counts. Default lazily builds an ES 2.0
 * embedded mode, and DeltaGameView reads ContextVersion to pick which context to create.
 */
using System;
using OpenTK.Graphics;
using OpenTK.Platform.Android;
using OpenTK.Platform;
using OpenTK;
using Android.Runtime;

namespace Delta.Platforms.MonoDroid
{
    [Preserve(AllMembers = true)]
    public class EnhancedGraphicsMode : GraphicsMode
    {
        /// <summary>
        /// Gets the object&apos;s graphics mode index. This value is platform-specific.
        /// </summary>
        public new IntPtr? Index { get; private set; }

        public GraphicsContextFlags ContextFlags { get; private set; }

        public int ContextVersion { get; private set; }

        public ColorFormat ColorFormat { get; private set; }

        public int Depth { get; private set; }

        public int Stencil { get; private set; }

        public int Samples { get; private set; }

        public int Buffers { get; private set; }

        public int CoverageSamples { get; private set; }

        public int CoverageBuffers { get; private set; }

        public ColorFormat AccumulatorFormat { get; private set; }

        public bool NonLinearZ { get; private set; }

        public bool Stereo { get; private set; }

        /// <summary>
        /// Copies the shared Default instance's settings.
        /// </summary>
        public EnhancedGraphicsMode()
            : this(Default)
        {
        }

        /// <summary>
        /// Goes through the ten-argument form, so buffer counts are re-derived instead of copied.
        /// For example, a mode with Samples 4 and Buffers 2 copies as Buffers 1.
        /// </summary>
        public EnhancedGraphicsMode(EnhancedGraphicsMode mode)
            : this(mode.ContextFlags, mode.ContextVersion, mode.ColorFormat, mode.Depth, mode.Stencil, mode.Samples, mode.CoverageSamples, mode.AccumulatorFormat, mode.NonLinearZ, mode.Stereo)
        {
        }

        public EnhancedGraphicsMode(GraphicsContextFlags flags, int contextVersion, ColorFormat color, int depth, int stencil, int samples, int coverageSamples, ColorFormat accum, bool nonLinearZ, bool stereo)
            : this(flags, contextVersion, color, depth, stencil, samples, samples > 0 ? 1 : 0, coverageSamples, coverageSamples > 0 ? 1 : 0, accum, nonLinearZ, stereo)
        {
        }

        public EnhancedGraphicsMode(GraphicsContextFlags flags, int contextVersion, ColorFormat color, int depth, int stencil, int samples, int buffers, int coverageSamples, int coverageBuffers, ColorFormat accum, bool nonLinearZ, bool stereo)
        {
            Index = IntPtr.Zero;
            ContextFlags = flags;
            ContextVersion = contextVersion;
            ColorFormat = color;
            Depth = depth;
            Stencil = stencil;
            Samples = samples;
            Buffers = buffers;
            CoverageSamples = coverageSamples;
            CoverageBuffers = coverageBuffers;
            AccumulatorFormat = accum;
            NonLinearZ = nonLinearZ;
            Stereo = stereo;
        }

        private static EnhancedGraphicsMode defaultMode;

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static EnhancedGraphicsMode Default
        {
            get
            {
                if (defaultMode == null)
                    defaultMode = new EnhancedGraphicsMode(GraphicsContextFlags.Embedded, 2, new ColorFormat(5, 6, 5, 0), 16, 0, 0, 0, new ColorFormat(0), false, false);
                return defaultMode;
            }
        }

        public override string ToString()
        {
            // Prints all thirteen values on one line, including the derived buffer counts.
            return string.Format("Index: {0}, " +
                "ContextFlags: {1}, ContextVersion: {2}, " +
                "Color: {3}, Depth: {4}, Stencil: {5}, Samples: {6}, Buffers: {7}, " +
                "CoverageSamples: {8}, CoverageBuffers: {9}, " +
                "Accum: {10}, NonLinearZ: {11}, Stereo: {12}",
                Index, ContextFlags, ContextVersion,
                ColorFormat, Depth, Stencil, Samples, Buffers,
                CoverageSamples, CoverageBuffers,
                AccumulatorFormat, NonLinearZ, Stereo);
        }
    }

}
