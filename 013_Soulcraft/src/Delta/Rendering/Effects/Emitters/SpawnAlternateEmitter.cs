using Delta.Rendering.Basics.Materials;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.Rendering.Effects.Emitters
{
  /// <summary>
  /// Particle emitter that can set an alternate material per particle
  /// </summary>
  public class SpawnAlternateEmitter : SpawnEmitter
  {
    /// <summary>
    /// Gets or sets the alternate particle materials.
    /// </summary>
    /// <value>The particle material collection.</value>
    public BaseMaterialColored[] AlternateParticleMaterials;

    /// <summary>
    /// Initializes a new instance of the <see cref="SpawnAlternateEmitter"/> class.
    /// </summary>
    public SpawnAlternateEmitter()
    {
      // An empty array means the current ParticleMaterial is kept.
      AlternateParticleMaterials = new BaseMaterialColored[0];
    }

    /// <summary>
    /// Spawns the specified position.
    /// </summary>
    /// <param name="absolutePosition">The absolute position.</param>
    /// <param name="lifeTime">The life time.</param>
    protected override void Spawn(Vector absolutePosition, float lifeTime)
    {
      // pick a random alternate material (if any)
      if (AlternateParticleMaterials.Length != 0)
      {
        // Changing the shared ParticleMaterial affects every spawn that follows until the next
        // pick.
        int alternateIndex = RandomHelper.RandomInt(AlternateParticleMaterials.Length);
        ParticleMaterial = AlternateParticleMaterials[alternateIndex];
      }
      // call base implementation which will use the previously set particle material
      base.Spawn(absolutePosition, lifeTime);
    }
  }
}
