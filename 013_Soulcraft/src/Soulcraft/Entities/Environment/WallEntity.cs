/*
 * Implements an invisible blocking wall: a thin physics slab plus a row of unmanaged
 * "BlockingWallEffect" effects along its length. Changing position, orientation, width or height
 * rebuilds the slab and the effect list through ReCreatePhysicsMesh. Toggling IsActive enables or
 * disables the physics body and restarts a two-second animation. During it Tick sinks the effects
 * by two units or raises them back. Render runs the effects itself while the wall is active or
 * animating, and keeps them paused in step with the level. Width and height are saved to XML in
 * invariant culture and to binary streams only in Full mode. Network sync is limited to creation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using WelveVio;
using WelveVio.Geometry.Primitives;
using Soulcraft.Level;
using Soulcraft.Multiplayer;
using Soulcraft.Physic;

namespace Soulcraft.Entities.Environment
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class WallEntity : BaseEntity
    {
        private const string WidthProperty = "Width";
        private const string HeightProperty = "Height";
        /// <summary>
        /// Spacing between wall effects along the wall; also sets how many fit.
        /// </summary>
        private const float EffectDistance = 1.5f;

        private float width;
        private float height;

        private PhysicMesh wallPhysics;

        /// <summary>
        /// Effects are created with IsManaged false, so they only advance when Render calls Run on
        /// them.
        /// </summary>
        public List<Soulcraft.Effects.EditorEffect> wallEffects;

        /// <summary>
        /// The wall itself is drawn only in debug rendering; assigned values are ignored.
        /// </summary>
        public override bool IsVisible
        {
            get
            {
                return Setup.RenderDebug;
            }
            set
            {
            }
        }

        private const float AnimationTime = 2f;
        private const float MoveDistance = 2f;

        /// <summary>
        /// Seconds since the last active-state change; starts at 0, so a new wall plays the rise
        /// animation.
        /// </summary>
        private float switchTime;

        public override bool IsActive
        {
            get
            {
                return base.IsActive;
            }
            set
            {
                // Only a real change restarts the animation; setting the same value again leaves
                // it running.
                if (value != base.IsActive)
                {
                    switchTime = 0;
                }

                base.IsActive = value;
                // The body may not exist yet, since ReCreatePhysicsMesh skips non-positive sizes.
                if (wallPhysics != null)
                {
                    if (value)
                    {
                        wallPhysics.Body.Enable();
                    }
                    else
                    {
                        wallPhysics.Body.Disable();
                    }
                }
            }
        }

        public override Delta.Utilities.Datatypes.Vector Position
        {
            get
            {
                return base.Position;
            }

            set
            {
                // Rebuilds only on a real change; the Orientation setter below rebuilds on every
                // assignment.
                if (base.Position != value)
                {
                    base.Position = value;
                    ReCreatePhysicsMesh();
                }
            }
        }

        public override Delta.Utilities.Datatypes.Vector Orientation
        {
            get
            {
                return base.Orientation;
            }

            set
            {
                base.Orientation = value;
                ReCreatePhysicsMesh();
            }
        }

        [Browsable(true), Category("Wall"), Description("Width of this wall")]
        public float Width
        {
            get
            {
                return width;
            }
            set
            {
                if (width != value)
                {
                    width = value;
                    ReCreatePhysicsMesh();
                }
            }
        }
        [Browsable(true), Category("Wall"), Description("Height of this wall")]
        public float Height
        {
            get
            {
                return height;
            }
            set
            {
                if (height != value)
                {
                    height = value;
                    ReCreatePhysicsMesh();
                }
            }
        }

        /// <summary>
        /// Default wall is 10 wide and 3 high at the origin.
        /// </summary>
        public WallEntity()
            : this(Delta.Utilities.Datatypes.Vector.Zero, Delta.Utilities.Datatypes.Vector.Zero, 10, 3)
        {
        }

        public WallEntity(Delta.Utilities.Datatypes.Vector setPosition)
            : this(setPosition,  Delta.Utilities.Datatypes.Vector.Zero, 10, 3)
        {
        }

        public WallEntity(Delta.Utilities.Datatypes.Vector setPosition, Delta.Utilities.Datatypes.Vector setOrientation, float width, float height)
            : base(setPosition, setOrientation)
        {
            wallEffects = new List<Soulcraft.Effects.EditorEffect>();

            this.width = width;
            this.height = height;
            ReCreatePhysicsMesh();

            // Set after the mesh build, so the effects exist before sync mode is chosen.
            Sync = SyncMode.OnlyCreate;
        }

        /// <summary>
        /// Returns the current positions of the wall effects, one entry per effect in creation
        /// order.
        /// </summary>
        public List<Delta.Utilities.Datatypes.Vector> GetPositions()
        {
            List<Delta.Utilities.Datatypes.Vector> ret = new List<Delta.Utilities.Datatypes.Vector>();
            foreach (var effect in wallEffects)
            {
                ret.Add(effect.Effect.Position);
            }

            return ret;
        }

        private void ReCreatePhysicsMesh()
        {

            // A wall with zero or negative size keeps its previous body and effects untouched.
            if (Width <= 0 || Height <= 0)
            {
                return;
            }

            if (wallPhysics != null)
            {
                // The old mesh is disposed before a new one replaces it, so only one body exists
                // per wall.
                wallPhysics.Dispose();
            }
            TriangleMesh mesh = new TriangleMesh(Position);

            Delta.Utilities.Datatypes.Vector[] vertices = new Delta.Utilities.Datatypes.Vector[8];
            // Half-thickness: the slab spans X from -0.1 to 0.1 in local space, Y across the width
            // and Z from 0 to the height.
            float dx = 0.1f;
            float halfWidth = Width / 2;
            //front
            vertices[0].Y = -halfWidth;
            vertices[0].Z = Height;
            vertices[0].X = +dx;

            vertices[1].Y = halfWidth;
            vertices[1].Z = Height;
            vertices[1].X = +dx;

            vertices[2].Y = -halfWidth;
            vertices[2].Z = 0;
            vertices[2].X = +dx;

            vertices[3].Y = halfWidth;
            vertices[3].Z = 0;
            vertices[3].X = +dx;

            //back
            vertices[4].Y = -halfWidth;
            vertices[4].Z = height;
            vertices[4].X = -dx;

            vertices[5].Y = halfWidth;
            vertices[5].Z = height;
            vertices[5].X = -dx;

            vertices[6].Y = -halfWidth;
            vertices[6].Z = 0;
            vertices[6].X = -dx;

            vertices[7].Y = halfWidth;
            vertices[7].Z = 0;
            vertices[7].X = -dx;



            // Only the front and back quads are built, two triangles each; the ends, top and
            // bottom have no faces.
            ushort[] indices = new ushort[12];
            //front
            indices[0] = 0;
            indices[1] = 2;
            indices[2] = 1;
            indices[3] = 1;
            indices[4] = 2;
            indices[5] = 3;
            //back
            indices[6] = 4;
            indices[7] = 5;
            indices[8] = 6;
            indices[9] = 5;
            indices[10] = 7;
            indices[11] = 6;



            // Local vertices are rotated by the orientation with the Z angle negated; the mesh
            // itself is placed at Position.
            Delta.Utilities.Datatypes.Matrix rot = Delta.Utilities.Datatypes.Matrix.CreateRotationZYX(this.Orientation.X, this.Orientation.Y, -this.Orientation.Z);
            Delta.Utilities.Datatypes.Vector pos = Delta.Utilities.Datatypes.Vector.Zero;
            for (int i = 0; i < vertices.Length; i++)
            {
                Delta.Utilities.Datatypes.Vector.Transform(ref vertices[i], ref rot, ref pos);
                vertices[i] = pos;
            }


            mesh.CreateMesh(vertices, indices);

            wallPhysics = new PhysicMesh(mesh);
            // A new body matches the current active state, so rebuilding never re-enables a
            // disabled wall.
            if (IsActive)
            {
                wallPhysics.Body.Enable();
            }
            else
            {
                wallPhysics.Body.Disable();
            }

            // Old effects are dropped before refilling, so the count always matches the current
            // width.
            wallEffects.Clear();

            // One effect per full 1.5 units: a width of 10 gives 6 effects, a width of 1 gives
            // none.
            int amount = (int)System.Math.Floor(Width / EffectDistance);
            for (int i = 0; i < amount; i++)
            {
                Soulcraft.Effects.EditorEffect effect = new Soulcraft.Effects.EditorEffect("BlockingWallEffect", false);
                effect.Effect.IsManaged = false;
                effect.Effect.Rotation = new Delta.Utilities.Datatypes.Vector(0, 0, 90 - Helpers.AngleHelper.AngleFromDirection(Direction));
                wallEffects.Add(effect);

                Delta.Utilities.Datatypes.Vector moveToMiddle = Direction;
                moveToMiddle.Normalize();
                // Count is read after the Add above, so in this loop it equals i + 1.
                Delta.Utilities.Datatypes.Vector length = moveToMiddle * (0.75f + (Width - wallEffects.Count * EffectDistance) / 2);
                effect.Effect.Position = SoulcraftLevel.EffectOffsetFromGround + length + (Position - Width / 2 * moveToMiddle) + EffectDistance * i * moveToMiddle;
            }
        }

        public override void GetPreloadData(Engine.PreloadData data)
        {
            base.GetPreloadData(data);
            data.AddEffect("BlockingWallEffect", 20);
        }

        public override void Tick()
        {
            Delta.Utilities.Datatypes.Vector effectAnimation = Delta.Utilities.Datatypes.Vector.Zero;
            // Animation lasts AnimationTime seconds; afterwards the offset stays zero, and Render
            // stops running effects of an inactive wall.
            if (switchTime <= AnimationTime)
            {
                switchTime += BralaVan.Time.Delta;
                if (!IsActive)
                {
                    // Inactive walls sink: at 1 second the offset is -1, reaching -2 at the end.
                    effectAnimation = new Delta.Utilities.Datatypes.Vector(0, 0, -(switchTime / AnimationTime) * MoveDistance);
                }
                else
                {
                    // Active walls rise from -2 back to 0 over the same two seconds.
                    effectAnimation = new Delta.Utilities.Datatypes.Vector(0, 0, -MoveDistance + switchTime / AnimationTime * MoveDistance);
                }
            }

            for (int i = 0; i < wallEffects.Count; i++)
            {
                var effect = wallEffects[i];
                if (!effect.Effect.IsActive)
                {
                    Delta.Utilities.Datatypes.Vector moveToMiddle = Direction;
                    moveToMiddle.Normalize();
                    // Here Count is the final total: for width 10 and 6 effects each starts 1.25
                    // from the wall's start end, then every 1.5 units.
                    Delta.Utilities.Datatypes.Vector length = moveToMiddle * (0.75f + (Width - wallEffects.Count * EffectDistance) / 2);
                    Soulcraft.Effects.EditorEffect.Activate(effect, SoulcraftLevel.EffectOffsetFromGround + length + effectAnimation + (Position - Width / 2 * moveToMiddle) + EffectDistance * i * moveToMiddle);
                }
                // Only Z is rewritten each tick, keeping the effect's XY and applying ground
                // offset plus animation.
                effect.Effect.Position = new Delta.Utilities.Datatypes.Vector(effect.Effect.Position.X, effect.Effect.Position.Y, Position.Z + SoulcraftLevel.EffectOffsetFromGround.Z + effectAnimation.Z);

            }
        }

        public override void Render()
        {
            base.Render();

            if (IsActive || switchTime <= AnimationTime)
            {
                for (int i = 0; i < wallEffects.Count; i++)
                {
                    // Pause state is copied from the level because these unmanaged effects would
                    // not pause on their own.
                    if (ParentLevel.IsPaused && !wallEffects[i].Effect.IsPaused)
                    {
                        wallEffects[i].Effect.IsPaused = true;
                    }
                    if (!ParentLevel.IsPaused && wallEffects[i].Effect.IsPaused)
                    {
                        wallEffects[i].Effect.IsPaused = false;
                    }

                    wallEffects[i].Effect.Run();
                }
            }

            if (IsVisible)
            {
                // wallPhysics is used here without a null check.
                wallPhysics.DrawDebug(IsActive ? Delta.Utilities.Datatypes.Color.Blue : Delta.Utilities.Datatypes.Color.LightGrey);
            }
        }

        public override void LoadResources()
        {
            base.LoadResources();
            ReCreatePhysicsMesh();
        }

        public override void Unload()
        {
            base.Unload();
            if (wallPhysics != null)
            {
                wallPhysics.Dispose();
            }
        }

        public override void LoadFromXml(Delta.Utilities.Xml.XmlNode node, Delta.Utilities.Xml.XmlInfo info)
        {
            base.LoadFromXml(node, info);
            // Invariant culture keeps the decimal point format independent of the device locale.
            width = float.Parse(node.GetAttribute(WidthProperty, false), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            // The backing fields are written directly, bypassing the setters, so no mesh rebuild
            // happens here.
            height = float.Parse(node.GetAttribute(HeightProperty, false), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
        }

        public override Delta.Utilities.Xml.XmlNode SaveToXml(Delta.Utilities.Xml.XmlNode parentNode, Delta.Utilities.Xml.XmlInfo info)
        {
            Delta.Utilities.Xml.XmlNode dummyChild = base.SaveToXml(parentNode, info);
            // Values are written with the same invariant format that LoadFromXml parses.
            dummyChild.AddAttribute(WidthProperty, width.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
            dummyChild.AddAttribute(HeightProperty, height.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
            return dummyChild;
        }

        public override void WriteToStream(System.IO.BinaryWriter writer, ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);

            // Width and height travel only in Full mode; ReadFromStream must read them in the same
            // order.
            if (mode == ReadWriteMode.Full)
            {
                writer.Write(width);
                writer.Write(height);
            }
        }

        public override void ReadFromStream(System.IO.BinaryReader reader, ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);

            if (mode == ReadWriteMode.Full)
            {
                // Assigns fields directly like LoadFromXml, so the slab is not rebuilt by this
                // read.
                width = reader.ReadSingle();
                height = reader.ReadSingle();
            }
        }
    }
}
