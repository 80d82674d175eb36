/*
 * Describes the light map feature, which lists Basic as its required feature and carries one
 * texture name that shaders see through Parameters and that round-trips through a binary stream.
 */
using System.Collections.Generic;
using System.IO;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.ShaderFeatures
{
	public class LightMapShaderFeature : IShaderFeature, ISaveBinary
	{
		public ShaderFeatureFlags ShaderFeature => ShaderFeatureFlags.LightMap;
		public ShaderFeatureFlags RequiredShaderFeatures => ShaderFeatureFlags.Basic;

		/// <summary>
		/// Built anew on each read, so editing the returned dictionary never changes LightMap.
		/// </summary>
		public Dictionary<string, object> Parameters => new Dictionary<string, object>
		{
			{"LightMap", LightMap}
		};

		public string LightMap ="";

		public LightMapShaderFeature()
		{
		}
		public LightMapShaderFeature(BinaryReader reader)
		{
			Load(reader);
		}

		public void Save(BinaryWriter writer)
		{
			writer.Write(LightMap);
		}

		public void Load(BinaryReader reader)
		{
			LightMap = reader.ReadString();
		}
	}
}
