namespace Delta.UserInterface.Controls
{
    /// <summary>
    /// This event rises when the value of a check box changes.
    /// </summary>
    public delegate void CheckBoxChangedEvent(BaseControl sender, bool value);
}
