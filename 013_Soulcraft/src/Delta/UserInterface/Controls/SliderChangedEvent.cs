/*
 * Declares a callback that receives the slider control, then its new value, then its old value, in
 * that order.
 */
namespace Delta.UserInterface.Controls
{
    public delegate void SliderChangedEvent(BaseControl sender, float newValue, float oldValue);
}
