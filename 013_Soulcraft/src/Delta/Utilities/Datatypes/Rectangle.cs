using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Delta.Utilities.Helpers;

namespace Delta.Utilities.Datatypes
{
	/// <summary>
	/// Axis aligned rectangle given by its top left corner (X, Y) and its Width and Height, with
	/// Y growing downwards as on screen. A flipped rectangle has a negative width (XFlipped) or
	/// height (YFlipped) and keeps covering the same area, which lets texture coordinates mirror.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	[DebuggerDisplay("Rectangle(X={X}, Y={Y}, Width={Width}, Height={Height})")]
	public struct Rectangle : ISaveBinary, IEquatable<Rectangle>
	{
		#region Constants
		public static readonly Rectangle Zero = new Rectangle(0, 0, 0, 0);
		public static readonly Rectangle One = new Rectangle(0, 0, 1, 1);
		#endregion

		#region Public
		public Point Position;
		public Size Size;

		public float X
		{
			get { return Position.X; }
			set { Position.X = value; }
		}

		public float Y
		{
			get { return Position.Y; }
			set { Position.Y = value; }
		}

		public float Width
		{
			get { return Size.Width; }
			set { Size.Width = value; }
		}

		public float Height
		{
			get { return Size.Height; }
			set { Size.Height = value; }
		}

		public float Left
		{
			get { return X; }
			set { X = value; }
		}

		public float Top
		{
			get { return Y; }
			set { Y = value; }
		}

		public float Right
		{
			get { return X + Width; }
		}

		public float Bottom
		{
			get { return Y + Height; }
		}

		/// <summary>
		public Point Center
		{
			get { return new Point(X + Width * 0.5f, Y + Height * 0.5f); }
			set
			{
				X = value.X - Width * 0.5f;
				Y = value.Y - Height * 0.5f;
			}
		}

		public Point TopLeft
		{
			get { return new Point(X, Y); }
		}

		public Point TopRight
		{
			get { return new Point(Right, Y); }
		}

		public Point BottomLeft
		{
			get { return new Point(X, Bottom); }
		}

		public Point BottomRight
		{
			get { return new Point(Right, Bottom); }
		}

		public bool IsZero
		{
			get { return X == 0 && Y == 0 && Width == 0 && Height == 0; }
		}

		/// <summary>
		/// Mirrors the rectangle horizontally: Left and Right swap, so Width turns negative.
		/// </summary>
		public bool XFlipped
		{
			get { return Width < 0; }
			set
			{
				if (value != XFlipped)
				{
					X += Width;
					Width = -Width;
				}
			}
		}

		/// <summary>
		/// Mirrors the rectangle vertically: Top and Bottom swap, so Height turns negative.
		/// </summary>
		public bool YFlipped
		{
			get { return Height < 0; }
			set
			{
				if (value != YFlipped)
				{
					Y += Height;
					Height = -Height;
				}
			}
		}
		#endregion

		#region Constructors
		public Rectangle(float setX, float setY, float setWidth, float setHeight)
			: this(new Point(setX, setY), new Size(setWidth, setHeight))
		{
		}

		public Rectangle(Point setPosition, Size setSize)
		{
			Position = setPosition;
			Size = setSize;
		}
		#endregion

		#region Static methods
		public static Rectangle FromCenter(Point center, Size size)
		{
			return new Rectangle(center.X - size.Width * 0.5f, center.Y - size.Height * 0.5f,
				size.Width, size.Height);
		}

		public static Rectangle FromCenter(float centerX, float centerY, float width, float height)
		{
			return FromCenter(new Point(centerX, centerY), new Size(width, height));
		}

		/// <summary>
		/// Reads "x, y, width, height" (braces allowed), as ToCommaString writes it. A wrong
		/// number of values gives Zero; an unparsable number throws.
		/// </summary>
		public static Rectangle FromCommaString(string rectangleString)
		{
			float[] values = StringHelper.SplitToFloats(rectangleString);
			if (values.Length != 4)
			{
				return Zero;
			}
			return new Rectangle(values[0], values[1], values[2], values[3]);
		}
		#endregion

		#region Methods
		/// <summary>
		/// True when the point lies inside or on the border.
		/// </summary>
		public bool Intersects(Point position)
		{
			return Intersects(position, 0);
		}

		/// <summary>
		/// True when the point lies inside the rectangle grown by offset on every side, which
		/// makes small controls easier to hit.
		/// </summary>
		public bool Intersects(Point position, float offset)
		{
			float left = Math.Min(X, Right) - offset;
			float top = Math.Min(Y, Bottom) - offset;
			float right = Math.Max(X, Right) + offset;
			float bottom = Math.Max(Y, Bottom) + offset;
			return position.X >= left && position.X <= right &&
				position.Y >= top && position.Y <= bottom;
		}

		/// <summary>
		/// The area both rectangles cover, or Zero when they do not overlap.
		/// </summary>
		public void GetIntersection(Rectangle other, out Rectangle result)
		{
			float left = Math.Max(Left, other.Left);
			float top = Math.Max(Top, other.Top);
			float right = Math.Min(Right, other.Right);
			float bottom = Math.Min(Bottom, other.Bottom);
			result = right > left && bottom > top
				? new Rectangle(left, top, right - left, bottom - top)
				: Zero;
		}

		public Rectangle Move(Point offset)
		{
			return new Rectangle(X + offset.X, Y + offset.Y, Width, Height);
		}

		public void Save(BinaryWriter writer)
		{
			writer.Write(X);
			writer.Write(Y);
			writer.Write(Width);
			writer.Write(Height);
		}

		public void Load(BinaryReader reader)
		{
			X = reader.ReadSingle();
			Y = reader.ReadSingle();
			Width = reader.ReadSingle();
			Height = reader.ReadSingle();
		}

		/// <summary>
		/// "x, y, width, height" without braces, as content data stores it.
		/// </summary>
		public string ToCommaString()
		{
			return X.ToString(CultureInfo.InvariantCulture) + ", " +
				Y.ToString(CultureInfo.InvariantCulture) + ", " +
				Width.ToString(CultureInfo.InvariantCulture) + ", " +
				Height.ToString(CultureInfo.InvariantCulture);
		}

		public override string ToString()
		{
			return "(" + ToCommaString() + ")";
		}
		#endregion

		#region Operators
		public static bool operator ==(Rectangle value1, Rectangle value2)
		{
			return value1.Position == value2.Position && value1.Size == value2.Size;
		}

		public static bool operator !=(Rectangle value1, Rectangle value2)
		{
			return !(value1 == value2);
		}

		public bool Equals(Rectangle other)
		{
			return this == other;
		}

		public override bool Equals(object obj)
		{
			return obj is Rectangle && Equals((Rectangle)obj);
		}

		public override int GetHashCode()
		{
			return Position.GetHashCode() ^ (Size.GetHashCode() << 4);
		}
		#endregion
	}
}
