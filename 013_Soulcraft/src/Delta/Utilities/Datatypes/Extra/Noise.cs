/*
 * Produces 4D gradient noise from two seeded tables. One table holds random 4-component gradients
 * and the other a shuffled permutation of 0..noiseSize-1. Both tables are doubled so that nested
 * index sums stay in bounds. GetNoise finds the 16 lattice corners around a point, hashes each
 * corner through the permutation to pick a gradient, and dots that gradient with the offset to the
 * corner. It then blends the 16 results with smoothed weights. Only the size and the two seeds are
 * saved and compared, and Load rebuilds identical tables from them.
 */
using System;
using System.IO;

namespace Delta.Utilities.Datatypes.Extra
{
    public class Noise : Helpers.ISaveBinary, IEquatable<Noise>
    {
        /// <summary>
        /// Added to each coordinate before flooring. For example, -0.5 becomes 1023.5, giving cell
        /// 1023 and fraction 0.5.
        /// </summary>
        protected const int NoiseBias = 1024;

        /// <summary>
        /// Counts the distinct gradients and permutation entries, and both tables are twice this
        /// long. GetNoise takes every cell index modulo this value, so it must not be zero.
        /// </summary>
        protected int noiseSize;
        protected int gradientSeed;
        protected int permutationSeed;

        /// <summary>
        /// Each entry is a gradient whose four components lie in [-1, 1). Entry i and entry
        /// noiseSize + i are the same instance.
        /// </summary>
        protected Quaternion[] noiseTable;
        /// <summary>
        /// Holds the shuffled indices twice over. An inner lookup (below noiseSize) plus a cell
        /// index (below noiseSize) therefore always stays below 2 * noiseSize.
        /// </summary>
        protected uint[] permutationTable;

        // Pseudo random numbers generators.
        protected Random gradientRange;
        /// <summary>
        /// Recreated from the seeds at the start of every BuildNoise, so each rebuild draws the
        /// same sequence and yields the same tables.
        /// </summary>
        protected Random permutationRange;

        public Noise(int setNoiseTableSize, int setGradientSeed, int setPermutationSeed)
        {
            noiseSize = setNoiseTableSize;
            gradientSeed = setGradientSeed;
            permutationSeed = setPermutationSeed;

            BuildNoise();
        }

        public Noise(BinaryReader reader)
        {
            Load(reader);
        }

        /// <summary>
        /// The order of random draws defines the noise for a seed: four gradient draws per entry in
        /// X, Y, Z, W order, then one permutation draw per slot. Reordering them changes every
        /// result.
        /// </summary>
        private void BuildNoise()
        {
            gradientRange = new Random(gradientSeed);
            permutationRange = new Random(permutationSeed);

            // Build noise table
            noiseTable = new Quaternion[2 * noiseSize];
            permutationTable = new uint[2 * noiseSize];

            for (uint i = 0; i < noiseSize; i++)
            {
                // 2 * NextDouble - 1 maps [0, 1) onto [-1, 1). For example, a draw of 0.75 becomes
                // 0.5.
                noiseTable[i] = noiseTable[noiseSize + i] = new Quaternion(2f * (float)gradientRange.NextDouble() - 1, 2f * (float)gradientRange.NextDouble() - 1, 2f * (float)gradientRange.NextDouble() - 1, 2f * (float)gradientRange.NextDouble() - 1);
                permutationTable[i] = i;
            }

            // Shuffle the array elements
            for (uint i = 0; i < noiseSize; i++)
            {
                // Swaps slot i with a random slot anywhere in the first half. Only swaps are made,
                // so the first half stays a permutation of 0..noiseSize-1.
                uint k = (uint)permutationRange.Next(noiseSize);
                uint temp = permutationTable[k];
                permutationTable[k] = permutationTable[i];
                permutationTable[i] = temp;
            }

            // Copying after the shuffle makes the second half match the shuffled first half rather
            // than the identity order.
            for (uint i = 0; i < noiseSize; i++)
            {
                permutationTable[noiseSize + i] = permutationTable[i];
            }
        }

        //
        // 4D noise function
        //
        public float GetNoise(Quaternion pos)
        {
            float pos_x, dx;
            float pos_y, dy;
            float pos_z, dz;
            float pos_w, dw;

            float dxm1, dym1, dzm1, dwm1;

            int ix0, ix1, iy0, iy1, iz0, iz1, iw0, iw1;

            float dx0, dx1, dx2, dx3, dx4, dx5, dx6, dx7, dy0, dy1, dy2, dy3, dy4, dy5, dy6, dy7;

            pos_x = pos.X + NoiseBias;
            pos_y = pos.Y + NoiseBias;
            pos_z = pos.Z + NoiseBias;
            pos_w = pos.W + NoiseBias;
            
            // Floor rather than a cast keeps each fraction in [0, 1) for negative positions too.
            ix0 = (int)Math.Floor(pos_x); // Integer part of x
            dx = pos_x - ix0;      // Fractional part of x
            dxm1 = dx - 1;     // Fractional part of x - 1.0f
            iy0 = (int)Math.Floor(pos_y); // Integer part of y
            dy = pos_y - iy0;      // Fractional part of y
            dym1 = dy - 1;     // Fractional part of y - 1.0f
            iz0 = (int)Math.Floor(pos_z); // Integer part of z
            dz = pos_z - iz0;      // Fractional part of z
            dzm1 = dz - 1;     // Fractional part of z - 1.0f
            iw0 = (int)Math.Floor(pos_w); // Integer part of w
            dw = pos_w - iw0;      // Fractional part of w
            dwm1 = dw - 1;     // Fractional part of w - 1.0f

            // C#'s % keeps the sign of the dividend, so adding noiseSize and taking % again maps
            // negatives into range. For example, -3 with size 8 gives -3, then 5, then 5.
            ix0 = ((ix0 % noiseSize) + noiseSize) % noiseSize;  //  Wrap to 0..noiseSize-1
            // Wrapping the upper neighbour to 0 at the last cell makes the noise repeat every
            // noiseSize units along each axis.
            ix1 = (ix0 + 1) % noiseSize;  //  Wrap to 0..noiseSize-1
            iy0 = ((iy0 % noiseSize) + noiseSize) % noiseSize;  //  Wrap to 0..noiseSize-1
            iy1 = (iy0 + 1) % noiseSize;  //  Wrap to 0..noiseSize-1
            iz0 = ((iz0 % noiseSize) + noiseSize) % noiseSize;  //  Wrap to 0..noiseSize-1
            iz1 = (iz0 + 1) % noiseSize;  //  Wrap to 0..noiseSize-1
            iw0 = ((iw0 % noiseSize) + noiseSize) % noiseSize;  //  Wrap to 0..noiseSize-1
            iw1 = (iw0 + 1) % noiseSize;  //  Wrap to 0..noiseSize-1

            // Smoothed fractions used as blend weights, so the blend has zero slope at cell
            // borders.
            float t0 = SCurve(dx);
            float t1 = SCurve(dy);
            float t2 = SCurve(dz);
            float t3 = SCurve(dw);

            // Corners 0 to 3 go around the x-y square (0,0), (1,0), (1,1), (0,1), and corners 4 to
            // 7 repeat it at z + 1. Each offset uses the fraction or the fraction minus 1 for the
            // far side. The nested lookups stay inside both tables because of their doubled
            // length.
            dx0 = Dot(noiseTable[permutationTable[permutationTable[permutationTable[ix0] + iy0] + iz0] + iw0], dx, dy, dz, dw);
            dx1 = Dot(noiseTable[permutationTable[permutationTable[permutationTable[ix1] + iy0] + iz0] + iw0], dxm1, dy, dz, dw);
            dx2 = Dot(noiseTable[permutationTable[permutationTable[permutationTable[ix1] + iy1] + iz0] + iw0], dxm1, dym1, dz, dw);
            dx3 = Dot(noiseTable[permutationTable[permutationTable[permutationTable[ix0] + iy1] + iz0] + iw0], dx, dym1, dz, dw);
            dx4 = Dot(noiseTable[permutationTable[permutationTable[permutationTable[ix0] + iy0] + iz1] + iw0], dx, dy, dzm1, dw);
            dx5 = Dot(noiseTable[permutationTable[permutationTable[permutationTable[ix1] + iy0] + iz1] + iw0], dxm1, dy, dzm1, dw);
            dx6 = Dot(noiseTable[permutationTable[permutationTable[permutationTable[ix1] + iy1] + iz1] + iw0], dxm1, dym1, dzm1, dw);
            dx7 = Dot(noiseTable[permutationTable[permutationTable[permutationTable[ix0] + iy1] + iz1] + iw0], dx, dym1, dzm1, dw);

            // The same eight corners one cell higher in w, which is why dwm1 replaces dw.
            dy0 = Dot(noiseTable[permutationTable[permutationTable[permutationTable[ix0] + iy0] + iz0] + iw1], dx, dy, dz, dwm1);
            dy1 = Dot(noiseTable[permutationTable[permutationTable[permutationTable[ix1] + iy0] + iz0] + iw1], dxm1, dy, dz, dwm1);
            dy2 = Dot(noiseTable[permutationTable[permutationTable[permutationTable[ix1] + iy1] + iz0] + iw1], dxm1, dym1, dz, dwm1);
            dy3 = Dot(noiseTable[permutationTable[permutationTable[permutationTable[ix0] + iy1] + iz0] + iw1], dx, dym1, dz, dwm1);
            dy4 = Dot(noiseTable[permutationTable[permutationTable[permutationTable[ix0] + iy0] + iz1] + iw1], dx, dy, dzm1, dwm1);
            dy5 = Dot(noiseTable[permutationTable[permutationTable[permutationTable[ix1] + iy0] + iz1] + iw1], dxm1, dy, dzm1, dwm1);
            dy6 = Dot(noiseTable[permutationTable[permutationTable[permutationTable[ix1] + iy1] + iz1] + iw1], dxm1, dym1, dzm1, dwm1);
            dy7 = Dot(noiseTable[permutationTable[permutationTable[permutationTable[ix0] + iy1] + iz1] + iw1], dx, dym1, dzm1, dwm1);

            float n0 = TriLerp(dx0, dx1, dx2, dx3, dx4, dx5, dx6, dx7, t0, t1, t2);
            float n1 = TriLerp(dy0, dy1, dy2, dy3, dy4, dy5, dy6, dy7, t0, t1, t2);

            // The two 3D interpolations at w and w + 1 are blended by the smoothed w fraction.
            return Lerp(n0, n1, t3);   // Linear blend of two tri-interpolations
        }

        ///<summary> S curve for low gradient begins, high ends, zero slope at both ends </summary>
        protected float SCurve(float _t)
        {
            // Computes 3t² - 2t³, which maps 0, 0.5 and 1 to themselves. For example, 0.25 gives
            // 0.0625 * 2.5 = 0.15625.
            return _t * _t * (3.0f - (2.0f * _t));
        }

        /// <summary>
        /// Treats the quaternion purely as a 4-component vector.
        /// </summary>
        protected float Dot(Quaternion _Op0, float _Op1x, float _Op1y, float _Op1z, float _Op1w)
        {
            return _Op0.X * _Op1x + _Op0.Y * _Op1y + _Op0.Z * _Op1z + _Op0.W * _Op1w;
        }

        protected float TriLerp(float _p0, float _p1, float _p2, float _p3, float _p4, float _p5, float _p6, float _p7, float _x, float _y, float _z)
        {
            // The first four values form the face at the lower z and the last four the face at the
            // upper z.
            return Lerp(BiLerp(_p0, _p1, _p2, _p3, _x, _y), BiLerp(_p4, _p5, _p6, _p7, _x, _y), _z);
        }

        protected float BiLerp(float _p0, float _p1, float _p2, float _p3, float _x, float _y)
        {
            // p3 and p2 are swapped here to match the corner winding, so both inner lerps run from
            // x = 0 to x = 1.
            return Lerp(Lerp(_p0, _p1, _x), Lerp(_p3, _p2, _x), _y);
        }

        protected float Lerp(float _p0, float _p1, float _x)
        {
            // Not clamped, so a weight outside [0, 1] extrapolates.
            return _p0 + (_p1 - _p0) * _x;
        }

        /// <summary>
        /// Writes only the three defining ints in the order Load reads them. The tables are rebuilt
        /// rather than stored.
        /// </summary>
        public void Save(BinaryWriter writer)
        {
            writer.Write(noiseSize);
            writer.Write(gradientSeed);
            writer.Write(permutationSeed);
        }

        public void Load(BinaryReader reader)
        {
            noiseSize = reader.ReadInt32();
            gradientSeed = reader.ReadInt32();
            permutationSeed = reader.ReadInt32();

            BuildNoise();
        }

        /// <summary>
        /// Only the three defining ints are compared, never the tables. Two null references compare
        /// as equal here.
        /// </summary>
        public static bool operator ==(Noise value1, Noise value2)
        {
            // Casting to object keeps these null checks from calling this operator again. A single
            // null operand falls through to false.
            if (((object)value1 == null) && ((object)value2 == null))
                return true;

            if (((object)value1 != null) && ((object)value2 != null) && (value1.noiseSize == value2.noiseSize) &&
                (value1.gradientSeed == value2.gradientSeed) && (value1.permutationSeed == value2.permutationSeed))
                return true;

            return false;
        }

        public static bool operator !=(Noise value1, Noise value2)
        {
            if (((object)value1 == null) && ((object)value2 == null))
                return false;

            if (((object)value1 == null) || ((object)value2 == null) || (value1.noiseSize != value2.noiseSize) ||
                (value1.gradientSeed != value2.gradientSeed) || (value1.permutationSeed != value2.permutationSeed))
                return true;

            return false;
        }

        public override int GetHashCode ()
        {
            // Built from the same three ints the equality members compare, so equal instances hash
            // alike.
            return noiseSize.GetHashCode() ^ gradientSeed.GetHashCode() ^ permutationSeed.GetHashCode();
        }

        public bool Equals(Noise other)
        {
            // A null argument gives false.
            return (
                ((object)other != null) &&
                (this.noiseSize == other.noiseSize) &&
                (this.gradientSeed == other.gradientSeed) &&
                (this.permutationSeed == other.permutationSeed));
        }

        public override bool Equals(Object obj)
        {
            if (obj is Noise)
                return Equals((Noise)obj);

            // Objects that are not Noise fall back to reference equality from the base class.
            return base.Equals(obj);
        }
    }
}
