/*
 * Marks the post-screen color adjust feature, which lists Basic as its required feature and has no
 * settings: Parameters is empty and Save and Load write and read nothing, so the reader
 * constructor consumes no bytes.
 */
using System.Collections.Generic;
using System.IO;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.ShaderFeatures
{
	public class PostScreenColorAdjustFeature : IShaderFeature, ISaveBinary
	{
		public ShaderFeatureFlags ShaderFeature => ShaderFeatureFlags.PostScreenColorAdjust;
		public ShaderFeatureFlags RequiredShaderFeatures => ShaderFeatureFlags.Basic;

		public Dictionary<string, object> Parameters => new Dictionary<string, object>();

		public PostScreenColorAdjustFeature()
		{
		}
		public PostScreenColorAdjustFeature(BinaryReader reader)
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
