/*
 * Describes one element of a vertex format and converts its values to and from a binary vertex
 * stream. The element's type and compression flag fix its byte size, component count and format
 * flags through SetupProperties; both constructors and Load call it. Save and Load store only the
 * type, flag, size and offset. LoadData, LoadDataAsPoint and the SaveData overloads then read or
 * write one value in that layout. When compressed, values are scaled by fixed constants and
 * rounded into shorts or sbytes, and the matching Decompress helpers divide by the same constant.
 */
using System;
using System.IO;
using Android.Runtime;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.Vertices
{
	/// <summary>
	/// Represents a single element of the vertex, acting as a definition for the vertex format
	/// </summary>
	[Preserve(AllMembers=true)]
	public struct VertexElement : ISaveBinary
	{
		public VertexElementType Type { get; private set; }

		public bool IsCompressed { get; private set; }

		public int Size { get; private set; }

		/// <summary>
		/// Byte offset of this element inside a vertex. SetupProperties never sets it, so it stays
		/// 0 after construction until it is assigned internally or read by Load.
		/// </summary>
		public int Offset { get; internal set; }

		public int ComponentCount { get; private set; }

		public bool IsNormalized { get; private set; }

		public bool IsByteFormat { get; private set; }

		public bool IsSignedByteFormat { get; private set; }

		public bool IsShortFormat { get; private set; }

		/// <summary>
		/// Chaining to this() zeroes every auto-property backing field. A struct needs this before
		/// it can call the instance method SetupProperties.
		/// </summary>
		public VertexElement(VertexElementType elementType)
			: this()
		{
			Type = elementType;
			IsCompressed = false;
			SetupProperties();
		}

		public VertexElement(VertexElementType elementType, bool setIsCompressed)
			: this()
		{
			Type = elementType;
			IsCompressed = setIsCompressed;
			SetupProperties();
		}

		/// <summary>
		/// Derives Size, ComponentCount and the four format flags from Type and IsCompressed alone,
		/// and leaves Offset untouched. Any type not listed throws NotSupportedException.
		/// </summary>
		private void SetupProperties()
		{
			switch (Type)
			{
				case VertexElementType.Position3D:
					// A compressed position is three shorts plus a 2-byte pad (8 bytes), and an
					// uncompressed one is three floats (12 bytes).
					Size = IsCompressed ? 8 : 12;
					ComponentCount = 3;
					IsNormalized = false;
					IsByteFormat = false;
					IsSignedByteFormat = false;
					IsShortFormat = IsCompressed ? true : false;
					break;
				case VertexElementType.Normal:
				case VertexElementType.Tangent:
				case VertexElementType.Binormal:
				case VertexElementType.TextureUVW:
					// A compressed direction is three signed bytes plus a 1-byte pad (4 bytes),
					// read back as normalized values.
					Size = IsCompressed ? 4 : 12;
					ComponentCount = 3;
					if (IsCompressed)
					{
						IsNormalized = true;
						IsByteFormat = false;
						IsSignedByteFormat = true;
					}
					else
					{
						IsNormalized = false;
						IsByteFormat = false;
						IsSignedByteFormat = false;
					}
					IsShortFormat = false;
					break;
				case VertexElementType.Position2D:
					// A compressed 2D position is two shorts (4 bytes), and an uncompressed one is
					// two floats (8 bytes).
					Size = IsCompressed ? 4 : 8;
					ComponentCount = 2;
					IsNormalized = false;
					IsByteFormat = false;
					IsSignedByteFormat = false;
					IsShortFormat = IsCompressed ? true : false;
					break;
				case VertexElementType.TextureUV:
				case VertexElementType.LightMapUV:
				case VertexElementType.ExtraUV:
					Size = IsCompressed ? 4 : 8;
					ComponentCount = 2;
					// Compressed UVs are two shorts flagged as normalized. Uncompressed UVs are
					// two floats.
					IsNormalized = IsCompressed ? true : false;
					IsByteFormat = false;
					IsSignedByteFormat = false;
					IsShortFormat = IsCompressed ? true : false;
					break;
				case VertexElementType.Color:
					Size = 4; // In both cases
					ComponentCount = 4;
					IsNormalized = true;
					IsByteFormat = true;
					IsSignedByteFormat = false;
					IsShortFormat = false;
					break;
				case VertexElementType.SkinIndices:
				case VertexElementType.SkinWeights:
					// Skin indices and weights always use two shorts (4 bytes), and only the
					// weights are flagged as normalized. An uncompressed request only logs a
					// warning and keeps this compressed layout.
					Size = 4;
					ComponentCount = 2;
					IsNormalized = (Type == VertexElementType.SkinWeights);
					IsByteFormat = false;
					IsSignedByteFormat = false;
					IsShortFormat = true;
					if (!IsCompressed)
						Log.Warning("The vertex type '" + Type.ToString() + "' can not be used as uncompressed data !", false);
					break;
				default:
					throw new NotSupportedException("VertexElement Type " + Type.ToString() +
						" is not supported, unable to SetupProperties!");
			}
		}

		/// <summary>
		/// Stores the type as an int, then the compression flag, size and offset. The derived flags
		/// are not stored, because Load recomputes them.
		/// </summary>
		public void Save(BinaryWriter writer)
		{
			writer.Write((int)Type);
			writer.Write(IsCompressed);
			writer.Write(Size);
			writer.Write(Offset);
		}

		public void Load(BinaryReader reader)
		{
			// The read order must match Save. The Size read here is then overwritten by
			// SetupProperties, while Offset keeps the stored value.
			Type = (VertexElementType)reader.ReadInt32();
			IsCompressed = reader.ReadBoolean();
			Size = reader.ReadInt32();
			Offset = reader.ReadInt32();
			SetupProperties();
		}

		/// <summary>
		/// Reads one element value in the layout that SaveData(writer, Vector, isAnimated) writes
		/// and returns it as a Vector. Two-component kinds get Z = 0. isAnimated must match the
		/// value used when saving, because it chooses the Position3D scale.
		/// </summary>
		public Vector LoadData(BinaryReader reader, bool isAnimated)
		{
			switch (Type)
			{
				case VertexElementType.Position2D:
					if (!IsCompressed)
						return new Vector(new Point(reader), 0.0f);
					else
						return new Vector(Position2DDecompress(reader.ReadInt16()), Position2DDecompress(reader.ReadInt16()), 0.0f);
				case VertexElementType.Position3D:
					if (IsCompressed)
					{
						Vector result = new Vector(
								Position3DDecompress(reader.ReadInt16(), isAnimated),
								Position3DDecompress(reader.ReadInt16(), isAnimated),
								Position3DDecompress(reader.ReadInt16(), isAnimated));
						// Skips the 2-byte pad so the reader stays in step with the 8-byte layout
						// that SaveData writes.
						reader.ReadInt16(); // Padding
						return result;
					}
					else
						return new Vector(reader);
				case VertexElementType.Normal:
				case VertexElementType.Tangent:
				case VertexElementType.Binormal:
				case VertexElementType.TextureUVW:
					if (IsCompressed)
					{
						Vector result =
							new Vector(SignedByteDecompress(reader.ReadSByte()), SignedByteDecompress(reader.ReadSByte()),
									   SignedByteDecompress(reader.ReadSByte()));
						// Skips the pad byte that completes the 4-byte compressed direction.
						reader.ReadSByte(); // Padding
						return result;
					}
					else
						return new Vector(reader);
				case VertexElementType.TextureUV:
				case VertexElementType.LightMapUV:
				case VertexElementType.ExtraUV:
					if (!IsCompressed)
						return new Vector(new Point(reader), 0.0f);
					else
						return new Vector(UVDecompress(reader.ReadInt16()), UVDecompress(reader.ReadInt16()), 0.0f);
				case VertexElementType.Color:
					// Alpha is dropped, and only R, G and B are returned.
					Color c = new Color(reader);
					return new Vector(c.R, c.G, c.B);

				case VertexElementType.SkinIndices:
					// Indices are read as unsigned 16-bit values and returned without scaling.
					return new Vector(reader.ReadUInt16(), reader.ReadUInt16(), 0);
				case VertexElementType.SkinWeights:
					return new Vector(ShortDecompress(reader.ReadInt16()), ShortDecompress(reader.ReadInt16()), 0);

				default:
					throw new NotSupportedException("Invalid vertex type: " + Type.ToString());
			}
		}

		/// <summary>
		/// Reads a two-component value directly as a Point. Only the 2D position, UV and skin kinds
		/// are accepted, and every other type throws.
		/// </summary>
		public Point LoadDataAsPoint(BinaryReader reader)
		{
			switch (Type)
			{
				case VertexElementType.Position2D:
					if (!IsCompressed)
						return new Point(reader);
					else
						return new Point(Position2DDecompress(reader.ReadInt16()), Position2DDecompress(reader.ReadInt16()));
				case VertexElementType.TextureUV:
				case VertexElementType.LightMapUV:
				case VertexElementType.ExtraUV:
					if (!IsCompressed)
						return new Point(reader);
					else
						return new Point(UVDecompress(reader.ReadInt16()), UVDecompress(reader.ReadInt16()));
				case VertexElementType.SkinIndices:
					return new Point(reader.ReadUInt16(), reader.ReadUInt16());
				case VertexElementType.SkinWeights:
					return new Point(ShortDecompress(reader.ReadInt16()), ShortDecompress(reader.ReadInt16()));

				default:
					throw new NotSupportedException("Invalid vertex type: " + Type.ToString());
			}
		}

		/// <summary>
		/// Writes one value in the layout that LoadData reads back. For Position3D, isAnimated
		/// chooses the scale, so the same flag must be passed when loading.
		/// </summary>
		public void SaveData(BinaryWriter writer, Vector data, bool isAnimated)
		{
			switch (Type)
			{
				case VertexElementType.Position2D:
					if (IsCompressed)
					{
						writer.Write(Position2DCompress(data.X));
						writer.Write(Position2DCompress(data.Y));
					}
					else
					{
						// Uncompressed 2D values are written as a Point, so Z is discarded.
						Point p = data.ToPoint();
						p.Save(writer);
					}
					break;
				case VertexElementType.Position3D:
					if (IsCompressed)
					{
						writer.Write(Position3DCompress(data.X, isAnimated));
						writer.Write(Position3DCompress(data.Y, isAnimated));
						writer.Write(Position3DCompress(data.Z, isAnimated));
						// The zero pad brings the compressed position to its 8-byte Size.
						writer.Write((short)0); // padding
					}
					else
						data.Save(writer);
					break;
				case VertexElementType.Normal:
				case VertexElementType.Tangent:
				case VertexElementType.Binormal:
				case VertexElementType.TextureUVW:
					if (IsCompressed)
					{
						writer.Write(SignedByteCompress(data.X));
						writer.Write(SignedByteCompress(data.Y));
						writer.Write(SignedByteCompress(data.Z));
						writer.Write((sbyte)0); // padding
					}
					else
						data.Save(writer);
					break;
				case VertexElementType.TextureUV:
				case VertexElementType.LightMapUV:
				case VertexElementType.ExtraUV:
					if (IsCompressed)
					{
						writer.Write(UVCompress(data.X));
						writer.Write(UVCompress(data.Y));
					}
					else
					{
						Point p = data.ToPoint();
						p.Save(writer);
					}
					break;
				case VertexElementType.Color:
					// Alpha is always written as 1, because a Vector carries only three channels.
					Color from = new Color(data.X, data.Y, data.Z, 1);
					from.Save(writer);
					break;

				case VertexElementType.SkinIndices:
					// Indices are cast straight to short with no scaling, so any fractional part
					// is truncated.
					writer.Write((short)data.X);
					writer.Write((short)data.Y);
					break;
				case VertexElementType.SkinWeights:
					writer.Write(ShortCompress(data.X));
					writer.Write(ShortCompress(data.Y));
					break;

				default:
					throw new NotSupportedException("Invalid vertex type: " + Type.ToString());
			}
		}

		/// <summary>
		/// Point overload for the two-component kinds, with the same layouts as the Vector
		/// overload. Other types throw.
		/// </summary>
		public void SaveData(BinaryWriter writer, Point data)
		{
			switch (Type)
			{
				case VertexElementType.Position2D:
					if (IsCompressed)
					{
						writer.Write(Position2DCompress(data.X));
						writer.Write(Position2DCompress(data.Y));
					}
					else
						data.Save(writer);
					break;
				case VertexElementType.TextureUV:
				case VertexElementType.LightMapUV:
				case VertexElementType.ExtraUV:
					if (IsCompressed)
					{
						writer.Write(UVCompress(data.X));
						writer.Write(UVCompress(data.Y));
					}
					else
						data.Save(writer);
					break;

				case VertexElementType.SkinIndices:
					writer.Write((short)data.X);
					writer.Write((short)data.Y);
					break;
				case VertexElementType.SkinWeights:
					writer.Write(ShortCompress(data.X));
					writer.Write(ShortCompress(data.Y));
					break;

				default:
					throw new NotSupportedException("Invalid vertex type for SaveData with point: " + Type.ToString());
			}
		}

		/// <summary>
		/// Writes a full Color, alpha included, and accepts only the Color type.
		/// </summary>
		public void SaveData(BinaryWriter writer, Color data)
		{
			switch (Type)
			{
				case VertexElementType.Color:
					data.Save(writer);
					break;
				default:
					throw new NotSupportedException("Invalid vertex type for SaveData with color: " + Type.ToString());
			}
		}

		/// <summary>
		/// The compression scales map each stated range onto the short range. For example, 200 ×
		/// 163.835 = 32767, 1600 × 20.479376 rounds to 32767, and 8 × 4095.875 = 32767. Position2D
		/// uses 16383, so 2.0 becomes 32766.
		/// </summary>
		public const float MaxAnimatedCompressedVertexDistance = 1600.0f;
		public const float MaxCompressedVertexDistance = 200.0f;
		public const float Position3DCompressionValue = 163.835f;
		public const float Position3DAnimatedCompressionValue = 20.479376f;
		public const float Position2DCompressionValue = 16383f;
		public const float MaxCompressedUVRange = 8.0f;
		public const float UVCompressionValue = 4095.875f;
		public const float ShortCompressionValue = short.MaxValue; // 32767f
		public const float SignedByteCompressionValue = sbyte.MaxValue; // 127f

		/// <summary>
		/// Each Compress helper multiplies by its scale, rounds with Math.Round (halves go to the
		/// even neighbour), and casts down. For example, a static position of 1.0 becomes
		/// round(163.835) = 164.
		/// </summary>
		private short Position3DCompress(float originalValue, bool isAnimated)
		{
			return (short)(Math.Round(originalValue * (isAnimated ? Position3DAnimatedCompressionValue : Position3DCompressionValue)));
		}
		private short Position2DCompress(float originalValue)
		{
			return (short)(Math.Round(originalValue * Position2DCompressionValue));
		}
		private short UVCompress(float originalValue)
		{
			return (short)(Math.Round(originalValue * UVCompressionValue));
		}
		private short ShortCompress(float originalValue)
		{
			return (short)(Math.Round(originalValue * ShortCompressionValue));
		}
		private sbyte SignedByteCompress(float originalValue)
		{
			return (sbyte)(Math.Round(originalValue * SignedByteCompressionValue));
		}

		/// <summary>
		/// Each Decompress helper divides by the same scale its Compress helper used, so values
		/// come back within half a step. For example, 164 / 163.835 ≈ 1.001.
		/// </summary>
		private float Position3DDecompress(short compressedValue, bool isAnimated)
		{
			return compressedValue / (isAnimated ? Position3DAnimatedCompressionValue : Position3DCompressionValue);
		}
		private float Position2DDecompress(short compressedValue)
		{
			return compressedValue / Position2DCompressionValue;
		}
		private float UVDecompress(short compressedValue)
		{
			return compressedValue / UVCompressionValue;
		}
		private float ShortDecompress(short compressedValue)
		{
			return compressedValue / ShortCompressionValue;
		}
		private float SignedByteDecompress(sbyte compressedValue)
		{
			return compressedValue / SignedByteCompressionValue;
		}

		/// <summary>
		/// Attribute name strings for the vertex element kinds, kept as constants on this struct.
		/// </summary>
		public const string OpenGLPositionAttribute = "vPosition";
		public const string OpenGLTexCoordAttribute = "vTexCoord";
		public const string OpenGLNormalAttribute = "vNormal";
		public const string OpenGLTangentAttribute = "vTangent";
		public const string OpenGLBinormalAttribute = "vBinormal";
		public const string OpenGLColorAttribute = "vColor";
		public const string OpenGLLightMapTexCoordAttribute = "vLightTexCoord";
		public const string OpenGLExtraTexCoordAttribute = "vExtraTexCoord";
		public const string OpenGLSkinWeightsAttribute = "vSkinWeights";
		public const string OpenGLSkinIndicesAttribute = "vSkinIndices";

		/// <summary>
		/// Shows only the type and the compression flag. Size and offset are left out.
		/// </summary>
		public override string ToString()
		{
			return this.GetType().Name + "(Type=" + Type.ToString() + ", IsCompressed=" + IsCompressed.ToString() + ")";
		}
	}
}
