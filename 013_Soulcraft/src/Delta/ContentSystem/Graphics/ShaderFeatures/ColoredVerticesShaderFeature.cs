/*
 * Marks the colored-vertices shader feature, which depends on Basic. It has no parameters, and its
 * Save and Load are empty, so it adds no bytes to a saved stream and reads none back.
 */
using System.IO;
using System.Collections.Generic;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.ShaderFeatures
{
	public class ColoredVerticesShaderFeature : IShaderFeature, ISaveBinary
	{
		public ShaderFeatureFlags ShaderFeature
		{
			get { return ShaderFeatureFlags.ColoredVertices; }
		}

		public ShaderFeatureFlags RequiredShaderFeatures
		{
			get { return ShaderFeatureFlags.Basic; }
		}

		public Dictionary<string, object> Parameters
		{
			get { return new Dictionary<string, object>(); }
		}

		public ColoredVerticesShaderFeature()
		{
		}

		public ColoredVerticesShaderFeature(BinaryReader reader)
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
