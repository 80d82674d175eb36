/*
 * Defines a barrel prop with a 0.9 by 0.6 by 1 physical size and mass 60, using the "barrel"
 * model. The shorter constructors default position and orientation to zero. CreatePhysicalMesh
 * builds a cylinder body only once the model is associated, removing any previous body first so
 * only one body is kept. Debug drawing outlines the physical size as a red box centered on the
 * position.
 */
namespace Soulcraft.Entities.Environment.PhysicalEntities
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class BarrelEntity : PhysicalModelEntity
    {
        public BarrelEntity()
            : this(Delta.Utilities.Datatypes.Vector.Zero, Delta.Utilities.Datatypes.Vector.Zero)
        {
        }

        public BarrelEntity(Delta.Utilities.Datatypes.Vector setPosition)
            : this(setPosition, Delta.Utilities.Datatypes.Vector.Zero)
        {
        }

        public BarrelEntity(Delta.Utilities.Datatypes.Vector setPosition, Delta.Utilities.Datatypes.Vector setOrientation)
            : base("barrel", setPosition, setOrientation)
        {
            Name = "Barrel";
            physicalSize = new Delta.Utilities.Datatypes.Vector(0.9f, 0.6f, 1);
            Mass = 60;
        }

        protected override void CreatePhysicalMesh()
        {
            if (AssociatedModel != null)
            {
                if (PhysicsBody != null)
                {
                    PhysicsBody.Remove();
                }
                // The cylinder takes physicalSize.X and the entity's Scale.Y as its dimensions.
                PhysicsBody = Delta.PhysicsEngine.Physics.CreateCylinder(Position, this.physicalSize.X, this.Scale.Y);
                PhysicsBody.Mass = Mass;
            }
        }

        protected override void DrawDebug()
        {
            Delta.Rendering.Basics.Drawing.Box.DrawOutline(Position - physicalSize * 0.5f, Position + physicalSize * 0.5f, Delta.Utilities.Datatypes.Color.Red);
        }
    }
}
