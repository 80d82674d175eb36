namespace Delta.Utilities.Xml
{
    /// <summary>
    /// StaticMode is zero, so an unset mode is StaticMode.
    /// </summary>
    public enum LoadSaveMode   // used to decide in which mode the xml file is beeing written/read
    {
        StaticMode,              // currently loaded is a static version, so we always should write all local data i.e. turningAngles
        InstanceMode,           // currently loaded is a (embedded) Instance of the static stuff, so write hardware context and skip static loaded fields
        FullMode    // This is stored by the user for usage stats - so everything should be written
    }
}
