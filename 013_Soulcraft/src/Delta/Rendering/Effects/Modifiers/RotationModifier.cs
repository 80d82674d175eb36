using Delta.Utilities.Datatypes;

namespace Delta.Rendering.Effects.Modifiers
{
  /// <summary>
  /// Changes the particles rotation.
  /// </summary>
  public class RotationModifier : BaseModifier
  {
    /// <summary>
    /// Gets or sets the rotation.
    /// </summary>
    /// <value>The rotation.</value>
    public Range Rotation;

    /// <summary>
    /// Processes the given particle.
    /// </summary>
    /// <param name="particle">The particle.</param>
    internal override void Process(Particle particle)
    {
      float maxLifeTimeInPercent = particle.LifeTime / particle.MaxLifeTime;

      // the rotation can be changed to make a faster or smaller rotation overall.
      // In addition, a fast rotation ends up more close to its destination angle
      float rotationSpeed = particle.RotationSpeedFactor;
      // The swept angle is scaled by the particle's speed factor: for example 0 to 90 with a
      // factor of 2 gives 0 to 180.
      float range = Rotation.End - Rotation.Start;
      Range radialRotation = new Range(Rotation.Start, Rotation.Start + (range * rotationSpeed));
      // An unclamped value, so the rotation is not limited to the scaled range.
      particle.Rotation = particle.RotationStarted + radialRotation.GetValueUnclamped(maxLifeTimeInPercent);
    }
  }
}
