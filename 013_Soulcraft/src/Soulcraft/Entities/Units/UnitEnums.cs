namespace Soulcraft.Entities.Units
{
    /// <summary>
    /// Represents the team of units.
    /// </summary>
    public enum UnitTeam
    {
        /// <summary>
        /// Neutral.
        /// </summary>
        Neutral,
        /// <summary>
        /// On player team.
        /// </summary>
        Player,
        /// <summary>
        /// On enemy team 1.
        /// </summary>
        Enemy1,
        /// <summary>
        /// On enemy team 2.
        /// </summary>
        Enemy2,
        /// <summary>
        /// On enemy team 3.
        /// </summary>
        Enemy3,
        /// <summary>
        /// On enemy team 4.
        /// </summary>
        Enemy4,
        /// <summary>
        /// On enemy team 5.
        /// </summary>
        Enemy5,
        /// <summary>
        /// On enemy team 6.
        /// </summary>
        Enemy6,
        /// <summary>
        /// On enemy team 7.
        /// </summary>
        Enemy7
    }

    /// <summary>
    /// Specifies the different unit armor types.
    /// </summary>
    public enum UnitArmor
    {
        /// <summary>
        /// A mid armored unit.
        /// </summary>
        Default, 
        /// <summary>
        /// A strongly armored unit.
        /// </summary>
        Fortified
    }

    /// <summary>
    /// Represents the different unit races.
    /// </summary>
    public enum UnitRace
    {
        /// <summary>
        /// No race.
        /// </summary>
        None,
        /// <summary>
        /// Angel human race.
        /// </summary>
        Angel,
        /// <summary>
        /// Playern and demon human race.
        /// </summary>
        Demon,
        /// <summary>
        /// Proper human.
        /// </summary>
        Human,
        /// <summary>
        /// Guardian.
        /// </summary>
        Guardian
    }

    /// <summary>
    /// Represents a character walk direction.
    /// </summary>
    public enum WalkDirection
    {
        /// <summary>
        /// Walk directions relative to the character; Forward is zero and the default.
        /// </summary>
        Forward,
        Left,
        Right,
        Backward
    }
}
