/*
 * Defines a coconut prop with a 0.27 physical size and mass 5, using the "KoKonut" model. The
 * shorter constructors default position and orientation to zero. CreatePhysicalMesh builds a
 * capsule body only once the model is associated, removing any previous body first. Debug drawing
 * shows a red sphere with radius physicalSize.X.
 */
namespace Soulcraft.Entities.Environment.PhysicalEntities
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class CoconutEntity : PhysicalModelEntity
    {
        public CoconutEntity()
            : this(Delta.Utilities.Datatypes.Vector.Zero, Delta.Utilities.Datatypes.Vector.Zero)
        {
        }

        public CoconutEntity(Delta.Utilities.Datatypes.Vector setPosition)
            : this(setPosition, Delta.Utilities.Datatypes.Vector.Zero)
        {
        }

        public CoconutEntity(Delta.Utilities.Datatypes.Vector setPosition, Delta.Utilities.Datatypes.Vector setOrientation)
            : base("KoKonut", setPosition, setOrientation)
        {
            Name = "Coconut";
            physicalSize = new Delta.Utilities.Datatypes.Vector(0.27f, 0.27f, 0.27f);
            Mass = 5;
        }



        protected override void CreatePhysicalMesh()
        {
            if (AssociatedModel != null)
            {
                if (PhysicsBody != null)
                {
                    PhysicsBody.Remove();
                }
                // The capsule takes 0.8 times physicalSize.X, about 0.216, and physicalSize.Y as
                // its dimensions.
                PhysicsBody = Delta.PhysicsEngine.Physics.CreateCapsule(Position, this.physicalSize.X * 0.8f, this.physicalSize.Y);
                PhysicsBody.Mass = Mass;
            }
        }

        protected override void DrawDebug()
        {
            Delta.Rendering.Basics.Drawing.Sphere.DrawOutline(Position, physicalSize.X, Delta.Utilities.Datatypes.Color.Red);
        }
    }
}
