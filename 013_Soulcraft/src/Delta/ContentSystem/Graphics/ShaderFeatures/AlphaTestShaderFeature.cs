/*
 * Describes the alpha-test shader feature, which depends on the Basic feature and has no
 * parameters. Save and Load write and read nothing, so its binary form is empty.
 */
using System.IO;
using System.Collections.Generic;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.ShaderFeatures
{
	public class AlphaTestShaderFeature : IShaderFeature, ISaveBinary
	{
		public ShaderFeatureFlags ShaderFeature
		{
			get { return ShaderFeatureFlags.AlphaTest; }
		}

		public ShaderFeatureFlags RequiredShaderFeatures
		{
			get { return ShaderFeatureFlags.Basic; }
		}

		public Dictionary<string, object> Parameters
		{
			get { return new Dictionary<string, object>(); }
		}

		public AlphaTestShaderFeature()
		{
		}

		/// <summary>
		/// Kept for symmetry with the other features. Load is empty, so this constructor reads no
		/// bytes from the reader.
		/// </summary>
		public AlphaTestShaderFeature(BinaryReader reader)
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
