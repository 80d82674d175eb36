/*
 * Abstract base for entities that draw a model driven by a physics body. Subclasses build the body
 * in CreatePhysicalMesh and draw helpers in DrawDebug. Setting Position writes it into DrawMatrix
 * and pushes it to the body. Render copies the body's matrix back, adjusts it and draws the model.
 * Changes to the mesh name or mass rebuild the model or body only once they exist. LoadResources
 * creates both the first time, so it has to run before Render.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Android.Runtime;
using Delta.Multimedia;
using Delta.PhysicsEngine;
using Delta.Rendering;
using Delta.Rendering.Cameras;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;

namespace Soulcraft.Entities.Environment
{
    #region Entity

    [Preserve(AllMembers=true)]
    public abstract class PhysicalModelEntity : BaseEntity
    {
        #region Constants
        private const string AssociatedMeshProperty = "AssociatedMesh";
        private const string MassProperty = "Mass";
        #endregion

        #region Properties
        private string meshName;

        /// <summary>
        /// load mesh for entity
        /// </summary>
        public string MeshName { get { return meshName; }
            set
            {
                // Acts only when the name changes, and replaces the model only if one is loaded
                // already; otherwise LoadResources loads it later.
                if (meshName != value)
                {
                    meshName = value;
                    if (AssociatedModel != null)
                    {
                        AssociatedModel = new Model(meshName);
                    }

                    if (PhysicsBody != null)
                    {
                        CreatePhysicalMesh();
                    }
                }
            }  }

        internal Model AssociatedModel { get; set; }

        protected PhysicsBody PhysicsBody;
        protected Vector physicalSize;

        public override Vector Position
        {
            get
            {
                // The value read back comes from DrawMatrix, which Render overwrites from the
                // physics body each frame.
                return this.DrawMatrix.Translation;
            }
            set
            {
                DrawMatrix.Translation = value;

                if (PhysicsBody != null)
                {
                    PhysicsBody.Position = value;
                    // Moving the entity wakes the body and rebuilds the picking box around the new
                    // position.
                    PhysicsBody.IsActive = true;
                    pickingBox = DatatypeExtensions.CreateBoundingBox(Position, pickingBoxSize);
                }
            }
        }

        private float mass;

        /// <summary>
        /// Mass of the PhysicalModel.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [Description("Mass of the physical body.")]
        public float Mass
        {
            get
            {
                return mass;
            }
            set
            {
                // Once a body exists, every assignment rebuilds it, even when the value is
                // unchanged.
                mass = value;

                if (PhysicsBody != null)
                {
                    CreatePhysicalMesh();
                }
            }
        }
        #endregion

        #region Construct
        public PhysicalModelEntity()
            : this("MeshName", Vector.Zero, Vector.Zero)
        {
        }

        public PhysicalModelEntity(string setMeshName, Vector setPosition)
            : this(setMeshName, setPosition, Vector.Zero)
        {
        }

        public PhysicalModelEntity(string setMeshName, Vector setPosition, Vector setOrientation)
            : base(setPosition, setOrientation)
        {
            IsActive = true;

            meshName = setMeshName;
            physicalSize = new Vector(1, 1, 1);
            // Goes through the setter, but no body exists yet, so nothing is rebuilt here.
            Mass = 10;
        }
        #endregion

        #region Rendering
        public override void Render()
        {
            base.Render();

            // Needs PhysicsBody to be set, which LoadResources takes care of.
            PhysicsBody.GetDrawMatrix(out DrawMatrix);

            // Lowers the drawn model by half of physicalSize.X along Z; the default size of
            // (1,1,1) lowers it by 0.5.
            DrawMatrix.Translation -= new Vector(0, 0, physicalSize.X * 0.5f);

            // Swaps the axes so that the new Front is the old Up and the new Up is the negated old
            // Front.
            Vector front = -DrawMatrix.Front;
            DrawMatrix.Front = DrawMatrix.Up;
            DrawMatrix.Up = front;

            AssociatedModel.Draw(ref DrawMatrix);

            if (Setup.RenderDebug)
                DrawDebug();
        }


        public override void Unload()
        {
            base.Unload();

            if (PhysicsBody != null)
            {
                // Removes the body when the entity unloads.
                PhysicsBody.Remove();
            }
        }

        #endregion

        #region Resource Management

        public override void LoadResources()
        {
            base.LoadResources();

            // The model and body are created together, only the first time.
            if (AssociatedModel == null)
            {
                AssociatedModel = new Model(meshName);
                CreatePhysicalMesh();
            }
        }

        #endregion

        #region Platform Dependent Code

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            // The mesh name bypasses its setter, while Mass goes through its setter and rebuilds
            // the body if one exists.
            meshName = node.GetAttribute(AssociatedMeshProperty, false);
            Mass = float.Parse(node.GetAttribute(MassProperty, false), NumberFormatInfo.InvariantInfo);
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);

            node.AddAttribute(AssociatedMeshProperty, meshName);
            node.AddAttribute(MassProperty, Mass.ToString(NumberFormatInfo.InvariantInfo));

            return node;
        }
        #endregion

        #region Misc
        /// <summary>
        /// Builds PhysicsBody; it is called from LoadResources and from the MeshName and Mass
        /// setters.
        /// </summary>
        protected abstract void CreatePhysicalMesh();
        #endregion

        #region Debug
        protected abstract void DrawDebug();
        #endregion
    }
    #endregion
}
