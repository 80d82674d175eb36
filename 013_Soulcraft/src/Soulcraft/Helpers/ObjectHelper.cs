/*
 * Serialises multiplayer data objects to a binary stream with enough type information to rebuild
 * them, and links network objects by id. Each INetworkData is written as its full type name plus
 * assembly name, followed by whatever the object writes about itself. On reading, the name is
 * resolved to a type, a fresh instance is created by reflection, and the object reads its own
 * payload. Lists are an Int32 count followed by their elements. References to INetworkObject
 * travel as Int32 network ids. Reading a reference resolves nothing; it hands the ids and an
 * assignment callback to MultiplayerSystem's ObjectManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Soulcraft.Multiplayer;
using Soulcraft.Multiplayer.Messages;

using Delta.Utilities.Helpers;


namespace Soulcraft.Helpers
{
	/// <summary>
	/// Helper class for object handling.
	/// </summary>
	public static class ObjectHelper
	{
		/// <summary>
		/// Returns the full name of a type
		/// </summary>
		/// <param name="data">Object for which the name is required.</param>
		/// <returns>Full type name.</returns>
		public static string GetTypeName(object data)
		{
			Type dataType = data.GetType();
			// Produces "Namespace.Type,AssemblyName" with no version or key, a form that
			// Type.GetType can resolve in CreateInstance.
			return dataType.FullName + "," + dataType.Assembly.GetName().Name;
		}

		/// <summary>
		/// Creates an object instance from a type name.
		/// </summary>
		/// <typeparam name="T">Return type.</typeparam>
		/// <param name="typeName">Full type name.</param>
		/// <returns>Object instance.</returns>
		public static T CreateInstance<T>(string typeName)
		{
			// find the type using the type name
			Type type = Type.GetType(typeName);

			// verify that the type was found
			if(type == null)
			{
				// An unknown name is logged and gives default(T), which is null for reference and
				// interface types.
				Log.Warning("CreateObject: Could not find type: " + typeName); 
				return default(T);
			}

			// verify that the type matches the requested type
			if(!typeof(T).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
			{
				// The type must be concrete and assignable to T, so abstract types, interfaces and
				// unrelated types are rejected before Activator is asked to build them. Activator
				// then needs a public parameterless constructor.
				Log.Warning("CreateObject: Type is not a valid " + typeof(T).Name + ": " + typeName);
				return default(T);
			}

			// create and return the object
			return (T) Activator.CreateInstance(type);
		}

		/// <summary>
		/// Writes a network data object to a stream.
		/// </summary>
		/// <param name="writer">Output stream.</param>
		/// <param name="networkData">Network data.</param>
		public static void WriteToStream(System.IO.BinaryWriter writer, ReadWriteMode mode, INetworkData networkData)
		{
			// Write type name
			writer.Write(GetTypeName(networkData));

			// Pass control to the object to write itself
			networkData.WriteToStream(writer, mode);
		}

		/// <summary>
		/// Reads a network data object from a stream.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="reader"></param>
		/// <returns></returns>
		public static T ReadFromStream<T>(System.IO.BinaryReader reader, ReadWriteMode mode)
			where T : INetworkData
		{
			// Read name
			string typeName = reader.ReadString();

			// Create object
			INetworkData networkData = CreateInstance<INetworkData>(typeName);

			// Pass control to the object to read itself
			networkData.ReadFromStream(reader, mode);

			// Return data
			return (T)networkData;
		}

		/// <summary>
		/// Writes a list of network data objects to a stream.
		/// </summary>
		/// <param name="writer">Output stream.</param>
		/// <param name="networkData">Network data.</param>
		public static void ListToStream<T>(System.IO.BinaryWriter writer, ReadWriteMode mode, IList<T> dataList)
			where T: INetworkData
		{
			// Get number of elements
			int numberOfElements = dataList.Count;

			// Write number of elements to the stream
			writer.Write(numberOfElements);

			// Each element is written with its own type name. A list may therefore mix different
			// INetworkData implementations, and each one is rebuilt as its own type.
			foreach(T networkData in dataList)
			{
				// Pass control to the object to write itself
				WriteToStream(writer, mode, networkData);
			}
		}

		/// <summary>
		/// Reads a list of network data objects from a stream.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="reader"></param>
		/// <returns></returns>
		public static IList<T> ListFromStream<T>(System.IO.BinaryReader reader, ReadWriteMode mode)
			where T : INetworkData
		{
			// Read number of elements
			int numberOfElements = reader.ReadInt32();

			// This mirrors ListToStream: the Int32 count comes first, then that many
			// ReadFromStream calls. Each call consumes a type name and its payload, and the same
			// mode is passed to every element.
			IList<T> networkDataList = new List<T>();

			// A count of 0 yields an empty list. Elements are added in stream order.
			for(int i = 0; i < numberOfElements; i++)
			{
				// Load object
				T item = ReadFromStream<T>(reader, mode);

				// Add it to the list
				networkDataList.Add(item);
			}
			return networkDataList;
		}


		#region Reference lists
		// References

		/// <summary>
		/// Writes the reference of a network object to a stream.
		/// </summary>
		/// <typeparam name="T">Network object type.</typeparam>
		/// <param name="writer">Output stream.</param>
		/// <param name="networkObject">Network object.</param>
		public static void ReferenceToStream<T>(System.IO.BinaryWriter writer, ReadWriteMode mode, T networkObject)
			where T : INetworkObject
		{
			// Register network object
			MultiplayerSystem.Instance.ObjectManager.Register(networkObject);

			// Write network Id
			writer.Write(networkObject.NetworkId);
		}

		/// <summary>
		/// Reads the reference of a network object from the stream.
		/// </summary>
		/// <typeparam name="T">Network object type.</typeparam>
		/// <param name="reader">Input stream.</param>
		/// <param name="assignCallback">Reference callback.</param>
		public static void ReferenceFromStream<T>(System.IO.BinaryReader reader, ReadWriteMode mode, AssignReferenceCallback<T> assignCallback)
			where T : INetworkObject
		{
			// Read network Id
			int networkId = reader.ReadInt32();

			// Add callback
			MultiplayerSystem.Instance.ObjectManager.AddAssignReferenceCallback<T>(new AssignReferenceContainer<T>(networkId, assignCallback));
		}

		/// <summary>
		/// Writes a network object reference list to a stream.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="writer"></param>
		/// <param name="objectList"></param>
		public static void ReferenceListToStream<T>(System.IO.BinaryWriter writer, ReadWriteMode mode, IList<T> objectList)
			where T : INetworkObject
		{
			// Get number of elements
			int numberOfElements = objectList.Count;

			// Write number of elements to the stream
			writer.Write(numberOfElements);

			// The cast binds each call to ReferenceToStream<INetworkObject>. Every object is
			// registered with the ObjectManager as a side effect and written as its NetworkId.
			foreach(T networkObject in objectList)
			{
				// Save the object reference
				ReferenceToStream(writer, mode, (INetworkObject)networkObject);
			}
		}

		/// <summary>
		/// Reads a network object reference list from a stream.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="reader"></param>
		/// <param name="objectList"></param>
		public static void ReferenceListFromStream<T>(System.IO.BinaryReader reader, ReadWriteMode mode, AssignReferenceListCallback<T> assignCallback)
			where T : INetworkObject
		{
			// Read number of elements
			int numberOfElements = reader.ReadInt32();

			// Ids are collected in stream order into one list. They are handed over as a single
			// container, rather than one callback per id as ReferenceFromStream does.
			IList<int> objectIdList = new List<int>();

			for(int i = 0; i < numberOfElements; i++)
			{
				// Read object
				objectIdList.Add(reader.ReadInt32());
			}

			// The callback is not invoked here. The ids and callback are queued with the shared
			// ObjectManager instead.
			MultiplayerSystem.Instance.ObjectManager.AddAssignReferenceListCallback(new AssignReferenceListContainer<T>(objectIdList, assignCallback));
		}
		#endregion
	}
}
