using System;
using System.Collections.Generic;
using System.IO;
using Delta.Utilities.Helpers;

namespace Delta.Utilities.Datatypes.Extra
{
    /// <summary>
    /// Our Noise class implements 4d Improved Perlin Noise using 4d quaternions.
    /// </summary>
    public class Noise : ISaveBinary, IEquatable<Noise>
    {
        /// <summary>
        /// Our 4d Perlin Noise is pegged at this value.
        /// </summary>
        protected const int NoiseBias = 1024;
        protected int noiseSize;                //noise table to use
        protected int gradientSeed;             //Random Gradient seed value
        protected int permutationSeed;          //Permutation Seed Value
        protected Quaternion[] noiseTable;      //Pointer to our Perlin Noise List
        protected uint[] permutationTable;      //Pointer to our permutation list
        protected System.Random gradientRange;  //Randomly valued gradients
        protected System.Random permutationRange;//Randomly permutated array for Hashing

        /// <summary>
        /// The noise table size, gradient seed and permutation seed fully determine the tables, and
        /// only these three values are saved.
        /// </summary>
        public Noise(int setNoiseTableSize, int setGradientSeed, int setPermutationSeed)
        {
            noiseSize = setNoiseTableSize;      //2^x
            gradientSeed = setGradientSeed;
            permutationSeed = setPermutationSeed;
            BuildNoise();
        }

        public Noise(BinaryReader reader)
        {
            Load(reader);
        }

        /// <summary>
        /// Initiates our Noise.  This code has been heavily inspired by Ken Perlin's Java code.
        /// </summary>
        private void BuildNoise()
        {
            //Create two random number generators.  One for Random 4d Gradients, and one for interesting permutations
            //on a 2 d array.  Using these permutation we can hash our 2d array in a pseudo random fashion
            //less mathmatical and more staticly random and arbitrary.
            //Make sure you plug in the Gradient seed first in order to keep connectivity with
            //previous noise libraries.  though quality may have been increased, backward compatibility is important.
            gradientRange = new Random(gradientSeed);
            // Each Random sequence is fixed by its seed, and the order of the NextDouble and Next
            // calls below decides every table entry. Changing that order, or which generator feeds
            // which table, changes the noise produced for already saved seeds.
            permutationRange = new Random(permutationSeed);

            // Both tables hold two copies so the chained sums in GetNoise can reach up to 2 *
            // noiseSize - 1. noiseSize must be positive, because GetNoise takes every cell index
            // modulo noiseSize and an integer modulo by zero throws.
            noiseTable = new Quaternion[2 * noiseSize];
            permutationTable = new uint[2 * noiseSize];

            //Initialize our arrays with their values.  We have two copies of our gradient tables and our permutation
            //table for wrapping convience.  Otherwise (z + 1) % size has to be evaluated twice, instead of Random Walked.
            //Z + Size has to occur once maximum.
            for (uint element = 0; element < noiseSize; element++)
            {
                // Each gradient component lies in [-1, 1), and the same gradient is stored at
                // element and noiseSize + element.
                noiseTable[element] = noiseTable[noiseSize + element] =
                    new Quaternion(
                        2* (float)gradientRange.NextDouble() - 1,
                        2* (float)gradientRange.NextDouble() - 1,
                        2* (float)gradientRange.NextDouble() - 1,
                        2* (float)gradientRange.NextDouble() - 1);
                permutationTable[element] = element;
            }

            //Shuffle our permutations.  I'm using an array index swapping technique, and then
            //copying the results into upper half of our table.
            uint i, j;
            for (i = 0; i < noiseSize; i++)
            {
                // Next(noiseSize) returns a value in [0, noiseSize), so j always stays within the
                // lower half.
                j = (uint)permutationRange.Next(noiseSize);
                uint temp = permutationTable[j];
                permutationTable[j] = permutationTable[i];
                permutationTable[i] = temp;
            }

            // The upper half must be copied only after the shuffle has finished, so both halves
            // hold the same order.
            for (uint element = 0; element < noiseSize; element++)
            {
                permutationTable[noiseSize + element] = permutationTable[element];
            }
            return;
        }

        /// <summary>
        /// Return a perlin noise sample from a 4d position.
        /// </summary>
        /// <param name="pos">The position vector to sample a four dimensional perlin noise value at.</param>
        /// <returns>A noise sample.</returns>
        public float GetNoise(Quaternion pos)
        {
            //Shift our noise, by approx Half our float range, then peg the sum so that one tile is centered
            //on zero, without messing with the four dimensionality of the vector.
            float X = pos.X + NoiseBias;
            float Y = pos.Y + NoiseBias;
            float Z = pos.Z + NoiseBias;
            float W = pos.W + NoiseBias;

            //Truncate to remove the digits after the decimal (obtaining cel)
            int x0 = (int)Math.Floor(X);
            //find our X cel relative position
            float xf0 = X - x0;
            //Find our XF1 relative to the cel below
            float xf1 = xf0 - 1.0f;
            int y0 = (int)Math.Floor(Y);
            float yf0 = Y - y0;
            float yf1 = yf0 - 1.0f;
            int z0 = (int)Math.Floor(Z);
            float zf0 = Z - z0;
            float zf1 = zf0 - 1.0f;
            int w0 = (int)Math.Floor(W);
            float wf0 = W - w0;
            float wf1 = wf0 - 1.0f;

            //Clamp our cel representation to the size of our noise (Third time is a wasteful charm)
            int x0i = ((x0 % noiseSize) + noiseSize) % noiseSize;
            // The upper neighbour wraps, so cell noiseSize - 1 sits next to cell 0 and the noise
            // repeats every noiseSize units along each axis.
            int x1i = (x0i + 1) % noiseSize;
            int y0i = ((y0 % noiseSize) + noiseSize) % noiseSize;
            int y1i = (y0i + 1) % noiseSize;
            int z0i = ((z0 % noiseSize) + noiseSize) % noiseSize;
            int z1i = (z0i + 1) % noiseSize;
            int w0i = ((w0 % noiseSize) + noiseSize) % noiseSize;
            int w1i = (w0i + 1) % noiseSize;

            //Scurves are used to round off our noise perterbations, smoothing out unnatural spikes and ensuring
            //that the gradients are continuous across tiles.
            float SU = SCurve(xf0);
            float SV = SCurve(yf0);
            float ST = SCurve(zf0);
            float SR = SCurve(wf0);

            // Each lookup chains the tables one axis at a time. A permutation entry is below
            // noiseSize and the next cell index is also below noiseSize, so each sum stays below 2
            // * noiseSize. With noiseSize 256, the largest sum is 255 + 255 = 510, which fits the
            // 512-entry tables without a second modulo.
            float n0 = Dot(noiseTable[permutationTable[permutationTable[permutationTable[x0i] + y0i] + z0i] + w0i], xf0, yf0, zf0, wf0);
            float n1 = Dot(noiseTable[permutationTable[permutationTable[permutationTable[x1i] + y0i] + z0i] + w0i], xf1, yf0, zf0, wf0);
            float n2 = Dot(noiseTable[permutationTable[permutationTable[permutationTable[x1i] + y1i] + z0i] + w0i], xf1, yf1, zf0, wf0);
            float n3 = Dot(noiseTable[permutationTable[permutationTable[permutationTable[x0i] + y1i] + z0i] + w0i], xf0, yf1, zf0, wf0);
            float n4 = Dot(noiseTable[permutationTable[permutationTable[permutationTable[x0i] + y0i] + z1i] + w0i], xf0, yf0, zf1, wf0);
            float n5 = Dot(noiseTable[permutationTable[permutationTable[permutationTable[x1i] + y0i] + z1i] + w0i], xf1, yf0, zf1, wf0);
            float n6 = Dot(noiseTable[permutationTable[permutationTable[permutationTable[x1i] + y1i] + z1i] + w0i], xf1, yf1, zf1, wf0);
            float n7 = Dot(noiseTable[permutationTable[permutationTable[permutationTable[x0i] + y1i] + z1i] + w0i], xf0, yf1, zf1, wf0);
            float n8 = Dot(noiseTable[permutationTable[permutationTable[permutationTable[x0i] + y0i] + z0i] + w1i], xf0, yf0, zf0, wf1);
            float n9 = Dot(noiseTable[permutationTable[permutationTable[permutationTable[x1i] + y0i] + z0i] + w1i], xf1, yf0, zf0, wf1);
            float nU = Dot(noiseTable[permutationTable[permutationTable[permutationTable[x1i] + y1i] + z0i] + w1i], xf1, yf1, zf0, wf1);
            float nV = Dot(noiseTable[permutationTable[permutationTable[permutationTable[x0i] + y1i] + z0i] + w1i], xf0, yf1, zf0, wf1);
            float nW = Dot(noiseTable[permutationTable[permutationTable[permutationTable[x0i] + y0i] + z1i] + w1i], xf0, yf0, zf1, wf1);
            float nR = Dot(noiseTable[permutationTable[permutationTable[permutationTable[x1i] + y0i] + z1i] + w1i], xf1, yf0, zf1, wf1);
            float nS = Dot(noiseTable[permutationTable[permutationTable[permutationTable[x1i] + y1i] + z1i] + w1i], xf1, yf1, zf1, wf1);
            float nT = Dot(noiseTable[permutationTable[permutationTable[permutationTable[x0i] + y1i] + z1i] + w1i], xf0, yf1, zf1, wf1);

            // n0 to n3 are the z0 face and n4 to n7 the z1 face. Each face is ordered 00, 10, 11,
            // 01 in x and y to match BiLerp, and n8 to nT repeat this pattern at w1.
            float w0noiseSample = TriLerp(n0, n1, n2, n3, n4, n5, n6, n7, SU, SV, ST);
            float w1noiseSample = TriLerp(n8, n9, nU, nV, nW, nR, nS, nT, SU, SV, ST);

            // The final blend runs along W between the two three-dimensional results, using the
            // smoothed W fraction.
            return Lerp(w0noiseSample, w1noiseSample, SR);
        }

        /// <summary>
        /// Basic Scurve function, that is subtle in its actions.  Scurves are used to morph
        /// values from [0,1] into casually non-linear noise values while preserving their ranges.
        /// </summary>
        /// <param name="_t"> A noise sample.</param>
        /// <returns> An altered noise sample.</returns>
        protected float SCurve(float _t)
        {
            // The formula is 3t^2 - 2t^3.
            return (_t * _t * (3 - 2 * _t));      //3t^2 - 2t^3
        }

        /// <summary>
        /// This function returns an appropriate 4d inner product, or dot product when called from within
        /// the Noise generation function, using two quaternion vectors for studying whether the noise at
        /// any particular point has approached a peak or a valley.  It is the same as writing out a bunch of
        /// fancy multiplications.
        /// </summary>
        /// <param name="_Op0">The precomputed noise gradient vector.</param>
        /// <param name="_Op1x">The X float offset vector for determining how close we are to the gradient,
        /// and which way the gradient effect is approaching at.</param>
        /// <param name="_Op1y">The Y float offset vector for determining how close we are to the gradient,
        /// and which way the gradient effect is approaching at.</param>
        /// <param name="_Op1z">The Z float offset vector for determining how close we are to the gradient,
        /// and which way the gradient effect is approaching at.</param>
        /// <param name="_Op1w">The W float offset vector for determining how close we are to the gradient,
        /// and which way the gradient effect is approaching at.</param>
        protected float Dot(Quaternion _Op0, float _Op1x, float _Op1y, float _Op1z, float _Op1w)
        {
            // This is the plain 4d dot product of the corner gradient with the offset from that
            // corner.
            return (_Op0.X * _Op1x) + (_Op0.Y * _Op1y) + (_Op0.Z * _Op1z) + (_Op0.W * _Op1w);
        }

        /// <summary>
        /// This function interpolates four-tuple values in a three dimensional lerped space.  In otherwords
        /// it interpolates between 8 samples to find the most appropriate fourth dimensional value.
        /// </summary>
        /// <param name="_p0">The quad 0, in the following order 000, 100, 110, 010</param>
        /// <param name="_p1">The quad 1, in the following order 001, 101, 111, 011</param>
        /// <param name="_p2">The quad 2</param>
        /// <param name="_p3">The quad 3</param>
        /// <param name="_p4">The quad 4</param>
        /// <param name="_p5">The quad 5</param>
        /// <param name="_p6">The quad 6</param>
        /// <param name="_p7">The quad 7</param>
        /// <param name="_x">Interpolation float value between 0 and 1</param>
        /// <param name="_y">Interpolation float value between 0 and 1</param>
        /// <param name="_z">Interpolation float value between 0 and 1</param>
        /// <returns>The interpolated noise(the whole point of that song and dance!)</returns>
        protected float TriLerp(float _p0, float _p1, float _p2, float _p3, float _p4, float _p5, float _p6, float _p7, float _x, float _y, float _z)
        {
            return Lerp(
                BiLerp(_p0, _p1, _p2, _p3, _x, _y),
                BiLerp(_p4, _p5, _p6, _p7, _x, _y),
                _z
            );
        }

        /// <summary>
        /// This function bilinearly interpolates four corners, with a 2d interpolation.
        /// </summary>
        /// <param name="_p0">Our first quad, 00, 10, 11, 01</param>
        /// <param name="_x">X interpolation float between 0 and 1</param>
        /// <param name="_y">Y interpolation float between 0 and 1</param>
        /// <returns>The interpolated value, in our lesser dimensionality</returns>
        protected float BiLerp(float _p0, float _p1, float _p2, float _p3, float _x, float _y)
        {
            // The corners come in the order (0,0), (1,0), (1,1), (0,1), so the upper row lerps
            // from _p3 to _p2 to keep x increasing.
            return Lerp(
                Lerp(_p0, _p1, _x),
                Lerp(_p3, _p2, _x),
                _y
            );
        }

        /// <summary>
        /// Returns a linearly interpolated float value
        /// </summary>
        /// <param name="_p0">0 value</param>
        /// <param name="_p1">1 value</param>
        /// <param name="_x">The float to lerp with</param>
        /// <returns>A linear interpolation between p0 and p1 using x</returns>
        protected float Lerp(float _p0, float _p1, float _x)
        {
            // An _x of 0 gives _p0 and an _x of 1 gives _p1; values outside [0, 1] extrapolate.
            return _p0 + ((_p1 - _p0) * _x);
        }

        /// <summary>
        /// Only the three settings are written, 12 bytes in total, and Load must read them back in
        /// the same order. The tables are not stored because they can be rebuilt from these values.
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
            // Rebuilding the tables from the loaded settings makes a loaded generator produce the
            // same samples as one constructed with those settings.
            BuildNoise();
        }

        public static bool operator ==(Noise value1, Noise value2)
        {
            if ((object)value1 == null || (object)value2 == null) return (object)value1 == (object)value2;
            return (value1.noiseSize == value2.noiseSize && value1.gradientSeed == value2.gradientSeed && value1.permutationSeed == value2.permutationSeed);
        }

        public static bool operator !=(Noise value1, Noise value2)
        {
            if ((object)value1 == null || (object)value2 == null) return (object)value1 != (object)value2;
            return !(value1.noiseSize == value2.noiseSize && value1.gradientSeed == value2.gradientSeed && value1.permutationSeed == value2.permutationSeed);
        }

        public override int GetHashCode()
        {
            // The hash uses the same three fields that Equals compares, so equal generators always
            // share a hash code.
            return noiseSize.GetHashCode() ^ gradientSeed.GetHashCode() ^ permutationSeed.GetHashCode();
        }

        public bool Equals(Noise other)
        {
            return ((object)other == null) ? false : (noiseSize == other.noiseSize && gradientSeed == other.gradientSeed && permutationSeed == other.permutationSeed);
        }

        public override bool Equals(object obj)
        {
 	        // A Noise argument compares by its settings, while any other object falls back to the
 	        // base reference comparison.
 	        return (obj is Noise) ? Equals((Noise)obj) : base.Equals(obj);
        }
    }
}
