/*
 * Defines the shared state of every level object. Position, orientation and scale feed a cached
 * draw matrix and picking box, alongside a name and visibility and activity flags. Setters only
 * raise dirty flags, and CalculateDrawMatrix, run from Render, rebuilds the matrix and box once
 * per change. The same state is written to and read from XML for level files and to binary streams
 * for networking. In networking, partial updates set targets on the position and direction
 * interpolators instead of being applied directly. Subclasses extend the empty Tick,
 * LoadResources, Spawn, GetPreloadData and Unload hooks.
 */
using System;
using System.ComponentModel;
using System.IO;
using Android.Runtime;
using Delta.Rendering.Basics.Drawing;
using Delta.Rendering.Basics.Fonts;
using Delta.Utilities.Datatypes;
using Delta.Rendering.Basics;
using System.Collections.Generic;
using Soulcraft.Engine;
using Soulcraft.Level;
using Soulcraft.Multiplayer;
using Soulcraft.Multiplayer.Interpolation;
using Soulcraft.Physic;
using Delta.Utilities.Helpers.Preloading;
using BralaVan;
using Delta.Rendering.Models;
using Delta.Rendering.Models.Animations;
using Delta.Utilities;
using Delta.Utilities.Xml;
using Delta.Utilities.Datatypes.Collisions;

namespace Soulcraft.Entities
{
    /// <summary>
    /// BaseEntity is the basic class for every object that can be placed in a SoulcraftLevel
    /// </summary>
    [Preserve(AllMembers = true)]
    public abstract class BaseEntity : IActor3D, IPositionDirection, IPosition, IDirection, IXmlSavable, IPickable, IPreloadable<PreloadData>, INetworkObject, INetworkData
    {
        public const string EntityKeyword = "Entity";
        const string NameProperty = "Name";
        const string PositionProperty = "Position";
        const string OrientationProperty = "Orientation";
        const string ScaleProperty = "Scale";
        const string IsActiveProperty = "IsActive";
        const string IsVisibleProperty = "IsVisible";
        public static bool InsideEditor = false;
        /// <summary>
        /// When null, debug overlays are drawn for every entity type; when set, only types
        /// contained in it get them.
        /// </summary>
        public static HashSet<Type> VisibleDebugTypes { get; set; }
        [Browsable(false)]
        public virtual SoulcraftLevel ParentLevel { get; set; }
        private Vector position;
        private Vector orientation;
        private int identifier;
        protected Matrix DrawMatrix;
        Matrix scaleMatrix;
        /// <summary>
        /// Dirty flags raised by the property setters and cleared together in CalculateDrawMatrix.
        /// positionHasChanged alone only refreshes the translation, while rotationOrScaleHasChanged
        /// also recomputes the rotation-scale product.
        /// </summary>
        bool positionHasChanged = false;
        bool rotationOrScaleHasChanged = false;

        #region Properties

        #region Name

        /// <summary>
        /// Identifying name for this entity
        /// Note: There are no guarantees this name is actually unique, nor does it need to be unique
        /// </summary>
        [Browsable(true), Category("General"), Description("Identifying name for this entity. Note: There are no guarantees this name is actually unique, nor does it need to be unique")]
        public string Name { get; set; }

        /// <summary>
        /// If this entity is part of global list, or local
        /// </summary>
        [Browsable(false), Category("General"), Description("If this entity is part of global list, or local")]
        public bool IsGlobal { get; protected set; }
        #endregion

        #region Position

        /// <summary>
        /// Position of Entity in world space
        /// </summary>
        [Browsable(true), Category("General"), Description("Position of Entity in world space")]
        public virtual Vector Position
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
                positionHasChanged = true;
            }
        }

        [Browsable(true), Category("General"), Description("Look direction of entity (check Orientation)")]
        public Vector Direction
        {
            get
            {
                // Derived from the rotation matrix rather than stored, so it always matches the
                // last Orientation or RotationMatrix assignment.
                return (-rotationMatrix.Up);
            }
            set
            {
                // Z is dropped, so only a heading in the XY plane survives. The angle from -UnitY
                // to the flattened vector becomes a Z rotation of 360 minus that angle: an angle
                // of 90 gives Orientation (0, 0, 270). X and Y rotation are reset to zero.
                Vector flatDirection = new Vector(value.X, value.Y, 0);
                float alpha = Vector.AngleBetweenVectors(-Vector.UnitY, flatDirection);
                Orientation = new Vector(0, 0, 360 - alpha);
            }
        }

        /// <summary>
        /// Orientation of entity
        /// </summary>
        [Browsable(true), Category("General"), Description("Orientation of entity")]
        public virtual Vector Orientation
        {
            get { return orientation; }
            set
            {
                orientation = value;
                // The rotation matrix is rebuilt right away with negated angles, so Direction
                // reads are current before the next CalculateDrawMatrix.
                rotationMatrix = Matrix.CreateRotationZYX(-value.X, -value.Y, -value.Z);
                rotationOrScaleHasChanged = true;
            }
        }

        /// <summary>
        /// Scale of entity
        /// </summary>
        [Browsable(true), Category("General"), Description("Scale of entity")]
        public virtual Vector Scale
        {
            get
            {
                // Scale has no field of its own; it is read back from the scale matrix.
                return scaleMatrix.Scaling;
            }
            set
            {
                scaleMatrix = Matrix.CreateScale(value);
                rotationOrScaleHasChanged = true;
            }
        }
        #endregion

        #region Others
        /// <summary>
        /// If this entity will be rendered or not
        /// </summary>
        [Browsable(false), Category("General"), Description("If this entity will be rendered or not")]
        public virtual bool IsVisible { get; set; }

        /// <summary>
        /// If the entity is currently hidden
        /// </summary>
        [Browsable(true), Category("General"), Description("If the entity is currently hidden")]
        public bool IsHidden { get; set; }



        /// <summary>
        /// The box is refreshed only in CalculateDrawMatrix, so after a move it lags until the next
        /// Render.
        /// </summary>
        [Browsable(false)]
        public BoundingBox PickingBox
        {
            get { return pickingBox; }
        }

        /// <summary>
        /// If this entity is active
        /// </summary>
        [Browsable(true), Category("General"), Description("If this entity is active")]
        public virtual bool IsActive { get; set; }

        #endregion

        #endregion

        public BaseEntity()
            : this(Vector.Zero, Vector.Zero) { }

        public BaseEntity(Vector setPosition)
            : this(setPosition, Vector.Zero) { }

        public BaseEntity(Vector setPosition, Vector setOrientation)
        {
            // Position and Orientation raise the dirty flags here. The first CalculateDrawMatrix
            // therefore rebuilds matrix and picking box even if a subclass constructor later
            // changes pickingBoxSize or pickingBoxOffset.
            DrawMatrix = Matrix.Identity;

            Name = GetType().Name;
            // Position is virtual, so overrides such as the ones in PhysicEntity and SunEntity run
            // here before their own constructors have set their fields.
            Position = setPosition;
            Orientation = setOrientation;

            pickingBoxSize = new Vector(2, 2, 2);
            pickingBoxOffset = Vector.Zero;
            pickingBox = Position.CreateBoundingBox(pickingBoxSize);
            
            identifier = -1;

            // Until this assignment the scale matrix holds its default value, which
            // CalculateDrawMatrix would multiply in.
            Scale = Vector.One;
            IsVisible = true;

            // -1 marks an entity that has not been given a network id.
            NetworkId = -1;
            Sync = SyncMode.NotSynced;

            ClientAddToLevel = true;

            // Both interpolators stay idle until ReadFromStream enables them on a partial update.
            positionInterpolator = new PositionInterpolator(10.0f);
            directionInterpolator = new DirectionInterpolator(180.0f);
        }

        public virtual bool ForEachPickable(PickableDelegate pickableDelegate)
        {
            // Offers only itself and passes the delegate's result straight back; subclasses can
            // override to report several pickables.
            return pickableDelegate(this);
        }

        public virtual void Tick()
        {


        }

        Matrix rotationMatrix;

        protected Matrix RotationMatrix
        {
            get { return rotationMatrix; }
            set
            {
                rotationMatrix = value;
                rotationOrScaleHasChanged = true;
            }
        }

        protected BoundingBox pickingBox;
        protected Vector pickingBoxSize;
        protected Vector pickingBoxOffset;

        protected PositionInterpolator positionInterpolator;
        protected DirectionInterpolator directionInterpolator;

        public void CalculateDrawMatrix()
        {
            if (rotationOrScaleHasChanged)
            {
                // Writes rotation times scale into DrawMatrix by reference. The translation is
                // overwritten just after, so a pure move keeps the old rotation-scale part and
                // only replaces the translation.
                Matrix.Multiply(ref rotationMatrix, ref scaleMatrix, ref DrawMatrix);
            }

            if(positionHasChanged || rotationOrScaleHasChanged)
            {
                DrawMatrix.Translation = Position;

                positionHasChanged = false;
                rotationOrScaleHasChanged = false;
                // The box follows Position plus pickingBoxOffset with pickingBoxSize and is
                // rebuilt only when something changed.
                pickingBox = (Position + pickingBoxOffset).CreateBoundingBox(pickingBoxSize);
            }
        }

        public virtual void Render()
        {
            if (IsVisible)
            {
                CalculateDrawMatrix();

                if (Setup.RenderDebug && !IsHidden)
                {
                    bool showDebugInfo = true;
                    if(VisibleDebugTypes != null && !VisibleDebugTypes.Contains(this.GetType()))
                    {
                        showDebugInfo = false;
                    }

                    if (showDebugInfo)
                    {
                        Box.DrawOutline(PickingBox.Min, PickingBox.Max, Color.Orange);
                        Line.Draw(Position, Position + Direction, Color.Yellow);

                        Vector rectOrigin = BralaVan.Screen.Project(Position);
                        // The label is skipped when the projected Z is negative.
                        if (rectOrigin.Z >= 0)
                        {
                            Font.Default.Write(new Point(rectOrigin), GetType().Name + ": " + Name);
                        }
                    }
                }
            }
        }

        public virtual void LoadResources()
        {

        }

        public virtual void Spawn()
        {

        }

        public virtual void GetPreloadData(PreloadData data)
        {

        }

        public virtual void Unload()
        {

        }

        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            // With the flag set this returns 1 rather than the stored value. Otherwise it returns
            // the identifier, which is -1 until SetIdentifier is called.
            if (tellIfIdentifierNeeded)
            {
                return 1;
            }

            return identifier;
        }

        public void SetIdentifier(int identifier)
        {
            this.identifier = identifier;
        }

        /// <summary>
        /// Called when this object is loaded from a XmlWorldDefinition
        /// </summary>
        /// <param name="node">XmlNode that contains xml information of this object</param>
        /// <param name="info">Helper class that contains extra information (like level folder name, object identifier, etc.)</param>
        public virtual void LoadFromXml(XmlNode node, XmlInfo info)
        {
            // Attributes are read only in InstanceMode; other modes keep current values.
            // bool.Parse throws unless the text is True or False in any letter case, which matches
            // what SaveToXml writes through bool.ToString.
            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                Name = node.GetAttribute(NameProperty, false);
                Position = Vector.FromString(node.GetAttribute(PositionProperty, false));
                Orientation = Vector.FromString(node.GetAttribute(OrientationProperty, false));
                Scale = Vector.FromString(node.GetAttribute(ScaleProperty, false));

                IsActive = bool.Parse(node.GetAttribute(IsActiveProperty, false));
                IsVisible = bool.Parse(node.GetAttribute(IsVisibleProperty, false));
            }
        }

        public virtual XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            // info creates the element named by EntityKeyword, and instance attributes mirror
            // LoadFromXml. Subclasses append their own attributes to the returned node.
            XmlNode node = info.SaveToXml<BaseEntity>(parentNode, EntityKeyword, this);

            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                node.AddAttribute(NameProperty, Name);
                node.AddAttribute(PositionProperty, Position.ToString());
                node.AddAttribute(OrientationProperty, Orientation.ToString());
                node.AddAttribute(ScaleProperty, Scale.ToString());
                node.AddAttribute(IsActiveProperty, IsActive.ToString());
                node.AddAttribute(IsVisibleProperty, IsVisible.ToString());
            }

            return node;
        }

        #region Networking

        [Browsable(false)]
        public bool ClientAddToLevel { get; set; }

        [Browsable(false)]
        public int NetworkId { get; set; }
        [Browsable(false)]
        public SyncMode Sync { get; set; }
        [Browsable(false)]
        public bool WantSync { get; set; }

        /// <summary>
        /// Write current (network important) data to stream
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="mode"></param>
        public virtual void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            // The layout must match ReadFromStream. Full mode sends NetworkId, Scale, IsActive and
            // IsVisible first; every mode then sends Position and Direction.
            if (mode == ReadWriteMode.Full)
            {
                MultiplayerSystem.Instance.ObjectManager.Register(this);
                writer.Write(NetworkId);

                Scale.Save(writer);
                writer.Write(IsActive);
                writer.Write(IsVisible);
            }

            Position.Save(writer);
            Direction.Save(writer);
        }

        public virtual void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            if (mode == ReadWriteMode.Full)
            {
                NetworkId = reader.ReadInt32();
                // The received NetworkId is assigned before Register runs, the reverse of the
                // writer's order.
                MultiplayerSystem.Instance.ObjectManager.Register(this);

                Scale = Vector.LoadProperty(reader);
                IsActive = reader.ReadBoolean();
                IsVisible = reader.ReadBoolean();
            }

            if (mode == ReadWriteMode.Full)
            {
                // Full updates apply state at once, and Direction keeps only its XY heading
                // through the Direction setter.
                Position = Vector.LoadProperty(reader);
                Direction = Vector.LoadProperty(reader);
            }
            else
            {
                // Partial updates do not move the entity themselves. They set interpolator targets
                // that subclasses consume each Tick, as PhysicEntity does on clients.
                Vector position = Vector.LoadProperty(reader);
                Vector direction = Vector.LoadProperty(reader);

                positionInterpolator.Enabled = true;
                positionInterpolator.SetTarget(position);

                directionInterpolator.Enabled = true;
                directionInterpolator.SetTarget(direction);
            }
        }
        #endregion

        public override string ToString()
        {
            // Name defaults to the runtime type name, so unnamed entities print as their type.
            return Name;
        }
    }
}
