/*
 * Gives stack panel child distribution: Evenly (0, default) or Compact.
 */
namespace Delta.UserInterface.LayoutProperties
{
    public enum StackPanelChildDistribution
    {
        Evenly,
        Compact
    }
}
