/*
 * Binary persistence: Load must read fields in the order Save wrote them.
 */
using System.IO;

namespace Delta.Utilities.Helpers
{
    public interface ISaveBinary
    {
        void Save(BinaryWriter writer);

        void Load(BinaryReader reader);
    }
}
