using System.IO;

namespace Delta.Utilities.Helpers.Networking
{
    /// <summary>
    /// Authentication data a client sends in its connect message. This base is what the Anonymous
    /// and UsernameOnly modes send: nothing beyond the username.
    /// </summary>
    public class BaseAuthenticationData
    {
        /// <summary>
        /// Set to a new random value before each connect message when NeedNonce is true, so no two
        /// encrypted messages are alike.
        /// </summary>
        public long Nonce { get; set; }

        public virtual bool NeedNonce { get { return false; } }

        public virtual void Save(BinaryWriter writer)
        {
        }

        public virtual void Load(BinaryReader reader)
        {
        }

        public override string ToString()
        {
            return "";
        }
    }
}
