/*
 * Describes the specular map feature, which lists Specular as its required feature and carries one
 * texture name, exposed to shaders under the key SpecularMap and stored as a length-prefixed
 * string.
 */
using System.Collections.Generic;
using System.IO;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.ShaderFeatures
{
	public class SpecularMapShaderFeature : IShaderFeature, ISaveBinary
	{
		public ShaderFeatureFlags ShaderFeature => ShaderFeatureFlags.SpecularMap;
		public ShaderFeatureFlags RequiredShaderFeatures => ShaderFeatureFlags.Specular;

		/// <summary>
		/// Built anew on each read, so later changes to SpecularMap show up on the next access.
		/// </summary>
		public Dictionary<string, object> Parameters => new Dictionary<string, object>
		{
			{"SpecularMap", SpecularMap}
		};

		public string SpecularMap = "";

		public SpecularMapShaderFeature()
		{
		}
		public SpecularMapShaderFeature(BinaryReader reader)
		{
			Load(reader);
		}

		public void Save(BinaryWriter writer)
		{
			writer.Write(SpecularMap);
		}

		public void Load(BinaryReader reader)
		{
			SpecularMap = reader.ReadString();
		}
	}
}
