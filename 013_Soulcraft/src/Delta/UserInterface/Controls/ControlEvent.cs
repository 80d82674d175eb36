/*
 * Declares a void callback type that receives the sending BaseControl.
 */
namespace Delta.UserInterface.Controls
{
    public delegate void ControlEvent(BaseControl sender);
}
