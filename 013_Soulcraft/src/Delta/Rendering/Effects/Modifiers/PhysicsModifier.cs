using Delta.Rendering.Effects.Emitters;
using Delta.PhysicsEngine;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.Rendering.Effects.Modifiers
{
  /// <summary>
  /// Applies a physics to all particles.
  /// </summary>
  public class PhysicsModifier : BaseModifier
  {
    /// <summary>
    /// Indicates whether the physics shapes of the particles should be drawn for debugging purposes
    /// </summary>
    public bool DebugDisplay { get; set; }

    /// <summary>
    /// Determines which form the particle will take (box, sphere, capsule or leaf).
    /// </summary>
    public ParticlePhysicsShape PhysicsShapeType { get; set; }

    /// <summary>
    /// The mass of the particle when it is affected by the physics engine.
    /// </summary>
    public float Mass { get; set; }

    /// <summary>
    /// The friction of the particle when it is affected by the physics engine.
    /// Higher values decrease the floating (range [0..1])
    /// </summary>
    public float Friction { get; set; }

    /// <summary>
    /// The restitution (elasticity) of the particle when it is affected by the physics engine.
    /// (range [0..1])
    /// </summary>
    public float Restitution { get; set; }

    /// <summary>
    /// Gets or sets the size to physical factor.
    /// Factor for scaling the size of a particle towards its physical representation.
    /// </summary>
    /// <value>The size to physical factor.</value>
    public float SizeToPhysicalFactor { get; set; }

    /// <summary>
    /// The global scaling factor for the size of the particles.
    /// </summary>
    public const float ScaleFactor = 0.1f;

    /// <summary>
    /// The defaults are a box shape with full restitution, no friction, mass 1 and a size factor of
    /// 1.
    /// </summary>
    public PhysicsModifier()
      : base()
    {
      PhysicsShapeType = ParticlePhysicsShape.Box;
      Friction = 0;
      Restitution = 1;
      Mass = 1;
      SizeToPhysicalFactor = 1;
      DebugDisplay = false;
    }

    /// <summary>
    /// Will be called when the parent emitter changes.
    /// </summary>
    /// <param name="oldParent">The old parent.</param>
    /// <param name="newParent">The new parent.</param>
    protected override void ParentEmitterChanged(SpawnEmitter oldParent, SpawnEmitter newParent)
    {
      // Unsubscribing from the old emitter before subscribing to the new one keeps a single
      // handler on the current parent only.
      if (oldParent != null)
        oldParent.ParticleIsDead -= new SpawnEmitter.ParticleHandler(ParentEmitterParticleIsDead);
      if (newParent != null)
        newParent.ParticleIsDead += new SpawnEmitter.ParticleHandler(ParentEmitterParticleIsDead);
    }

    /// <summary>
    /// Will be called when a particle of this emitter is dead.
    /// </summary>
    /// <param name="particle">The particle.</param>
    private void ParentEmitterParticleIsDead(Particle particle)
    {
      // remove the bodies (joint, body1, body2)
      if (particle.Joint != null)
        particle.Joint.Remove();
      if (particle.Body1 != null)
        particle.Body1.Remove();
      if (particle.Body2 != null)
        particle.Body2.Remove();
    }

    /// <summary>
    /// Applies a uniform force onto all particles simultaniously.
    /// </summary>
    /// <param name="force">The force.</param>
    public void ApplyForce(Vector force)
    {
      // An unattached modifier has no particles, so forces are ignored.
      if (ParentEmitter == null)
        return;
      foreach (Particle particle in ParentEmitter.activeParticles)
        if (particle.Body1 != null)
          particle.Body1.ApplyForce(force);
    }

    /// <summary>
    /// Applies the impulse onto all particles.
    /// </summary>
    /// <param name="force">The force.</param>
    public void ApplyImpulse(Vector force)
    {
      if (ParentEmitter == null)
        return;
      foreach (Particle particle in ParentEmitter.activeParticles)
        if (particle.Body1 != null)
          particle.Body1.ApplyLinearImpulse(force);
    }

    /// <summary>
    /// Applies the impulse onto all particles.
    /// </summary>
    /// <param name="force">The force.</param>
    /// <param name="position">The position.</param>
    public void ApplyImpulse(Vector force, Vector position)
    {
      if (ParentEmitter == null)
        return;
      foreach (Particle particle in ParentEmitter.activeParticles)
        if (particle.Body1 != null)
          particle.Body1.ApplyLinearImpulse(force, position);
    }

    /// <summary>
    /// Applies the torque onto all particles.
    /// </summary>
    /// <param name="torque">The torque.</param>
    public void ApplyTorque(Vector torque)
    {
      if (ParentEmitter == null)
        return;
      foreach (Particle particle in ParentEmitter.activeParticles)
        if (particle.Body1 != null)
          particle.Body1.ApplyTorque(torque);
    }

    /// <summary>
    /// Setups the given physical body.
    /// </summary>
    /// <param name="body">The body.</param>
    /// <param name="particle">The particle.</param>
    private void SetupPhysicalBody(PhysicsBody body, Particle particle)
    {
      // Every body starts with the particle's start velocity and the shared material settings.
      body.Restitution = Restitution;
      body.Mass = Mass;
      body.Friction = Friction;
      body.LinearVelocity = particle.VelocityStarted;
    }

    /// <summary>
    /// Processes the given particle.
    /// </summary>
    /// <param name="particle">The particle.</param>
    internal override void Process(Particle particle)
    {
      // first check if there is no physics body for the particle
      if (particle.Body1 == null)
      {
        // create the physics body (and a second one joined to it for leaf shapes)
        switch (PhysicsShapeType)
        {
          case ParticlePhysicsShape.Box:
            // Box extents: for example, a start width of 10 with a factor of 1 gives 10 * 0.1 = 1
            // on X and Y, and height times 0.1 on Z.
            Vector size = new Vector(particle.WidthStarted * ScaleFactor * SizeToPhysicalFactor, particle.WidthStarted * ScaleFactor * SizeToPhysicalFactor, particle.HeightStarted * ScaleFactor * SizeToPhysicalFactor);
            particle.Body1 = Physics.CreateBox(particle.Position, size);
            SetupPhysicalBody(particle.Body1, particle);
            break;
          case ParticlePhysicsShape.Sphere:
            particle.Body1 = Physics.CreateSphere(particle.Position, ScaleFactor * particle.WidthStarted * SizeToPhysicalFactor);
            SetupPhysicalBody(particle.Body1, particle);
            break;
          case ParticlePhysicsShape.Capsule:
            particle.Body1 = Physics.CreateCapsule(particle.Position, ScaleFactor * particle.HeightStarted * SizeToPhysicalFactor, ScaleFactor * particle.WidthStarted * SizeToPhysicalFactor);
            SetupPhysicalBody(particle.Body1, particle);
            break;
          case ParticlePhysicsShape.Leaf:
            Vector size2 = new Vector(particle.WidthStarted * ScaleFactor * SizeToPhysicalFactor, particle.WidthStarted * ScaleFactor * SizeToPhysicalFactor, particle.HeightStarted * ScaleFactor * SizeToPhysicalFactor);
            // The two leaf boxes sit two scaled widths to each side of the particle: for a width
            // of 10, -2 and +2 on X.
            Vector offset = new Vector(particle.WidthStarted * ScaleFactor * SizeToPhysicalFactor * 2, 0, 0);
            particle.Body1 = Physics.CreateBox(particle.Position - offset, size2);
            particle.Body2 = Physics.CreateBox(particle.Position + offset, size2);
            SetupPhysicalBody(particle.Body1, particle);
            SetupPhysicalBody(particle.Body2, particle);
            // The joint anchor is the midpoint between the two bodies.
            particle.Joint = Physics.CreatePointOnPoint(particle.Body1, particle.Body2, (particle.Body1.Position - particle.Body2.Position) / 2 + particle.Body2.Position);
            // Body2 receives the start velocity a second time, on top of the velocity set in
            // SetupPhysicalBody.
            particle.Body2.LinearVelocity += particle.VelocityStarted;
            break;
          default:
            // For an unknown shape no body is created, so Body1 stays null when it is read below.
            Log.Warning("Unsupported PhysicsShapeType: " + PhysicsShapeType.ToString(), false);
            break;
        }
      }
      // set the influenced position value to the particle
      particle.Position = particle.Body1.Position;

      if (DebugDisplay)
      {
        particle.Body1.DrawDebug();
        if (particle.Body2 != null) particle.Body2.DrawDebug();
        if (particle.Joint != null) particle.Joint.DrawDebug();
      }
    }
  }
}
