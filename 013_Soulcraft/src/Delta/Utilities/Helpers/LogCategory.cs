/*
 * Lists log categories from General (0) to Animation (12). Last is 13, which equals the number of
 * categories before it.
 */
namespace Delta.Utilities.Helpers
{
    public enum LogCategory
    {
        General,

        Network,

        Multiplayer,

        Sound,

        Graphics,

        Database,

        Content,

        Effects,

        Reflection,

        SkillSystem,

        EntitySystem,

        Preloading,

        Animation,
		
        Last
    }
}
