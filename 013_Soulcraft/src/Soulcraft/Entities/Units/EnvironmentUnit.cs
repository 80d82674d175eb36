/*
 * A plain neutral unit of kind "Environment" with no race; it is global and cannot be stunned, and
 * its shorter constructors default position and orientation to zero.
 */
using System;
using Delta.Rendering.Enums;
using BralaVan;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.Engine;

namespace Soulcraft.Entities.Units
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class EnvironmentUnit : BaseUnit
    {
        #region Constructors
        public EnvironmentUnit() : this(Vector.Zero, Vector.Zero) { }
        public EnvironmentUnit(Vector setPosition) : this(setPosition, Vector.Zero) { }
        public EnvironmentUnit(Vector setPosition, Vector setOrientation) : base("Environment", setPosition, setOrientation)
        {
            Race = UnitRace.None;
            Team = UnitTeam.Neutral;
            IsGlobal = true;
            Stunable = false;
        }
        #endregion
    }
}
