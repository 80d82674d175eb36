/*
 * Marks the shadow-map generation feature, which depends on NoTexturing rather than Basic. It has
 * no parameters, and its Save and Load write and read nothing.
 */
using System.IO;
using System.Collections.Generic;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.ShaderFeatures
{
	public class GenerateShadowMapShaderFeature : IShaderFeature, ISaveBinary
	{
		public ShaderFeatureFlags ShaderFeature
		{
			get { return ShaderFeatureFlags.GenerateShadowMap; }
		}

		/// <summary>
		/// This is the only feature here whose required feature is NoTexturing.
		/// </summary>
		public ShaderFeatureFlags RequiredShaderFeatures
		{
			get { return ShaderFeatureFlags.NoTexturing; }
		}

		public Dictionary<string, object> Parameters
		{
			get { return new Dictionary<string, object>(); }
		}

		public GenerateShadowMapShaderFeature()
		{
		}

		public GenerateShadowMapShaderFeature(BinaryReader reader)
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
