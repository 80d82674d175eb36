namespace Soulcraft.Engine
{
    /// <summary>
    /// Combines IPosition and IDirection for anything that has a world position and a facing
    /// direction.
    /// </summary>
    public interface IPositionDirection : IPosition, IDirection
    {
    }
}
