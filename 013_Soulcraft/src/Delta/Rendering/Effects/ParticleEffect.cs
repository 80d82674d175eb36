using System.Collections.Generic;
using Delta.Rendering.Effects.Emitters;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.Rendering.Effects
{
  /// <summary>
  /// Represents a particle effect with multiple spawning particle emitters.
  /// </summary>
  public class ParticleEffect : Effect
  {
    private bool isPaused;
    private bool emittersStopped;

    /// <summary>
    /// Gets or sets a value indicating whether this instance is paused.
    /// </summary>
    public override bool IsPaused
    {
      get
      {
          return this.isPaused;
      }
      // The flag is stored before the emitter loop, so anything reading IsPaused while materials
      // are stopped or started already sees the new state.
      set
      {
        this.isPaused = value;
        if (this.isPaused)
        {
          foreach (SpawnEmitter emitter in this.Emitters)
          {
            if (emitter.ParticleMaterial != null)
              emitter.ParticleMaterial.StopAnimation();
            // Particles with their own material animate separately from the emitter material, so
            // each active particle has to be stopped as well.
            if (emitter.UseOwnMaterialPerParticle)
            {
              foreach (Particle particle in emitter.activeParticles)
                particle.Material.StopAnimation();
            }
          }
        }
        else
        {
          foreach (SpawnEmitter emitter in this.Emitters)
          {
            if (emitter.ParticleMaterial != null)
              emitter.ParticleMaterial.StartAnimation(true);
            if (emitter.UseOwnMaterialPerParticle)
            {
              foreach (Particle particle in emitter.activeParticles)
                particle.Material.StartAnimation(true);
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets the number of active particles.
    /// </summary>
    /// <value>The number of active particles.</value>
    public int NumberOfActiveParticles
    {
      get
      {
        int totalActiveParticles = 0;
        foreach (SpawnEmitter emitter in Emitters)
          totalActiveParticles += emitter.NumberOfActiveParticles;
        return totalActiveParticles;
      }
    }

    /// <summary>
    /// Gets the number of emitters used by this effect.
    /// </summary>
    /// <value>The number of emitters.</value>
    public int EmitterCount
    {
      get
      {
        return this.Emitters.Count;
      }
    }

    /// <summary>
    /// Gets the emitters.
    /// </summary>
    /// <value>The emitters.</value>
    protected List<SpawnEmitter> Emitters { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="ParticleEffect"/> class.
    /// </summary>
    /// <param name="setEffectName">Name of the set effect.</param>
    public ParticleEffect(string setEffectName)
      : base(setEffectName)
    {
      this.Emitters = new List<SpawnEmitter>();
    }

    /// <summary>
    /// Adds the specified emitter.
    /// </summary>
    /// <param name="emitter">The emitter.</param>
    public void Add(SpawnEmitter emitter)
    {
      this.Emitters.Add(emitter);
      emitter.ParentEffect = this;
      // A newly added emitter takes over the effect's current pause state, so adding while paused
      // does not start it running.
      emitter.IsPaused = this.IsPaused;
    }

    /// <summary>
    /// Gets the emitter using the given emitter index.
    /// </summary>
    /// <param name="indexOfEmitter">The emitter index.</param>
    /// <returns>The emitter at the given index or null when the index is invalid.</returns>
    public SpawnEmitter GetEmitter(int indexOfEmitter)
    {
      if (indexOfEmitter < this.Emitters.Count && indexOfEmitter >= 0)
        return this.Emitters[indexOfEmitter];
      Log.Warning("The given emitter index '" + indexOfEmitter.ToString() + "' is outside the valid range for '" + this.Emitters.Count.ToString() + "' emitters in this effect.", false);
      return null;
    }

    /// <summary>
    /// Activates the effect.
    /// </summary>
    public override void Activate(Vector setEffectPosition)
    {
      base.Activate(setEffectPosition);
      if (this.IsActive)
      {
        // all emitters are also activated
        foreach (SpawnEmitter emitter in this.Emitters)
          emitter.Activate();
        // Reactivating clears the stopped flag, so a later StopEmitters call takes effect again.
        emittersStopped = false;
      }
    }

    /// <summary>
    /// Deactivates the effect.
    /// </summary>
    public override void Deactivate()
    {
      // The emitters are deactivated before the base effect, and only while the effect is still
      // active.
      if (!this.IsActive)
        return;

      // all emitters are also deactivated
      foreach (SpawnEmitter emitter in this.Emitters)
        emitter.Deactivate();

      base.Deactivate();
    }

    /// <summary>
    /// Stops the spawning of new emitters so that the current particles still can be rendered.
    /// </summary>
    public void StopEmitters()
    {
      // Repeated calls do nothing; KillWhenFinished is set here so that the effect deactivates
      // itself once its last particle expires.
      if (!emittersStopped)
      {
        emittersStopped = true;
        KillWhenFinished = true;
        foreach (SpawnEmitter emitter in Emitters)
          emitter.StopSpawning = true;
      }
    }

    /// <summary>
    /// Runs the effect.
    /// </summary>
    public override void Run()
    {
      base.Run();

      if (!IsActive)
        return;

      // should the emitters be stopped?
      bool particles = IsPaused;
      if (!IsPaused)
      {
        // run all emitters
        foreach (SpawnEmitter emitter in Emitters)
        {
          if (emitter.IsActive)
          {
            if (!emitter.IsPaused)
              emitter.Run();
            // Any active emitter keeps the effect alive, even one that is paused itself.
            particles = true; // instruct to keep effect alive
          }
        }
      }

      // only run particles if the effect is not paused or visible when updating
      if (!IsPaused || IsVisible)
      {
        // flag to check for particle existence
        bool particleExistence = false;

        // run the particles of all emitters
        foreach (SpawnEmitter emitter in Emitters)
        {
          // A pending start delay counts as existing particles, so a delayed emitter does not end
          // the effect before it spawns.
          if (emitter.activeParticles.Count > 0 || emitter.RemainingDelay > 0.0f)
            particleExistence = true;
          foreach (Particle particle in emitter.activeParticles)
          {
            particle.Run();
          }
        }

        // no particles remain due to expired particles of all emitters?
        if (!particleExistence && KillWhenFinished)
          Deactivate(); // disable the effect
      }
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources
    /// </summary>
    public override void Dispose()
    {
      // first dispose all emitters from this effect
      foreach (SpawnEmitter emitter in Emitters)
        emitter.Dispose();

      // the list can be cleared now and the effect disposed
      Emitters.Clear();
      base.Dispose();
    }
  }
}
