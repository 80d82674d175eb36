/*
 * Root shader feature that carries one diffuse texture name. It is exposed under the "DiffuseMap"
 * key and stored as a single string in its binary form.
 */
using System.IO;
using System.Collections.Generic;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.ShaderFeatures
{
	public class BasicShaderFeature : IShaderFeature, ISaveBinary
	{
		public ShaderFeatureFlags ShaderFeature
		{
			get { return ShaderFeatureFlags.Basic; }
		}

		public ShaderFeatureFlags RequiredShaderFeatures
		{
			// Basic lists itself as its own requirement, so it needs no other feature.
			get { return ShaderFeatureFlags.Basic; }
		}

		public Dictionary<string, object> Parameters
		{
			get
			{
				Dictionary<string, object> result = new Dictionary<string, object>();
				result.Add("DiffuseMap", DiffuseMap);
				return result;
			}
		}

		public string DiffuseMap = "";

		public BasicShaderFeature()
		{
		}

		public BasicShaderFeature(BinaryReader reader)
		{
			Load(reader);
		}

		/// <summary>
		/// BinaryWriter.Write(string) writes a length prefix, which lets Load's ReadString read the
		/// name back. An empty name round-trips as an empty string.
		/// </summary>
		public void Save(BinaryWriter writer)
		{
			writer.Write(DiffuseMap);
		}

		public void Load(BinaryReader reader)
		{
			DiffuseMap = reader.ReadString();
		}
	}
}
