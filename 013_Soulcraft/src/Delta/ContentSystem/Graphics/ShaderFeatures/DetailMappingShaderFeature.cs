/*
 * Adds a detail texture on top of the Basic feature. Its one string, DetailMap, is exposed in
 * Parameters under "DetailMap" and stored as a single length-prefixed string.
 */
using System.IO;
using System.Collections.Generic;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.ShaderFeatures
{
	public class DetailMappingShaderFeature : IShaderFeature, ISaveBinary
	{
		public ShaderFeatureFlags ShaderFeature
		{
			get { return ShaderFeatureFlags.DetailMapping; }
		}

		public ShaderFeatureFlags RequiredShaderFeatures
		{
			get { return ShaderFeatureFlags.Basic; }
		}

		public Dictionary<string, object> Parameters
		{
			get
			{
				Dictionary<string, object> result = new Dictionary<string, object>();
				result.Add("DetailMap", DetailMap);
				return result;
			}
		}

		public string DetailMap = "";

		public DetailMappingShaderFeature()
		{
		}

		public DetailMappingShaderFeature(BinaryReader reader)
		{
			Load(reader);
		}
		
		/// <summary>
		/// Writes only the detail map name. The layout has to match Load, which reads exactly one
		/// string.
		/// </summary>
		public void Save(BinaryWriter writer)
		{
			writer.Write(DetailMap);
		}

		public void Load(BinaryReader reader)
		{
			DetailMap = reader.ReadString();
		}
	}
}
