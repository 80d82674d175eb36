/*
 * Implementers are handed a caller-supplied PreloadData instance through GetPreloadData.
 */
namespace Soulcraft.Engine
{
    public interface IPreloadable
    {
        void GetPreloadData(PreloadData data);
    }
}
