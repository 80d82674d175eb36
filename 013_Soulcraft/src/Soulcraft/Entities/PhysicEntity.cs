/*
 * Couples a model entity to a physics object that owns its movement. LoadResources creates that
 * object through the overridable CreatePhysicObject, and Unload disposes it; while it exists,
 * setting Position also moves it. Each Tick copies the physics position back and casts a ray
 * downward. The ray snaps the entity onto ground, or reverts it to the last position when no
 * ground is found. On multiplayer clients, Tick also eases position and direction toward network
 * targets.
 */
using Android.Runtime;
using Soulcraft.Effects;
using Delta.Rendering.Models;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Level;
using Soulcraft.Physic;
using System.ComponentModel;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Delta.Utilities;
using Soulcraft.Multiplayer;
using System.IO;
using Delta.Utilities.Xml;

namespace Soulcraft.Entities
{
    /// <summary>
    /// Description of PhysicEntity.
    /// </summary>
    [Preserve(AllMembers = true)]
    public abstract class PhysicEntity : ModelEntity
    {
        #region Variables
        bool isActive;
        /// <summary>
        /// Surface normal from the last ground ray; UnitZ when nothing was hit or no cast has
        /// happened yet.
        /// </summary>
        protected Vector groundNormalBelowEntity;

        protected PhysicObject physicObject;
        protected float physicObjectRadius;

        bool isStatic;

        Vector lastPosition;

        /// <summary>
        /// Set by LoadResources and Teleport and cleared after the next tick in which the position
        /// changed. This lets one missed ground cast pass without snapping the entity back.
        /// </summary>
        bool ignoreMovingToLastPositionOnRayCast;
        #endregion
        #region Properties
        public override Vector Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                base.Position = value;

                if (physicObject != null)
                {
                    // Keeps the physics body in step with outside moves. Tick writes base.Position
                    // when reading back from physics, so this write is skipped there.
                    physicObject.Position = value;
                }
            }
        }

        /// <summary>
        /// If this is a dynamic or a static physics object
        /// </summary>
        [Browsable(false), Category("Physics"), Description("If this is a dynamic or a static physics object")]
        public bool IsStatic
        {
            get
            {
                if (physicObject != null)
                {
                    return physicObject.IsStatic;
                }

                // The cached value lets IsStatic be set before the physics object exists;
                // LoadResources applies it again.
                return isStatic;
            }

            set
            {
                if (physicObject != null)
                {
                    physicObject.IsStatic = value;
                }

                isStatic = value;
            }
        }

        public override bool IsActive
        {
            get
            {
                return isActive;
            }

            set
            {
                // Stored in this class's own field instead of the base auto-property.
                isActive = value;
            }
        }

        public bool CastToGround { get; set; }

        public Vector GroundNormalBelowEntity
        {
            get
            {
                return groundNormalBelowEntity;
            }
        }
        #endregion

        #region Functions
        public PhysicEntity()
            : this("PhysicEntity", Vector.Zero, Vector.Zero) { }

        public PhysicEntity(string setName, Vector setPosition)
            : this(setName, setPosition, Vector.Zero) { }

        /// <summary>
        /// The first argument is passed to ModelEntity as the mesh name.
        /// </summary>
        public PhysicEntity(string setName, Vector setPosition, Vector setOrientation)
            : base(setName, setPosition, setOrientation)
        {
            groundNormalBelowEntity = Vector.UnitZ;

            // Radius of the default sphere from CreatePhysicObject. It only takes effect if
            // changed before LoadResources.
            physicObjectRadius = 0.6f;

            IsActive = true;
            CastToGround = true;
        }

        public override void Tick()
        {
            base.Tick();

            if (physicObject != null)
            {
                if (ParentLevel != null)
                {
                    // do ground collision test

                    base.Position = physicObject.Position;

                    // The physics position was just copied in through base.Position so it is not
                    // pushed back. Ground work runs only when that position differs from last
                    // tick's.
                    if (Position != lastPosition)
                    {
                        Vector groundPosition;

                        // The ray starts 2 units above the entity and points straight down: an
                        // entity at (3,4,1) casts from (3,4,3).
                        Ray ray = new Ray(Position + Vector.UnitZ * 2.0f, -Vector.UnitZ);
                        if (ParentLevel.RayGroundCast(ray, out groundPosition, out groundNormalBelowEntity))
                        {
                            if (CastToGround)
                            {
                                // Goes through the overriding setter, so the physics object is
                                // moved onto the ground too.
                                Position = groundPosition;
                            }
                        }
                        else
                        {
                            groundNormalBelowEntity = Vector.UnitZ;

                            if (!ignoreMovingToLastPositionOnRayCast)
                            {
                                // With no ground under the new spot, the entity returns to where
                                // it stood last tick, unless the ignore flag allows this one miss.
                                Position = lastPosition;
                            }
                        }
                        ignoreMovingToLastPositionOnRayCast = false;
                    }

                }

                // Recorded after any snapping, so the next tick compares against the corrected
                // position.
                lastPosition = Position;
            }

            // Clients blend toward targets set by partial ReadFromStream updates; this runs even
            // without a physics object.
            if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Client)
            {
                Position = positionInterpolator.Interpolate(Position);
                Direction = directionInterpolator.Interpolate(Direction);
            }
        }

        public override void Render()
        {
            base.Render();

            if (Setup.RenderDebug)
            {
                if (physicObject != null)
                {
                    physicObject.DrawDebug(Color.Green);
                }
            }
        }

        public override void LoadResources()
        {
            base.LoadResources();

            if (physicObject == null)
            {
                physicObject = CreatePhysicObject();

                if (physicObject != null)
                {
                    // Body.Data links the physics body back to this entity.
                    physicObject.Body.Data = this;

                    physicObject.Position = Position;
                    // Seeding lastPosition makes the first Tick compare against the spawn
                    // position.
                    lastPosition = Position;
                    IsStatic = isStatic;
                }
            }

            // Set even when the object already existed, so the first ground miss after loading
            // does not move the entity.
            ignoreMovingToLastPositionOnRayCast = true;
        }

        /// <summary>
        /// Overridable function which makes it possible for child classes to create the right physic object
        /// </summary>
        /// <returns></returns>
        public virtual PhysicObject CreatePhysicObject()
        {
            // The default body is a sphere of physicObjectRadius at the current position; a null
            // result leaves the entity without physics.
            return new PhysicSphere(physicObjectRadius, Position);
        }

        public void Teleport(Vector position)
        {
            Position = position;
            if (physicObject != null)
            {
                // Also sets the body's LastPosition to the target, so its current and previous
                // positions agree after the jump.
                physicObject.Body.LastPosition = position;
            }

            // Lets the new spot survive one missed ground cast.
            ignoreMovingToLastPositionOnRayCast = true;
        }

        public override void Unload()
        {
            base.Unload();

            if (physicObject != null)
            {
                // Nulled after disposal so LoadResources creates a new object.
                physicObject.Dispose();
                physicObject = null;
            }
        }
        #endregion
        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);

            return node;
        }

        public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);
        }

        public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);
        }
    }
}
