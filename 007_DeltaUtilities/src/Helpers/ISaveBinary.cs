using System.IO;

namespace Delta.Utilities.Helpers
{
    /// <summary>
    /// Interface for saving and loading an object to and from a binary.
    /// </summary>
    public interface ISaveBinary
    {
        /// <summary>
        /// Load must read the same fields in the same order and types that Save wrote.
        /// </summary>
        void Save(BinaryWriter writer);
        void Load(BinaryReader reader);
    }
}
