using Delta.Rendering.Basics.Materials;
using Delta.Utilities.Datatypes;

namespace Delta.Rendering.Effects.Emitters
{
  /// <summary>
  /// Emitter that uses an animation (input texture with multiple frames) to render it out in a finite time frame.
  /// </summary>
  public class SpawnAnimationEmitter : SpawnEmitter
  {
    private Material2DColored animation2D;
    private Point generatedAnimationOffset;

    /// <summary>
    /// The name of the animation (flipbook texture).
    /// </summary>
    public string AnimationName
    {
      get
      {
        if (animation2D == null)
          return "<none>";
        return animation2D.Name;
      }
      set
      {
        animation2D = new Material2DColored(value);
        ParticleMaterial = animation2D;
      }
    }

    /// <summary>
    /// How many times should the animation be repeated within the lifetime of this particle
    /// </summary>
    public int AnimationRepeatCount { get; set; }

    /// <summary>
    /// Indicates wether a new particle has to be spawned now.
    /// </summary>
    internal override int WillSpawnNextParticle
    {
      get
      {
        // Spawns at most one particle, and only when none is active.
        if (NumberOfActiveParticles < 1 && base.WillSpawnNextParticle > 0)
          return 1;
        return 0;
      }
    }

    public SpawnAnimationEmitter()
    {
      AnimationRepeatCount = 1;
    }

    /// <summary>
    /// Activates the particle emitter.
    /// </summary>
    internal override void Activate()
    {
      // Returns early so the offset and the animation speed are not recomputed while active.
      if (IsActive)
        return;

      base.Activate();

      // The offset is generated once per activation and reused for every spawn.
      if (ParticleSpawnOffset != 0)
      {
        // calculate the offset only once here
        generatedAnimationOffset = base.GenerateSpawnOffset();
      }

      // For example, 16 frames over a MaxDuration of 2 with 1 repeat gives 8 per second, and a
      // lifetime of 1/8.
      animation2D.AnimationSpeed = ((animation2D.AnimationFrameCount / MaxDuration) * AnimationRepeatCount);
      ParticleMaxLifeTime = (Range)(1.0f / animation2D.AnimationSpeed);

      animation2D.StartAnimation(true, StartDelay);
    }

    /// <summary>
    /// Deactivates this instance.
    /// </summary>
    internal override void Deactivate()
    {
      base.Deactivate();
      animation2D.StopAnimation();
    }

    /// <summary>
    /// Runs the emitter.
    /// </summary>
    internal override void Run()
    {
      base.Run();
    }

    /// <summary>
    /// Spawns a new particle.
    /// </summary>
    /// <param name="absolutePosition">The absolute position.</param>
    /// <param name="lifeTime">The life time.</param>
    protected override void Spawn(Vector absolutePosition, float lifeTime)
    {
      // the particle material must be set to the input animation
      ParticleMaterial = animation2D;

      base.Spawn(absolutePosition, lifeTime);
    }

    /// <summary>
    /// Generates the spawn offset.
    /// </summary>
    /// <returns>The position offset of the spawn.</returns>
    protected override Point GenerateSpawnOffset()
    {
      return generatedAnimationOffset;
    }
  }
}
