using System;
using BralaVan;
using Delta.InputSystem;
using Delta.InputSystem.Buttons;
using Delta.InputSystem.Devices;
using Delta.Rendering.Basics.Drawing;
using Delta.Rendering.Cameras;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.Entities;
using Soulcraft.Engine;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Entities.Units;
using WelveVio.Geometry.Primitives;

namespace Soulcraft.Level
{
    /// <summary>
    /// Follow camera. Target eases toward the tracked entity, Position is kept at Target plus an
    /// offset that can wobble, and in the editor the scene can be dragged with the middle mouse
    /// button.
    /// </summary>
    public class SoulcraftCamera : LookAtCamera
    {
        private const float DirectionOffset = 2f;
        private const float BaseCameraMoveSpeed = 5f;
        /// <summary>
        /// This is an editor only property.
        /// </summary>
        public Vector               DragTarget;
        /// <summary>
        /// The targeted Entity
        /// </summary>
        public IPositionDirection  TargetObject;

        private Vector              animatedOffsetToTarget;
        /// <summary>
        /// The original Offset from the Camera Position to the Target
        /// </summary>
        public Vector               OffsetToTarget;

        private bool                wobble;

        private Vector              currentTarget;

        /// <summary>
        /// Last Position of the target for comparing in the Run method
        /// </summary>
        private Vector              targetObjectLastPosition;

        /// <summary>
        /// The current CameraMoveSpeed in units/second
        /// </summary>
        private float               currentMoveSpeed;
        
        private long                wobbleTimeOffset;
        private long                lastWobbleTime;

        private long                lastMoveTime;

        /// <summary>
        /// For Editor only
        /// </summary>
        private Vector?             startIntersection = null;

        /// <summary>
        /// The target which the camera points at.
        /// </summary>
        /// <value>The target.</value>
        public override Vector Target
        {
            get
            {
                return target;
            }
            set
            {
                target = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the camera wobbles.
        /// </summary>
        /// <value><c>true</c> if wobble; otherwise, <c>false</c>.</value>
        public bool Wobble
        {
            set
            {
                if (value && !wobble)//change to wobble
                {
                    // Adds the paused time to the offset, so the wobble phase resumes where it
                    // stopped instead of jumping ahead.
                    wobbleTimeOffset += Time.Milliseconds - lastWobbleTime;
                }
                else if (!value && wobble)//change to no wobble
                {
                    lastWobbleTime = Time.Milliseconds;
                }

                wobble = value;
            }

            get
            {
                return wobble;
            }
        }

        public bool FreeMove { get; set; }

        /// <summary>
        /// Initializes new SoulcraftCamera looking at the targetObject's
        /// """"position""""
        /// </summary>
        /// <param name="targetObject"></param>
        /// <param name="offsetToTarget">Offset from Camera position to Camera Target. Because the Target is fixed, the Camera will be moved by this offset.</param>
        public SoulcraftCamera(IPositionDirection targetObject, Vector offsetToTarget)
            : base(targetObject.Position + offsetToTarget)
        {
            TargetObject = targetObject;
            Target = targetObject.Position;
            currentTarget = Target;
            targetObjectLastPosition = this.Target;
            this.OffsetToTarget = offsetToTarget;
            currentMoveSpeed = 0;
            // Wobble is set while wobble is still false, so the setter adds Time.Milliseconds to
            // the offset. The two resets that follow then clear it again, so the wobble starts
            // from phase zero.
            Wobble = true;
            wobbleTimeOffset = 0;
            lastWobbleTime = 0;
            DragTarget = this.Target;
            lastMoveTime = Time.Milliseconds;
        }
        public override bool Activate()
        {
            if (base.Activate())
            {
                // Resets the frame clock so that time spent inactive does not produce one large
                // catch-up step on the first Run.
                lastMoveTime = Time.Milliseconds;
                return true;
            }
            return false;
        }
        public override void Run()
        {
            if (BaseEntity.InsideEditor)
            {
                BaseMouse mouse = Input.Mouse;
                if (InputHelper.IsNoKeyboardModifierPressed() 
                    && mouse.GetState(MouseButton.MouseMiddle) == InputState.IsPressed)
                {
                    // The drag plane is horizontal through the current Target, so mouse movement
                    // maps onto ground movement at the target's height.
                    Plane groundPlane = new Plane(Vector.UnitZ, this.Target);
                    //Set beginning of drag
                    if (!startIntersection.HasValue)
                    {
                        startIntersection = PhysicsHelper.GetPlaneIntersectionFromScreenPoint(mouse.Position, groundPlane);
                    }
                    //Get current point
                    Vector currentIntersection = PhysicsHelper.GetPlaneIntersectionFromScreenPoint(mouse.Position, groundPlane);
                    //Calculate new Position of drag target
                    Vector difference = currentIntersection - startIntersection.Value;
                    // Only DragTarget moves while the button is held. The camera and the entity
                    // are committed when the button is released.
                    DragTarget = Target + difference;
                }
                else if (startIntersection.HasValue)//Needed for empty value of nullable
                {
                    //Reset start position
                    startIntersection = null;
                    //Set new camera position
                    Vector offset = DragTarget - Target;
                    // On release, both the entity and the camera are shifted by the same drag
                    // offset, so their framing is kept.
                    TargetObject.Position = DragTarget;
                    Position += offset;
                    UpdatePosition();
                }
            }

            //This will update the new Camera camera Target based on the distance to it. So the Camera can follow the Player.
            if (!FreeMove)
            {
                //Faster when moving
                if (targetObjectLastPosition != TargetObject.Position)
                {
                    //camera is moving, so attract to point slightly ahead.
                    currentTarget = TargetObject.Position + TargetObject.Direction * DirectionOffset;
                    // While the target moves, the camera aims DirectionOffset units ahead along
                    // its facing, at full speed. When the target stands still, it aims at the
                    // target itself at half speed.
                    currentMoveSpeed = BaseCameraMoveSpeed;
                }
                else
                {
                    currentTarget = TargetObject.Position;
                    //Slower when not moving
                    currentMoveSpeed = BaseCameraMoveSpeed / 2;
                }

                Vector moveVector = currentTarget - Target;
                //Stop if near because offsets
                if (moveVector.Length > 0.15)
                {
                    // The step is frame-time scaled: speed times elapsed seconds times distance.
                    // For example, at a distance of 2, speed 5 and 16 ms, the step is 0.16. The
                    // 0.15 dead zone stops jitter around the aim point.
                    Target += moveVector * Math.Min(1f, currentMoveSpeed * (((float)(Time.Milliseconds - lastMoveTime)) / 1000));
                }

                //For next Run
                lastMoveTime = Time.Milliseconds;

                //This will animate the Wobbling Motion of the Camera towards the target.
                if (Wobble)
                {
                    long wobbleTime = Time.Milliseconds - wobbleTimeOffset;
                    // The offset scales by at most ±1/75, about 1.3%. The integer division by 15
                    // makes the phase step in whole units only every 15 ms.
                    animatedOffsetToTarget = this.OffsetToTarget * (1 + MathHelper.Sin(wobbleTime / 15) / 75);
                    // Position is only updated here, so with Wobble off the camera does not follow
                    // Target until something else sets Position.
                    Position = Target + animatedOffsetToTarget;
                }

                //This will render the active offsets for debugging
                if (Setup.RenderDebug)
                {
                    Box.DrawOutline(currentTarget - Vector.Half, currentTarget + Vector.Half, Color.Red);
                }
                // Recorded after the comparison above, so the next Run can tell whether the target
                // has moved since this frame.
                targetObjectLastPosition = TargetObject.Position;
            }
            base.Run();
        }
    }
}
