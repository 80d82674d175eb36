/*
 * Marks the vertex compression feature, which lists Basic as its required feature and has no
 * settings; Parameters is empty and Save and Load write and read nothing, leaving the stream
 * position unchanged.
 */
using System.Collections.Generic;
using System.IO;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.ShaderFeatures
{
	public class VertexCompressionShaderFeature : IShaderFeature, ISaveBinary
	{
		public ShaderFeatureFlags ShaderFeature => ShaderFeatureFlags.VertexCompression;
		public ShaderFeatureFlags RequiredShaderFeatures => ShaderFeatureFlags.Basic;

		public Dictionary<string, object> Parameters => new Dictionary<string, object>();

		public VertexCompressionShaderFeature()
		{
		}
		public VertexCompressionShaderFeature(BinaryReader reader)
		{
			Load(reader);
		}

		public void Save(BinaryWriter writer)
		{
		}

		public void Load(BinaryReader reader)
		{
		}
	}
}
