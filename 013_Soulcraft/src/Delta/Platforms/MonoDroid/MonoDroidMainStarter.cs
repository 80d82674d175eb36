using Delta.Utilities.Datatypes;
using BralaVan;
using BralaVan.Dynamic;

namespace Delta.Platforms.MonoDroid
{
    /// <summary>
    /// A MonoDroidMainStarter is used to start the main method of a MonoDroid application/game.
    /// </summary>
    public abstract class MonoDroidMainStarter
    {
        /// <summary>
        /// Implemented by the game. OnLoad finds the implementation through reflection and calls it
        /// once, on the first load.
        /// </summary>
        public abstract void StartMainMethod();
    }
}
