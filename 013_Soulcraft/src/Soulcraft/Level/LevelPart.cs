/*
 * Represents one placed piece of a level: a render model plus ground and wall physics meshes and
 * static triangle-mesh bodies, all positioned by the translation of groundDrawMatrix. Load and
 * Unload build and release that content as a pair, guarded by contentLoaded so repeated calls do
 * nothing. Changing PositionOffset unloads and reloads everything so the physics follows the new
 * position. The mesh names and offset are saved to and read from XML attributes.
 */
using System.Collections.Generic;
using Delta.PhysicsEngine;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Delta.Utilities.Xml;
using Soulcraft.Engine;
using Soulcraft.Environment;
using Soulcraft.Physic;

namespace Soulcraft.Level
{
  public class LevelPart : IXmlSavable
  {
    private const string LevelPartKeyword = "LevelPart";

    private const string GroundMeshNameProperty = "GroundMesh";
    private const string GroundPhysicsMeshNameProperty = "GroundPhysicsMesh";
    private const string WallPhysicsMeshNameProperty = "WallPhysicsMesh";
    private const string PositionOffsetProperty = "PositionOffset";

    /// <summary>
    /// Content names kept so the part can be reloaded and saved.
    /// </summary>
    private string groundLevelName;
    private string groundPhysicsMeshName;
    private string wallPhysicsMeshName;

    private Ground groundPhysics;
    private Wall wallPhysics;

    /// <summary>
    /// Makes Load and Unload safe to call twice; each only acts when the flag says the opposite
    /// state.
    /// </summary>
    private bool contentLoaded;

    public Delta.Rendering.Models.Level groundLevel;

    /// <summary>
    /// Its translation is the only stored copy of PositionOffset.
    /// </summary>
    private Matrix groundDrawMatrix;

    /// <summary>
    /// Bodies created in Load and removed in Unload.
    /// </summary>
    private List<PhysicsBody> highDetailPhysicsBody;

    public int RenderedMeshes
    {
      get
      {
        return groundLevel.RenderedMeshes;
      }
    }

    public string GroundLevelName
    {
      get
      {
        return groundLevelName;
      }
    }

    public string GroundPhysicsMeshName
    {
      get
      {
        return groundPhysicsMeshName;
      }
    }

    public string WallPhysicsMeshName
    {
      get
      {
        return wallPhysicsMeshName;
      }
    }

    ///<summary>Gets the GroundPhysics.</summary>
    public PhysicMesh GroundPhysics
    {
      get
      {
        return groundPhysics;
      }
    }

    ///<summary>Gets the WallPhysics</summary>
    public Soulcraft.Environment.Wall WallPhysics
    {
      get
      {
        return wallPhysics;
      }
    }

    public Vector PositionOffset
    {
      get
      {
        return this.groundDrawMatrix.Translation;
      }
      set
      {
        // Reloads only on a real change. Ground, wall and the static bodies receive the offset
        // when they are built, so they must be rebuilt. On a part that is not loaded, this also
        // loads it.
        if (groundDrawMatrix.Translation != value)
        {
          groundDrawMatrix.Translation = value;

          Unload();
          Load();
        }
      }
    }

    public LevelPart(string levelMesh, string groundPhysicsMeshName, string wallPhysicsMeshName, Vector position)
    {
      groundLevelName = levelMesh;
      this.groundPhysicsMeshName = groundPhysicsMeshName;
      this.wallPhysicsMeshName = wallPhysicsMeshName;
      this.groundDrawMatrix = Matrix.Identity;
      this.groundDrawMatrix.Translation = position;

      // A part built this way is loaded at once.
      Load();
    }

    /// <summary>
    /// Leaves the part unloaded with no names; LoadFromXml fills them in and loads.
    /// </summary>
    public LevelPart()
    {
    }

    public void Load()
    {
      // Ground physics always gets a static triangle-mesh body; walls get one only when
      // Setup.HdPhysics is on.
      if (!contentLoaded)
      {
        groundLevel = LevelLoader.CreateLevel(groundLevelName);
        groundLevel.IsFrustumCullingOn = true;
        groundPhysics = new Ground(groundPhysicsMeshName, PositionOffset);
        wallPhysics = new Wall(wallPhysicsMeshName, PositionOffset);

        highDetailPhysicsBody = new List<PhysicsBody>();

        AddMeshToHighdetailPhysics(groundPhysicsMeshName);

        if (Setup.HdPhysics)
        {
          AddMeshToHighdetailPhysics(wallPhysicsMeshName);
        }

        contentLoaded = true;
      }
    }

    private void AddMeshToHighdetailPhysics(string meshName)
    {
      Matrix matrix = Matrix.Identity;
      Delta.Rendering.Models.Mesh physicsMesh = new Delta.Rendering.Models.Mesh(meshName);

      // Places the body at the sum of the part offset, the mesh's own offset and the level's
      // effect offset from the ground.
      matrix.Translation = this.PositionOffset + physicsMesh.PositionOffset + SoulcraftLevel.EffectOffsetFromGround;

      PhysicsBody staticBody = Delta.PhysicsEngine.Physics.CreateTriangleMesh(physicsMesh, matrix, true);
      staticBody.IsStatic = true;

      highDetailPhysicsBody.Add(staticBody);
    }

    public void Unload()
    {
      // Clears the flag, disposes the physics meshes, removes every body and empties the list so a
      // later Load starts fresh.
      if (contentLoaded)
      {
        contentLoaded = false;

        groundLevel = null;

        groundPhysics.Dispose();
        groundPhysics = null;

        wallPhysics.Dispose();
        wallPhysics = null;

        foreach (PhysicsBody body in highDetailPhysicsBody)
        {
          body.Remove();
        }

        highDetailPhysicsBody.Clear();
      }
    }

    /// <summary>
    /// Expects loaded content, since Unload sets groundLevel and the physics meshes to null. Wall
    /// and ground outlines are drawn only while path-node editing is on.
    /// </summary>
    public void Render()
    {
      groundLevel.Draw(ref groundDrawMatrix);
      if (Setup.EditPathNodes)
      {
        groundPhysics.DrawDebug(Color.White);
        wallPhysics.DrawDebug(Color.Grey);
      }
    }

    /// <summary>
    /// Tests only the ground mesh; walls are not ray-cast.
    /// </summary>
    public bool RayCast(Ray ray, out Vector intersection, out Vector normal)
    {
      if (groundPhysics.Intersect(ray, out intersection, out normal))
      {
        return true;
      }
      return false;
    }

    #region IXmlSavable Members

    /// <summary>
    /// A level part has no identifier: this always returns -1, and SetIdentifier ignores its
    /// argument.
    /// </summary>
    public int GetIdentifier(bool tellIfIdentifierNeeded)
    {
      return -1;
    }

    public void SetIdentifier(int identifier)
    {
    }

    /// <summary>
    /// Expects a part that is not yet loaded, such as one from the parameterless constructor. On a
    /// loaded part, Load returns without change, so the names read here take effect only after
    /// Unload.
    /// </summary>
    public void LoadFromXml(XmlNode node, XmlInfo info)
    {
      groundLevelName = node.GetAttribute(GroundMeshNameProperty, false);
      groundPhysicsMeshName = node.GetAttribute(GroundPhysicsMeshNameProperty, false);
      wallPhysicsMeshName = node.GetAttribute(WallPhysicsMeshNameProperty, false); 

      this.groundDrawMatrix = Matrix.Identity;
      // The matrix is reset to identity first so only the stored translation carries over.
      this.groundDrawMatrix.Translation = Vector.FromString(node.GetAttribute(PositionOffsetProperty, false));

      Load();     
    }

    public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
    {
      XmlNode levelPartNode = info.SaveToXml<LevelPart>(parentNode, LevelPartKeyword, this);

      levelPartNode.AddAttribute(GroundMeshNameProperty, groundLevelName);
      levelPartNode.AddAttribute(GroundPhysicsMeshNameProperty, groundPhysicsMeshName);
      levelPartNode.AddAttribute(WallPhysicsMeshNameProperty, wallPhysicsMeshName);
      // The offset is written with Vector.ToString and read back with Vector.FromString.
      levelPartNode.AddAttribute(PositionOffsetProperty, groundDrawMatrix.Translation.ToString());

      return levelPartNode;
    }

    #endregion
  }
}
