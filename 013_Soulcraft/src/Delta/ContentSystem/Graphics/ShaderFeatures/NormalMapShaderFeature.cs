/*
 * Describes the normal map feature, which lists DynamicDirectionalLighting rather than Basic as
 * its required feature and carries one texture name, exposed to shaders through Parameters and
 * stored as a length-prefixed string.
 */
using System.Collections.Generic;
using System.IO;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.ShaderFeatures
{
	public class NormalMapShaderFeature : IShaderFeature, ISaveBinary
	{
		public ShaderFeatureFlags ShaderFeature => ShaderFeatureFlags.NormalMap;
		public ShaderFeatureFlags RequiredShaderFeatures => ShaderFeatureFlags.DynamicDirectionalLighting;

		public Dictionary<string, object> Parameters => new Dictionary<string, object>
		{
			{"NormalMap", NormalMap}
		};

		public string NormalMap = "";

		public NormalMapShaderFeature()
		{
		}
		/// <summary>
		/// Reads the name at the reader's current position, so the stream must sit where Save wrote
		/// it.
		/// </summary>
		public NormalMapShaderFeature(BinaryReader reader)
		{
			Load(reader);
		}

		public void Save(BinaryWriter writer)
		{
			writer.Write(NormalMap);
		}

		public void Load(BinaryReader reader)
		{
			NormalMap = reader.ReadString();
		}
	}
}
