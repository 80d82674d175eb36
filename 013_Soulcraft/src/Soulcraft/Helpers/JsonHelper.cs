/*
 * Turns a JSON string into an object of type T with DataContractJsonSerializer, and logs instead
 * of throwing when anything fails.
 */
using System;
using System.Text;

using System.Runtime.Serialization.Json;
using System.IO;

using Delta.Utilities.Helpers;


namespace Soulcraft.Helpers
{
	/// <summary>
	/// Helper class for handling json.
	/// </summary>
	public static class JsonHelper
	{
		/// <summary>
		/// Deserializes a json string.
		/// </summary>
		/// <typeparam name="T">Result type.</typeparam>
		/// <param name="jsonString">Json string.</param>
		/// <returns>Deserialized object.</returns>
		public static T Deserialize<T>(string jsonString)
		{
			T resultObject = default(T);
			try
			{
			using(var ms = new MemoryStream(Encoding.UTF8.GetBytes(jsonString)))
			{
				// Deserialize
				var ser = new DataContractJsonSerializer(typeof(T));
				resultObject = (T)ser.ReadObject(ms);
			}
			}
			catch(Exception e)
			{
				// Any failure ends here, including a null string or malformed JSON. The caller
				// gets default(T), which is the same value a JSON null would give.
				Log.Warning("JsonParseException: " + e.Message);
			}

			return resultObject;
		}
	}
}
