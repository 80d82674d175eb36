/*
 * Declares a callback that receives the newly active control, the previously active one and an
 * adding flag.
 */
namespace Delta.UserInterface.Controls
{
    public delegate void ControlChangedEvent(BaseControl active, BaseControl wasActive, bool changedOnAdding);
}
