/*
 * Defines the human player hero. It uses the Object01 model and sets only its race, so every stat
 * keeps the values BasePlayer gives it.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.Engine.FSM;
using Soulcraft.Level;

namespace Soulcraft.Entities.Units.Player
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class Human : BasePlayer
    {
        #region Constructor

        public Human()
            : this(Vector.Zero, Vector.Zero)
        { }

        public Human(Vector setPosition)
            : this(setPosition, Vector.Zero)
        { }

        public Human(Vector setPosition, Vector setOrientation)
            : base("Object01", setPosition, setOrientation)
        {
            Race = UnitRace.Human;
        }

        #endregion

        #region Tick

        /// <summary>
        /// This function calculates and updated all necessary components for this entity.
        /// </summary>
        public override void Tick()
        {
            // Adds nothing to the inherited update.
            base.Tick();
        }

        #endregion
    }
}
