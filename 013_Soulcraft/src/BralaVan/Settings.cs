using System.Collections.Generic;
using System.Globalization;
using BralaVan.Dynamic;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;

namespace BralaVan
{
	/// <summary>
	/// Settings of the application, kept in Settings.xml in the base directory of this machine.
	/// Until that file was saved once, IsUncreated is true and the defaults from the "Settings"
	/// content fill in every value not set yet.
	/// </summary>
	public static class Settings
	{
		#region Optional
		/// <summary>
		/// Free name/value pairs the game stores along with the settings.
		/// </summary>
		public static class Optional
		{
			public static string Get(string name, string defaultValue)
			{
				string value;
				lock (optionalValues)
					return optionalValues.TryGetValue(name, out value) ? value : defaultValue;
			}

			public static void Set(string name, string value)
			{
				lock (optionalValues)
					optionalValues[name] = value;
			}
		}
		#endregion

		#region Debug
		/// <summary>
		/// Which modules the engine uses and which of them are switched on.
		/// </summary>
		public static class Debug
		{
			public static string GraphicModule
			{
				get
				{
					return GetValue("GraphicModule", "OpenGLES20");
				}
				set
				{
					SetValue("GraphicModule", value);
				}
			}

			public static string InputModule
			{
				get
				{
					return GetValue("InputModule", "MonoDroid");
				}
			}

			public static bool IsSoundEnabled
			{
				get
				{
					return GetBool("IsSoundEnabled", true);
				}
			}

			public static bool IsMusicEnabled
			{
				get
				{
					return GetBool("IsMusicEnabled", true);
				}
			}
		}
		#endregion

		#region Fields
		private const string OptionalNodeName = "Optional";

		private static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		private static readonly Dictionary<string, string> optionalValues = new Dictionary<string, string>();
		#endregion

		#region Events
		public static event RunDelegate LanguageChanged;
		#endregion

		#region Properties
		public static string FilePath
		{
			get
			{
				return DirectoryHelper.GetBaseDirectory() + "/Settings.xml";
			}
		}

		/// <summary>
		/// True until the settings were saved on this machine for the first time.
		/// </summary>
		public static bool IsUncreated { get; private set; }

		public static string Language
		{
			get
			{
				return GetValue("Language", "English");
			}
			set
			{
				if (value == Language)
					return;
				SetValue("Language", value);
				if (LanguageChanged != null)
					LanguageChanged();
			}
		}

		/// <summary>
		/// Pixel size the application renders in, set by the platform from the display.
		/// </summary>
		public static Size Resolution { get; set; }

		public static Size MaxResolution { get; set; }

		public static bool ClampResolution
		{
			get
			{
				return GetBool("ClampResolution", false);
			}
			set
			{
				SetValue("ClampResolution", value);
			}
		}

		public static bool UseDepthBuffer
		{
			get
			{
				return GetBool("UseDepthBuffer", true);
			}
		}

		public static PlatformDepthBuffer DepthBuffer
		{
			get
			{
				return GetValue("DepthBuffer", PlatformDepthBuffer.BitDepth16.ToString()).ToEnum<PlatformDepthBuffer>();
			}
		}

		/// <summary>
		/// Bits of the depth buffer, 16, 24 or 32, from the DepthBuffer flags.
		/// </summary>
		public static int DepthBufferSize
		{
			get
			{
				PlatformDepthBuffer depthBuffer = DepthBuffer;
				if ((depthBuffer & PlatformDepthBuffer.BitDepth32) != 0)
					return 32;
				return (depthBuffer & PlatformDepthBuffer.BitDepth24) != 0 ? 24 : 16;
			}
		}

		public static PlatformAntiAliasing AntiAliasing
		{
			get
			{
				return GetValue("AntiAliasing", PlatformAntiAliasing.None.ToString()).ToEnum<PlatformAntiAliasing>();
			}
		}

		/// <summary>
		/// Samples per pixel, the AALevel part of AntiAliasing.
		/// </summary>
		public static int AntiAliasingSamples
		{
			get
			{
				return (int)(AntiAliasing & PlatformAntiAliasing.AALevel);
			}
		}

		public static bool SupportsAdvancedShaderFeatures { get; set; }

		public static bool UseAdvancedShaderFeatures
		{
			get
			{
				return GetBool("UseAdvancedShaderFeatures", false);
			}
			set
			{
				SetValue("UseAdvancedShaderFeatures", value);
			}
		}

		public static bool UseRealtimeShadow
		{
			get
			{
				return GetBool("UseRealtimeShadow", true);
			}
			set
			{
				SetValue("UseRealtimeShadow", value);
			}
		}

		public static bool SupportsWebView { get; set; }
		#endregion

		#region Constructors
		static Settings()
		{
			SupportsWebView = true;
			IsUncreated = !FileHelper.Exists(FilePath);
			if (!IsUncreated)
				Read(XmlNode.LoadFile(FilePath), true);
		}
		#endregion

		#region Methods
		/// <summary>
		/// Fills in the defaults from the settings content for all values not set yet.
		/// </summary>
		public static void SetContentDefaults(XmlNode defaultSettings)
		{
			Read(defaultSettings, false);
		}

		/// <summary>
		/// Writes all values to Settings.xml.
		/// </summary>
		public static void Save()
		{
			var rootNode = new XmlNode("Settings");
			lock (values)
				foreach (KeyValuePair<string, string> pair in values)
					rootNode.AddChild(pair.Key, pair.Value);
			XmlNode optionalNode = rootNode.AddChild(OptionalNodeName);
			lock (optionalValues)
				foreach (KeyValuePair<string, string> pair in optionalValues)
					optionalNode.AddChild(pair.Key, pair.Value);
			if (rootNode.Save(FilePath))
				IsUncreated = false;
		}

		private static void Read(XmlNode rootNode, bool overwrite)
		{
			if (rootNode == null)
				return;
			foreach (XmlNode node in rootNode.Children)
			{
				bool isOptional = node.Name == OptionalNodeName;
				Dictionary<string, string> target = isOptional ? optionalValues : values;
				lock (target)
					foreach (XmlNode valueNode in isOptional ? node.Children : new[] { node })
						if (overwrite || !target.ContainsKey(valueNode.Name))
							target[valueNode.Name] = valueNode.Value;
			}
		}

		private static string GetValue(string name, string defaultValue)
		{
			string value;
			lock (values)
				return values.TryGetValue(name, out value) ? value : defaultValue;
		}

		private static bool GetBool(string name, bool defaultValue)
		{
			bool value;
			return bool.TryParse(GetValue(name, ""), out value) ? value : defaultValue;
		}

		private static void SetValue(string name, object value)
		{
			lock (values)
				values[name] = System.Convert.ToString(value, CultureInfo.InvariantCulture);
		}
		#endregion
	}
}
