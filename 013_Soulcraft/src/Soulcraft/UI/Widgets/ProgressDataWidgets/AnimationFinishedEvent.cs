/*
 * Handler signature that receives the ProgressDataIcon raising the event.
 */
namespace Soulcraft.UI.Widgets.ProgressDataWidgets
{
    public delegate void AnimationFinishedEvent(ProgressDataIcon sender);
}
