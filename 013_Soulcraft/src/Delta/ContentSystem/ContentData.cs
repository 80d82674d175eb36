using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Runtime;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Graphics;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;

namespace Delta.ContentSystem
{
	#region ContenData
	/// <summary>
	/// Data for a content instance of type ContentClass.
	/// </summary>
	[Preserve(AllMembers = true)]
	public sealed class ContentData
	{
		#region Fields
		public readonly string Name;
		public readonly ContentType Type;
		public readonly string Language;
		public readonly string LocalFilePath;
		public readonly string Project;

		internal readonly bool IsLanguageDependant;
		#endregion

		#region LoadContentData
		/// <summary>
		/// Parses one content meta XML file into a case-insensitive map from name to every entry
		/// with that name. Any failure is logged and the entries parsed so far are returned, so a
		/// broken file can leave a partial or empty dictionary.
		/// </summary>
		internal static Dictionary<string, List<ContentData>> LoadContentDataList(string localContentPath, string filePath)
		{
			// we must use a non case sensitive dictionary because of Image_1/image_1 differences
			Dictionary<string, List<ContentData>> dataDictionary = new Dictionary<string, List<ContentData>>(StringComparer.InvariantCultureIgnoreCase);

			try
			{
				// Load one content file
				XmlNode rootNode = XmlNode.LoadFile(System.IO.Path.Combine(localContentPath, filePath), false, true);
				foreach (XmlNode contentNode in rootNode.Children)
				{
					ContentData newContentData = new ContentData(contentNode);

					// Check if list exists for data name
					List<ContentData> dataList;
					if (!dataDictionary.TryGetValue(newContentData.Name, out dataList))
					{
						// Create list and add to dictionary
						dataList = new List<ContentData>();
						// Both the dictionary and the XML can hold "Image_1" and "image_1"; they
						// end up in the same list.
						dataDictionary.Add(newContentData.Name, dataList); 
					}

					// Check if we already got that name/type/language/project
					for (int dataIndex = 0; dataIndex < dataList.Count; dataIndex++)
					{
						ContentData data = dataList[dataIndex];
						// Name is compared case-sensitively here while the dictionary key is not,
						// so entries that differ only in letter case count as different and are
						// both kept.
						if (data.Name == newContentData.Name && data.Type == newContentData.Type && data.Language == newContentData.Language && data.Project == newContentData.Project)
						{
							// A later node with the same name, type, language and project replaces
							// the earlier one, so the last one in the file wins.
							dataList.RemoveAt(dataIndex);
							break;
						}
					}
					dataList.Add(newContentData);
				}
			}
			catch (Exception e)
			{	// Catch this exception here. 
				// This module should not crash because there are errors in the content meta xml files,
				// - some tools should be able to fix this.
				Log.Warning("Failed to LoadContentDataList " + filePath + ": " + e);
			}

			return dataDictionary;
		}

		/// <summary>
		/// Writes every entry of the mapper into one "Content" root node. Entries without a
		/// LocalFilePath, such as generated fallback data, are left out.
		/// </summary>
		internal static void SaveContentDataList(string filename, ContentMapper contentMapping)
		{
			try
			{
				// Write data to file
				XmlNode rootNode = new XmlNode("Content");
				foreach (List<ContentData> dataList in contentMapping)
				{
					for (int dataIndex = 0; dataIndex < dataList.Count; dataIndex++)
					{
						var cd = dataList[dataIndex];
						if (string.IsNullOrEmpty(cd.LocalFilePath))
							continue;
						cd.Save(rootNode);
					}
				}
				rootNode.Save(filename);
			}
			catch (Exception e)
			{	// Catch this exception here.  
				// This module should not crash because there are errors in the content meta xml files,
				// - some tools should be able to fix this.
				Log.Warning("Failed to SaveContentDataList " + filename + ": " + e);
			}
		}

		/// <summary>
		/// Image defaults are set here to the same values the XML constructor starts from, so
		/// entries built in code and entries that were loaded agree when the XML leaves an
		/// attribute out.
		/// </summary>
		internal ContentData(string setName, ContentType setType, string setLanguage, string setLocalFilePath, string setProject, bool setIsLanguageDependant,
			int setFileSize, DateTime setLastTimeUpdated)
		{
			Name = setName;
			Type = setType;
			Language = setLanguage;
			LocalFilePath = setLocalFilePath;
			Project = setProject;
			IsLanguageDependant = setIsLanguageDependant;
			FileSize = setFileSize;
			LastTimeUpdated = setLastTimeUpdated;
			// image
			UseFiltering = true;
			UV = Rectangle.One;
			InnerDrawArea = Rectangle.One;
			AnimationSpeed = 30f;
			PixelSize = Size.One;
		}

		/// <summary>
		/// Starts from the image defaults, then overwrites only the attributes that are present.
		/// Integers and booleans that fail to parse keep their default values; an unknown key only
		/// logs a warning.
		/// </summary>
		internal ContentData(XmlNode contentNode)
		{
			// image
			UseFiltering = true;
			UV = Rectangle.One;
			InnerDrawArea = Rectangle.One;
			AnimationSpeed = 30f;
			PixelSize = Size.One;

			var attributes = contentNode.GetAllAttributes();
			foreach (var key in attributes.Keys)
			{
				string value = attributes[key];
				switch (key)
				{
					case "Name":
						Name = value;
						break;
					case "Type":
						Type = value.ToEnum<ContentType>();
						break;
					case "Language":
						Language = value;
						break;
					case "LocalFilePath":
						LocalFilePath = value;
						break;
					case "Project":
						Project = value;
						break;
					case "IsLanguageDependant":
						bool.TryParse(value, out IsLanguageDependant);
						break;
					case "FileSize":
						if (int.TryParse(value, out var fileSize))
							FileSize = fileSize;
						break;
					case "LastTimeUpdated":
						LastTimeUpdated = value.GetDateFromString();
						break;
					case "PixelSize":
						PixelSize = Size.FromString(value);
						break;
					case "BlendMode":
						BlendMode = value.ToEnum<BlendMode>();
						break;
					case "UseFiltering":
						if (bool.TryParse(value, out var useFiltering))
							UseFiltering = useFiltering;
						break;
					case "UV":
						UV = Rectangle.FromCommaString(value);
						break;
					case "InnerDrawArea":
						InnerDrawArea = Rectangle.FromCommaString(value);
						break;
					case "NumberOfAnimatedImages":
						if (int.TryParse(value, out var numberOfAnimatedImages))
							NumberOfAnimatedImages = numberOfAnimatedImages;
						break;
					case "AnimationSpeed":
						// Parsed with the invariant culture to match how Save writes AnimationSpeed.
						if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out var animationSpeed))
							AnimationSpeed = animationSpeed;
						break;
					case "AnimationIndicesAndMs":
						AnimationIndicesAndMs = value.ConvertStringToIntArray();
						break;
					// font
					case "FontSize":
						if (int.TryParse(value, out var fontSize))
							FontSize = fontSize;
						break;
					case "FontStyle":
						if (int.TryParse(value, out var fontStyle))
							FontStyle = fontStyle;
						break;
					case "FontTracking":
						if (int.TryParse(value, out var fontTracking))
							FontTracking = fontTracking;
						break;
					// shader
					case "ShaderFlags":
						if (int.TryParse(value, out var shaderFlags))
							ShaderFlags = shaderFlags;
						break;
					// audio or video
					case "TimeLength":
						// Parsed with the invariant culture to match how Save writes TimeLength.
						if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out var timeLength))
							TimeLength = timeLength;
						break;
					
					default:
						Log.Warning("Found unsupported attribute " + key + " in contentNode: " + contentNode);
						break;
				}
			}
		}

		/// <summary>
		/// Only the values that differ from the defaults, or that apply to the type, are written,
		/// so the XML constructor fills the rest back in. IsLanguageDependant is written only when
		/// true and UseFiltering only when false.
		/// </summary>
		internal void Save(XmlNode rootNode)
		{
			XmlNode contentNode = rootNode.AddChild("ContentData");
			contentNode.AddAttribute("Name", Name);
			contentNode.AddAttribute("Type", Type.ToString());
			contentNode.AddAttribute("Language", Language);
			contentNode.AddAttribute("LocalFilePath", LocalFilePath);
			contentNode.AddAttribute("Project", Project);
			if (IsLanguageDependant)
				contentNode.AddAttribute("IsLanguageDependant", IsLanguageDependant.ToString());
			contentNode.AddAttribute("FileSize", FileSize.ToString());
			contentNode.AddAttribute("LastTimeUpdated", LastTimeUpdated.GetIsoDateTime());

			if (Type == ContentType.Image)
			{
				// Image layout values are written only when both PixelSize and UV are non-zero.
				// Otherwise they are dropped and come back as the constructor defaults on load.
				if (!PixelSize.IsZero)
				{
					if (!UV.IsZero)
					{
						contentNode.AddAttribute("PixelSize", PixelSize.ToCommaString());
						contentNode.AddAttribute("BlendMode", BlendMode.ToString());
						if (!UseFiltering)
							contentNode.AddAttribute("UseFiltering", UseFiltering.ToString());
						contentNode.AddAttribute("UV", UV.ToCommaString());
						if (InnerDrawArea != Rectangle.One)
							contentNode.AddAttribute("InnerDrawArea", InnerDrawArea.ToCommaString());
					}
				}
				// Animation values are written only for more than one frame, so a single image
				// falls back to an AnimationSpeed of 30 on load.
				if (NumberOfAnimatedImages > 1)
				{
					contentNode.AddAttribute("NumberOfAnimatedImages", NumberOfAnimatedImages.ToString());
					contentNode.AddAttribute("AnimationSpeed", AnimationSpeed.ToString(CultureInfo.InvariantCulture));
					contentNode.AddAttribute("AnimationIndicesAndMs", AnimationIndicesAndMs.WriteArrayData(", "));
				}
			}
			// Font values are keyed on FontSize rather than on Type, so a FontSize of 0 or less
			// drops all three.
			if (FontSize > 0)
			{
				contentNode.AddAttribute("FontSize", FontSize.ToString());
				contentNode.AddAttribute("FontStyle", FontStyle.ToString());
				contentNode.AddAttribute("FontTracking", FontTracking.ToString());
			}
			if (Type == ContentType.Shader)
			{
				contentNode.AddAttribute("ShaderFlags", ShaderFlags.ToString());
			}
			// TimeLength is only written when it is positive; zero or negative values are not
			// saved.
			if (TimeLength > 0)
			{
				contentNode.AddAttribute("TimeLength", TimeLength.ToString(CultureInfo.InvariantCulture));
			}
		}
		#endregion

		#region Properties
		#region Common
		public bool FailedToLoad
		{	// Some of the data may be missing
			get;
			internal set;
		}

		public DateTime LastTimeUpdated
		{	// When the asset has been last changed
			get;
			private set;
		}

		public int FileSize
		{	// Size of c++ memoy usage
			get;
			private set;
		} 
		#endregion

		#region Image
		public Size PixelSize
		{
			// Width and Height of the source data to load (if bigger, it is resized).
			// This means if an image with 128*128 is requested and PixelSize.Width and PixelSize.Height are 64, the image data is cut to 64*64!
			get;
			private set;
		}

		public BlendMode BlendMode
		{	// How the source data is blended onto the backbuffer
			get;
			private set;
		}

		public bool UseFiltering
		{	// true for bilinear filtering when drawing this content texture
			get;
			private set;
		}

		public Rectangle UV
		{	// Which part of the texture should be used, values from 0 to 1. The rectangle is big enough to draw the content class completely.
			get;
			private set;
		}

		public Rectangle InnerDrawArea
		{	// The inner part of the content draw area. If this rect size is smaller than 1,1, y-scale or x-scale is sometimes zero. It should default to 1,1.
			get;
			private set;
		}

		public int NumberOfAnimatedImages
		{	// How many different images are in this image
			get;
			private set;
		}

		public float AnimationSpeed
		{	// The animation speed is frames per second image
			get;
			private set;
		}

		public int[] AnimationIndicesAndMs
		{	// Animation pattern. [0,...,NumberOfAnimatedImages[ index + time in ms per frame (this is optional).
			get;
			private set;
		} 
		#endregion

		#region Font
		public int FontSize
		{
			get;
			private set;
		}

		public int FontStyle
		{
			get;
			private set;
		}

		public int FontTracking
		{
			get;
			private set;
		}
		#endregion

		#region Shader
		public int ShaderFlags
		{	// according to Native.Shader.flags
			get;
			private set;
		} 
		#endregion

		#region Media (Audio and Video)
		public float TimeLength
		{
			get;
			private set;
		} 
		#endregion
		#endregion
		#region Functions
		/// <summary>
		/// Replaces all image metadata at once, so any field not meant to change has to be passed
		/// in again.
		/// </summary>
		public void SetImageMetaData(Size setPixelSize, BlendMode setBlendMode,
			bool setUseFiltering, Rectangle setUV, Rectangle setInnerDrawArea, int setNumberOfAnimatedImages, float setAnimationSpeed, int[] setAnimationIndicesAndMs)
		{
			PixelSize = setPixelSize;
			BlendMode = setBlendMode;
			UseFiltering = setUseFiltering;
			UV = setUV;
			InnerDrawArea = setInnerDrawArea;
			NumberOfAnimatedImages = setNumberOfAnimatedImages;
			AnimationSpeed = setAnimationSpeed;
			AnimationIndicesAndMs = setAnimationIndicesAndMs;
		}
		public void SetFontMetaData(int setFontSize, int setFontStyle, int setFontTracking)
		{
			FontSize = setFontSize;
			FontStyle = setFontStyle;
			FontTracking = setFontTracking;
		}
		public void SetShaderMetaData(int setShaderFlags)
		{
			ShaderFlags = setShaderFlags;
		}
		public void SetMediaMetaData(float setTimeLength)
		{
			TimeLength = setTimeLength;
		}

		#region ToString
		public override string ToString()
		{
			return "ContentData Name=" + Name + ", FailedToLoad=" + FailedToLoad +
				", Type=" + Type + ", Language=" + Language + ", LocalFilePath=" + LocalFilePath + ", Project=" + Project + ", FileSize=" + FileSize.WriteKbMbGbNumber() +
				", LastTimeUpdated=" + LastTimeUpdated + ", PixelSize=" + PixelSize + ", BlendMode=" + BlendMode + ", UV=" + UV + ", NumberOfAnimatedImages=" + NumberOfAnimatedImages;
		}
		#endregion
		#endregion
	}
	#endregion
}
