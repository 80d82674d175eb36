using System;
using System.IO;
using Android.Runtime;
using BralaVan.Dynamic;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem
{
	/// <summary>
	/// Content stored in a binary file of its own format (meshes, shaders, levels). The bytes of
	/// the file are the native data, every content using the file fills itself from them through
	/// Load(Stream).
	/// </summary>
	[Preserve(AllMembers = true)]
	public abstract class BinaryContent : Content
	{
		protected BinaryContent(string setName, ContentType setType, bool setLoadInRun)
			: base(setName, setType, setLoadInRun)
		{
		}

		public abstract void Load(Stream stream);

		protected override object LoadData(string filename)
		{
			using (Stream stream = FileHelper.OpenFileAsStream(filename, useAssetManager: true))
			using (var memoryStream = new MemoryStream())
			{
				stream.CopyTo(memoryStream);
				return memoryStream.ToArray();
			}
		}

		protected override void UpdateData(object nativeData)
		{
			var fileData = nativeData as byte[];
			if (fileData != null)
				Load(new MemoryStream(fileData));
		}

		/// <summary>
		/// A missing file leaves the content empty.
		/// </summary>
		protected override object LoadFallbackData()
		{
			return null;
		}

		/// <summary>
		/// Writes the type of the object and its saved bytes, so LoadObject can create it again.
		/// </summary>
		public static void SaveObject(BinaryWriter writer, ISaveByteData objectToSave)
		{
			writer.Write(objectToSave.GetType().AssemblyQualifiedName);
			byte[] savedData = objectToSave.Save();
			writer.Write(savedData.Length);
			writer.Write(savedData);
		}

		/// <summary>
		/// Creates an object written by SaveObject and loads its bytes into it.
		/// </summary>
		public static T LoadObject<T>(BinaryReader reader) where T : class
		{
			Type type = System.Type.GetType(reader.ReadString(), true);
			byte[] savedData = reader.ReadBytes(reader.ReadInt32());
			var loadedObject = (ISaveByteData)Factory.CreateInstance(type);
			loadedObject.Load(savedData);
			return loadedObject as T;
		}
	}
}
