/*
 * Writes a level as a version number, a mesh count with one name string per optimized mesh, and a
 * flagged optional camera block; Load reads the same layout back in the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;

// ReSharper disable BuiltInTypeReferenceStyle

namespace Delta.ContentSystem.Graphics {
  /// <summary>
  /// - Container for level data.
  /// </summary>
  [Android.Runtime.Preserve (AllMembers = true)]
  public class LevelData : BinaryContent {
        
    const int VersionNumber = 1;

    public CameraData  cameraData;
    public List<MeshData> optimizedMeshes = new();


    // constructor
    public LevelData(string setLevelName) : base(setLevelName, ContentType.Level, true) {

    }

    // save 
    public void Save(System.IO.BinaryWriter writer) {
      writer.Write(VersionNumber);

      writer.Write(optimizedMeshes.Count);

      foreach (var mesh in optimizedMeshes)
      {
        // Trims one character from each end, so "(Hall)" is stored as "Hall"; a name shorter than
        // two characters throws.
        writer.Write(mesh.Name[1..^1]);  // remove first and last character
      }

      // Flag tells Load whether camera data follows.
      writer.Write(cameraData != null);
      if (cameraData != null)
        cameraData.Save(writer);
        
    }

    // load 

    public override void Load(Stream stream) {
      // read stream
      var reader = new BinaryReader(stream); // do not close original stream.

      int versionNumber = reader.ReadInt32();
      // Returning before Clear leaves the earlier meshes and camera untouched.
      if (versionNumber != VersionNumber) {
        Content.WarnInvalidVersion(GetType().Name, VersionNumber, versionNumber);
        return;
      }

      int numStructures = reader.ReadInt32();

      this.optimizedMeshes.Clear();

      for (int i = 0; i < numStructures; i++) {
        string refImp = reader.ReadString();

        // Each mesh is rebuilt from its stored name alone.
        this.optimizedMeshes.Add(new MeshData(refImp));

      }

      var hasCamera = reader.ReadBoolean();
      if (hasCamera)
        cameraData = new CameraData(reader);
    }

  }
}
