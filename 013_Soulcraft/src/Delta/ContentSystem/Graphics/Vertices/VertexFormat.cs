/*
 * Describes one vertex layout as an ordered element array, where each element is placed right
 * after the one before it. Building a format, either from elements or from a stream, ends with
 * UpdateOffsets, which fills in the offsets and the total byte length. Save writes the element
 * count and then the elements, and Load reads them back in that order before recomputing the
 * offsets. Two formats are equal when their element types and compression flags match position by
 * position.
 */
using System.IO;
using Android.Runtime;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.Vertices
{
	/// <summary>
	/// Layout of one vertex: its elements one after another, each at the offset behind the one
	/// before.
	/// </summary>
	[Preserve(AllMembers = true)]
	public class VertexFormat : ISaveBinary
	{
		#region Static formats
		/// <summary>
		/// Shared ready-made layouts; their offsets are set once, when they are constructed.
		/// </summary>
		public static readonly VertexFormat Position2DTextured = new VertexFormat(
			new VertexElement(VertexElementType.Position2D), new VertexElement(VertexElementType.TextureUV));

		public static readonly VertexFormat Position3DTextured = new VertexFormat(
			new VertexElement(VertexElementType.Position3D), new VertexElement(VertexElementType.TextureUV));
		#endregion

		#region Properties
		public VertexElement[] Elements { get; private set; }

		/// <summary>
		/// Size of one vertex in bytes.
		/// </summary>
		public int LengthInBytes { get; private set; }

		/// <summary>
		/// True when any element is stored compressed.
		/// </summary>
		public bool IsCompressed
		{
			get
			{
				// Returns as soon as one element is compressed, and returns false for an empty
				// format.
				foreach (VertexElement element in Elements)
					if (element.IsCompressed)
						return true;
				return false;
			}
		}
		#endregion

		#region Constructors
		public VertexFormat(params VertexElement[] setElements)
		{
			Elements = setElements;
			// Offsets are computed from sizes and never read from the arguments.
			UpdateOffsets();
		}

		public VertexFormat(BinaryReader reader)
		{
			Load(reader);
		}
		#endregion

		#region Methods
		/// <summary>
		/// Index of the first element of the given type, -1 if the format has none.
		/// </summary>
		public int GetElementIndex(VertexElementType type)
		{
			// Returns the first match, so a duplicate type later in the array is never found.
			for (int index = 0; index < Elements.Length; index++)
				if (Elements[index].Type == type)
					return index;
			return -1;
		}

		public void Save(BinaryWriter writer)
		{
			// The count comes first so that Load knows how many elements to read.
			writer.Write(Elements.Length);
			foreach (VertexElement element in Elements)
				element.Save(writer);
		}

		public void Load(BinaryReader reader)
		{
			// The array is sized by the stored count before each element reads itself.
			Elements = new VertexElement[reader.ReadInt32()];
			for (int index = 0; index < Elements.Length; index++)
				Elements[index].Load(reader);
			// Offsets are not stored in the stream and are rebuilt here from the loaded sizes.
			UpdateOffsets();
		}

		private void UpdateOffsets()
		{
			// Each offset is the running total of the sizes before it. With element sizes 8 and 8,
			// the offsets become 0 and 8 and LengthInBytes becomes 16.
			LengthInBytes = 0;
			for (int index = 0; index < Elements.Length; index++)
			{
				Elements[index].Offset = LengthInBytes;
				LengthInBytes += Elements[index].Size;
			}
		}

		public static bool operator ==(VertexFormat format, VertexFormat other)
		{
			if (ReferenceEquals(format, other))
				return true;
			// The casts to object keep these null checks from calling this operator again.
			if ((object)format == null || (object)other == null || format.Elements.Length != other.Elements.Length)
				return false;
			// Offsets are not compared, only type and compression at each position.
			for (int index = 0; index < format.Elements.Length; index++)
				if (format.Elements[index].Type != other.Elements[index].Type ||
					format.Elements[index].IsCompressed != other.Elements[index].IsCompressed)
					return false;
			return true;
		}

		public static bool operator !=(VertexFormat format, VertexFormat other)
		{
			return !(format == other);
		}

		public override bool Equals(object obj)
		{
			// A non-VertexFormat argument becomes null here and so compares unequal.
			return this == obj as VertexFormat;
		}

		public override int GetHashCode()
		{
			// Uses the byte length as the hash.
			return LengthInBytes;
		}

		public override string ToString()
		{
			return "VertexFormat(" + StringHelper.WriteArrayData(Elements) + ")";
		}
		#endregion
	}
}
