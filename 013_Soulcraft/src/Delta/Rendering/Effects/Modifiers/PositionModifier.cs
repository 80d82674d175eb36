using System;
using BralaVan;
using Delta.Utilities.Datatypes;

namespace Delta.Rendering.Effects.Modifiers
{
  /// <summary>
  /// Modifies the position of a particle.
  /// </summary>
  public class PositionModifier : BaseModifier
  {
    private Vector gravity;
    private Vector gravityHalf;
    private bool movementRotation;
    private Vector lastFramePosition;
    private bool rotationCalculatedThisFrame;
    private Matrix effectRotationMatrix;
    private bool movementAngleCalculatedThisFrame;
    private float movementAngle;

    /// <summary>
    /// Gets or sets the gravity.
    /// </summary>
    /// <value>The gravity.</value>
    public Vector Gravity
    {
      get { return gravity; }
      // Half the gravity is cached for the displacement g/2 * t^2.
      set { gravity = value; gravityHalf = value / 2.0f; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [relative to emitter].
    /// </summary>
    /// <value><c>true</c> if [relative to emitter]; otherwise, <c>false</c>.</value>
    public bool RelativeToEmitter { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether particles are rotated towards their movement direction.
    /// </summary>
    /// <value><c>true</c> if particles follow their movement direction; otherwise, <c>false</c>.</value>
    public bool MovementRotation
    {
      get { return movementRotation; }
      set
      {
        movementRotation = value;
      }
    }

    /// <summary>
    /// Gets or sets the velocity graph x.
    /// </summary>
    /// <value>The velocity graph x.</value>
    public Graph VelocityGraphX { get; set; }
    /// <summary>
    /// Gets or sets the velocity graph y.
    /// </summary>
    /// <value>The velocity graph y.</value>
    public Graph VelocityGraphY { get; set; }
    /// <summary>
    /// Gets or sets the velocity graph z.
    /// </summary>
    /// <value>The velocity graph z.</value>
    public Graph VelocityGraphZ { get; set; }

    public PositionModifier()
      : base()
    {
      // initialize all velocity graphs with empty (= 100%) values
      VelocityGraphX = Graph.CreateInvalid();
      VelocityGraphX.Add(0.0f, 1.0f);
      VelocityGraphX.Add(1.0f, 1.0f);
      VelocityGraphY = Graph.CreateInvalid();
      VelocityGraphY.Add(0.0f, 1.0f);
      VelocityGraphY.Add(1.0f, 1.0f);
      VelocityGraphZ = Graph.CreateInvalid();
      VelocityGraphZ.Add(0.0f, 1.0f);
      VelocityGraphZ.Add(1.0f, 1.0f);
    }

    /// <summary>
    /// Resets the per-frame cache so the effect rotation matrix is rebuilt once in the next frame.
    /// </summary>
    internal override void InitFrame()
    {
      rotationCalculatedThisFrame = false;
      movementAngleCalculatedThisFrame = false;
    }

    /// <summary>
    /// Processes the given particle.
    /// </summary>
    /// <param name="particle">The particle.</param>
    internal override void Process(Particle particle)
    {
      // use the particle started position, if not relative to emitter
      Vector particleStartPosition = particle.PositionStarted;

      if (RelativeToEmitter)
      {
        // position is modified by means of the effect rotation and the position for the particle
        Vector rotationPosition = Vector.Zero;
        // In emitter-relative mode the particle keeps its start offset from the emitter, and that
        // offset is then rotated and placed at the effect position.
        particleStartPosition = ParentEmitter.Position + (particle.PositionStarted - particle.ParentPositionStarted);
        Vector.Transform(ref particleStartPosition, ref ParentEmitter.ParentEffect.CachedRotationMatrix, ref rotationPosition);
        particleStartPosition = ParentEmitter.ParentEffect.Position + rotationPosition;
      }

      // calculate the rotation matrix only once per frame
      if (!rotationCalculatedThisFrame)
      {
        rotationCalculatedThisFrame = true;
        // The matrix is computed from the first particle of the frame and shared by the rest;
        // without emitter-relative mode it is the identity.
        effectRotationMatrix = RelativeToEmitter ? Matrix.CreateRotationZ(ParentEmitter.ParentEffect.Rotation.Z) : Matrix.Identity;
      }

      float maxLifeTimeInPercent = particle.LifeTime / particle.MaxLifeTime;

      if (Gravity == Vector.Zero)
      {
        // At lifetime zero the integral is divided by the percentage, so that case just uses the
        // start position.
        if (maxLifeTimeInPercent > 0)
        {
          // calculate the position velocities by integrating the velocity graphs
          float velocityX = (VelocityGraphX.GetIntegratedValue(maxLifeTimeInPercent, -0.5f) / maxLifeTimeInPercent) * 2 * particle.VelocityStarted.X * particle.LifeTime;
          float velocityY = (VelocityGraphY.GetIntegratedValue(maxLifeTimeInPercent, -0.5f) / maxLifeTimeInPercent) * 2 * particle.VelocityStarted.Y * particle.LifeTime;
          float velocityZ = (VelocityGraphZ.GetIntegratedValue(maxLifeTimeInPercent, -0.5f) / maxLifeTimeInPercent) * 2 * particle.VelocityStarted.Z * particle.LifeTime;

          Vector offsetVectorNotRotated = new Vector(velocityX, velocityY, velocityZ);
          Vector offsetVector = Vector.Zero;
          Vector.Transform(ref offsetVectorNotRotated, ref effectRotationMatrix, ref offsetVector);

          particle.Position = particleStartPosition + offsetVector;

          // calculate the rotation, depending on the spread of the velocity
          particle.Rotation = particle.RotationStarted + Vector.AngleBetweenVectors(
            new Vector(offsetVectorNotRotated.X, offsetVectorNotRotated.Y, 0),
            new Vector(offsetVector.X, offsetVector.Y, 0)
          );
        }
        else
        {
          particle.Position = particleStartPosition;
        }

        // rotate the particle to its moving direction
        if (MovementRotation && particle.VelocityStarted != Vector.Zero)
        {
          // this is the frame before the current one (can be negative (in the first frame)
          Vector positionBefore = particleStartPosition + particle.VelocityStarted * (particle.LifeTime - Time.Delta);
          // project the positions
          Vector screenPosition = Screen.Project(particle.Position);
          Vector screenPositionBefore = Screen.Project(positionBefore);
          // calculate the delta between the positions and the angle between
          Vector screenMovement = screenPosition - screenPositionBefore;
          screenMovement.Normalize();
          // The angle is measured from the screen Y axis and converted to degrees; atan2(0, 1) is
          // zero.
          float angle = (float)(Math.Atan2(screenMovement.X, screenMovement.Y) - Math.Atan2(0, 1)) * 57.295776f;
          particle.Rotation = angle;
        }
        else if (movementRotation)
        {
          // use the emitter/effect movement to calculate the angle (and not particle movement)
          if (!movementAngleCalculatedThisFrame)
          {
            movementAngleCalculatedThisFrame = true;
            // project the positions
            Vector screenPosition = Screen.Project(ParentEmitter.ParentEffect.Position);
            Vector screenPositionBefore = Screen.Project(lastFramePosition);
            // calculate the delta between the positions and the angle between
            Vector screenMovement = screenPosition - screenPositionBefore;
            screenMovement.Normalize();
            movementAngle = (float)(Math.Atan2(screenMovement.X, screenMovement.Y) - Math.Atan2(0, 1)) * 57.295776f;
            lastFramePosition = ParentEmitter.ParentEffect.Position;
          }
          particle.Rotation = movementAngle;
        }
      }
      else
      // a gravity is applied onto the particle
      {
        if (maxLifeTimeInPercent > 0)
        {
          // load the gravity vector and multiply it with the elapsed time
          Vector currentGravity = gravityHalf * (particle.LifeTime * particle.LifeTime);
          // calculate the position velocities by integrating the velocity graphs
          float velocityX = (VelocityGraphX.GetIntegratedValue(maxLifeTimeInPercent, -0.5f) / maxLifeTimeInPercent) * 2 * particle.VelocityStarted.X * particle.LifeTime;
          float velocityY = (VelocityGraphY.GetIntegratedValue(maxLifeTimeInPercent, -0.5f) / maxLifeTimeInPercent) * 2 * particle.VelocityStarted.Y * particle.LifeTime;
          float velocityZ = (VelocityGraphZ.GetIntegratedValue(maxLifeTimeInPercent, -0.5f) / maxLifeTimeInPercent) * 2 * particle.VelocityStarted.Z * particle.LifeTime;

          Vector offsetVectorNotRotated = new Vector(velocityX, velocityY, velocityZ);
          Vector offsetVector = Vector.Zero;
          Vector.Transform(ref offsetVectorNotRotated, ref effectRotationMatrix, ref offsetVector);

          particle.Position = particleStartPosition + offsetVector - currentGravity;

          // calculate the rotation, depending on the spread of the velocity
          particle.Rotation = particle.RotationStarted + Vector.AngleBetweenVectors(
            offsetVectorNotRotated,
            offsetVector
            );
        }
        else
        {
          particle.Position = particleStartPosition;
        }

        // rotate the particle to its moving direction
        if (MovementRotation)
        {
          // this is the frame before the current one (can be negative (in the first frame)
          Vector positionBefore = particleStartPosition + particle.VelocityStarted * (particle.LifeTime - Time.Delta);
          // project the positions
          Vector screenPosition = Screen.Project(particle.Position);
          Vector screenPositionBefore = Screen.Project(positionBefore);
          // calculate the delta between the positions and the angle between
          Vector screenMovement = screenPosition - screenPositionBefore;
          screenMovement.Normalize();
          float angle = (float)(Math.Atan2(screenMovement.X, screenMovement.Y) - Math.Atan2(0, 1)) * 57.295776f;
          particle.Rotation = angle;
        }
      }
    }
  }
}
