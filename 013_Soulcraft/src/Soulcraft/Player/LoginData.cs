/*
 * Holds a player's or a guest's login record and stores it as XML in the base data directory, in a
 * separate file for each. Load looks for a LoginData child under the file's root and changes
 * nothing when the file, the root or the child is missing. Save writes a new root holding that
 * child, stamped with the current format version. Only the username, the hashed password, the
 * auto-created flag and the two link flags reach the file; the paid gold fields and
 * AuthenticationMode live only in memory.
 */
using System.IO;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;

namespace Soulcraft.Player
{
    public class LoginData : IXmlSavable
    {
        public bool AutoCreated { get; set; }
        public bool LinkedWithGoogle { get; set; }
        public bool LinkedWithFacebook { get; set; }
        public bool PaidGoldAvailable { get; set; }
        public string PaidGoldPackageId { get; set; }
        public string PaidGoldReceipt { get; set; }
        public string PaidGoldSignature { get; set; }
        /// <summary>
        /// True while AuthenticationMode holds no login type (LoginOnly), so a default-constructed
        /// instance is empty unless AuthenticationMode is set elsewhere.
        /// </summary>
        public bool IsEmpty
        {
            get { return (AuthenticationMode == (int)Network.AuthenticationMode.LoginOnly); }
        }
        /// <summary>
        /// Not saved or loaded here, so IsEmpty reflects only what was assigned in this run.
        /// </summary>
        public byte AuthenticationMode { get; set; }

        /// <summary>
        /// Passed to XmlInfo on every save; Load then reports the file's own number through
        /// Version.
        /// </summary>
        public const int XmlVersion = 2;
        public const string LoginDataFileKeyword = "LoginDataFile";
        public const string LoginDataKeyword = "LoginData";
        /// <summary>
        /// These strings are the attribute names in the file, so renaming one means existing files
        /// no longer match it.
        /// </summary>
        private const string UsernameProperty = "Username";
        private const string HashedPasswordProperty = "Hashedpassword";
        private const string AutoCreatedProperty = "AutoCreated";
        private const string LinkedWithGoogleProperty = "LinkedWithGoogle";
        private const string LinkedWithFacebookProperty = "LinkedWithFacebook";

        /// <summary>
        /// Both fields start as empty strings rather than null.
        /// </summary>
        public string Username;
        public string HashedPassword;

        /// <summary>
        /// Set once the server accepted the user data in this run; never saved.
        /// </summary>
        public bool UserdataValidated { get; set; }

        /// <summary>
        /// True once the data was read from or written to its file.
        /// </summary>
        public bool IsStored { get; private set; }

        /// <summary>
        /// Format version of the file the data was read from; XmlVersion for new data.
        /// </summary>
        public int Version { get; private set; }

		public const string DefaultFilePath = "LoginData.xml";
		public const string GuestFilePath = "GuestLoginData.xml";

        /// <summary>
        /// Version starts at XmlVersion so that data never loaded counts as current; IsStored stays
        /// false until Load finds the data or Save writes it.
        /// </summary>
        public LoginData()
        {
            this.Username = "";
            this.HashedPassword = "";
            this.AutoCreated = true;
            this.LinkedWithFacebook = false;
            this.LinkedWithGoogle = false;
            this.PaidGoldAvailable = false;
            this.PaidGoldPackageId = "";
            this.PaidGoldReceipt = "";
            this.PaidGoldSignature = "";
            this.Version = XmlVersion;
        }

        public void Load()
        {
            Load(false);
        }

        /// <summary>
        /// Loads the guest login data, kept in its own file, or the player's.
        /// </summary>
        public void Load(bool guest)
        {
            // Both file names resolve into the same base data directory; only the guest flag
            // chooses between them.
            var filename = Path.Combine(DirectoryHelper.GetBaseDataDirectory(), guest ? GuestFilePath : DefaultFilePath);
            if (FileHelper.Exists(filename))
            {
                XmlNode node = XmlNode.LoadFile(filename);
                if (node != null)
                {
                    XmlInfo info = new XmlInfo(node);
                    XmlNode playerDataNode = node.GetChild(LoginDataKeyword, false);
                    if (playerDataNode != null)
                    {
                        LoadFromXml(playerDataNode, info);
                        // Version and IsStored are updated only once the fields have been read, so
                        // a missing file, root or child leaves both as they were.
                        info.LoadSaveFinished();
                        Version = info.Version;
                        IsStored = true;
                        return;
                    }
                }
            }
        }

        public void Save()
        {
            // Same path as Save(false), always the player's file and never the guest's.
            var filename = Path.Combine(DirectoryHelper.GetBaseDataDirectory(), DefaultFilePath);
            Save(filename);
        }

        /// <summary>
        /// Saves the guest login data to its own file, or the player's.
        /// </summary>
        public void Save(bool guest)
        {
            Save(Path.Combine(DirectoryHelper.GetBaseDataDirectory(), guest ? GuestFilePath : DefaultFilePath));
        }

        public void Save(string filename)
        {
            // A new root is built on every save, so the tree that gets written holds only the
            // current values.
            XmlNode rootNode = new XmlNode(LoginDataFileKeyword, true);
            // XmlVersion given here is the number that Load later reads back into Version.
            XmlInfo info = new XmlInfo(rootNode, XmlVersion, LoadSaveMode.InstanceMode);
            SaveToXml(rootNode, info);
            info.LoadSaveFinished();
            rootNode.Save(filename, true, false);
            IsStored = true;
        }

        #region IXmlSavable Members

        public void SetIdentifier(int identifier)
        {
        }

        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            // -1 tells callers that this object has no identifier.
            return -1; // not supported
        }

        public virtual XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            // The attributes below go on the LoginData child node returned here, not on the
            // parent.
            XmlNode node = info.SaveToXml<LoginData>(parentNode, LoginDataKeyword, this);

            node.AddAttribute(UsernameProperty, Username);
            node.AddAttribute(HashedPasswordProperty, HashedPassword);
            // bool.ToString writes "True" or "False", which bool.Parse reads back when loading.
            node.AddAttribute(AutoCreatedProperty, AutoCreated.ToString());
            node.AddAttribute(LinkedWithGoogleProperty, LinkedWithGoogle.ToString());
            node.AddAttribute(LinkedWithFacebookProperty, LinkedWithFacebook.ToString());

            return node;
        }

        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            Username = node.GetAttribute(UsernameProperty, false);
            HashedPassword = node.GetAttribute(HashedPasswordProperty, false);
            // bool.Parse throws on null or on any text other than true or false (case ignored), so
            // a damaged flag aborts the load partway.
            AutoCreated = bool.Parse(node.GetAttribute(AutoCreatedProperty, false));
            // Files older than version 2 have no link attributes, so the link flags are read only
            // when CheckVersion(2) passes; otherwise they keep their current values.
            if (info.CheckVersion(2))
            {
                LinkedWithGoogle = bool.Parse(node.GetAttribute(LinkedWithGoogleProperty, false));
                LinkedWithFacebook = bool.Parse(node.GetAttribute(LinkedWithFacebookProperty, false));
            }
        }

        #endregion
    }
}
