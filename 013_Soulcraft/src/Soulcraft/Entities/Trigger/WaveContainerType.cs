namespace Soulcraft.Entities.Trigger
{
    /// <summary>
    /// Specifies different wave container types.
    /// </summary>
    public enum WaveContainerType
    {
        /// <summary>
        /// Arena waves.
        /// </summary>
        Arena, 
        /// <summary>
        /// Run waves.
        /// </summary>
        Run, 
        /// <summary>
        /// Hellgate waves.
        /// </summary>
        Hellgate, 
        /// <summary>
        /// Defense waves.
        /// </summary>
        Defense,
        /// <summary>
        /// Wave container with own logic.
        /// </summary>
        WaveLogic,
        /// <summary>
        /// Container with one wave per block.
        /// </summary>
        OneWavePerBlock
    }
}
