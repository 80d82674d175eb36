/*
 * Defines a vase prop with a 0.8 by 0.37 by 1 physical size and mass 10, using the "VaseB" model.
 * The shorter constructors default position and orientation to zero. CreatePhysicalMesh builds a
 * cylinder body from physicalSize.X and physicalSize.Y only once the model is associated, removing
 * any previous body first so only one body is kept. Debug drawing outlines the physical size as a
 * red box.
 */
namespace Soulcraft.Entities.Environment.PhysicalEntities
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class VaseEntity : PhysicalModelEntity
    {
        public VaseEntity()
            : this(Delta.Utilities.Datatypes.Vector.Zero, Delta.Utilities.Datatypes.Vector.Zero)
        {
        }

        public VaseEntity(Delta.Utilities.Datatypes.Vector setPosition)
            : this(setPosition, Delta.Utilities.Datatypes.Vector.Zero)
        {
        }

        public VaseEntity(Delta.Utilities.Datatypes.Vector setPosition, Delta.Utilities.Datatypes.Vector setOrientation)
            : base("VaseB", setPosition, setOrientation)
        {
            Name = "Vase";
            physicalSize = new Delta.Utilities.Datatypes.Vector(0.8f, 0.37f, 1);
            Mass = 10;
        }
        protected override void CreatePhysicalMesh()
        {
            if (AssociatedModel != null)
            {
                if (PhysicsBody != null)
                {
                    PhysicsBody.Remove();
                }
                PhysicsBody = Delta.PhysicsEngine.Physics.CreateCylinder(Position, this.physicalSize.X, this.physicalSize.Y);
                PhysicsBody.Mass = Mass;
            }
        }

        protected override void DrawDebug()
        {
            Delta.Rendering.Basics.Drawing.Box.DrawOutline(Position - physicalSize * 0.5f, Position + physicalSize * 0.5f, Delta.Utilities.Datatypes.Color.Red);
        }
    }
}
