namespace Soulcraft.UI.Scenes
{
    /// <summary>
    /// Positions in the bar of four buttons that pages and popups share, from the left.
    /// </summary>
    public enum ButtonE
    {
        Left0,
        Left1,
        Left2,
        Right1
    }
}
