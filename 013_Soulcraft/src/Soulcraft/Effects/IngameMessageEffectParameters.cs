/*
 * Public-field bundle of text, colours, font size, layout and display time for an in-game message.
 */
using Delta.Utilities.Datatypes;

namespace Soulcraft.Effects;

public class IngameMessageEffectParameters
{
    public Color FontColor;
    public int FontSize;
    public Color GlowColor;
    public string MessageText;
    public float Width;
    public float VerticalOffset;
    public float ActiveTime;
}
