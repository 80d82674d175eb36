using System;
using System.Diagnostics;
using System.Globalization;
using Delta.Utilities.Helpers;

namespace Delta.Utilities.Datatypes
{
	/// <summary>
	/// Color with a float per channel. Unlike Color it keeps values above 1 (bright lights) and
	/// exact in-between values for blending. R, G, B and A give the channels on the byte scale
	/// 0 to 255, the Float members on the 0 to 1 scale.
	/// </summary>
	[DebuggerDisplay("PreciseColor(R={RedFloat}, G={GreenFloat}, B={BlueFloat}, A={AlphaFloat})")]
	public struct PreciseColor : IEquatable<PreciseColor>
	{
		#region Constants
		private const float MaxByteValue = 255.0f;

		public static readonly PreciseColor Unused = new PreciseColor(0, 0, 0, 0);
		public static readonly PreciseColor Black = new PreciseColor(0, 0, 0);
		public static readonly PreciseColor Grey = new PreciseColor(0.5f, 0.5f, 0.5f);
		public static readonly PreciseColor White = new PreciseColor(1, 1, 1);
		public static readonly PreciseColor Yellow = new PreciseColor(1, 1, 0);
		#endregion

		#region Public
		public float RedFloat;
		public float GreenFloat;
		public float BlueFloat;
		public float AlphaFloat;

		public int R
		{
			get { return (int)(RedFloat * MaxByteValue); }
			set { RedFloat = value / MaxByteValue; }
		}

		public int G
		{
			get { return (int)(GreenFloat * MaxByteValue); }
			set { GreenFloat = value / MaxByteValue; }
		}

		public int B
		{
			get { return (int)(BlueFloat * MaxByteValue); }
			set { BlueFloat = value / MaxByteValue; }
		}

		public int A
		{
			get { return (int)(AlphaFloat * MaxByteValue); }
			set { AlphaFloat = value / MaxByteValue; }
		}

		/// <summary>
		/// Channels clamped to 0 to 1 and stored as bytes.
		/// </summary>
		public byte RedByte
		{
			get { return ToByte(RedFloat); }
		}

		public byte GreenByte
		{
			get { return ToByte(GreenFloat); }
		}

		public byte BlueByte
		{
			get { return ToByte(BlueFloat); }
		}

		public byte AlphaByte
		{
			get { return ToByte(AlphaFloat); }
		}

		/// <summary>
		/// Blue in the lowest byte, then green, red and alpha in the highest.
		/// </summary>
		public uint PackedBGRA
		{
			get
			{
				return BlueByte | ((uint)GreenByte << 8) | ((uint)RedByte << 16) |
					((uint)AlphaByte << 24);
			}
		}
		#endregion

		#region Constructors
		public PreciseColor(float setRed, float setGreen, float setBlue)
			: this(setRed, setGreen, setBlue, 1.0f)
		{
		}

		public PreciseColor(float setRed, float setGreen, float setBlue, float setAlpha)
		{
			RedFloat = setRed;
			GreenFloat = setGreen;
			BlueFloat = setBlue;
			AlphaFloat = setAlpha;
		}

		public PreciseColor(Color setColor)
			: this(setColor.R, setColor.G, setColor.B, setColor.A)
		{
		}
		#endregion

		#region Methods
		/// <summary>
		/// Accepts "(r, g, b, a)" or "(r, g, b)" with invariant-culture floats, the format
		/// ToString produces. Any other count gives White; an unparsable number throws.
		/// </summary>
		public static PreciseColor FromString(string colorString)
		{
			float[] values = StringHelper.SplitToFloats(colorString);
			if (values.Length == 4)
			{
				return new PreciseColor(values[0], values[1], values[2], values[3]);
			}
			if (values.Length == 3)
			{
				return new PreciseColor(values[0], values[1], values[2]);
			}
			return White;
		}

		private static byte ToByte(float value)
		{
			return (byte)(MathHelper.Clamp(value, 0, 1) * MaxByteValue);
		}

		public override string ToString()
		{
			return "(" + RedFloat.ToString(CultureInfo.InvariantCulture) + ", " +
				GreenFloat.ToString(CultureInfo.InvariantCulture) + ", " +
				BlueFloat.ToString(CultureInfo.InvariantCulture) + ", " +
				AlphaFloat.ToString(CultureInfo.InvariantCulture) + ")";
		}
		#endregion

		#region Operators
		public static PreciseColor operator +(PreciseColor color1, PreciseColor color2)
		{
			return new PreciseColor(color1.RedFloat + color2.RedFloat,
				color1.GreenFloat + color2.GreenFloat, color1.BlueFloat + color2.BlueFloat,
				color1.AlphaFloat + color2.AlphaFloat);
		}

		public static PreciseColor operator *(float factor, PreciseColor color)
		{
			return new PreciseColor(color.RedFloat * factor, color.GreenFloat * factor,
				color.BlueFloat * factor, color.AlphaFloat * factor);
		}

		public static PreciseColor operator /(PreciseColor color, float divisor)
		{
			return (1.0f / divisor) * color;
		}

		public static bool operator ==(PreciseColor color1, PreciseColor color2)
		{
			return color1.RedFloat == color2.RedFloat && color1.GreenFloat == color2.GreenFloat &&
				color1.BlueFloat == color2.BlueFloat && color1.AlphaFloat == color2.AlphaFloat;
		}

		public static bool operator !=(PreciseColor color1, PreciseColor color2)
		{
			return !(color1 == color2);
		}

		public bool Equals(PreciseColor other)
		{
			return this == other;
		}

		public override bool Equals(object obj)
		{
			return obj is PreciseColor && Equals((PreciseColor)obj);
		}

		public override int GetHashCode()
		{
			return RedFloat.GetHashCode() ^ GreenFloat.GetHashCode() ^ BlueFloat.GetHashCode() ^
				AlphaFloat.GetHashCode();
		}
		#endregion
	}
}
