/*
 * Wraps a LINQ to XML element tree in XmlNode objects that mirror every element, each node holding
 * its element and an array of wrappers for its element children. Files are loaded as plain XML or,
 * picked by a 15-byte header, as one of two encrypted formats, and certain file names always take
 * the encrypted path. Snippets and new empty roots can be built too. Lookups walk the wrapper tree
 * depth first, matching names by local name. Values and attributes convert to simple types with a
 * fallback default. Save writes the owning XDocument, TripleDES-encrypted behind the same header
 * by default.
 */
using Android.Runtime;
using Delta.Utilities.Helpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Delta.Utilities.Xml
{	
	/// <summary>
	/// In memory representation of an XML file.
	/// </summary>
	public class XmlNode
	{		
		/// <summary>
		/// The wrapped element: every read and write goes to it, while Children is a separate array
		/// that only the constructors, AddChild and RemoveAllChildren keep in step with it.
		/// </summary>
		private XElement xNodeRoot;

		/// <summary>
		/// The name of this node.
		/// </summary>
		public string Name
		{
			get { return this.xNodeRoot.Name.LocalName; }
		}

		/// <summary>
		/// The value of this node.
		/// </summary>
		public string Value
		{
			// XElement.Value joins the text of all descendants, so a node with child elements
			// returns their text run together.
			get { return this.xNodeRoot.Value; }
			set
			{
				// XElement.SetValue rejects null, so null is stored as an empty string.
				this.xNodeRoot.SetValue( value ?? "" );
			}
		}

		/// <summary>
		/// The parent node of this node. Null for top level nodes.
		/// </summary>
		public XmlNode Parent { get; private set; }

		/// <summary>
		/// An array of the children of this node.
		/// </summary>
		public XmlNode[] Children { get; private set; }

		/// <summary>
		/// The full file path of this node to the xml file in the file system.
		/// </summary>
		public string FilePath 
		{
			get { return this.xNodeRoot.Document.BaseUri; }
		}

		/// <summary>
		/// When true, constructName puts names passed to AddChild into this node's namespace, and
		/// every child wrapper created here inherits the same flag.
		/// </summary>
		public bool WillChildInheritNamespace { get; set; }

		#region ConstructorStuff
		internal XmlNode( XElement setNodeRoot )
			: this( setNodeRoot, null ) {}

		internal XmlNode( XElement setNodeRoot, bool autoSetNamespaceOnChildren )
			: this( setNodeRoot, null, autoSetNamespaceOnChildren ) {}

		internal XmlNode( XElement setNodeRoot, XmlNode setParent )
			: this( setNodeRoot, setParent, false ) {}

		/// <summary>
		/// Wrapping one element recursively wraps all its descendant elements, so passing a
		/// document root builds the whole tree at once. Only element children are wrapped; text,
		/// comments and attributes stay reachable only through the XElement.
		/// </summary>
		internal XmlNode( XElement setNodeRoot, XmlNode setParent, bool autoSetNamespaceOnChildren )
		{
			this.WillChildInheritNamespace = autoSetNamespaceOnChildren;

			if( setNodeRoot == null )
			{
				throw new ArgumentNullException( "setNodeRoot" );
			}

			this.xNodeRoot = setNodeRoot;

			List<XElement> childNodes = new List<XElement>( this.xNodeRoot.Elements() );
			var childObjects = new List<XmlNode>();

			for( int i=0; i<childNodes.Count; i++ )
			{
				childObjects.Add( new XmlNode( childNodes[ i ], this, autoSetNamespaceOnChildren ) );
			}

			this.Children = childObjects.ToArray();
			this.Parent = setParent;
		}

		#region CreateEmptyFile
		/// <summary>
		/// The namespace is folded into a "{namespace}name" string, which the XElement name
		/// conversion parses back into a qualified name.
		/// </summary>
		public XmlNode( string setNamespace, string setRootName, bool createWithXmlHeader )
			: this( GetNamespaceName( setNamespace, setRootName ), createWithXmlHeader ) { }

		public XmlNode( XNamespace setNamespace, string setRootName, bool createWithXmlHeader )
			: this( GetNamespaceName( setNamespace, setRootName ), createWithXmlHeader ) { }

		/// <summary>
		/// An empty name becomes "Empty" with a warning. Spaces are stripped because XML names
		/// cannot hold them, so "My Root" becomes "MyRoot".
		/// </summary>
		public XmlNode( string setRootName, bool createWithXmlHeader )
		{
			if( string.IsNullOrEmpty( setRootName ) )
			{
				Log.Warning( "The DeltaXmlNode which should be created has no name.", false );
				setRootName = "Empty";
			}

			setRootName = setRootName.Replace( " ", "" );

			this.xNodeRoot = new XElement( setRootName );
			// The XDocument is not kept in a field; it is reached later through xNodeRoot.Document
			// by GetXmlText, Save and FilePath, so the root must belong to one. With the header,
			// the document carries a 1.0, utf-8, standalone declaration.
			if( createWithXmlHeader )
			{
				var xDoc = new XDocument( new XDeclaration( "1.0", "utf-8", "yes" ), this.xNodeRoot );
			}
			else
			{
				var xDoc = new XDocument();                                   
				xDoc.Add( this.xNodeRoot );
			}

			Children = new XmlNode[ 0 ];
		}

		/// <summary>
		/// Creates a root without an XML declaration.
		/// </summary>
		public XmlNode( string setRootName )
			: this( setRootName, false ) { }
		#endregion

		#endregion

		#region static methods
		public static string GetNamespaceName( string namespaceName, string nodeName )
		{
			return GetNamespaceName( XNamespace.Get( namespaceName ), nodeName );
		}

		public static string GetNamespaceName( XNamespace xNamespace, string nodeName )
		{
			// Adding a name to an XNamespace gives a qualified name whose text form is
			// "{uri}local", for example "urn:a" with "Item" gives "{urn:a}Item"; an empty
			// namespace leaves just the local name.
			return ( xNamespace + nodeName ).ToString();
		}
		#endregion      
		
		#region LoadFromFile
		/// <summary>
		/// The 11 UTF-8 bytes of this prefix are followed in the file by a 4-byte version number,
		/// making the 15-byte header that Save writes and IsNewMagic checks.
		/// </summary>
		private static readonly byte[] newMagic = Encoding.UTF8.GetBytes( "ENCRYPTION:" );
		/// <summary>
		/// The 15-byte header of the older encrypted format; it is only ever compared as a whole.
		/// </summary>
		private static readonly byte[] oldMagic = new byte[ 3 + 12 ] { 0xEF, 0xBB, 0xBF, 0x20, 0x45, 0x6E, 0x63, 0x72, 0x79, 0x70, 0x74, 0x69, 0x6F, 0x6E, 0x3A };
			
		/// <summary>
		/// Matches only when all 15 bytes equal oldMagic exactly.
		/// </summary>
		private static bool IsOldMagic(byte[] buffer)
		{
			if (buffer.Length != 15)
				return false;

			for (int i = 0; i < 15; i++)
			{
				if (buffer[i] != oldMagic[i])
					return false;
			}
			return true;
		}
		/// <summary>
		/// Checks the 11-byte prefix, then reads an Int32 right after it with BitConverter, using
		/// the machine byte order. Only version 1 is accepted; any other number logs a warning and
		/// yields false, with version left at -1.
		/// </summary>
		private static bool IsNewMagic(byte[] buffer, out int version)
		{
			version = -1;
			if (buffer.Length != 15)
				return false;

			for (int i = 0; i < newMagic.Length; i++)
			{
				if (buffer[i] != newMagic[i])
					return false;
			}

			int v = BitConverter.ToInt32(buffer, newMagic.Length);
			if (v > 0 && v <= 1)
			{
				version = v;
				return true;
			}
			else
				Log.Warning("Decrypt: New Magic fits, but Version is out of range?", false);
			return false;
		}				

		/// <summary>
		/// Loads without namespace inheritance, and not from an archive.
		/// </summary>
		public static XmlNode LoadFile( string xmlFilePath )		
        {			
			return LoadFile(xmlFilePath, false);
		}

		public static XmlNode LoadFile(string xmlFilePath, bool autoSetNamespaceOnChildren)
		{
			return LoadFile(xmlFilePath, autoSetNamespaceOnChildren, false);
		}

		/// <summary>
		/// Loads an xml file from the file system.
		/// </summary>
		/// <param name="xmlFilePath">The absolute file path to the xml file.</param>
		/// <returns>The loaded XmlNode.</returns>
		public static XmlNode LoadFile(string xmlFilePath, bool autoSetNamespaceOnChildren, bool loadFilesFromArchive)
        {			
			// Files whose path ends with one of these three names always go straight to the
			// encrypted loader, without a plain XML attempt.
			if (xmlFilePath.EndsWith("/files/Settings.xml"))
				return LoadEncrypted(xmlFilePath, autoSetNamespaceOnChildren, loadFilesFromArchive);
			if (xmlFilePath.EndsWith("/files/AccountData.xml"))
				return LoadEncrypted(xmlFilePath, autoSetNamespaceOnChildren, loadFilesFromArchive);
			if (xmlFilePath.EndsWith("/files/LoginData.xml"))
				return LoadEncrypted(xmlFilePath, autoSetNamespaceOnChildren, loadFilesFromArchive);

			// StringBuffer is never filled on this path, so if FileHelper.Open returns null,
			// XDocument.Parse throws on the null text and the generic catch below takes over.
			Stream? inStreamBuffer = null;
			string? StringBuffer = null;

			try
			{
				using (Stream stream = FileHelper.Open(xmlFilePath, FileMode.Open, FileAccess.Read, FileShare.Read, loadFilesFromArchive, 0))
				{
					inStreamBuffer = stream;

					XDocument xDocument;
					if (inStreamBuffer == null)
						xDocument = XDocument.Parse(StringBuffer);
					else
						xDocument = XDocument.Load(inStreamBuffer);

					XmlNode root = new XmlNode(xDocument.Root, autoSetNamespaceOnChildren);
					return root;
				}
			}
			catch (FileNotFoundException fnfe)
			{
				Log.Warning("XmlNode.LoadFile: Couldn't load XML file '" + xmlFilePath + "': "+ fnfe, false);
				return null;
			}
			catch (System.Exception)
			{
				return LoadEncrypted(xmlFilePath, autoSetNamespaceOnChildren, loadFilesFromArchive);
			}
		}

		/// <summary>
		/// Reads the 15-byte header and picks the decoder from it. The new format streams the rest
		/// of the file through TripleDES with the key stored for its version. The old format reads
		/// the rest as text and decrypts it with key entry 0. Unlike LoadFile, open and parse
		/// failures are not caught here and reach the caller.
		/// </summary>
		private static XmlNode LoadEncrypted(String xmlFilePath, bool autoSetNamespaceOnChildren, bool loadFilesFromArchive)
		{
			Stream? inStreamBuffer = null;
			string? StringBuffer = null;

			using (Stream stream = FileHelper.Open(xmlFilePath, FileMode.Open, FileAccess.Read, FileShare.Read, loadFilesFromArchive, 0))
			{
				byte[] magicBuffer = new byte[15];
				stream.Read(magicBuffer, 0, 15);

				int version = -1;
				if (IsNewMagic(magicBuffer, out version))
				{
					SymmetricKey key = XmlEncryptionKeys.VersionToKey[version];
					SymmetricAlgorithm sa = new TripleDESCryptoServiceProvider();
					ICryptoTransform ct = sa.CreateDecryptor(key.Key, key.InitializationVector);
					// The CryptoStream reads on from the current position, so decryption starts
					// right after the 15-byte header.
					CryptoStream cs = new CryptoStream(stream, ct, CryptoStreamMode.Read);
					inStreamBuffer = cs;
				}
				else if (IsOldMagic(magicBuffer))
				{
					StringBuffer = new StreamReader(stream).ReadToEnd();
					StringBuffer = StringCrypter.StringDecrypt(StringBuffer, XmlEncryptionKeys.VersionToKey[0]);
				}
				else
				{
					// An unknown header logs a warning and yields null.
					Log.Warning("XmlNode.LoadFile: Couldn't load XML file '" + xmlFilePath + "'", false);
					return null;
				}

				XDocument xDocument;
				// Exactly one of the two buffers is set at this point: the stream for the new
				// format, the decrypted text for the old one.
				if (inStreamBuffer == null)
					xDocument = XDocument.Parse(StringBuffer);
				else
					xDocument = XDocument.Load(inStreamBuffer);

				// The whole tree is built in memory before the using block closes the file, so the
				// returned node does not depend on the stream.
				XmlNode root = new XmlNode(xDocument.Root, autoSetNamespaceOnChildren);
				return root;
			}
		}
		#endregion

		#region LoadFromXmlSnippet
		/// <summary>
		/// Loads an xml file from an xml snippet.
		/// </summary>
		/// <param name="xmlAsText">The xml text.</param>
		/// <returns>The loaded DeltaXmlNode.</returns>
		public static XmlNode LoadSnippet( string xmlAsText )
		{
			// Empty input returns a placeholder node named "InvalidXml" rather than null, so
			// callers always get a node.
			if( string.IsNullOrEmpty( xmlAsText ) )
			{
				Log.Warning( "XmlHelper.LoadSnippet() - The given XML snippet is empty.", false );
				return new XmlNode( "InvalidXml" );
			}

			// Anything before the first '<' is dropped, so "abc<a/>" is parsed as "<a/>".
			int tagStartIndex = xmlAsText.IndexOf( '<' );
			if( tagStartIndex > 0 )
			{
				xmlAsText = xmlAsText.Substring( tagStartIndex );
			}

			// Malformed text makes XDocument.Parse throw an XmlException, which is not caught
			// here.
			XDocument xDocument = XDocument.Parse( xmlAsText );
			if( ( xDocument == null ) || ( xDocument.Root == null ) )
			{
				Log.Warning( "XmlHelper.LoadSnippet() - The given text snippet '" + xmlAsText + "' is no valid XML.", false );
				return new XmlNode( "InvalidXml" );
			}

			// Snippet trees are built without namespace inheritance.
			XmlNode root = new XmlNode( xDocument.Root );
			return root;
		}
		#endregion

		#region AddChild & AddAttribute
		/// <summary>
		/// Keeps only the local part of the given name and moves it into this node's namespace.
		/// Under "{urn:a}Root", both "Item" and "{urn:b}Item" become "{urn:a}Item". Without
		/// inheritance, the name is returned unchanged.
		/// </summary>
		private string constructName( string name )
		{
			if( this.WillChildInheritNamespace )
			{
				name = GetNamespaceName( this.xNodeRoot.Name.Namespace, XName.Get( name ).LocalName );
			}
			return name;
		}

		/// <summary>
		/// Creates a new empty child element.
		/// </summary>
		/// <param name="name">The name of the child node.</param>
		/// <returns>The new DeltaXmlNode.</returns>
		public XmlNode AddChild( string name )
		{
			name             = constructName( name );
			XElement xElement = new XElement( name );

			// The wrapper is built before the element is attached. Children is replaced by a new
			// array, so an array a caller got earlier from Children does not show the new child.
			XmlNode newChild = new XmlNode( xElement, this, this.WillChildInheritNamespace );
			var children = new List<XmlNode>( this.Children );
			children.Add( newChild );

			this.xNodeRoot.Add( xElement );
			this.Children = children.ToArray();

			return newChild;
		}

		/// <summary>
		/// Creates a new child element with a value assigned.
		/// </summary>
		/// <param name="name">The name of the child node.</param>
		/// <param name="value">The value of the child node.</param>
		/// <returns>The new DeltaXmlNode.</returns>
		public XmlNode AddChild( string name, string value )
		{
			name              = constructName( name );
			XElement xElement = new XElement( name );

			XmlNode newChild = new XmlNode( xElement, this, this.WillChildInheritNamespace );
			// A null value ends up as an empty text value in the element.
			newChild.Value    = value;

			xElement.Value    = value ?? "";
			this.xNodeRoot.Add( xElement );

			var children = new List<XmlNode>( this.Children );
			children.Add( newChild );
			this.Children = children.ToArray();

			return newChild;
		}

		/// <summary>
		/// Adds an exisiting child to this node.
		/// </summary>
		/// <param name="childNode">The child to add.</param>
		public void AddChild( XmlNode childNode )
		{
			// A document's root element reports no Parent yet still belongs to its XDocument.
			// Removing it from there first lets this very element, which childNode wraps, be
			// attached here.
			if( childNode.xNodeRoot.Parent == null && childNode.xNodeRoot.Document != null )
			{
				childNode.xNodeRoot.Remove();
			}
			xNodeRoot.Add( childNode.xNodeRoot );
			// The added node keeps its own namespace flag and children; only its Parent and this
			// node's Children change.
			childNode.Parent = this;

			var children = new List<XmlNode>( this.Children );
			children.Add( childNode );
			this.Children = children.ToArray();
		}

		/// <summary>
		/// Adds a new attribute to this node.
		/// </summary>
		/// <param name="name">The name of the new attribute.</param>
		/// <param name="value">The value of the new attribute.</param>
		public void AddAttribute( string name, string value )
		{
			// Adds the attribute or overwrites one of the same name; a null value removes it.
			xNodeRoot.SetAttributeValue( name, value);
		}
		#endregion

		#region GetValueAs
		/// <summary>
		/// Retrieves the value as a different type or returns defaultValue on errors.
		/// </summary>
		/// <typeparam name="T">The type to convert to.</typeparam>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		public T GetValueAs<T>( T defaultValue )
		{
			// The target type is chosen from the runtime type of defaultValue, so a null string
			// default or an unsupported type quietly returns defaultValue. For example, Value
			// "3.5" with default 0.0 gives 3.5. With default 0 it gives 0, because Convert.ToInt32
			// throws on "3.5" and the catch returns the default. Double and float use the
			// invariant culture; int and bool use Convert's default culture handling.
			try
			{
				if( defaultValue is string )
				{
					return (T)(object)Convert.ToString( this.Value );
				}
				else if( defaultValue is int )
				{
					return (T)(object)Convert.ToInt32( this.Value );
				}
				else if( defaultValue is double )
				{
					return (T)(object)Convert.ToDouble( this.Value, CultureInfo.InvariantCulture );
				}
				else if( defaultValue is float )
				{
					return (T)(object)Convert.ToSingle( this.Value, CultureInfo.InvariantCulture );
				}
				else if( defaultValue is bool )
				{
					return (T)(object)Convert.ToBoolean( this.Value );
				}
			}
			catch( Exception ex )
			{
				Log.Warning(
					"The value '" + this.Value + "' of DeltaXmlNode '" + Name + "' couldn't be converted to a " + typeof( T ) +
					", because of reason:\n" + ex, false );
				return defaultValue;
			}

			return defaultValue;
		}

		#region get attributes
        /// <summary>
        /// Returns the value of the first attribute with that name.
        /// </summary>
        /// <param name="name">The name of the attribute to look for.</param>
        /// <returns>The value of the attribute with that name.</returns>
        public string GetAttribute(string name)
        {
            // Searches this node and its descendants by default.
            return GetAttribute(name, true);
        }

        /// <summary>
        /// Returns the value of the first attribute with that name.
        /// </summary>
        /// <param name="name">The name of the attribute to look for.</param>
        /// <returns>The value of the attribute with that name.</returns>
        public string GetAttribute(string name, bool searchRecursively)
        {
            if (xNodeRoot == null)
                throw new ArgumentNullException("elementRoot", "Need valid rootNode for GetAttribute.");

            // Returns the first attribute with that local name in document order, this node's own
            // attributes first, ignoring namespaces; "" when none exists.
            if (searchRecursively)
            {
                var attribut = FindFirstDescendantAttribute(xNodeRoot.DescendantsAndSelf(), name);
                if (attribut == null)
                    return "";
                else
                    return attribut.Value;
            }
            else
            {
                // Looks at this node's own attributes only; nothing found gives an empty string.
                List<XAttribute> attributes = new List<XAttribute>(xNodeRoot.Attributes());
                for (int i = 0; i < attributes.Count; i++)
                    if (attributes[i].Name.LocalName == name)
                        return attributes[i].Value;
                return String.Empty;
            }
        }

        public Dictionary<string, string> GetAllAttributes()
        {
            // Keys compare without regard to case, so two attributes whose local names differ only
            // in case, or match across namespaces, make Add throw.
            var attributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

            foreach (XAttribute attr in this.xNodeRoot.Attributes())
                attributes.Add(attr.Name.LocalName, attr.Value);

            return attributes;
        }
		#endregion

		#region get attributes as different type
		/// <summary>
		/// Retrieves the attribute value as a different type or returns defaultValue on errors.
		/// </summary>
		/// <typeparam name="T">The type to convert to.</typeparam>
		/// <param name="name">The attribute name to look for.</param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		public T GetAttributeAs<T>( string name, T defaultValue )
		{
			// Each branch reads the attribute through the recursive GetAttribute, so when this
			// node lacks it, a descendant's attribute of that name is used. Missing or empty
			// values, unsupported types and conversion failures all log a warning and return
			// defaultValue. For example, "1.5" with default 0f gives 1.5f.
			try
			{
				if( defaultValue is string )
				{
					string val = this.GetAttribute( name );
					if( string.IsNullOrEmpty( val ) )
					{
						Log.Warning( "The attribute '" + name + "' has no value, using the defaultValue '" + defaultValue + "' instead.", false );
						return defaultValue;
					}

					return (T)(object)Convert.ToString( val );
				}
				else if( defaultValue is int )
				{
					string val = this.GetAttribute( name );
					if( string.IsNullOrEmpty( val ) )
					{
						Log.Warning( "The attribute '" + name + "' has no value, using the defaultValue '" + defaultValue + "' instead.", false );
						return defaultValue;
					}
					return (T)(object)Convert.ToInt32( val );
				}
				else if( defaultValue is double )
				{
					string val = this.GetAttribute( name );
					if( string.IsNullOrEmpty( val ) )
					{
						Log.Warning( "The attribute '" + name + "' has no value, using the defaultValue '" + defaultValue + "' instead.", false );
						return defaultValue;
					}
					return (T)(object)Convert.ToDouble( val, CultureInfo.InvariantCulture );
				}
				else if( defaultValue is float )
				{
					string val = this.GetAttribute( name );
					if( string.IsNullOrEmpty( val ) )
					{
						Log.Warning( "The attribute '" + name + "' has no value, using the defaultValue '" + defaultValue + "' instead.", false );
						return defaultValue;
					}
					return (T)(object)Convert.ToSingle( val, CultureInfo.InvariantCulture );
				}
				else if( defaultValue is bool )
				{
					string val = this.GetAttribute( name );
					if( string.IsNullOrEmpty( val ) )
					{
						Log.Warning( "The attribute '" + name + "' has no value, using the defaultValue '" + defaultValue + "' instead.", false );
						return defaultValue;
					}
					return (T)(object)Convert.ToBoolean( val );
				}
                else if (defaultValue is char)
                {
                    string val = this.GetAttribute(name);
                    if (string.IsNullOrEmpty(val))
                    {
                        Log.Warning("The attribute '" + name + "' has no value, using the defaultValue '" + defaultValue + "' instead.", false);
                        return defaultValue;
                    }
                    return (T)(object)Convert.ToChar(val);
                }
                Log.Warning("Unsupported attribute type " + defaultValue.GetType() + ", needs to be implemented first!", false);
			}
			catch( Exception ex )
			{
				Log.Warning(
					"The value '" + this.Value + "' of DeltaXmlNode '" + Name + "' couldn't be converted to a " + typeof( T ) +
					", because of reason:\n" + ex, false );
			}

			return defaultValue;
		}
		#endregion

		#region get child or list of childs
		/// <summary>
		/// Get a specific child by name.
		/// </summary>
		/// <param name="childName">The name to look for.</param>
		/// <returns>The child node if existant, otherwise null.</returns>
		public XmlNode GetChild( string childName )
		{
			// Searches the whole subtree by default.
			return GetChild( childName, true );
		}

		/// <summary>
		/// Depth first: each direct child is checked by local name, then its own subtree is
		/// searched before the next sibling. So a matching grandchild under the first child wins
		/// over a matching direct child further on. Null when nothing matches.
		/// </summary>
		public XmlNode GetChild( string childName, bool searchRecursively )
		{
			for( int i = 0; i < this.Children.Length; i++ )
			{
				if( this.Children[ i ].Name == childName )
				{
					return this.Children[ i ];
				}
				else if( searchRecursively == true )
				{
					XmlNode child = this.Children[ i ].GetChild( childName );

					// Look recursive
					if( child != null )
					{
						return child;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Returns First Childelement where attributeName has value attributeValue.
		/// </summary>
		/// <param name="attributeName"></param>
		/// <param name="attributeValue"></param>
		/// <returns></returns>
		public XmlNode GetChild( string attributeName, string attributeValue )
		{
			// A null name lets any element name match.
			return GetChild( null, attributeName, attributeValue );
		}

		/// <summary>
		/// Returns first Child with name childName or with any name (childName can be null!) which has an attribute
		/// with attributeName with attributeValue.
		/// </summary>
		/// <param name="childName"></param>
		/// <param name="attributeName"></param>
		/// <param name="attributeValue"></param>
		/// <returns></returns>
		public XmlNode GetChild( string childName, string attributeName, string attributeValue )
		{
			// Same depth-first order. The attribute is read only on the candidate itself, and
			// compared exactly. A missing attribute reads as "", so attributeValue "" also matches
			// children that lack it.
			bool anyChildName = string.IsNullOrEmpty( childName );

			for( int i = 0; i < this.Children.Length; i++ )
			{
				XmlNode child = this.Children[ i ];
				if( anyChildName || ( child.Name == childName ) )
				{
					if( child.GetAttribute( attributeName, false ) == attributeValue )
					{
						return child;
					}
				}

				XmlNode innerChild = child.GetChild( childName,
				                                                      attributeName,
				                                                      attributeValue );
				if( innerChild != null )
				{
					return innerChild;
				}
			}

			return null;
		}

		public XmlNode GetChild( string childName, string attribute1Name, string attribute1Value, string attribute2Name, string attribute2Value )
		{
			bool anyChildName = string.IsNullOrEmpty( childName );

			for( int i=0; i<this.Children.Length; i++ )
			{
				XmlNode child = this.Children[ i ];

				if( anyChildName || ( child.Name == childName ) )
				{
					// Unlike the three-argument overload, both attributes are read with the
					// recursive GetAttribute, so a value on a descendant of child can satisfy the
					// match.
					if( ( child.GetAttribute( attribute1Name ) == attribute1Value ) &&
					    ( child.GetAttribute( attribute2Name ) == attribute2Value ) )
					{
					    return child;
					}
				}

				XmlNode innerChild = child.GetChild( childName,
				                                     attribute1Name, attribute1Value,
				                                     attribute2Name, attribute2Value );
				if( innerChild != null )
				{
					return innerChild;
				}
			}

			return null;
		}

		/// <summary>
		/// Count children by name
		/// </summary>
		/// <param name="childName"></param>
		/// <returns></returns>
		public int GetChildCount( string childName )
		{
			// Counts direct children only; deeper matches are not included.
			var count = 0;

			for( int i=0; i<this.Children.Length; i++ )
			{
				if( this.Children[ i ].Name == childName )
				{
					count++;
				}
			}

			return count;
		}

		/// <summary>
		/// Returns the last child with given name and null if not present
		/// </summary>
		/// <param name="childName"></param>
		/// <returns></returns>
		public XmlNode GetLastChild( string childName )
		{
			// Mirror of GetChild: children are walked from last to first, and each child's subtree
			// is searched in the same reverse way before earlier siblings.
			for( int i=this.Children.Length-1; i>=0; i-- )
			{
				XmlNode child = this.Children[ i ];

				if( child.Name == childName )
				{
					return child;
				}

				XmlNode innerChild = child.GetLastChild( childName );
				if( innerChild != null )
				{
					return innerChild;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns last Childelement where attributeName has value attributeValue.
		/// </summary>
		/// <param name="attributeName"></param>
		/// <param name="attributeValue"></param>
		/// <returns></returns>
		public XmlNode GetLastChild( string attributeName, string attributeValue )
		{
			// A null name lets any element name match.
			return GetLastChild( null, attributeName, attributeValue );
		}

		/// <summary>
		/// Returns first Child with name childName or with any name (childName can be null!) which has an attribute
		/// with attributeName with attributeValue.
		/// </summary>
		/// <param name="childName"></param>
		/// <param name="attributeName"></param>
		/// <param name="attributeValue"></param>
		/// <returns></returns>
		public XmlNode GetLastChild( string childName, string attributeName, string attributeValue )
		{
			bool anyChildName = string.IsNullOrEmpty( childName );

			for( int i=this.Children.Length-1; i>=0; i-- )
			{
				XmlNode child = this.Children[ i ];
				if( anyChildName || ( child.Name == childName ) )
				{
					// The attribute is read recursively here too, so a descendant's attribute can
					// make child match.
					if( child.GetAttribute( attributeName ) == attributeValue )
					{
						return child;
					}
				}

				XmlNode innerChild = child.GetLastChild( childName,
				                                     attributeName, attributeValue );
				if( innerChild != null )
				{
					return innerChild;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns all child nodes with a specific name. Returns null if none were found.
		/// </summary>
		/// <param name="childName">The name to look for.</param>
		/// <returns>An array of child nodes with the given name, or null if none were found.</returns>
		public XmlNode[] GetAllChildren( string childName )
		{
			// Only direct children are collected. None found gives null, not an empty array, so
			// callers must check for null.
			int childCount = GetChildCount( childName );
			if( childCount == 0 )
			{
				return null;
			}

			XmlNode[] list = new XmlNode[ childCount ];
			int addIndex = 0;
			for( int i = 0; i < this.Children.Length; i++ )
			{
				if( this.Children[ i ].Name == childName )
				{
					list[ addIndex++ ] = this.Children[ i ];
				}
			}

			return list;
		}

		/// <summary>
		/// Remove all child nodes with a specific name.
		/// </summary>
		/// <param name="childName">The name of the child nodes to be removed.</param>
		/// <returns>The amount of removed child nodes.</returns>
		public int RemoveAllChildren( string childName )
		{
			// Removes matching direct children both from the XML element and from Children,
			// keeping the order of the rest; deeper matches stay.
			int amountRemoved = 0;
			int childCount = this.Children.Length;
			List<XmlNode> newList = new List<XmlNode>();

			for( int i=0; i<childCount; i++ )
			{
				if( this.Children[ i ].Name != childName )
					newList.Add( this.Children[ i ] );
				else
				{
					// Remove node from xml file
					this.Children[ i ].xNodeRoot.Remove();

					amountRemoved++;
				}
			}

			// Remove Any found objects from our list
			Children = newList.ToArray();

			return amountRemoved;
		}
		#endregion

		/// <summary>
		/// Checks each element's attributes, then recurses into its descendants before the next
		/// element. Started from DescendantsAndSelf, it finds the first attribute with that local
		/// name in document order, or null.
		/// </summary>
		private XAttribute FindFirstDescendantAttribute(IEnumerable<XElement> Elements, string name)
        {
            foreach (XElement Element in Elements)
            {
                List<XAttribute> attributes = new List<XAttribute>(Element.Attributes());
                for (int i = 0; i < attributes.Count; i++)
                {
                    if (attributes[i].Name.LocalName == name)
                        return attributes[i];
                }
                var subResult = FindFirstDescendantAttribute(Element.Descendants(), name);
                if (subResult != null)
                    return subResult;
            }
            return null;
        }

		#endregion

		#region Getting raw text of xml
		/// <summary>
		/// Returns this node and all its children in xml form.
		/// </summary>
		/// <returns>A string of the clean xml view</returns>
		public string GetInnerXmlText()
		{
			// Serialises this element and its subtree, without any XML declaration.
			return this.xNodeRoot.ToString();
		}

		/// <summary>
		/// Returns this node and all it's children and an preceding meta node in xml form
		/// </summary>
		/// <returns></returns>
		public string GetXmlText()
		{
			// Serialises the whole owning document, so on a child node it returns the entire tree,
			// not just that node.
			return this.xNodeRoot.Document.ToString();
		}

		/// <summary>
		/// Saves xml tree to file path
		/// </summary>
		/// <returns>True if save was successful</returns>
		public bool Save( string filePath )
		{
            // Saves encrypted by default, without a line per attribute.
            return Save(filePath, true, false);
		}

        public bool Save(string filePath, bool encode, bool attributeNewline)
        {
            try
            {
                // FileMode.Create truncates an existing file before anything is written.
                var fileStream = FileHelper.Open(filePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite, 0);

                Stream? xmlOutputStream = null;
                if (encode)
                {
                    // Writes the prefix and Int32 version 1, the 15 bytes IsNewMagic expects. The
                    // XML is then encrypted with key entry 1, the same entry LoadEncrypted picks
                    // for version 1, so the two calls read back each other's files.
                    fileStream.Write(newMagic, 0, newMagic.Length);
                    byte[] version = BitConverter.GetBytes(1);
                    fileStream.Write(version, 0, version.Length);

                    /* Setup stream and encryption*/
                    SymmetricKey key = XmlEncryptionKeys.VersionToKey[1];
                    SymmetricAlgorithm sa = new TripleDESCryptoServiceProvider();
                    ICryptoTransform ct = sa.CreateEncryptor(key.Key, key.InitializationVector);
                    CryptoStream cs = new CryptoStream(fileStream, ct, CryptoStreamMode.Write);
                    xmlOutputStream = cs;
                }
                else
                {
                    xmlOutputStream = fileStream;
                }

                if (attributeNewline)
                {
                    // Setup indentation of xml file
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.NewLineOnAttributes = true;
                    settings.Indent = true;

                    // Save xml file
                    var xmlWriter = XmlWriter.Create(xmlOutputStream, settings);
                    xNodeRoot.Document.Save(xmlWriter);
                    // Closing the XmlWriter flushes it, while the output stream stays open for the
                    // Close below.
                    xmlWriter.Close();
                }
                else
                {
                    xNodeRoot.Document.Save(xmlOutputStream);
                }

                // Closing the CryptoStream writes the final padded block; without it, the
                // encrypted file could not be decrypted in full.
                xmlOutputStream.Close();

                return true;
            }
            catch (Exception ex)
            {
                // Any failure logs a warning and returns false; by then the file may already have
                // been created or truncated.
                Log.Warning("Failed to save '" + filePath + "': " + ex, false);
                return false;
            }
        }
		#endregion

		#region toString
		public override string ToString()
		{
			// Gives "DeltaXmlNode=" plus the local name, for example "DeltaXmlNode=Settings".
			return "DeltaXmlNode=" + this.Name;
		}
		#endregion
	}
}
