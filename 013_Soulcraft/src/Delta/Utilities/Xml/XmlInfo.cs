using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Delta.Utilities.Helpers;

namespace Delta.Utilities.Xml
{
	/// <summary>
	/// Carries one load or save of IXmlSavable objects: the file's format version and mode,
	/// which are kept on the root node, the identifiers that references between objects use,
	/// and the callbacks that run once everything was loaded or saved (LoadSaveFinished).
	/// Each object node gets a "Type" attribute with its class, so lists of base classes load
	/// back as the classes that were saved.
	/// </summary>
	public class XmlInfo
	{
		#region Constants
		private const string VersionAttribute = "Version";
		private const string ModeAttribute = "LoadSaveMode";
		private const string TypeAttribute = "Type";
		private const string IdentifierAttribute = "Id";
		private const string ReferenceAttribute = "Reference";
		private const string ReferenceKeyword = "Reference";
		#endregion

		#region Public
		/// <summary>
		/// Format version of the file: the one written when saving, the one found on the root
		/// node (0 when missing) when loading.
		/// </summary>
		public int Version { get; private set; }

		public LoadSaveMode Mode { get; private set; }
		#endregion

		#region Private
		private readonly Dictionary<int, IXmlSavable> loadedObjects = new Dictionary<int, IXmlSavable>();
		private readonly List<Action<XmlInfo>> finishedCallbacks = new List<Action<XmlInfo>>();
		private int nextIdentifier = 1;
		private static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();
		#endregion

		#region Constructors
		/// <summary>
		/// For saving: writes version and mode onto the root node.
		/// </summary>
		public XmlInfo(XmlNode rootNode, int setVersion, LoadSaveMode setMode)
		{
			Version = setVersion;
			Mode = setMode;
			rootNode.AddAttribute(VersionAttribute, setVersion.ToString(CultureInfo.InvariantCulture));
			rootNode.AddAttribute(ModeAttribute, setMode.ToString());
		}

		/// <summary>
		/// For loading: reads version and mode from the node or the closest parent that has them.
		/// </summary>
		public XmlInfo(XmlNode node)
		{
			for (XmlNode current = node; current != null; current = current.Parent)
			{
				string version = current.GetAttribute(VersionAttribute, false);
				if (version.Length > 0)
				{
					Version = int.Parse(version, CultureInfo.InvariantCulture);
					string mode = current.GetAttribute(ModeAttribute, false);
					if (mode.Length > 0)
					{
						Mode = (LoadSaveMode)Enum.Parse(typeof(LoadSaveMode), mode);
					}
					break;
				}
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// True when the file was written with at least this version, i.e. it holds what that
		/// version added.
		/// </summary>
		public bool CheckVersion(int minimumVersion)
		{
			return Version >= minimumVersion;
		}

		/// <summary>
		/// True when the file's version lies between both numbers, both included.
		/// </summary>
		public bool CheckVersion(int minimumVersion, int maximumVersion)
		{
			return Version >= minimumVersion && Version <= maximumVersion;
		}

		/// <summary>
		/// Adds the node for an object: named keyword, with its class and, when the object asks
		/// for one, a new identifier that references to it are written with.
		/// </summary>
		public XmlNode SaveToXml<T>(XmlNode parentNode, string keyword, T savable)
			where T : IXmlSavable
		{
			XmlNode node = parentNode.AddChild(keyword);
			node.AddAttribute(TypeAttribute, savable.GetType().FullName);
			if (savable.GetIdentifier(true) != -1)
			{
				int identifier = nextIdentifier++;
				savable.SetIdentifier(identifier);
				node.AddAttribute(IdentifierAttribute, identifier.ToString(CultureInfo.InvariantCulture));
			}
			return node;
		}

		/// <summary>
		/// Creates the object of the class the node names (T when it names none), remembers its
		/// identifier and lets it load itself. A class that can not be made gives null.
		/// </summary>
		public T LoadFromXml<T>(XmlNode node)
			where T : IXmlSavable
		{
			Type type = typeof(T);
			string typeName = node.GetAttribute(TypeAttribute, false);
			if (typeName.Length > 0)
			{
				// Some objects keep a value of their own in "Type" (ProgressData its data type),
				// so a name that is no T is not taken as the class.
				Type namedType = FindType(typeName);
				if (namedType != null && typeof(T).IsAssignableFrom(namedType))
				{
					type = namedType;
				}
			}
			if (type.IsAbstract || type.IsInterface || !typeof(T).IsAssignableFrom(type))
			{
				Log.Warning("XmlInfo: can not create '" + typeName + "' for " + typeof(T).Name +
					" from node " + node.Name, false);
				return default(T);
			}
			T savable = (T)Activator.CreateInstance(type, true);
			string identifier = node.GetAttribute(IdentifierAttribute, false);
			if (identifier.Length > 0)
			{
				int id = int.Parse(identifier, CultureInfo.InvariantCulture);
				savable.SetIdentifier(id);
				loadedObjects[id] = savable;
			}
			savable.LoadFromXml(node, this);
			return savable;
		}

		/// <summary>
		/// Saves the items into a child node called name.
		/// </summary>
		public XmlNode ListToXml<T>(XmlNode node, string name, IList<T> list)
			where T : IXmlSavable
		{
			XmlNode listNode = node.AddChild(name);
			if (list != null)
			{
				foreach (T item in list)
				{
					item.SaveToXml(listNode, this);
				}
			}
			return listNode;
		}

		/// <summary>
		/// Loads the items of the child node called name; no such node gives an empty list.
		/// Items that can not be created are left out.
		/// </summary>
		public IList<T> ListFromXml<T>(XmlNode node, string name)
			where T : IXmlSavable
		{
			List<T> list = new List<T>();
			XmlNode listNode = node.GetChild(name, false);
			if (listNode != null)
			{
				foreach (XmlNode child in listNode.Children)
				{
					T item = LoadFromXml<T>(child);
					if (item != null)
					{
						list.Add(item);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Writes a child node called name that points at the object by its identifier. Call
		/// it from a finished callback, once the object got its identifier.
		/// </summary>
		public void ReferenceToXml<T>(XmlNode node, string name, T savable)
			where T : IXmlSavable
		{
			XmlNode referenceNode = node.AddChild(name);
			referenceNode.AddAttribute(ReferenceAttribute,
				savable.GetIdentifier(false).ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// The loaded object a node written by ReferenceToXml points at, or null.
		/// </summary>
		public T ReferenceFromXml<T>(XmlNode referenceNode)
			where T : class, IXmlSavable
		{
			string reference = referenceNode.GetAttribute(ReferenceAttribute, false);
			IXmlSavable savable;
			if (reference.Length == 0 ||
				!loadedObjects.TryGetValue(int.Parse(reference, CultureInfo.InvariantCulture), out savable))
			{
				return null;
			}
			return savable as T;
		}

		public void ReferenceListToXml<T>(XmlNode node, string name, IList<T> list)
			where T : IXmlSavable
		{
			XmlNode listNode = node.AddChild(name);
			if (list != null)
			{
				foreach (T item in list)
				{
					ReferenceToXml(listNode, ReferenceKeyword, item);
				}
			}
		}

		/// <summary>
		/// The loaded objects the child node called name points at; references to objects that
		/// were not loaded are left out.
		/// </summary>
		public IList<T> ReferenceListFromXml<T>(XmlNode node, string name)
			where T : class, IXmlSavable
		{
			List<T> list = new List<T>();
			XmlNode listNode = node.GetChild(name, false);
			if (listNode != null)
			{
				foreach (XmlNode child in listNode.Children)
				{
					T item = ReferenceFromXml<T>(child);
					if (item != null)
					{
						list.Add(item);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Runs the callback in LoadSaveFinished, when all objects and their identifiers exist.
		/// </summary>
		public void AddFinishedCallback(Action<XmlInfo> callback)
		{
			finishedCallbacks.Add(callback);
		}

		/// <summary>
		/// Runs the finished callbacks once, in the order they were added; callbacks added
		/// meanwhile run too.
		/// </summary>
		public void LoadSaveFinished()
		{
			for (int i = 0; i < finishedCallbacks.Count; i++)
			{
				finishedCallbacks[i](this);
			}
			finishedCallbacks.Clear();
		}

		/// <summary>
		/// Finds a class by its full name, or by its short name when no full name matches.
		/// </summary>
		private static Type FindType(string typeName)
		{
			lock (typesByName)
			{
				Type type;
				if (typesByName.TryGetValue(typeName, out type))
				{
					return type;
				}
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					type = assembly.GetType(typeName, false);
					if (type != null)
					{
						break;
					}
				}
				if (type == null)
				{
					foreach (Type candidate in typeof(XmlInfo).Assembly.GetTypes())
					{
						if (candidate.Name == typeName)
						{
							type = candidate;
							break;
						}
					}
				}
				typesByName[typeName] = type;
				return type;
			}
		}
		#endregion
	}
}
