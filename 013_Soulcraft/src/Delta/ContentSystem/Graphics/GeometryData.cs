using Android.Runtime;
using Delta.ContentSystem.Graphics.Vertices;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Delta.Utilities.Helpers;
using System;
using System.IO;

namespace Delta.ContentSystem.Graphics
{
	/// <summary>
	/// Holds fully dynamic geometry data (vertices array), optimized for as much data and speed on mobile devices as possible.
	/// We use memory streams and small byte data.
	/// If you want it to be even more performant you can switch it to static data, which will kill all dynamic sizes.
	/// IMPORTANT NOTE: If the geometry data is dynamic, and you want to reserve indices/vertices fast - please use: AddNumberOfUsedVertices or AddNumberOfUsedIndices instead, which automatically resize the geometry!
	/// </summary>
	[Preserve(AllMembers = true)]
	public class GeometryData : ISaveBinary
	{
		#region Private Variables
		private const int VersionNumber = 2;
		private static GeometryData defaultCubeMesh;
		/// <summary>Used for writing data when using the stream, only available on writeable streams!</summary>
		public BinaryWriter writer;
		/// <summary>Used for reading data when using the stream</summary>
		public BinaryReader reader;
		private int numberOfUsedVerticesInternal;
		/// <summary>The indices of all triangles, each referencing a vertex.</summary>
		public ushort[] Indices;
		/// <summary>The number of used indices in the indices array</summary>
		public int NumberOfUsedIndices;
		private BoundingBox boundingBox;
		private MemoryStream stream;
		#endregion
		#region Public Variables

		#region Bones
		/// <summary>If we have any bones, this will hold the data</summary>
		public BoneData[] Bones = new BoneData[0];
		#endregion
		/// <summary>Set to false once the used vertices and indices are reset.</summary>
		public bool HasDataChanged = true;
		/// <summary>The name of this geometry.</summary>
		public string Name { get; private set; }
		/// <summary>How many vertices are reserved in the stream. Vertices below NumberOfUsedVertices are valid and used, from there on they are unused but reserved.</summary>
		public int MaxNumberOfVertices { get; private set; }
		/// <summary>How many vertices are used.</summary>
		public int NumberOfUsedVertices { get { return numberOfUsedVerticesInternal; } }
		/// <summary>Describes what vertex format the data in the stream is</summary>
		public VertexFormat Format { get; private set; }
		/// <summary>The length in bytes of one full vertex, so we can set vertex data not only in bulk but also seperately</summary>
		public int VertexDataLengthInBytes { get; private set; }
		/// <summary>Flip indices if needed e.g. on shadow geometry meshes if we have the sun on the other side and we want to get the face normals to cast the right shadows.</summary>
		public bool FlippedIndices { get; set; }
		/// <summary>If this data is static, no dynamic vertex/index-count resizing is used.</summary>
		public bool IsStatic { get; private set; }
		/// <summary>If this data is a line, this uses any Line mesh functionality.</summary>
		public bool IsLineData { get; private set; }
		/// <summary>If this geometry data contains "Sky" in the name - we automatically set this to true.</summary>
		public bool IsSky { get; private set; }
		/// <summary>How many polygons/triangles are stored in the indices</summary>
		public int PolygonCount { get { return Indices.Length / 3; } }
		/// <summary>The bounding box to encapsulate all vertices. Static meshes will only set this on the first call by looping through all vertices - then it will keep the data. Dynamic meshes will recalculate this on every call.</summary>
		public BoundingBox BoundingBox
		{
			get
			{
				// A static box is cached only once its Max is non-zero. A box whose Max is exactly
				// zero is recomputed on every call.
				if (IsStatic == true && (boundingBox.Max.X != 0 || boundingBox.Max.Y != 0 || boundingBox.Max.Z != 0))
				{
					return boundingBox;
				}

				Vector[] vertices = new Vector[numberOfUsedVerticesInternal];
				for (int i = 0; i < numberOfUsedVerticesInternal; i++)
				{
					vertices[i] = GetPosition(i);
				}
				boundingBox = BoundingBox.Create(vertices);
				return boundingBox;
			}
		}
		private BoundingSphere sphere = new BoundingSphere(Vector.Zero, 0);
		/// <summary>The bounding sphere to encapsulate all vertices. Static meshes will only set this on the first call by looping through all vertices - then it will keep the data. Dynamic meshes will recalculate this on every call.</summary>
		public BoundingSphere BoundingSphere
		{
			get
			{
				// Dynamic meshes recompute the sphere from the current box every time. Static
				// meshes keep the first sphere that has a non-zero radius.
				if (IsStatic == false || sphere.Radius == 0)
				{
					sphere = BoundingBox.ToBoundingSphere();
				}
				return sphere;
			}
		}
		/// <summary>The ID of the first plane to check if we can/should draw the chunk, or draw it always if this 0.</summary>
		public byte CheckFirstPlaneId { get; set; }
		#endregion

		/// <summary>
		/// Creates an empty data object which is not static at first, but you can switch to setStaticData later. If you want to switch to static data, please make sure to set the right amount of indices and vertices (use IsStatic=true), so it puts them right.
		/// </summary>
		public GeometryData(string setName, int setMaxNumberOfVertices, VertexFormat setVertexFormat, int setNumberOfIndices, bool setIsStaticData, bool setIsLineData) : this(setName, setMaxNumberOfVertices, setVertexFormat, setNumberOfIndices, setIsStaticData, setIsLineData, new BoundingBox(Vector.Zero, Vector.Zero))
		{ }

		/// <summary>
		/// Creates an empty data object which is not static at first, but you can switch to setStaticData later. If you want to switch to static data, please make sure to set the right amount of indices and vertices (use IsStatic=true), so it puts them right. You can also give a bounding box, which if provided will be used for the geometry - otherwise we calculate it (which takes more time).
		/// </summary>
		public GeometryData(string setName, int setMaxNumberOfVertices, VertexFormat setVertexFormat, int setNumberOfIndices, bool setIsStaticData, bool setIsLineData, BoundingBox setBoundingBox)
		{
			Name = setName;
			IsStatic = setIsStaticData;
			IsLineData = setIsLineData;
			IsSky = Name.Contains("Sky");
			Format = setVertexFormat;
			VertexDataLengthInBytes = Format.LengthInBytes;
			MaxNumberOfVertices = setMaxNumberOfVertices;
			// Static data counts every reserved vertex as used from the start, and the index count
			// follows the same rule below. Callers of static meshes fill the slots directly and
			// never call the Add methods.
			numberOfUsedVerticesInternal = (setIsStaticData == true ? MaxNumberOfVertices : 0);//if this is static, we officially reserved the full amount of vertices right now (because nothing can change the vertex count)
			// The stream is created at full size so that any vertex slot below MaxNumberOfVertices
			// can be reached with Seek. For example, 4 vertices of 20 bytes each give an 80-byte
			// buffer. GetBuffer then returns at least that many bytes.
			stream = new MemoryStream(MaxNumberOfVertices * VertexDataLengthInBytes);
			stream.SetLength(stream.Capacity);
			writer = new BinaryWriter(stream);
			reader = new BinaryReader(stream);
			Indices = new ushort[setNumberOfIndices];
			NumberOfUsedIndices = (setIsStaticData == true ? setNumberOfIndices : 0);
			boundingBox = setBoundingBox;
		}

		/// <summary>
		/// Let's just load directly from the file, ignoring that we want to use static data or anything
		/// </summary>
		public GeometryData(BinaryReader dataReader)
		{
			Load(dataReader);
			IsSky = Name.Contains("Sky");
		}

		public byte[] GetVerticesBytes()
		{
			return stream.GetBuffer();
		}

		/// <summary>Resizes the steam and current variables holding how many triangles and vertices we have.
		/// Always fast enough to use it once in a while, automatically resizes and doubles the size if the vertex index gets to big.
		/// index starts with 0 and goes to VertexDataLength - 1
		/// note that you need to check the right amount of indices too!
		/// 
		/// just as an example here:
		/// vertices = 10 * 10 grid, then the vertices = 100, and the indices = 9 * 9 * 2 = 162 triangles * 3 = 486 indices.
		/// </summary>
		public void AddNumberOfUsedVertices(int numberOfNewVerticesWeWantToAdd)
		{
			numberOfUsedVerticesInternal += numberOfNewVerticesWeWantToAdd;
			// The vertex capacity doubles until the new used count fits. For example, with a
			// capacity of 10, adding 25 vertices grows it to 20 and then to 40. SetLength keeps
			// the existing bytes and zero-fills the new space.
			while (numberOfUsedVerticesInternal > MaxNumberOfVertices)//automatically double the size until all vertices fit
			{
				MaxNumberOfVertices += Math.Max(MaxNumberOfVertices, 1);
				stream.SetLength(MaxNumberOfVertices * VertexDataLengthInBytes);
			}
		}
		/// <summary>
		/// Resizes the indices array (if needed) by the given amount of new indices we want to add and keeps track of it.
		/// </summary>
		public void AddNumberOfUsedIndices(int numberOfNewIndicesWeWantToAdd)
		{
			NumberOfUsedIndices += numberOfNewIndicesWeWantToAdd;
			// The index capacity grows the same way as the vertex capacity. ResizeIndices copies
			// the old entries, so indices that are already written stay valid.
			while (NumberOfUsedIndices > Indices.Length)
			{
				ResizeIndices(Math.Max(Indices.Length * 2, 1));
			}
		}
		/// <summary>
		/// If you already resized manually and want to just set the amount of vertices we used, then use this. Be sure to know what you do.
		/// </summary>
		internal void AddNumberOfUsedVerticesFast(int newVertices)
		{
			numberOfUsedVerticesInternal += newVertices;
		}
		/// <summary>
		/// If you already resized manually and want to just set the amount of vertices and indices we used, then use this. Be sure to know what you do. No checks at all here, this is the fast version to just set the "used" vertex and indices count, nothing more.
		/// </summary>
		internal void AddNumberOfUsedVerticesAndIndicesFast(int newVertices, int newIndices)
		{
			numberOfUsedVerticesInternal += newVertices;
			NumberOfUsedIndices += newIndices;
		}
		/// <summary>Resizes the indices by creating a new array. Note that you should keep this at a minimum.</summary>
		public void ResizeIndices(int newSize)
		{
			// An equal size is allowed and still reallocates. Only shrinking is refused, because
			// the copy loop below walks the old length.
			if (newSize < Indices.Length) { throw new ArgumentOutOfRangeException("newSize=" + newSize + " must be bigger than existing indices length=" + Indices.Length); }
			ushort[] newArray = new ushort[newSize];
			for (int i = 0; i < Indices.Length; i++)//copy the previous array to keep the data
			{
				newArray[i] = Indices[i];
			}
			Indices = newArray;
		}

		/// <summary>Use this to get the hash code for the indices.
		/// Note that you might want to call GetVerticesHashCode too to get the complete hash code for the mesh geometry used.</summary>
		public int GetIndicesHashCode()
		{
			// The hash is seeded with the count, so index lists with the same entries but
			// different lengths hash differently. unchecked lets the multiply wrap around instead
			// of throwing.
			int hash = NumberOfUsedIndices;

			unchecked
			{
				for (int i = 0; i < NumberOfUsedIndices; i++)
				{
					hash *= 65537;//made up prime, (hash) * 65537 + ...
					hash ^= Indices[i];
				}
			}
			return hash;
		}
		/// <summary>Uses the vertices to calculate the hash code.</summary>
		public int GetVerticesHashCode()
		{
			// GetBuffer can be larger than the used part. Only the bytes of the used vertices are
			// hashed, so reserved space does not change the result.
			byte[] bytes = stream.GetBuffer();
			if (bytes == null || bytes.Length == 0) { return 0; }
			int length = NumberOfUsedVertices * VertexDataLengthInBytes;

			int hash = length;

			unchecked
			{
				for (int i = 0; i < length; i++)
				{
					hash *= 257;//made up prime, (hash) * 257 + ...
					hash ^= bytes[i];
				}
			}
			return hash;
		}

		/// <summary>Resets the vertices and indices count for dynamic data like lines. It doesn't erase the data unless new data is put in, so it's really fast</summary>
		public void ResetUsedVerticesAndIndices()
		{
			// Only the counters and the stream position are reset. Old vertex and index data stays
			// in place and is overwritten by later writes.
			numberOfUsedVerticesInternal = 0;
			stream.Seek(0, SeekOrigin.Begin);
			NumberOfUsedIndices = 0;
			HasDataChanged = false;
		}

		#region SetVertexData
		/// <summary>Sets up a position and UV on the target vertex</summary>
		public void SetVertexData(int vertexIndex, Vector position, Point uv)
		{
			SetVertexData(vertexIndex, position, uv, Color.White, Vector.Zero, Vector.Zero);
		}
		public void SetVertexData(int vertexIndex, Vector position, Point uv, Color color, Vector normal, Vector tangent)
		{
			SetVertexData(vertexIndex, position, uv, color, normal, tangent, Point.Zero, Point.Zero);
		}
		/// <summary>Sets up what kind of data for a vertex at the target vertexIndex: If this data is used with normal mapping, animations (bones) or if it's just a regularly object.</summary>
		public void SetVertexData(int vertexIndex, Vector position, Point uv, Color color, Vector normal, Vector tangent, Point skinWeights, Point skinIndices)
		{
			// This checks against the reserved capacity, not the used count, so slots can be
			// filled before they are marked as used.
			if (vertexIndex < 0 || vertexIndex >= MaxNumberOfVertices) { throw new IndexOutOfRangeException("vertexIndex=" + vertexIndex + " is invalid, we only have " + MaxNumberOfVertices + " vertices!"); }
			//start at the correct position in the array on where the vertex target is - which is a byte array.
			stream.Seek(vertexIndex * VertexDataLengthInBytes, SeekOrigin.Begin);
			//now directly go over the vertex format data in order of the types, like pos, pos, tangent, tangent, tangent, uv, uv
			for (int i = 0; i < Format.Elements.Length; i++)
			{
				// The elements are written in the order of the format, so each write follows the
				// previous one and matches the element offsets. Any type that is not handled
				// throws rather than leaving the vertex half written.
				switch (Format.Elements[i].Type)
				{
					case VertexElementType.Position2D:
					// The bone flag is passed to each vector element, so the same element can
					// store its data differently when bones are present. Loading must pass the
					// same flag.
					case VertexElementType.Position3D: Format.Elements[i].SaveData(writer, position, (Bones.Length > 0)); break;
					case VertexElementType.Normal: Format.Elements[i].SaveData(writer, normal, (Bones.Length > 0)); break;
					case VertexElementType.Tangent: Format.Elements[i].SaveData(writer, tangent, (Bones.Length > 0)); break;
					// The binormal is not passed in. It is derived here from the tangent and the
					// normal.
					case VertexElementType.Binormal: Format.Elements[i].SaveData(writer, Vector.Cross(tangent, normal), (Bones.Length > 0)); break;
					case VertexElementType.Color: Format.Elements[i].SaveData(writer, color); break;
					case VertexElementType.TextureUV:
					case VertexElementType.LightMapUV:
					case VertexElementType.ExtraUV: Format.Elements[i].SaveData(writer, uv); break;
					// The normal is mapped from the range -1..1 into 0..1. For example, (0,0,1)
					// becomes (0.5,0.5,1).
					case VertexElementType.TextureUVW: Format.Elements[i].SaveData(writer, (normal + Vector.One) / 2, (Bones.Length > 0)); break;
					case VertexElementType.SkinIndices: Format.Elements[i].SaveData(writer, skinIndices); break;
					case VertexElementType.SkinWeights: Format.Elements[i].SaveData(writer, skinWeights); break;
					default: throw new NotSupportedException("Invalid vertex type for SetVertexData with color: " + Format.Elements[i].Type);
				}
			}
		}

		/// <summary>
		/// Sets the skin shader data for the animations in the shader.
		/// </summary>
		public void SetSkinData(int vertexIndex, Point skinIndices, Point skinWeights)
		{
			if (vertexIndex < 0 || vertexIndex >= MaxNumberOfVertices) { throw new IndexOutOfRangeException("vertexIndex=" + vertexIndex + " is invalid, we only have " + MaxNumberOfVertices + " vertices!"); }
			//start at the correct position in the array on where the vertex target is - which is a byte array.
			stream.Seek(vertexIndex * VertexDataLengthInBytes, SeekOrigin.Begin);
			//now directly go over the vertex format data in order of the types, like pos, pos, tangent, tangent, tangent, uv, uv
			for (int i = 0; i < Format.Elements.Length; i++)
			{
				switch (Format.Elements[i].Type)
				{
					case VertexElementType.SkinIndices: Format.Elements[i].SaveData(writer, skinIndices); break;
					case VertexElementType.SkinWeights: Format.Elements[i].SaveData(writer, skinWeights); break;
                    // Elements that are not skin data are skipped by their size. This keeps the
                    // stream aligned so the skin elements land at their offsets.
                    default: stream.Position += Format.Elements[i].Size; break;//just forward the stream, do not anything
                }
			}
		}
		#endregion

		#region Getting Data
		/// <summary>Returns the position of a certain vertex - prefers 3D position, then falls back to 2D, else returns an empty position.</summary>
		public Vector GetPosition(int vertexIndex)
		{
			// A read outside the used range logs a warning and returns zero instead of throwing,
			// so bounding volume code never faults here.
			if (vertexIndex >= NumberOfUsedVertices || vertexIndex < 0)
			{
				Log.Warning("The vertex '" + vertexIndex + "' can't be accessed because the geometry data '" + Name + "' has only '" + NumberOfUsedVertices + "' used vertices.");
				return Vector.Zero;
			}
			// A 3D position is preferred. A 2D position is only used when the format has no 3D
			// position.
			int positionIndex = Format.GetElementIndex(VertexElementType.Position3D);
			if (positionIndex == -1)
			{
				positionIndex = Format.GetElementIndex(VertexElementType.Position2D);
			}
			if (positionIndex == -1)
			{
				Log.Warning("The GeometryData '" + Name + "' has no positions, can only return an empty position.");
				return Vector.Zero;
			}
			var element = Format.Elements[positionIndex];

			// The byte offset is the vertex slot plus the element offset. For example, vertex 3
			// with a 20-byte stride and an element offset of 12 seeks to byte 72.
			stream.Seek((vertexIndex * VertexDataLengthInBytes) + element.Offset, SeekOrigin.Begin);
			return element.LoadData(reader, (Bones.Length > 0));
		}

		/// <summary>Returns the normal of a certain vertex - if we have any normals, else returns an empty position.</summary>
		public Vector GetNormal(int vertexIndex)
		{
			if (vertexIndex >= NumberOfUsedVertices || vertexIndex < 0)
			{
				Log.Warning("The vertex '" + vertexIndex + "' can't be accessed because the geometry data '" + Name + "' has only '" + NumberOfUsedVertices + "' used vertices.");
				return Vector.Zero;
			}
			int normalIndex = Format.GetElementIndex(VertexElementType.Normal);
			if (normalIndex == -1)
			{
				Log.Warning("The GeometryData '" + Name + "' has no normals, can only return an empty normal.");
				return Vector.Zero;
			}
			var element = Format.Elements[normalIndex];

			stream.Seek((vertexIndex * VertexDataLengthInBytes) + element.Offset, SeekOrigin.Begin);
			return element.LoadData(reader, (Bones.Length > 0));
		}

		/// <summary>Returns the tangent of a certain vertex - if we have any tangents, else returns an empty position.</summary>
		public Vector GetTangent(int vertexIndex)
		{
			if (vertexIndex >= NumberOfUsedVertices || vertexIndex < 0)
			{
				Log.Warning("The vertex '" + vertexIndex + "' can't be accessed because the geometry data '" + Name + "' has only '" + NumberOfUsedVertices + "' vertices.");
				return Vector.Zero;
			}
			int tangentIndex = Format.GetElementIndex(VertexElementType.Tangent);
			if (tangentIndex == -1)
			{
				Log.Warning("The GeometryData '" + Name + "' has no tangents, can only return an empty tangent.");
				return Vector.Zero;
			}
			var element = Format.Elements[tangentIndex];

			stream.Seek((vertexIndex * VertexDataLengthInBytes) + element.Offset, SeekOrigin.Begin);
			return element.LoadData(reader, (Bones.Length > 0));
		}

		/// <summary>Returns the UV of a certain vertex - if we have any texture UVs, else returns an empty point.</summary>
		public Point GetUV(int vertexIndex)
		{
			if (vertexIndex >= NumberOfUsedVertices || vertexIndex < 0)
			{
				Log.Warning("The vertex '" + vertexIndex + "' can't be accessed because the GeometryData '" + Name + "' has only '" + NumberOfUsedVertices + "' vertices.");
				return Point.Zero;
			}
			int uvIndex = Format.GetElementIndex(VertexElementType.TextureUV);
			if (uvIndex == -1)
			{
				Log.Warning("The GeometryData '" + Name + "' has no TextureUVs, can only return an empty point.");
				return Point.Zero;
			}
			var element = Format.Elements[uvIndex];

			stream.Seek((vertexIndex * VertexDataLengthInBytes) + element.Offset, SeekOrigin.Begin);
			return element.LoadData(reader, (Bones.Length > 0)).ToPoint();
		}
		#endregion

		#region Use/Begin/End Reader
		/// <summary>Calling this function resets the geometry to start using its reader fresh.
		/// Please only call this function if you are sure what you do.</summary>
		public void BeginUseReader()
		{
			stream.Seek(0, SeekOrigin.Begin);
		}
		#endregion

		#region Save/Load
		public void Save(BinaryWriter dataWriter)
		{
			// The save layout is version, name, used vertex count, format, stride, byte length,
			// vertex bytes, index count, index bytes and bones. LoadContentVersion1 and Load read
			// it back in exactly this order.
			dataWriter.Write(VersionNumber);
			dataWriter.Write(Name);
			dataWriter.Write(NumberOfUsedVertices);//mark down how many vertices were used for this object
			Format.Save(dataWriter);
			dataWriter.Write(VertexDataLengthInBytes);

			byte[] buffer = stream.GetBuffer();
			int length = VertexDataLengthInBytes * NumberOfUsedVertices;
			dataWriter.Write(length);
			// Only the used vertex bytes are written. Reserved but unused capacity is not saved.
			dataWriter.Write(buffer, 0, length);

			//indices
			dataWriter.Write(NumberOfUsedIndices);
			// Each ushort index takes 2 bytes. BlockCopy copies the raw index memory into the byte
			// buffer.
			buffer = new byte[NumberOfUsedIndices * 2];
			System.Buffer.BlockCopy(Indices, 0, buffer, 0, buffer.Length);
			dataWriter.Write(buffer);
			
			dataWriter.Write(Bones.Length);//bone length
			foreach (BoneData data in Bones) { data.Save(dataWriter); }
		}
		public void Load(BinaryReader dataReader)
		{
			int version = dataReader.ReadInt32();
			switch (version)
			{
				case 1:
					LoadContentVersion1(dataReader);
					break;
				case 2:
					LoadContentVersion1(dataReader);
					// Version 2 is the version 1 layout followed by the bone list. Version 1 files
					// keep the default empty bone array.
					Bones = new BoneData[dataReader.ReadInt32()];//bone length
					for (int i = 0; i < Bones.Length; i++) { Bones[i] = new BoneData(dataReader); }
					break;
				// An unknown version only warns, so Name, Format and the stream stay unset. The
				// constructor's Name.Contains call depends on Name having been read.
				default: Content.WarnInvalidVersion(GetType().Name, GeometryData.VersionNumber, version); break;
			}
		}

		private void LoadContentVersion1(BinaryReader dataReader)
		{
			Name = dataReader.ReadString();
			numberOfUsedVerticesInternal = dataReader.ReadInt32();
			// After loading, the capacity equals the used count, so no spare vertex slots exist.
			MaxNumberOfVertices = NumberOfUsedVertices;
			Format = new VertexFormat(dataReader);
			VertexDataLengthInBytes = dataReader.ReadInt32();
			int length = dataReader.ReadInt32();//read how many bytes we need for this vertex format data
			// A length that does not match is only logged. The stream is sized from the stored
			// length, not from vertex count times stride.
			if (length != MaxNumberOfVertices * VertexDataLengthInBytes)
			{
				Log.Warning("There seems to be something wrong with the length of the vertex data! We should have '" + MaxNumberOfVertices + "' vertices with each '" + VertexDataLengthInBytes + "' bytes of data. This is in total '" + (MaxNumberOfVertices * VertexDataLengthInBytes) + "' bytes, but instead we got '" + length + "' from the reader?");
			}
			stream = new MemoryStream(length);//the max number of used bytes
			stream.SetLength(stream.Capacity);
			writer = new BinaryWriter(stream);
			reader = new BinaryReader(stream);
			dataReader.Read(stream.GetBuffer(), 0, length);

			int numberOfIndices = dataReader.ReadInt32();
			Indices = new ushort[numberOfIndices];
			byte[] indicesHolder = new byte[numberOfIndices * 2];

			//check hom many indices we really got? it needs to be 2x times numberOfIndices, else print out a warning!
			int count = dataReader.Read(indicesHolder, 0, indicesHolder.Length);
			if (count != indicesHolder.Length)
			{
				Log.Warning("Loading all indices was not possible, the reader did not provide us with enough data, we only got " + (count / 2) + " indices instead of the total " + numberOfIndices);
			}

			System.Buffer.BlockCopy(indicesHolder, 0, Indices, 0, indicesHolder.Length);
			// Every loaded index counts as used, and loaded data is always treated as static and
			// not as line data.
			NumberOfUsedIndices = Indices.Length;//at this point all indices are valid!
			IsStatic = true;
			IsLineData = false;
		}
		#endregion

		public void SwitchToStaticData(string newName)
		{
			Name = newName;
			IsStatic = true;
			// The capacity shrinks to the used count, but the stream keeps its byte length. Bounds
			// checks on SetVertexData then reject the spare slots.
			MaxNumberOfVertices = NumberOfUsedVertices;
		}

		private void ModifyVertexPosition(int vertexIndex, Vector positionOffset)
		{
			stream.Seek(vertexIndex * VertexDataLengthInBytes, SeekOrigin.Begin);
			// Element 0 is read as the position, so this relies on the format listing the position
			// first.
			Vector position = Format.Elements[0].LoadData(reader, (Bones.Length > 0));//the position is always first!
			position += positionOffset;
			// Reading advanced the stream, so it seeks back to overwrite the same bytes.
			stream.Seek(vertexIndex * VertexDataLengthInBytes, SeekOrigin.Begin);
			Format.Elements[0].SaveData(writer, position, (Bones.Length > 0));
		}

		/// <summary>Use this to add a static mesh to this mesh, this is useful to combine multiple static meshes which use the same materials (combine those first, then combine the positions so we can reduce draw calls even more for the same material).</summary>
		public void AddMeshGeometry(GeometryData otherMeshGeometrySharingMaterial, Vector positionOffset)
		{
			// Only a static source with vertices can be merged, and only into a dynamic target, as
			// the checks below enforce. The formats and strides must match so the raw bytes can be
			// copied unchanged.
			if (otherMeshGeometrySharingMaterial == null || otherMeshGeometrySharingMaterial.IsStatic == false || otherMeshGeometrySharingMaterial.NumberOfUsedVertices == 0)
			{
				Log.Warning("Invalid argument for otherMeshGeometrySharingMaterial (" + (otherMeshGeometrySharingMaterial == null ? "is null" : "is static=" + otherMeshGeometrySharingMaterial.IsStatic + ", number of vertices=" + otherMeshGeometrySharingMaterial.NumberOfUsedVertices) + "), it needs to be a valid static mesh with vertices. Skipping.");
				return;
			}
			if (IsStatic == true)
			{
				Log.Warning("Cannot add geometry to a static mesh, please create a dynamic mesh instead (can be switched to static later once we added all meshes). Skipping this geometry.");
				return;
			}
			if (Format != otherMeshGeometrySharingMaterial.Format || VertexDataLengthInBytes != otherMeshGeometrySharingMaterial.VertexDataLengthInBytes)
			{
				Log.Warning("The geometry vertex format needs to be the same in order to add the geometry data=" + otherMeshGeometrySharingMaterial.Name + ". Our vertex format=" + Format?.ToString() + ", otherMeshGeometrySharingMaterial.Format=" + otherMeshGeometrySharingMaterial.Format?.ToString() + ". Skipping this geometry.");
				return;
			}
			// A large offset is only warned about. The merge still goes ahead.
			if (positionOffset.Length > VertexElement.MaxCompressedVertexDistance)
			{
				Log.Warning("The position offset=" + positionOffset + " is too big for adding this mesh=" + otherMeshGeometrySharingMaterial + ", the maximum vertex distance for compressed vertices is=" + VertexElement.MaxCompressedVertexDistance);
			}

			//Add this mesh geometry (but we need the count for the old and offset to write the data properly)
			int previousVertexCount = NumberOfUsedVertices;
			int previousIndicesCount = NumberOfUsedIndices;

			//Adding vertices here:
			int numberOfVertices = otherMeshGeometrySharingMaterial.NumberOfUsedVertices;
			byte[] buffer = otherMeshGeometrySharingMaterial.stream.GetBuffer();
			int length = VertexDataLengthInBytes * otherMeshGeometrySharingMaterial.NumberOfUsedVertices;
			// The raw vertex bytes are appended right after the current used vertices.
			// MemoryStream.Write extends the stream if it runs past the current length.
			stream.Seek(VertexDataLengthInBytes * previousVertexCount, SeekOrigin.Begin);
			stream.Write(buffer, 0, length);
			numberOfUsedVerticesInternal += numberOfVertices; //NumberOfUsedVertices of the other was not changed, we can still use it to loop through the indices.
			// The offset is applied to the copied vertices, so the source mesh keeps its positions.
			for (int i = 0; i < numberOfVertices; i++)
			{
				ModifyVertexPosition(previousVertexCount + i, positionOffset);
			}

			//Indices here:
			AddNumberOfUsedIndices(otherMeshGeometrySharingMaterial.NumberOfUsedIndices);
			for (int i = 0; i < otherMeshGeometrySharingMaterial.NumberOfUsedIndices; i++)
			{
				// Source indices are rebased by the previous vertex count. For example, with 24
				// existing vertices, source index 3 becomes 27. The ushort cast limits this to
				// 65535.
				Indices[previousIndicesCount + i] = (ushort)(previousVertexCount + otherMeshGeometrySharingMaterial.Indices[i]);
			}
		}

		public override string ToString()
		{
			return "GeometryData: " + Name + ", IsStatic=" + IsStatic + ", Vertices=" + NumberOfUsedVertices + ", Indices=" + NumberOfUsedIndices;
		}

		#region Precreated Meshes
		/// <summary>
		/// Default cube geometry data: A box with a size of 1 in each direction, standing on the ground (z from 0 to 1).
		/// </summary>
		public static GeometryData DefaultCube { get { if (defaultCubeMesh == null) { defaultCubeMesh = CreateBox(VertexFormat.Position3DTextured, 1); }; return defaultCubeMesh; } }
		/// <summary>
		/// This creates a quad geometry (two triangles making up a rectangle). It's a plane with a width/height in the x/y plane, with the normal pointing along Z, and you can use the textures.
		/// </summary>
		public static GeometryData CreatePlane(VertexFormat vertexFormat, float setWidth, float setHeight)
		{
			return CreatePlane(vertexFormat, setWidth, setHeight, Color.White);
		}
		/// <summary>
		/// This creates a quad geometry (two triangles making up a rectangle). It's a plane with a width/height in the x/y plane, with the normal pointing along Z, and you can use the textures.
		/// </summary>
		public static GeometryData CreatePlane(VertexFormat vertexFormat, float setWidth, float setHeight, Color setColor)
		{
			// The plane is centred on the origin. Vertices 0 to 3 are top-left, top-right,
			// bottom-left and bottom-right, with UV v growing downward.
			float w = setWidth / 2, h = setHeight / 2, z = 0;
			GeometryData data = new GeometryData("<GeneratedPlane(" + setWidth + "x" + setHeight + ")>", 4, vertexFormat, 6, true, false);

			Vector normal = new Vector(0, 0, 1);
			Vector tangent = new Vector(1, 0, 0);
			data.SetVertexData(0, new Vector(-w, h, z), new Point(0.0f, 0.0f), setColor, normal, tangent);
			data.SetVertexData(1, new Vector(w, h, z), new Point(1.0f, 0.0f), setColor, normal, tangent);
			data.SetVertexData(2, new Vector(-w, -h, z), new Point(0.0f, 1.0f), setColor, normal, tangent);
			data.SetVertexData(3, new Vector(w, -h, z), new Point(1.0f, 1.0f), setColor, normal, tangent);

			//upper left triangle
			data.Indices[0] = 0;
			data.Indices[1] = 2;
			data.Indices[2] = 1;

			//lower right triangle
			data.Indices[3] = 2;
			data.Indices[4] = 3;
			data.Indices[5] = 1;
			return data;
		}

		/// <summary>
		/// This creates geometry (with triangles) making up a rectangle. It's a plane with a width/height and an amount of segments - which means this chunk can be a landscape and can morph later on.
		/// </summary>
		public static GeometryData CreateSegmentedPlane(VertexFormat vertexFormat, float setWidth, float setHeight, int segments)
		{
			return CreateSegmentedPlane(vertexFormat, setWidth, setHeight, segments, Color.White);
		}
		/// <summary>
		/// This creates geometry (with triangles) making up a rectangle. It's a plane with a width/height and an amount of segments - which means this chunk can be a landscape and can morph later on.
		/// </summary>
		public static GeometryData CreateSegmentedPlane(VertexFormat vertexFormat, float setWidth, float setHeight, int segments, Color setColor)
		{
			if (segments < 1) { throw new InvalidOperationException("You need at least one segment for CreateSegmentedPlane!"); }
			float w = setWidth / 2, h = setHeight / 2, z = 0;
			//segments = The amount of segments in each direction. Has to be at least one.
			// One segment is one quad: 4 vertices, 2 triangles, 6 indices.
			int numberOfTriangles = segments * segments;
			int numberSegmentVertices = (segments + 1);
			int vertexCount = numberSegmentVertices * numberSegmentVertices;
			GeometryData data = new GeometryData("<GeneratedSegmentedPlane(" + setWidth + "x" + setHeight + ")>", vertexCount, vertexFormat, 6 * numberOfTriangles, true, false);

			//set up the vertices
			Vector normal = new Vector(0, 0, 1);
			Vector tangent = new Vector(1, 0, 0);
			int currentIndex = 0;
			for (int y_index = 0; y_index < (segments + 1); y_index++)//first loop is for one row of vertices
			{
				for (int x_index = 0; x_index < (segments + 1); x_index++)//second loop is for the vertices in a row, we need one more than segments, because we go from quad to their vertices
				{
					float u = ((float)x_index) / segments;
					float v = ((float)y_index) / segments;
					// u and v run from 0 to 1 across the grid. The position goes from -w to +w in
					// x and from +h down to -h in y.
					data.SetVertexData(currentIndex++, new Vector(-w + u * setWidth, h - v * setHeight, z), new Point(u, v), setColor, normal, tangent);
				}
			}
			//set up the indices
			int currentIndices = 0;
			for (int y_index = 0; y_index < segments; y_index++)//first loop is for one row of segments, down = ylines
			{
				for (int x_index = 0; x_index < segments; x_index++)//second loop is for each individual segment, right = xlines
				{
					// Vertex (x, y) has index x + y * (segments + 1). Each quad is split into two
					// triangles with the same winding as CreatePlane.
					data.Indices[currentIndices++] = (ushort)((x_index) + (y_index * numberSegmentVertices));
					data.Indices[currentIndices++] = (ushort)((x_index) + ((y_index + 1) * numberSegmentVertices));
					data.Indices[currentIndices++] = (ushort)((x_index + 1) + ((y_index) * numberSegmentVertices));

					data.Indices[currentIndices++] = (ushort)((x_index) + ((y_index + 1) * numberSegmentVertices));
					data.Indices[currentIndices++] = (ushort)((x_index + 1) + ((y_index + 1) * numberSegmentVertices));
					data.Indices[currentIndices++] = (ushort)((x_index + 1) + ((y_index) * numberSegmentVertices));
				}
			}
			return data;
		}

		/// <summary>
		/// Creates a box with the same size in width, depth and height.
		/// </summary>
		public static GeometryData CreateBox(VertexFormat vertexFormat, float size)
		{
			return CreateBox(vertexFormat, size, size, size);
		}
		/// <summary>
		/// Creates a box with the given width, depth and height, standing on the ground.
		/// Uses 24 vertices (4 per face, so every face has its own normals and uvs) and 36 indices (12 triangles).
		/// </summary>
		public static GeometryData CreateBox(VertexFormat vertexFormat, float width, float depth, float height)
		{
			return CreateBox(vertexFormat, width, depth, height, "<GeneratedBox(" + width + ", " + depth + ", " + height + ")>", height / 2.0f, Color.White);
		}
		/// <summary>
		/// Creates a box with the given width, depth and height. The top is at height / 2 + heightOffset, the bottom at height / 2 - heightOffset.
		/// Uses 24 vertices (4 per face, so every face has its own normals and uvs) and 36 indices (12 triangles).
		/// </summary>
		public static GeometryData CreateBox(VertexFormat vertexFormat, float width, float depth, float height, string meshName, float heightOffset, Color setColor)
		{
			// The top is at height/2 + heightOffset and the bottom at height/2 - heightOffset.
			// With the default offset of height/2, the box runs from z=0 to z=height.
			float w = width / 2f, d = depth / 2f, h = height / 2f + heightOffset, hu = height / 2f - heightOffset;
			GeometryData data = new GeometryData(meshName, 24, vertexFormat, 36, true, false);

			Vector normal = new Vector(0, -1, 0);
			Vector tangent = new Vector(1, 0, 0);
			//front face
			data.SetVertexData(0, new Vector(-w, -d, h), new Point(0.0f, 0.0f), setColor, normal, tangent);
			data.SetVertexData(1, new Vector(w, -d, h), new Point(1.0f, 0.0f), setColor, normal, tangent);
			data.SetVertexData(2, new Vector(-w, -d, hu), new Point(0.0f, 1.0f), setColor, normal, tangent);
			data.SetVertexData(3, new Vector(w, -d, hu), new Point(1.0f, 1.0f), setColor, normal, tangent);

			//back face
			normal = new Vector(0, 1, 0);
			tangent = new Vector(-1, 0, 0);
			data.SetVertexData(4, new Vector(w, d, h), new Point(0.0f, 0.0f), setColor, normal, tangent);
			data.SetVertexData(5, new Vector(-w, d, h), new Point(1.0f, 0.0f), setColor, normal, tangent);
			data.SetVertexData(6, new Vector(w, d, hu), new Point(0.0f, 1.0f), setColor, normal, tangent);
			data.SetVertexData(7, new Vector(-w, d, hu), new Point(1.0f, 1.0f), setColor, normal, tangent);

			//left face
			normal = new Vector(-1, 0, 0);
			tangent = new Vector(0, -1, 0);
			data.SetVertexData(8, new Vector(-w, d, h), new Point(0.0f, 0.0f), setColor, normal, tangent);
			data.SetVertexData(9, new Vector(-w, -d, h), new Point(1.0f, 0.0f), setColor, normal, tangent);
			data.SetVertexData(10, new Vector(-w, d, hu), new Point(0.0f, 1.0f), setColor, normal, tangent);
			data.SetVertexData(11, new Vector(-w, -d, hu), new Point(1.0f, 1.0f), setColor, normal, tangent);

			//right face
			normal = new Vector(1, 0, 0);
			tangent = new Vector(0, 1, 0);
			data.SetVertexData(12, new Vector(w, -d, h), new Point(0.0f, 0.0f), setColor, normal, tangent);
			data.SetVertexData(13, new Vector(w, d, h), new Point(1.0f, 0.0f), setColor, normal, tangent);
			data.SetVertexData(14, new Vector(w, -d, hu), new Point(0.0f, 1.0f), setColor, normal, tangent);
			data.SetVertexData(15, new Vector(w, d, hu), new Point(1.0f, 1.0f), setColor, normal, tangent);

			//top face
			normal = new Vector(0, 0, 1);
			tangent = new Vector(1, 0, 0);
			data.SetVertexData(16, new Vector(-w, d, h), new Point(0.0f, 0.0f), setColor, normal, tangent);
			data.SetVertexData(17, new Vector(w, d, h), new Point(1.0f, 0.0f), setColor, normal, tangent);
			data.SetVertexData(18, new Vector(-w, -d, h), new Point(0.0f, 1.0f), setColor, normal, tangent);
			data.SetVertexData(19, new Vector(w, -d, h), new Point(1.0f, 1.0f), setColor, normal, tangent);

			//bottom face
			normal = new Vector(0, 0, -1);
			tangent = new Vector(-1, 0, 0);
			data.SetVertexData(20, new Vector(w, d, hu), new Point(0.0f, 0.0f), setColor, normal, tangent);
			data.SetVertexData(21, new Vector(-w, d, hu), new Point(1.0f, 0.0f), setColor, normal, tangent);
			data.SetVertexData(22, new Vector(w, -d, hu), new Point(0.0f, 1.0f), setColor, normal, tangent);
			data.SetVertexData(23, new Vector(-w, -d, hu), new Point(1.0f, 1.0f), setColor, normal, tangent);

			// The index array is replaced with a fixed 36-entry list. The two triangles of each
			// face follow the same pattern as the plane.
			data.Indices = new ushort[36] {
				0, 2, 1,	2, 3, 1,
				4, 6, 5,	6, 7, 5,
				8, 10, 9,	10, 11, 9,
				12, 14, 13,	14, 15, 13,
				16, 18, 17,	18, 19, 17,
				20, 22, 21,	22, 23, 21 };
			return data;
		}

        /// <summary>
        /// Creates a cube centered at the origin from 8 shared vertices, only the positions are given.
        /// </summary>
        public static GeometryData CreateCube(VertexFormat vertexFormat, float width, float depth, float height)
        {
            return CreateCube(vertexFormat, width, depth, height, "<GeneratedBox(" + width + ", " + depth + ", " + height + ")>", height / 2.0f, Color.White);
        }
        /// <summary>
        /// Creates a cube centered at the origin from 8 shared vertices, only the positions are given.
        /// </summary>
        public static GeometryData CreateCube(VertexFormat vertexFormat, float width, float depth, float height, string meshName, float heightOffset, Color setColor)
        {
            // heightOffset and setColor are not used, and the cube spans -height/2 to +height/2.
            float w = width / 2f, d = depth / 2f, h = height / 2f, hu = height / 2f;
            GeometryData data = new GeometryData(meshName, 8, vertexFormat, 36, true, false);
            data.SetVertexData(0, new Vector(-w, -d, h), Point.Zero);
            data.SetVertexData(1, new Vector(w, -d, h), Point.Zero);
            data.SetVertexData(2, new Vector(-w, -d, -hu), Point.Zero);
            data.SetVertexData(3, new Vector(w, -d, -hu), Point.Zero);
            data.SetVertexData(4, new Vector(w, d, h), Point.Zero);
            data.SetVertexData(5, new Vector(-w, d, h), Point.Zero);
            data.SetVertexData(6, new Vector(w, d, -hu), Point.Zero);
            data.SetVertexData(7, new Vector(-w, d, -hu), Point.Zero);
            data.Indices = new ushort[36] {
                0, 1, 2, 2, 1, 3,
                4, 5, 6, 6, 5, 7,
                5, 0, 7, 7, 0, 2,
                1, 4, 3, 3, 4, 6,
                5, 4, 0, 0, 4, 1,
                6, 7, 3, 3, 7, 2  };
            return data;
        }

		/// <summary>
		/// This creates a sphere with the amount of polygons depending on the radius. The uv's are automatically calculated, and the tangents and normals too.
		/// </summary>
		public static GeometryData CreateSphere(VertexFormat vertexFormat, float radius, Color setColor)
		{
			// The detail grows with the square root of the radius, is clamped to 6..32 and is
			// rounded down to a multiple of 3. For example, radius 1 gives 6, radius 4 gives 12
			// and radius 2 gives 8, which rounds down to 6.
			int detail = (int)(MathHelper.Sqrt(radius) * 6);
			detail = MathHelper.Clamp(detail, 6, 32);
			detail = detail / 3 * 3;

			// Larger diameters require more detail in the horizontal direction.
			int tessellation = detail;
			// For example, detail 6 gives 6 rows of 13 vertices, 78 vertices in all, and 6 * 5 *
			// 13 = 390 indices.
			int height = detail * 2 + 1;

			GeometryData data = new GeometryData("<GeneratedSphere(" + radius + ")>", (tessellation * height), vertexFormat, 6 * (tessellation - 1) * height, true, false);
			for (int i = 0; i < tessellation; i++)
			{
				float latitude = (i * 180.0f / (float)(tessellation - 1)) - 90.0f;
				float dy = MathHelper.Sin(latitude);
				float dxz = MathHelper.Cos(latitude);

				for (int j = 0; j < height; j++)
				{
					// The last column repeats the first angle, so the UV u coordinate reaches
					// exactly 1 at the seam.
					float longitude = j * 360.0f / (float)(height - 1);

					float dx = MathHelper.Cos(longitude) * dxz;
					float dz = MathHelper.Sin(longitude) * dxz;

					Vector normal = new Vector(dx, dy, dz);
					data.SetVertexData(i * height + j, normal * radius, new Point((float)j / (float)(height - 1), (float)i / (float)(tessellation - 1)), setColor, normal, Vector.Cross(normal, Vector.UnitZ));
				}
			}

			int currentIndex = 0;
			for (int i = 0; i < tessellation - 1; i++)
			{
				for (int j = 0; j < height; j++)
				{
					int nextI = i + 1;
					// The modulo wraps the last column back to column 0.
					int nextJ = (j + 1) % height;

					data.Indices[currentIndex++] = (ushort)((i * height) + j);
					data.Indices[currentIndex++] = (ushort)((nextI * height) + j);
					data.Indices[currentIndex++] = (ushort)((i * height) + nextJ);

					data.Indices[currentIndex++] = (ushort)((i * height) + nextJ);
					data.Indices[currentIndex++] = (ushort)((nextI * height) + j);
					data.Indices[currentIndex++] = (ushort)((nextI * height) + nextJ);
				}
			}
			return data;
		}

		/// <summary>
		/// This creates a capsule along the Z axis with a fixed tessellation. The uv's and normals are automatically calculated.
		/// </summary>
		public static GeometryData CreateCapsule(VertexFormat vertexFormat, float diameter, float length, Color setColor)
		{
			// The capsule reserves 12 * 24 = 288 vertices, but writes only 1 + 11 * 24 + 1 = 266
			// of them. All slots still count as used because the data is static.
			int tessellation = 12;
			int verticalSegments = tessellation;
			int horizontalSegments = tessellation * 2;
			int numberOfVertices = verticalSegments * horizontalSegments;
			float radius = (diameter / 2f);
			GeometryData data = new GeometryData("<GeneratedCapsule(" + diameter + ")>", numberOfVertices, vertexFormat, 6 * numberOfVertices, true, false);

			// Start with a single vertex at the bottom of the capsule.
			data.SetVertexData(0, (-Vector.UnitZ * (radius)) + ((-Vector.UnitZ) * 0.5f * length), new Point(0.5f, 0), setColor, -Vector.UnitZ, Vector.Zero);//vertex 0

			// Create rings of vertices at progressively higher latitudes.
			int currentVertex = 1;
			for (int verticalSegment = 0; verticalSegment < verticalSegments - 1; verticalSegment++)
			{
				float latitude = ((verticalSegment + 1) *
								  MathHelper.Pi / verticalSegments) -
								  MathHelper.PiOver2;
				float dy = (float)Math.Sin(latitude);
				float dxz = (float)Math.Cos(latitude);
				bool topHalf = false;
				// The first half, we add the offset at the bottom to make it the circle at the bottom, the second half if we change to the top and we swap the offset.
				if (verticalSegment > ((verticalSegments - 2) / 2))
				{
					topHalf = true;
				}

				for (int horizontalSegment = 0; horizontalSegment < horizontalSegments; horizontalSegment++)
				{
					float longitude = horizontalSegment * MathHelper.TwoPi / horizontalSegments;
					float dx = (float)Math.Cos(longitude) * dxz;
					float dz = (float)Math.Sin(longitude) * dxz;
					// y and z are swapped compared with the sphere, so the capsule's axis is Z.
					Vector normal = new Vector(dx, dz, dy);
					Vector vertexPosition = normal * radius;
					if (topHalf == true)
					{
						vertexPosition += Vector.UnitZ * 0.5f * length;
					}
					else
					{
						vertexPosition += (-Vector.UnitZ) * 0.5f * length;
					}
					// The latitude runs from -Pi/2 to Pi/2, so v runs from 0 to 1 here, as at the
					// poles.
					Point uv = new Point(longitude / MathHelper.TwoPi, latitude / MathHelper.Pi + 0.5f);
					data.SetVertexData(currentVertex++, vertexPosition, uv, setColor, normal, Vector.Zero);
				}
			}
			// Finish with a single vertex at the top of the capsule.
			data.SetVertexData(currentVertex, Vector.UnitZ * (radius) + (Vector.UnitZ * 0.5f * length), new Point(0.5f, 1), setColor, Vector.UnitZ, Vector.Zero);//vertex currentVertex has the last index.

			// Create a fan connecting the bottom vertex to the bottom latitude ring.
			int currentIndex = 0;
			for (int i = 0; i < horizontalSegments; i++)
			{
				data.Indices[currentIndex++] = 0;
				// Vertex 1 + i is ring 0. The modulo closes the fan at the seam.
				data.Indices[currentIndex++] = (ushort)(1 + ((i + 1) % horizontalSegments));
				data.Indices[currentIndex++] = (ushort)(1 + i);
			}

			// Create triangle strips connecting the bottom latitude ring to the top latitude ring.
			for (int j = 0; j < verticalSegments - 2; j++)
			{
				for (int i = 0; i < horizontalSegments; i++)
				{
					int nextJ = j + 1;
					int nextI = (i + 1) % horizontalSegments;

					data.Indices[currentIndex++] = (ushort)(1 + (j * horizontalSegments) + i);
					data.Indices[currentIndex++] = (ushort)(1 + (j * horizontalSegments) + nextI);
					data.Indices[currentIndex++] = (ushort)(1 + (nextJ * horizontalSegments) + i);

					data.Indices[currentIndex++] = (ushort)(1 + (j * horizontalSegments) + nextI);
					data.Indices[currentIndex++] = (ushort)(1 + (nextJ * horizontalSegments) + nextI);
					data.Indices[currentIndex++] = (ushort)(1 + (nextJ * horizontalSegments) + i);
				}
			}

			// Create a fan connecting the top vertex to the top latitude ring.
			for (int i = 0; i < horizontalSegments; i++)
			{
				data.Indices[currentIndex++] = (ushort)(currentVertex);
				// The top fan walks the last ring backward from currentVertex - 1, so its winding
				// is mirrored compared with the bottom fan.
				data.Indices[currentIndex++] = (ushort)(currentVertex - 1 - ((i + 1) % horizontalSegments));
				data.Indices[currentIndex++] = (ushort)(currentVertex - 1 - i);
			}
			return data;
		}

		/// <summary>
		/// This creates a cylinder along the Z axis with a fixed tessellation, including both caps. The normals are calculated, uv's and tangents are left empty.
		/// </summary>
		public static GeometryData CreateCylinder(VertexFormat vertexFormat, float height, float radius, Color setColor)
		{
			int tessellation = 32;
			// The cylinder reserves 4 * 32 = 128 vertices: 64 for the side, which has two per
			// angle, and 32 for each cap.
			int numberOfVertices = 4 * tessellation;
			GeometryData data = new GeometryData("<GeneratedCapsule(" + radius + ")>", numberOfVertices, vertexFormat, 6 * (numberOfVertices), true, false);

			int verticesCount = 0;
			int indicesCount = 0;
			//The method only works when we split the height in two halves, one for the top, one for the bottom and then make the circles out of them.
			height = height / 2f;
			for (int i = 0; i < tessellation; i++)
			{
				Vector normal = GetCircleVector(i, tessellation);
				data.SetVertexData(verticesCount++, normal * radius + Vector.UnitZ * height, Point.Zero, setColor, normal, Vector.Zero);
				data.SetVertexData(verticesCount++, normal * radius + (-Vector.UnitZ) * height, Point.Zero, setColor, normal, Vector.Zero);
				// Even indices are the top ring and odd indices the bottom ring. The modulo by 64
				// wraps the last quad back to vertices 0 and 1.
				data.Indices[indicesCount++] = (ushort)((i * 2 + 2) % (tessellation * 2));
				data.Indices[indicesCount++] = (ushort)(i * 2);
				data.Indices[indicesCount++] = (ushort)(i * 2 + 1);
				data.Indices[indicesCount++] = (ushort)((i * 2 + 2) % (tessellation * 2));
				data.Indices[indicesCount++] = (ushort)(i * 2 + 1);
				data.Indices[indicesCount++] = (ushort)((i * 2 + 3) % (tessellation * 2));
			}

			CreateCap(data, verticesCount, indicesCount, tessellation, height, radius, -Vector.UnitZ, setColor);
			CreateCap(data, verticesCount + tessellation, indicesCount + 3 * (tessellation - 2), tessellation, height, radius, Vector.UnitZ, setColor);
			return data;
		}

		/// <summary>
		/// Used for cylinders only.
		/// </summary>
		static void CreateCap(GeometryData geometry, int currentVertex, int currentIndex, int tessellation, float height, float radius, Vector normal, Color setColor)
		{
			// Create cap indices.
			for (int i = 0; i < tessellation - 2; i++)
			{
				// The cap winding is reversed according to the normal's sign, so each cap faces
				// outward along its normal.
				if (normal.Z > 0)
				{
					geometry.Indices[currentIndex++] = (ushort)currentVertex;
					geometry.Indices[currentIndex++] = (ushort)(currentVertex + ((i + 1) % tessellation));
					geometry.Indices[currentIndex++] = (ushort)(currentVertex + ((i + 2) % tessellation));
				}
				else
				{
					geometry.Indices[currentIndex++] = (ushort)currentVertex;
					geometry.Indices[currentIndex++] = (ushort)(currentVertex + ((i + 2) % tessellation));
					geometry.Indices[currentIndex++] = (ushort)(currentVertex + ((i + 1) % tessellation));
				}
			}

			// Create cap vertices.
			for (int i = 0; i < tessellation; i++)
			{
				Vector normalPoint = GetCircleVector(i, tessellation);
				Vector position = normalPoint * radius + normal * height;
				geometry.SetVertexData(currentVertex++, position, Point.Zero, setColor, normal, Vector.Zero);
			}
		}

		// Helper computes a point on a unit circle, aligned to the x/y plane and centered on the origin.
		static Vector GetCircleVector(int i, int tessellation)
		{
			// Angles are evenly spaced in radians. For example, with a tessellation of 32 each
			// step is 2Pi/32.
			float angle = i * MathHelper.TwoPi / tessellation;

			float dx = (float)Math.Cos(angle);
			float dy = (float)Math.Sin(angle);

			return new Vector(dx, dy, 0);
		}
		#endregion
	}
}
