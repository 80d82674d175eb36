/*
 * Marks the no-texturing feature, which lists Basic as its required feature and has no settings:
 * Parameters is empty and Save and Load move zero bytes, so streams stay at the same position.
 */
using System.Collections.Generic;
using System.IO;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.ShaderFeatures
{
	public class NoTexturingShaderFeature : IShaderFeature, ISaveBinary
	{
		public ShaderFeatureFlags ShaderFeature => ShaderFeatureFlags.NoTexturing;
		public ShaderFeatureFlags RequiredShaderFeatures => ShaderFeatureFlags.Basic;

		public Dictionary<string, object> Parameters => new Dictionary<string, object>();

		public NoTexturingShaderFeature()
		{
		}
		public NoTexturingShaderFeature(BinaryReader reader)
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
