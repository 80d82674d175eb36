/*
 * Defines a box prop with a 0.7 cube physical size and mass 80, using the "box" model. The shorter
 * constructors default position and orientation to zero. CreatePhysicalMesh builds a box body
 * matching physicalSize only once the model is associated, removing any previous body first so
 * only one body is kept. Debug drawing outlines the same size as a red box.
 */
namespace Soulcraft.Entities.Environment.PhysicalEntities
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class BoxEntity : PhysicalModelEntity
    {
        public BoxEntity()
            : this(Delta.Utilities.Datatypes.Vector.Zero, Delta.Utilities.Datatypes.Vector.Zero)
        {
        }

        public BoxEntity(Delta.Utilities.Datatypes.Vector setPosition)
            : this(setPosition, Delta.Utilities.Datatypes.Vector.Zero)
        {
        }

        public BoxEntity(Delta.Utilities.Datatypes.Vector setPosition, Delta.Utilities.Datatypes.Vector setOrientation)
            : base("box", setPosition, setOrientation)
        {
            Name = "Box";
            physicalSize = new Delta.Utilities.Datatypes.Vector(0.7f, 0.7f, 0.7f);
            Mass = 80;
        }
        protected override void CreatePhysicalMesh()
        {
            if (AssociatedModel != null)
            {
                if (PhysicsBody != null)
                {
                    PhysicsBody.Remove();
                }
                PhysicsBody = Delta.PhysicsEngine.Physics.CreateBox(Position, physicalSize);
                PhysicsBody.Mass = Mass;
            }
        }

        protected override void DrawDebug()
        {
            Delta.Rendering.Basics.Drawing.Box.DrawOutline(Position - physicalSize * 0.5f, Position + physicalSize * 0.5f, Delta.Utilities.Datatypes.Color.Red);
        }
    }
}
