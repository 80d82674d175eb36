/*
 * Stores an RGBA colour as four bytes that share storage with one 32-bit value, so equality,
 * hashing and binary save/load handle all channels at once. The float properties R, G, B and A
 * convert each byte to and from the [0,1] range. Float inputs are multiplied by 255 and truncated
 * to a byte, while the private int constructor stores bytes directly. Static presets fill two
 * arrays that NextSolidColor and NextLightColor cycle through with shared counters. ToString
 * writes the four-number form that FromString reads back.
 */
using Delta.Utilities.Helpers;

using System;
using System.IO;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Delta.Utilities.Datatypes
{
    [StructLayout(LayoutKind.Explicit)]
    [DebuggerDisplay("Color(R={R}, G={G}, B={B}, A={A})")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public struct Color : ISaveBinary, IEquatable<Color>
    {
        /// <summary>
        /// Matches the four bytes Save writes for PackedRGBA.
        /// </summary>
        public const int DataSize = 4;

        /// <summary>
        /// Occupies the same four bytes as RedByte to AlphaByte at offsets 0 to 3, so writing it
        /// sets every channel at once, which is how Load restores a colour in one read.
        /// </summary>
        [FieldOffset(0)] public uint PackedRGBA;
        [FieldOffset(0)] public byte RedByte;
        [FieldOffset(1)] public byte GreenByte;
        [FieldOffset(2)] public byte BlueByte;
        [FieldOffset(3)] public byte AlphaByte;

        /// <summary>
        /// Scale between the byte and float forms: byte 255 reads as 1.0, and a float 0.5 is stored
        /// as byte 127 because 127.5 is truncated.
        /// </summary>
        const float MaxIntColorValue = 255.0f;

        public static Color CreateFromBytes(int setR, int setG, int setB)
        {
            // Ints go straight into the bytes with full alpha, unlike FromIntRGB, which divides by
            // 255 and multiplies back.
            return new Color(setR, setG, setB, 255);
        }
        public static Color CreateFromBytes(int setR, int setG, int setB, int setA)
        {
            return new Color(setR, setG, setB, setA);
        }

        // We can create colors
        public static readonly Color Unused = new Color(0, 0, 0, 0);
        /// <summary>
        /// The three-argument call resolves to the float constructor, so these presets get alpha
        /// 255; Unused is the only preset with zero alpha.
        /// </summary>
        public static readonly Color Black = new Color(0, 0, 0);
        /// <summary>
        /// 0.5 * 255 = 127.5 truncates to byte 127, so Grey reads back as about 0.498 per channel.
        /// </summary>
        public static readonly Color Grey = new Color(0.5f, 0.5f, 0.5f);
        public static readonly Color White = new Color(1.0f, 1.0f, 1.0f);
        public static readonly Color WhiteHalfAlpha = new Color(White, 0.5f);
        public static readonly Color Red = new Color(1.0f, 0, 0);
        public static readonly Color DarkRed = new Color(0.6f, 0, 0);
        public static readonly Color Green = new Color(0, 1.0f, 0);
        public static readonly Color Blue = new Color(0, 0, 1.0f);
        public static readonly Color Yellow = new Color(1.0f, 1.0f, 0);
        public static readonly Color CornflowerBlue = new Color(0.392f, 0.584f, 0.93f);
        public static readonly Color DarkBlue = new Color(0.192f, 0.284f, 0.43f);
        public static readonly Color Purple = new Color(0.5f, 0, 0.5f);
        public static readonly Color Teal = new Color(0, 0.5f, 0.5f);
        public static readonly Color Orange = new Color(1.0f, 0.65f, 0);
        public static readonly Color Brown = new Color(0.65f, 0.165f, 0.165f);
        public static readonly Color LightGrey = new Color(0.65f, 0.65f, 0.65f);
        public static readonly Color Gold = new Color(1.0f, 0.843f, 0.0f);

        public static readonly Color LightRed = new Color(1.0f, 0.25f, 0.25f);
        public static readonly Color LightGreen = new Color(0.25f,1.0f,0.25f);
        public static readonly Color LightPurple = new Color(0.576f, 0.44f, 0.86f);
        public static readonly Color LightBlue = new Color(0.25f, 0.25f, 1.0f);
        public static readonly Color LightTeal = new Color(0.25f, 0.8f, 0.8f);
        public static readonly Color LightOrange = new Color(1.0f, 0.8f, 0.25f);

        /// <summary>
        /// Static initializers run in textual order, so these arrays must stay below the presets
        /// they list; placed above them, they would capture all-zero colours.
        /// </summary>
        public static Color[] SolidColors = new Color[]
        {
            Red,
            Blue,
            Green,
            Yellow,
            Purple,
            Teal,
            Orange,
            White,
            LightGreen,
            LightRed,
            LightPurple,
            LightTeal,
            LightBlue,
            LightOrange,
            Brown,
            LightGrey,
            CornflowerBlue,
            Gold,
        };
        public static Color[] LightColors = new Color[]
        {
            White,
            LightRed,
            CornflowerBlue,
            LightBlue,
            LightGreen,
            LightOrange,
        };

        /// <summary>
        /// Shared by every caller of NextSolidColor and NextLightColor, so the cycle position is
        /// global to the type rather than kept per caller.
        /// </summary>
        static int SolidColorNumber = 0;
        static int LightColorNumber = 0;

        /// <summary>
        /// The post-increment returns the current entry and then advances; with 18 solid colours,
        /// the 19th call returns Red again.
        /// </summary>
        public static Color NextSolidColor { get { return SolidColors[SolidColorNumber++ % SolidColors.Length]; } }
        public static Color NextLightColor { get { return LightColors[LightColorNumber++ % LightColors.Length]; } }
        /// <summary>
        /// Channels come from RandomHelper.RandomFloat over 0 to 1, and alpha is 255 because the
        /// three-argument constructor is used.
        /// </summary>
        public static Color Random { get { return new Color(RandomHelper.RandomFloat(0f, 1f), RandomHelper.RandomFloat(0f, 1f), RandomHelper.RandomFloat(0f, 1f)); } }


        [Browsable(true), DisplayName("Red")]
        [Description("Red channel (in a range of [0,1])")]
        public float R
        {
            // The getter divides the stored byte and the setter truncates, so setting 0.3 stores
            // 76 (76.5 truncated), which reads back as 0.298 rather than the value that was set.
            get { return RedByte / MaxIntColorValue; }
            set { RedByte = (byte)(value * MaxIntColorValue); }
        }

        [Browsable(true), DisplayName("Green")]
        [Description("Green channel (in a range of [0,1])")]
        public float G
        {
            get { return GreenByte / MaxIntColorValue; }
            set { GreenByte = (byte)(value * MaxIntColorValue); }
        }

        [Browsable(true), DisplayName("Blue")]
        [Description("Blue channel (in a range of [0,1])")]
        public float B
        {
            get { return BlueByte / MaxIntColorValue; }
            set { BlueByte = (byte)(value * MaxIntColorValue); }
        }

        [Browsable(true), DisplayName("Alpha")]
        [Description("Alpha channel (in a range of [0,1])")]
        public float A
        {
            get { return AlphaByte / MaxIntColorValue; }
            set { AlphaByte = (byte)(value * MaxIntColorValue); }
        }

        /// <summary>
        /// Copies the base colour through its float properties and replaces only alpha;
        /// WhiteHalfAlpha uses this to get alpha byte 127.
        /// </summary>
        public Color(Color setBaseColor, float setA) : this(setBaseColor.R, setBaseColor.G, setBaseColor.B, setA) { }

        public Color(float setR, float setG, float setB) : this(setR, setG, setB, (float)1.0) { }

        // Note that csharp uses BYTES, so 0->255 =0->1.0
        public Color(float setR, float setG, float setB, float setA)
        {
            // Assigning a zeroed struct first gives every overlapping field a value before the
            // individual bytes are written.
            this = new Color();
            // Inputs are expected in [0,1] and the product is truncated; for example,
            // CornflowerBlue's 0.392 * 255 = 99.96 stores 99.
            RedByte = (byte)(setR * MaxIntColorValue);
            GreenByte = (byte)(setG * MaxIntColorValue);
            BlueByte = (byte)(setB * MaxIntColorValue);
            AlphaByte = (byte)(setA * MaxIntColorValue);
        }

        public Color(BinaryReader setReader)
        {
            // Load then overwrites all four bytes with one UInt32 read.
            this = new Color();
            Load(setReader);
        }

        // Note that csharp uses BYTES, so 0->255 =0->1.0
        private Color(int setR, int setG, int setB, int setA)
        {
            this = new Color();
            // Each int is cast straight to a byte, so callers pass values from 0 to 255.
            RedByte = (byte)setR;
            GreenByte = (byte)setG;
            BlueByte = (byte)setB;
            AlphaByte = (byte)setA;
        }

        public static Color FromString(string colorString)
        {
            // Only parentheses are removed, so ToString output made with other brace strings does
            // not parse here; commas and spaces both split, so "(1.00, 0.50, 0.00, 1.00)" yields
            // four tokens.
            colorString = colorString.Replace("(", "");
            colorString = colorString.Replace(")", "");
            string[] split = colorString.Split(new char[] { ',', ' ' },
                StringSplitOptions.RemoveEmptyEntries);
            // Any token count other than exactly four falls back to White, while a token that is
            // not a number makes Convert.ToSingle throw instead.
            if (split.Length == 4)
                return new Color(Convert.ToSingle(split[0], System.Globalization.CultureInfo.InvariantCulture),
                                  Convert.ToSingle(split[1], System.Globalization.CultureInfo.InvariantCulture),
                                  Convert.ToSingle(split[2], System.Globalization.CultureInfo.InvariantCulture),
                                  Convert.ToSingle(split[3], System.Globalization.CultureInfo.InvariantCulture));
            return Color.White;
        }

        public static Color FromIntRGB(int setR, int setG, int setB)
        {
            // Divides the 0 to 255 ints into fractions, which the float constructor multiplies by
            // 255 again; alpha is set to 255.
            return new Color(setR / MaxIntColorValue, setG / MaxIntColorValue, setB / MaxIntColorValue);
        }

        /// <summary>
        /// Example: Grey (byte 127) * 2 gives 0.996 per colour channel, stored as 254, while alpha
        /// 1 * 2 is clamped to 1 and stays 255.
        /// </summary>
        public static Color operator *(Color c1, float brightScale)
        {
            // Alpha is scaled as well as the colours. Results above 1 are clamped to 1 before the
            // byte cast.
            return new Color(Math.Min(1f, c1.R * brightScale), Math.Min(1f, c1.G * brightScale),
                             Math.Min(1f, c1.B * brightScale), Math.Min(1f, c1.A * brightScale));
        }

        public static Color operator *(Color c1, Color c2)
        {
            // Multiplies channel by channel; both factors lie in [0,1], so no clamp is needed, and
            // Red * Grey gives red byte 127 with zero green and blue.
            return new Color(c1.R * c2.R, c1.G * c2.G, c1.B * c2.B, c1.A * c2.A);
        }


        // Note we have to do 'bit-for-bit' comparison, because any more clever checks can fail due to
        // (de)serialization floating point imprecisions
        public static bool operator ==(Color value1, Color value2)
        {
            return value1.PackedRGBA == value2.PackedRGBA;
        }
        public static bool operator !=(Color value1, Color value2)
        {
            return value1.PackedRGBA != value2.PackedRGBA;
        }


        /// <summary>
        /// Hashing and Equals both use PackedRGBA, so equal colours hash equally.
        /// </summary>
        public override int GetHashCode() { return PackedRGBA.GetHashCode(); }
        // and pleasing to the compiler, implement IEquitable
        public bool Equals(Color other)
        {
            return PackedRGBA == other.PackedRGBA;
        }
        public override bool Equals(object? obj)
        {
            if (obj is Color)
            {
                return Equals((Color)obj);
            }
            // A non-Color argument goes to ValueType.Equals, which returns false for null or a
            // different type.
            return base.Equals(obj);
        }

        public void Save(BinaryWriter writer)
        {
            // Writes the four channel bytes as one UInt32, which Load reads back in the same form.
            writer.Write(PackedRGBA);
        }

        public void Load(BinaryReader reader)
        {
            PackedRGBA = reader.ReadUInt32();
        }

        public override string ToString()
        {
            return ToString("(", ")");
        }
        public string ToString(string openBrace, string closeBrace)
        {
            // Prints two decimals in invariant culture, so Grey prints as 0.50, and FromString
            // turns that back into byte 127.
            return openBrace + R.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + ", " +
                               G.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + ", " +
                               B.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + ", " +
                               A.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + closeBrace;
        }

        public Color Lerp(Color other, float amount)
        {
            // Inverting amount makes the result this * (1 - amount) + other * amount, so 0 gives
            // this colour and 1 gives other; Black.Lerp(White, 0.25) gives 0.25 per channel,
            // stored as 63.
            amount = 1 - amount;
            return new Color((R * amount) + (other.R * (1 - amount)),
                                   (G * amount) + (other.G * (1 - amount)),
                                   (B * amount) + (other.B * (1 - amount)),
                                   (A * amount) + (other.A * (1 - amount)));
        }
    }
}
