using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Delta.Utilities.Helpers;

namespace Delta.Utilities.Datatypes
{
	/// <summary>
	/// Width and height of an area, in quadratic screen space (1.0 is the full screen) or in
	/// pixels, as the caller uses it.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	[DebuggerDisplay("Size(Width={Width}, Height={Height})")]
	public struct Size : ISaveBinary, IEquatable<Size>
	{
		#region Constants
		public static readonly Size Zero = new Size(0, 0);
		public static readonly Size One = new Size(1, 1);
		#endregion

		#region Public
		public float Width;
		public float Height;

		public float WidthHalf
		{
			get { return Width * 0.5f; }
		}

		public float HeightHalf
		{
			get { return Height * 0.5f; }
		}

		public bool IsZero
		{
			get { return Width == 0 && Height == 0; }
		}
		#endregion

		#region Constructors
		public Size(float setWidth, float setHeight)
		{
			Width = setWidth;
			Height = setHeight;
		}

		/// <summary>
		/// A square size with the same width and height.
		/// </summary>
		public Size(float setWidthAndHeight)
			: this(setWidthAndHeight, setWidthAndHeight)
		{
		}
		#endregion

		#region Static methods
		public static Size Max(Size size1, Size size2)
		{
			return new Size(Math.Max(size1.Width, size2.Width), Math.Max(size1.Height, size2.Height));
		}

		/// <summary>
		/// Accepts "(width, height)" or "width, height" with invariant-culture floats, the format
		/// ToString and ToCommaString produce. A wrong number of values gives Zero; an unparsable
		/// number throws.
		/// </summary>
		public static Size FromString(string sizeString)
		{
			float[] values = StringHelper.SplitToFloats(sizeString);
			if (values.Length != 2)
			{
				return Zero;
			}
			return new Size(values[0], values[1]);
		}
		#endregion

		#region Methods
		public void Save(BinaryWriter writer)
		{
			writer.Write(Width);
			writer.Write(Height);
		}

		public void Load(BinaryReader reader)
		{
			Width = reader.ReadSingle();
			Height = reader.ReadSingle();
		}

		public override string ToString()
		{
			return "(" + ToCommaString() + ")";
		}

		/// <summary>
		/// "width, height" without braces, as content data stores it.
		/// </summary>
		public string ToCommaString()
		{
			return Width.ToString(CultureInfo.InvariantCulture) + ", " +
				Height.ToString(CultureInfo.InvariantCulture);
		}
		#endregion

		#region Operators
		public static Size operator -(Size value1, Size value2)
		{
			return new Size(value1.Width - value2.Width, value1.Height - value2.Height);
		}

		public static Size operator *(Size value1, Size value2)
		{
			return new Size(value1.Width * value2.Width, value1.Height * value2.Height);
		}

		public static Size operator *(Size value, float scaleFactor)
		{
			return new Size(value.Width * scaleFactor, value.Height * scaleFactor);
		}

		public static Size operator *(float scaleFactor, Size value)
		{
			return value * scaleFactor;
		}

		public static Size operator /(Size value, float divisor)
		{
			return new Size(value.Width / divisor, value.Height / divisor);
		}

		public static bool operator ==(Size value1, Size value2)
		{
			return value1.Width == value2.Width && value1.Height == value2.Height;
		}

		public static bool operator !=(Size value1, Size value2)
		{
			return !(value1 == value2);
		}

		public bool Equals(Size other)
		{
			return this == other;
		}

		public override bool Equals(object obj)
		{
			return obj is Size && Equals((Size)obj);
		}

		public override int GetHashCode()
		{
			return Width.GetHashCode() ^ (Height.GetHashCode() << 2);
		}
		#endregion
	}
}
