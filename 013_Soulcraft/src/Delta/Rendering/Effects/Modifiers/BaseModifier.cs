using System;
using Delta.Rendering.Effects.Emitters;

namespace Delta.Rendering.Effects.Modifiers
{
  /// <summary>
  /// Applies modifications onto particles.
  /// </summary>
  public abstract class BaseModifier : IDisposable
  {
    /// <summary>
    /// Changed only through ParentEmitter so that subclasses are notified.
    /// </summary>
    private SpawnEmitter parentEmitter;

    /// <summary>
    /// Processes the given particle.
    /// </summary>
    /// <param name="particle">The particle.</param>
    internal abstract void Process(Particle particle);

    /// <summary>
    /// Gets or sets the parent emitter.
    /// </summary>
    /// <value>The parent emitter.</value>
    internal SpawnEmitter ParentEmitter
    {
      get { return parentEmitter; }
      // The hook runs before the field is assigned, so it receives the old and new parent; setting
      // null detaches the modifier.
      set { ParentEmitterChanged(parentEmitter, value); parentEmitter = value; }
    }

    /// <summary>
    /// Will be called when the parent emitter changes.
    /// </summary>
    /// <param name="oldParent">The old parent.</param>
    /// <param name="newParent">The new parent.</param>
    protected virtual void ParentEmitterChanged(SpawnEmitter oldParent, SpawnEmitter newParent)
    {

    }

    public void Dispose()
    {
      // Detaching from the parent lets subclasses unhook their emitter events.
      ParentEmitter = null;
    }

    /// <summary>
    /// Will be called every frame before the processing of the particles begins.
    /// </summary>
    internal virtual void InitFrame()
    {

    }
  }
}
