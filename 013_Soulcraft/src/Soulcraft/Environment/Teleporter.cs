/*
 * Wraps named meshes as physics objects placed at a given position: Ground is switched inactive
 * right after construction, while Wall keeps whatever activity state PhysicMesh gives it.
 */
using Soulcraft.Physic;
using Delta.Utilities.Datatypes;
using Delta.Rendering.Models;
using Delta.Rendering;

namespace Soulcraft.Environment
{
    public class Ground : PhysicMesh
    {
        public Ground(string setName, Vector setPosition) : base(new Mesh(setName, false), setPosition)
        {
            IsActive = false;
        }
    }

    public class Wall : PhysicMesh
    {
        public Wall(string setName, Vector setPosition) : base(new Mesh(setName, false), setPosition)
        {
        }
    }
}
