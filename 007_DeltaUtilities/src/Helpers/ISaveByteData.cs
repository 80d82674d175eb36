namespace Delta.Utilities.Helpers
{
    /// <summary>
    /// Interface for saving and loading an object to and from a byte array.
    /// </summary>
    public interface ISaveByteData
    {
        /// <summary>
        /// The array returned by Save is the input Load expects to restore the object.
        /// </summary>
        byte[] Save();
        void Load(byte[] savedData);
    }
}
