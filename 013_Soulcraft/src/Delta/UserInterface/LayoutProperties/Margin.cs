using System;
using System.Globalization;

namespace Delta.UserInterface.LayoutProperties
{
    /// <summary>
    /// Distances of an element to the four borders of its parent, in the parent's space.
    /// </summary>
    public struct Margin : IEquatable<Margin>
    {
        #region Constants
        public static readonly Margin Zero = new Margin(0, 0, 0, 0);
        #endregion

        #region Public
        public float Left;
        public float Top;
        public float Right;
        public float Bottom;
        #endregion

        #region Constructors
        public Margin(float setLeft, float setTop, float setRight, float setBottom)
        {
            Left = setLeft;
            Top = setTop;
            Right = setRight;
            Bottom = setBottom;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reads "left, top, right, bottom" as ToString writes it. A missing or malformed value
        /// throws, like the other Parse methods.
        /// </summary>
        public static Margin Parse(string marginString, NumberFormatInfo format)
        {
            string[] parts = marginString.Split(new[] { ',', ' ', '(', ')' },
                StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 4)
            {
                throw new FormatException("A margin needs four values: " + marginString);
            }
            return new Margin(float.Parse(parts[0], format), float.Parse(parts[1], format),
                float.Parse(parts[2], format), float.Parse(parts[3], format));
        }

        public string ToString(IFormatProvider format)
        {
            return Left.ToString(format) + ", " + Top.ToString(format) + ", " +
                Right.ToString(format) + ", " + Bottom.ToString(format);
        }

        public override string ToString()
        {
            return ToString(CultureInfo.InvariantCulture);
        }
        #endregion

        #region Operators
        public static Margin operator *(Margin margin, float factor)
        {
            return new Margin(margin.Left * factor, margin.Top * factor, margin.Right * factor,
                margin.Bottom * factor);
        }

        public static Margin operator /(Margin margin, float divisor)
        {
            return margin * (1.0f / divisor);
        }

        public static bool operator ==(Margin margin1, Margin margin2)
        {
            return margin1.Left == margin2.Left && margin1.Top == margin2.Top &&
                margin1.Right == margin2.Right && margin1.Bottom == margin2.Bottom;
        }

        public static bool operator !=(Margin margin1, Margin margin2)
        {
            return !(margin1 == margin2);
        }

        public bool Equals(Margin other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is Margin && Equals((Margin)obj);
        }

        public override int GetHashCode()
        {
            return Left.GetHashCode() ^ (Top.GetHashCode() << 2) ^ (Right.GetHashCode() >> 2) ^
                Bottom.GetHashCode();
        }
        #endregion
    }
}
