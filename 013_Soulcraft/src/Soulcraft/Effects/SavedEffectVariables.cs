/*
 * Holds every editable setting of one particle emitter, shows them in a property editor through
 * component-model attributes, and round-trips them through the attributes of a single XML node.
 * SaveToXml writes each setting as text under a fixed key, using the invariant culture for
 * numbers. LoadFromXml reads the same keys back through the property setters, and
 * info.CheckVersion decides which keys are read and whether an older size layout is converted into
 * a size graph. The static AddEmitter turns a filled-in instance into a SpawnEmitter or
 * SpawnOnceEmitter. It attaches position, size, fade, rotation or physics modifiers depending on
 * the flags, and it may replace the instance's AlphaGraph as it does so. The constructor sets
 * defaults so that an instance can be edited, saved or turned into an emitter before any load.
 */
using System;
using Delta.Utilities.Xml;
using Delta.Utilities.Datatypes;
using Delta.Rendering.Effects;
using Delta.Rendering.Enums;
using Delta.Rendering;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Effects.Emitters;
using Delta.Rendering.Effects.Modifiers;
using System.Globalization;
using Range = Delta.Utilities.Datatypes.Range;
using Delta.Rendering.Models;

namespace Soulcraft.Effects
{
    /// <summary>
    /// One instance describes one emitter. The string constants below are the attribute keys of the
    /// saved format, so they must stay stable for saved data to load.
    /// </summary>
    public class SavedEffectVariables : IXmlSavable
    {
        private const string EffectKeyword = "Effect";
        /// <summary>
        /// Node name passed to info.SaveToXml when an emitter is saved.
        /// </summary>
        private const string EmitterKeyword = "Emitter";

        #region All properties
        /// <summary>
        /// The constant values, not their names, are the attribute keys written into the XML.
        /// Changing a value makes LoadFromXml look for a key that files written earlier do not
        /// contain.
        /// </summary>
        private const string EmitterNameProperty = "EmitterName";
        private const string PositionProperty = "Position";
        private const string NumParticlesProperty = "NumParticles";
        private const string StartDelayProperty = "StartDelay";
        private const string MaterialNameProperty = "MaterialName";
        private const string MeshNameProperty = "MeshName";
        private const string LifeTimeMinProperty = "LifeTimeMin";
        private const string LifeTimeMaxProperty = "LifeTimeMax";
        private const string WidthMinProperty = "WidthMin";
        private const string WidthMaxProperty = "WidthMax";
        private const string HeightMinProperty = "HeightMin";
        private const string HeightMaxProperty = "HeightMax";
        private const string StartRotationMinProperty = "StartRotationMin";
        private const string StartRotationMaxProperty = "StartRotationMax";
        /// <summary>
        /// The stored text of these two keys ends in "Property". It is part of the format and must
        /// be kept as it stands for existing data to load.
        /// </summary>
        private const string RunTimeRotationStartProperty = "RunTimeRotationStartProperty";
        private const string RunTimeRotationEndProperty = "RunTimeRotationEndProperty";
        private const string SpawnDelayProperty = "SpawnDelay";
        private const string SpawnVelocityMinProperty = "SpawnVelocityMin";
        private const string SpawnVelocityMaxProperty = "SpawnVelocityMax";
        private const string VelocityGraphXProperty = "VelocityGraphX";
        private const string VelocityGraphYProperty = "VelocityGraphY";
        private const string VelocityGraphZProperty = "VelocityGraphZ";
        private const string BillboardModeProperty = "BillboardMode";
        private const string AnimationSpeedProperty = "AnimationSpeed";
        private const string ColorRedProperty = "ColorRed";
        private const string ColorGreenProperty = "ColorGreen";
        private const string ColorBlueProperty = "ColorBlue";
        private const string ColorAlphaProperty = "ColorAlpha";
        private const string AlphaGraphProperty = "AlphaGraph";
        private const string RedGraphProperty = "RedGraph";
        private const string GreenGraphProperty = "GreenGraph";
        private const string BlueGraphProperty = "BlueGraph";
        private const string SpawnOnceProperty = "SpawnOnce";
        private const string SpawnOffsetProperty = "SpawnOffset";
        private const string SpawnZOffsetProperty = "SpawnZOffset";
        private const string SpawnIgnoreOffsetProperty = "SpawnIgnoreOffset";
        /// <summary>
        /// This key and MovementRotationProperty also keep "Property" in their stored text, unlike
        /// most neighbouring keys.
        /// </summary>
        private const string GravityProperty = "GravityProperty";
        private const string MovementRotationProperty = "MovementRotationProperty";
        private const string RelativeMovementProperty = "RelativeMovement";

        private const string PhysicalMovementProperty = "PhysicalMovement";
        private const string PhysicsShapeTypeProperty = "PhysicsShapeType";
        /// <summary>
        /// Mass is stored under the text "MassMovement", not "Mass". LoadFromXml reads it back
        /// under the same key.
        /// </summary>
        private const string MassProperty = "MassMovement";
        private const string FrictionProperty = "Friction";
        private const string RestitutionProperty = "Restitution";

        private const string CastToGroundProperty = "CastToGround";
        private const string UseOwnMaterialPerParticleProperty = "UseOwnMaterialPerParticle";
        private const string SizeGraphProperty = "SizeGraph";

        private const string SizeToPhysicalFactorProperty = "SizeToPhysicalFactor";

        private const string RandomSizeFactorMinProperty = "RandomSizeFactorMin";
        private const string RandomSizeFactorMaxProperty = "RandomSizeFactorMax";

        private const string RandomRotationSpeedFactorMinProperty = "RandomRotationSpeedFactorMin";
        private const string RandomRotationSpeedFactorMaxProperty = "RandomRotationSpeedFactorMax";

        //Depricated, now size graphs are used instead
        private const string SizeMinProperty = "SizeMin";
        /// <summary>
        /// SaveToXml never writes SizeMin or SizeMax. LoadFromXml reads them only in its
        /// CheckVersion(1, 2) branch, where it converts them into SizeGraph.
        /// </summary>
        private const string SizeMaxProperty = "SizeMax";

        private const string FadeStartProperty = "FadeStart";
        private const string FadeMiddleProperty = "FadeMiddle";
        private const string FadeEndMaxProperty = "FadeEnd";
        #endregion All properties

        #region All varibles

        /// <summary>
        /// Backing fields for the properties below. Most setters store the value and do nothing
        /// else, so LoadFromXml and the editor change nothing but these fields.
        /// </summary>
        private string emitterName;
        private Vector position;
        /// <summary>
        /// Copied to the emitter's MaxParticleLimit by AddEmitter.
        /// </summary>
        private int maxNumParticles;
        private float startDelay;

        private string materialName;
        private string meshName;

        /// <summary>
        /// Each Range holds a Min/Max or Start/End pair. The paired properties below read and write
        /// its Start and End directly instead of replacing the whole range.
        /// </summary>
        private Range lifeTime;
        private Range width;
        private Range height;
        private Range startRotation;
        private Range runTimeRotation;

        /// <summary>
        /// Copied unchanged to ParticleSpawnDelay.
        /// </summary>
        private float spawnDelay;

        /// <summary>
        /// These two vectors are split by axis in AddEmitter into three independent ranges, one
        /// each for X, Y and Z.
        /// </summary>
        private Vector spawnVelocityMin;
        private Vector spawnVelocityMax;

        /// <summary>
        /// Backs only the hidden SizeMin/SizeMax properties. AddEmitter does not read it; size
        /// reaches the emitter through the width, height and SizeGraph settings.
        /// </summary>
        private Range size;
        private BillboardMode billboardMode;

        /// <summary>
        /// Used only for the material path in AddEmitter, where it becomes the material's
        /// AnimationSpeed.
        /// </summary>
        private int animationSpeed;
        /// <summary>
        /// The four components are edited as separate float properties. AddEmitter combines them
        /// into a new Color.
        /// </summary>
        private Color blendColor;
        /// <summary>
        /// Index 0 is the fade start, 1 the middle and 2 the end. All three are 0 until set through
        /// the properties, because LoadFromXml never assigns them. AddEmitter reads them only when
        /// AlphaGraph reports InvalidLoad.
        /// </summary>
        private float[] fadeValues = new float[3];

        /// <summary>
        /// Decides in AddEmitter whether a SpawnOnceEmitter or a plain SpawnEmitter is created.
        /// </summary>
        private bool spawnOnce;

        private float spawnOffset;

        private float spawnZOffset;

        /// <summary>
        /// Passed to the emitter as ParticleSpawnOffsetIgnoreRadius.
        /// </summary>
        private float spawnIgnoreOffset;
        /// <summary>
        /// Reaches the emitter only through the PositionModifier, so it has no effect when
        /// physicalMovement is true.
        /// </summary>
        private Vector gravity;

        private bool movementRotation;
        private bool relativeMovement;

        /// <summary>
        /// Switches AddEmitter between building a position modifier with an optional rotation
        /// modifier, and building a single physics modifier.
        /// </summary>
        private bool physicalMovement;
        /// <summary>
        /// Only read by AddEmitter when physicalMovement is true. It is stored in the XML as its
        /// integer value.
        /// </summary>
        private ParticlePhysicsShape physicsShapeType;
        private float mass;
        private float friction;
        private float restitution;

        /// <summary>
        /// Copied to the emitter in every case, whatever the other flags.
        /// </summary>
        private bool castToGround;

        #endregion All variables

        /// <summary>
        /// Defaults for a new emitter. Several of them also remain in force after LoadFromXml when
        /// a version check skips the matching keys.
        /// </summary>
        public SavedEffectVariables()
        {
            // An empty MeshName is exactly what sends AddEmitter down the material path, so a new
            // instance is material-based.
            MaterialName        = "";
            MeshName            = "";

            // Physics defaults: mass 1, restitution 1 and friction 0. LoadFromXml always
            // overwrites them with the saved values.
            Mass = 1;
            Restitution = 1;
            Friction = 0;

            // Keeps a factor of 1 for data loaded while CheckVersion(4) is false, because that key
            // is then not read.
            SizeToPhysicalFactor = 1;

            // Each graph starts with two points, value 1 at 0 and value 1 at 1, so every
            // multiplier graph begins flat at 1. The same pattern is repeated for each velocity,
            // colour and size graph below.
            AlphaGraph = Graph.CreateInvalid();
            AlphaGraph.Add(0, 1);
            AlphaGraph.Add(1, 1);

            VelocityGraphX = Graph.CreateInvalid();
            VelocityGraphX.Add(0, 1);
            VelocityGraphX.Add(1, 1);

            VelocityGraphY = Graph.CreateInvalid();
            VelocityGraphY.Add(0, 1);
            VelocityGraphY.Add(1, 1);

            VelocityGraphZ = Graph.CreateInvalid();
            VelocityGraphZ.Add(0, 1);
            VelocityGraphZ.Add(1, 1);

            RedGraph = Graph.CreateInvalid();
            RedGraph.Add(0, 1);
            RedGraph.Add(1, 1);

            GreenGraph = Graph.CreateInvalid();
            GreenGraph.Add(0, 1);
            GreenGraph.Add(1, 1);

            BlueGraph = Graph.CreateInvalid();
            BlueGraph.Add(0, 1);
            BlueGraph.Add(1, 1);

            // SizeGraph keeps this flat default after LoadFromXml when neither size branch runs,
            // or when the legacy SizeMin and SizeMax are both 0.
            SizeGraph = Graph.CreateInvalid();
            SizeGraph.Add(0, 1);
            SizeGraph.Add(1, 1);

            UseOwnMaterialPerParticle = false;

            // A factor range of 1..1 leaves size and rotation speed unchanged. These values stay
            // when CheckVersion(5) or CheckVersion(6) is false.
            RandomSizeFactorMin = 1;
            RandomSizeFactorMax = 1;

            RandomRotationSpeedFactorMin = 1;
            RandomRotationSpeedFactorMax = 1;
        }
        
        #region Properties
        /// <summary>
        /// Browsable(false) keeps this out of a property grid. The name is still saved and loaded
        /// like every other setting.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Category("General")]
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Description("The emitter name, it is only used to more easily know what emitter is what in the editor")]
        public string EmitterName
        {
            get
            {
                return emitterName;
            }
            set
            {
                emitterName = value;
            }
        }

        /// <summary>
        /// AddEmitter copies this into both Position and PositionStarted of the emitter.
        /// </summary>
        [System.ComponentModel.Category("Position")]
        [System.ComponentModel.DisplayName("Postion")]
        [System.ComponentModel.Description("Offset position of the emitter, from where the effect is place.")]
        public Vector Position
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
            }
        }

        /// <summary>
        /// Stored in the XML under the key "NumParticles".
        /// </summary>
        [System.ComponentModel.DisplayName("Max Num Particles")]
        [System.ComponentModel.Description("Max number of particles that are able to be spawned at once.")]
        public int MaxNumParticles
        {
            get
            {
                return maxNumParticles;
            }
            set
            {
                maxNumParticles = value;
            }
        }

        [System.ComponentModel.Category("Timers")]
        [System.ComponentModel.DisplayName("Start Delay")]
        [System.ComponentModel.Description("The delay before this emitter starts spawning new particles.")]
        public float StartDelay
        {
            get
            {
                return startDelay;
            }
            set
            {
                startDelay = value;
            }
        }

        /// <summary>
        /// AddEmitter ignores this whenever MeshName is anything other than the empty string.
        /// </summary>
        [System.ComponentModel.DisplayName("Material Name")]
        [System.ComponentModel.Description("The name of the texture you want to use, must be in content. Note: If MeshName is set, this will be ignored")]
        public string MaterialName
        {
            get
            {
                return materialName;
            }
            set
            {
                materialName = value;
            }
        }

        /// <summary>
        /// Any value other than exactly "" selects the mesh path in AddEmitter. On that path no
        /// material, blend colour, animation speed or fade modifier is set up.
        /// </summary>
        [System.ComponentModel.DisplayName("Mesh Name")]
        [System.ComponentModel.Description("The name of the mesh you want to use, must be in content. Note: If this is set, material will be ignored")]
        public string MeshName
        {
            get
            {
                return meshName;
            }
            set
            {
                meshName = value;
            }
        }

        [System.ComponentModel.Category("Timers")]
        [System.ComponentModel.DisplayName("Lifetime min")]
        [System.ComponentModel.Description("Minimum lifetime, the life of the particles is random between min and max")]
        public float LifeTimeMin
        {
            // Writes lifeTime.Start in place. AddEmitter later builds a fresh Range from
            // LifeTimeMin and LifeTimeMax, so the two are independent once the emitter exists.
            get
            {
                return lifeTime.Start;
            }
            set
            {
                lifeTime.Start = value;
            }
        }

        [System.ComponentModel.Category("Timers")]
        [System.ComponentModel.DisplayName("Lifetime max")]
        [System.ComponentModel.Description("Maximum lifetime, the life of the particles is random between min and max")]
        public float LifeTimeMax
        {
            get
            {
                return lifeTime.End;
            }
            set
            {
                lifeTime.End = value;
            }
        }

        /// <summary>
        /// Data loaded through the legacy size branch has all four width and height values forced
        /// to 1. The size then comes entirely from SizeGraph.
        /// </summary>
        [System.ComponentModel.Category("Height/Width")]
        [System.ComponentModel.DisplayName("Width min")]
        [System.ComponentModel.Description("Width of the particle, only used if Size (min and max) is 0.")]
        public float WidthMin
        {
            get
            {
                return width.Start;
            }
            set
            {
                width.Start = value;
            }
        }

        [System.ComponentModel.Category("Height/Width")]
        [System.ComponentModel.DisplayName("Width max")]
        [System.ComponentModel.Description("Width of the particle, only used if Size (min and max) is 0.")]
        public float WidthMax
        {
            get
            {
                return width.End;
            }
            set
            {
                width.End = value;
            }
        }

        [System.ComponentModel.Category("Height/Width")]
        [System.ComponentModel.DisplayName("Height min")]
        [System.ComponentModel.Description("Height of the particle, only used if Size (min and max) is 0.")]
        public float HeightMin
        {
            get
            {
                return height.Start;
            }
            set
            {
                height.Start = value;
            }
        }

        [System.ComponentModel.Category("Height/Width")]
        [System.ComponentModel.DisplayName("Height Max")]
        [System.ComponentModel.Description("Height of the particle, only used if Size (min and max) is 0.")]
        public float HeightMax
        {
            get
            {
                return height.End;
            }
            set
            {
                height.End = value;
            }
        }

        /// <summary>
        /// An auto-property with no backing field among the variables above. It is saved and loaded
        /// like the others, with its default of 1 set in the constructor.
        /// </summary>
        [System.ComponentModel.Category("Height/Width")]
        [System.ComponentModel.DisplayName("Random size factor minimum")]
        [System.ComponentModel.Description("Will be multiplied onto size")]
        public float RandomSizeFactorMin
        {
            get; set;
        }

        [System.ComponentModel.Category("Height/Width")]
        [System.ComponentModel.DisplayName("Random size factor maximum")]
        [System.ComponentModel.Description("Will be multiplied onto size")]
        public float RandomSizeFactorMax
        {
            get; set;
        }

        /// <summary>
        /// Becomes the emitter's ParticleSpawnRotation range together with StartRotationMax.
        /// </summary>
        [System.ComponentModel.Category("Rotation")]
        [System.ComponentModel.DisplayName("Rotation Min")]
        [System.ComponentModel.Description("The start rotation of the particle. (random min/max)")]
        public float StartRotationMin
        {
            get
            {
                return startRotation.Start;
            }
            set
            {
                startRotation.Start = value;
            }
        }

        [System.ComponentModel.Category("Rotation")]
        [System.ComponentModel.DisplayName("Rotation Max")]
        [System.ComponentModel.Description("The start rotation of the particle. (random min/max)")]
        public float StartRotationMax
        {
            get
            {
                return startRotation.End;
            }
            set
            {
                startRotation.End = value;
            }
        }

        /// <summary>
        /// If this equals RunTimeRotationEnd and MovementRotation is false, AddEmitter attaches no
        /// RotationModifier. For example, 0 and 0 gives no modifier, while 0 and 90 gives one with
        /// Range(0, 90).
        /// </summary>
        [System.ComponentModel.Category("Rotation")]
        [System.ComponentModel.DisplayName("Run Time Rotation Start")]
        [System.ComponentModel.Description("The rotation during runtime, will rotate from min to max.")]
        public float RunTimeRotationStart
        {
            get
            {
                return runTimeRotation.Start;
            }
            set
            {
                runTimeRotation.Start = value;
            }
        }

        [System.ComponentModel.Category("Rotation")]
        [System.ComponentModel.DisplayName("Run Time Rotation End")]
        [System.ComponentModel.Description("The rotation during runtime, will rotate from min to max.")]
        public float RunTimeRotationEnd
        {
            get
            {
                return runTimeRotation.End;
            }
            set
            {
                runTimeRotation.End = value;
            }
        }

        /// <summary>
        /// Copied into ParticleRandomRotationSpeedFactor as a range together with the maximum
        /// below.
        /// </summary>
        [System.ComponentModel.Category("Rotation")]
        [System.ComponentModel.DisplayName("Random rotation speed factor minimum")]
        [System.ComponentModel.Description("Will be multiplied onto rotation range")]
        public float RandomRotationSpeedFactorMin
        {
            get; set;
        }

        [System.ComponentModel.Category("Rotation")]
        [System.ComponentModel.DisplayName("Random rotation speed factor maximum")]
        [System.ComponentModel.Description("Will be multiplied onto rotation range")]
        public float RandomRotationSpeedFactorMax
        {
            get; set;
        }

        /// <summary>
        /// Copied unchanged to the emitter's ParticleSpawnDelay.
        /// </summary>
        [System.ComponentModel.Category("Timers")]
        [System.ComponentModel.DisplayName("Spawn Delay")]
        [System.ComponentModel.Description("The delay between each particle spawn.")]
        public float SpawnDelay
        {
            get
            {
                return spawnDelay;
            }
            set
            {
                spawnDelay = value;
            }
        }

        /// <summary>
        /// The three velocity graphs reach the emitter only through the PositionModifier. When
        /// PhysicalMovement is true they are saved but have no effect on the built emitter.
        /// </summary>
        [System.ComponentModel.Category("Velocity")]
        [System.ComponentModel.DisplayName("VelocityX")]
        [System.ComponentModel.Description("Multiplier for StartVelocity between 0 and MaxLifetime")]
        public Graph VelocityGraphX { get; set; }
        [System.ComponentModel.Category("Velocity")]
        [System.ComponentModel.DisplayName("VelocityY")]
        [System.ComponentModel.Description("Multiplier for StartVelocity between 0 and MaxLifetime")]
        public Graph VelocityGraphY { get; set; }
        [System.ComponentModel.Category("Velocity")]
        [System.ComponentModel.DisplayName("VelocityZ")]
        [System.ComponentModel.Description("Multiplier for StartVelocity between 0 and MaxLifetime")]
        public Graph VelocityGraphZ { get; set; }

        /// <summary>
        /// Paired by axis with SpawnVelocityMax. For example, a min of (0,0,1) and a max of (1,1,2)
        /// give X 0..1, Y 0..1 and Z 1..2.
        /// </summary>
        [System.ComponentModel.Category("Velocity")]
        [System.ComponentModel.DisplayName("Spawn velocity min")]
        [System.ComponentModel.Description("Start speed of the particle, random between min and max.")]
        public Vector SpawnVelocityMin
        {
            get
            {
                return spawnVelocityMin;
            }
            set
            {
                spawnVelocityMin = value;
            }
        }

        [System.ComponentModel.Category("Velocity")]
        [System.ComponentModel.DisplayName("Spawn velocity max")]
        [System.ComponentModel.Description("Start speed of the particle, random between min and max.")]
        public Vector SpawnVelocityMax
        {
            get
            {
                return spawnVelocityMax;
            }
            set
            {
                spawnVelocityMax = value;
            }
        }

        /// <summary>
        /// Hidden from the editor. Only the legacy load branch reads the matching XML key, and it
        /// converts the value into SizeGraph.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Category("Size")]
        [System.ComponentModel.Description("Size of the particles, goes from min to max during lifetime.")]
        public float SizeMin
        {
            get
            {
                return size.Start;
            }
            set
            {
                size.Start = value;
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Category("Size")]
        [System.ComponentModel.Description("Size of the particles, goes from min to max during lifetime.")]
        public float SizeMax
        {
            get
            {
                return size.End;
            }
            set
            {
                size.End = value;
            }
        }

        /// <summary>
        /// AddEmitter attaches a SizeModifier for this graph only when its InvalidLoad is false.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Size")]
        [System.ComponentModel.Description("Multiplier to Width/Height of particles over lifetime.")]
        public Graph SizeGraph { get; set; }

        /// <summary>
        /// Hidden from the editor and never saved. This value matters only when AddEmitter has to
        /// build an alpha graph because AlphaGraph reports InvalidLoad.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Category("Fade")]
        [System.ComponentModel.Description("The alpha of the particles, goes from Start->Middle->End.")]
        public float FadeStart
        {
            get
            {
                return fadeValues[0];
            }
            set
            {
                fadeValues[0] = value;
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Category("Fade")]
        public float FadeMiddle
        {
            get
            {
                return fadeValues[1];
            }
            set
            {
                fadeValues[1] = value;
            }
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Category("Fade")]
        public float FadeEnd
        {
            get
            {
                return fadeValues[2];
            }
            set
            {
                fadeValues[2] = value;
            }
        }

        /// <summary>
        /// Saved as its integer value. Reordering or renumbering the enum's members changes the
        /// meaning of data that is already saved.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("General")]
        [System.ComponentModel.DisplayName("Billboard Mode")]
        [System.ComponentModel.Description("How the particles are able to rotate, around what axis.")]
        public BillboardMode CurrentBillboardMode
        {
            get
            {
                return billboardMode;
            }
            set
            {
                billboardMode = value;
            }
        }

        /// <summary>
        /// Applied only to the material created on the material path in AddEmitter.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Animation")]
        [System.ComponentModel.DisplayName("Animation Speed")]
        [System.ComponentModel.Description("The speed that the texture animates in, frames per second.")]
        public int AnimationSpeed
        {
            get
            {
                return animationSpeed;
            }
            set
            {
                animationSpeed = value;
            }
        }

        /// <summary>
        /// The red, green, blue and alpha properties edit blendColor's components in place. They
        /// affect only material-based emitters.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Red")]
        [System.ComponentModel.Category("Color")]
        [System.ComponentModel.Description("Color of the particle between 0,0 and 1,0.")]
        public float ColorRed
        {
            get
            {
                return blendColor.R;
            }
            set
            {
                blendColor.R = value;
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Green")]
        [System.ComponentModel.Category("Color")]
        [System.ComponentModel.Description("Color of the particle between 0,0 and 1,0.")]
        public float ColorGreen
        {
            get
            {
                return blendColor.G;
            }
            set
            {
                blendColor.G = value;
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Blue")]
        [System.ComponentModel.Category("Color")]
        [System.ComponentModel.Description("Color of the particle between 0,0 and 1,0.")]
        public float ColorBlue
        {
            get
            {
                return blendColor.B;
            }
            set
            {
                blendColor.B = value;
            }
        }

        /// <summary>
        /// Hidden from the editor, but still saved, loaded and passed into the blend colour.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DisplayName("Alpha")]
        [System.ComponentModel.Category("Color")]
        [System.ComponentModel.Description("Color of the particle between 0,0 and 1,0.")]
        public float ColorAlpha
        {
            get
            {
                return blendColor.A;
            }
            set
            {
                blendColor.A = value;
            }
        }

        /// <summary>
        /// The colour graphs go to the FadeModifier, which AddEmitter builds only for
        /// material-based emitters.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Color")]
        [System.ComponentModel.Description("Red multiplier of the particle between 0 and maxLifetime")]
        public Graph RedGraph { get; set; }
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Color")]
        [System.ComponentModel.Description("Green multiplier of the particle between 0 and maxLifetime")]
        public Graph GreenGraph { get; set; }
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Color")]
        [System.ComponentModel.Description("Blue multiplier of the particle between 0 and maxLifetime")]
        public Graph BlueGraph { get; set; }
        /// <summary>
        /// When this graph reports InvalidLoad, AddEmitter replaces it with one built from the
        /// three fade values.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Alpha")]
        [System.ComponentModel.Category("Color")]
        [System.ComponentModel.Description("Color of the particle between 0 and MaxLifetime")]
        public Graph AlphaGraph { get; set; }

        /// <summary>
        /// True makes AddEmitter create a SpawnOnceEmitter instead of a plain SpawnEmitter. Every
        /// other setting is applied the same way in both cases.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Spawn Once")]
        [System.ComponentModel.Description("If this is on then every particleis only able to spawn once.")]
        public bool SpawnOnce
        {
            get
            {
                return spawnOnce;
            }
            set
            {
                spawnOnce = value;
            }
        }

        /// <summary>
        /// Copied to ParticleSpawnOffset.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Spawn XY Offset")]
        [System.ComponentModel.Description("The radius around the position where particles are able to spawn in.")]
        public float SpawnOffset
        {
            get
            {
                return spawnOffset;
            }
            set
            {
                spawnOffset = value;
            }
        }

        /// <summary>
        /// Copied to ParticleSpawnZOffset.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Spawn Z Offset")]
        [System.ComponentModel.Description("The Z offset to position where particles are able to spawn in.")]
        public float SpawnZOffset
        {
            get
            {
                return spawnZOffset;
            }
            set
            {
                spawnZOffset = value;
            }
        }

        /// <summary>
        /// Copied to ParticleSpawnOffsetIgnoreRadius, separate from SpawnOffset.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Spawn Ignore Offset")]
        [System.ComponentModel.Description("The radius from the position where it will not spawn particles.")]
        public float SpawnIgnoreOffset
        {
            get
            {
                return spawnIgnoreOffset;
            }
            set
            {
                spawnIgnoreOffset = value;
            }
        }

        /// <summary>
        /// LoadFromXml writes the backing field directly. The setter only stores the value, so the
        /// result is the same as using the property.
        /// </summary>
        [System.ComponentModel.Category("Gravity")]
        [System.ComponentModel.DisplayName("Gravity")]
        [System.ComponentModel.Description("The movement that is added to the particle during runtime.")]
        public Vector Gravity
        {
            get
            {
                return gravity;
            }
            set
            {
                gravity = value;
            }
        }

        /// <summary>
        /// Also counts as a reason to attach a RotationModifier even when the run-time rotation
        /// start and end are equal. The flag itself is given to the PositionModifier.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Movement Rotation")]
        [System.ComponentModel.Category("Rotation")]
        [System.ComponentModel.Description("If true all other rotations will be ignored and the particle will rotate depending on where it's moving.")]
        public bool MovementRotation
        {
            get
            {
                return movementRotation;
            }
            set
            {
                movementRotation = value;
            }
        }

        /// <summary>
        /// Given to the PositionModifier as RelativeToEmitter, so it has no effect when
        /// PhysicalMovement is true.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Relative Movement")]
        [System.ComponentModel.Category("Movement")]
        [System.ComponentModel.Description("If true particles will move together with their emitter.")]
        public bool RelativeMovement
        {
            get
            {
                return relativeMovement;
            }
            set
            {
                relativeMovement = value;
            }
        }

        /// <summary>
        /// When true, the position and rotation modifiers are replaced by a single PhysicsModifier.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Physical Object")]
        [System.ComponentModel.Category("Physics")]
        [System.ComponentModel.Description("If true particles will have a physical body.")]
        public bool PhysicalMovement
        {
            get
            {
                return physicalMovement;
            }
            set
            {
                physicalMovement = value;
            }
        }

        /// <summary>
        /// Saved as its integer value. Any integer is accepted back by the enum cast in
        /// LoadFromXml.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Shape")]
        [System.ComponentModel.Category("Physics")]
        [System.ComponentModel.Description("Select the physical shape of particles.")]
        public ParticlePhysicsShape PhysicsShapeType
        {
            get
            {
                return physicsShapeType;
            }
            set
            {
                physicsShapeType = value;
            }
        }

        /// <summary>
        /// Saved under the key "MassMovement".
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Mass")]
        [System.ComponentModel.Category("Physics")]
        [System.ComponentModel.Description("Mass of physics body. given in kg")]
        public float Mass
        {
            get
            {
                return mass;
            }
            set
            {
                mass = value;
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Friction")]
        [System.ComponentModel.Category("Physics")]
        [System.ComponentModel.Description("Friction of physics body.")]
        public float Friction
        {
            get
            {
                return friction;
            }
            set
            {
                friction = value;
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Restitution")]
        [System.ComponentModel.Category("Physics")]
        [System.ComponentModel.Description("Restitution of physics body (bounce).")]
        public float Restitution
        {
            get
            {
                return restitution;
            }
            set
            {
                restitution = value;
            }
        }

        /// <summary>
        /// An auto-property. It is read from XML only when CheckVersion(4) is true; otherwise it
        /// keeps its current value, which is 1 on a new instance.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Physics")]
        [System.ComponentModel.Description("Size multiplier for width/height to physics body size.")]
        public float SizeToPhysicalFactor
        {
            get;
            set;
        }

        /// <summary>
        /// Copied to the emitter after all modifiers are added, regardless of PhysicalMovement.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Cast to Ground")]
        [System.ComponentModel.Category("Physics")]
        [System.ComponentModel.Description("Cast new particles onto the ground, and only create them if they would be spawned over ground.")]
        public bool CastToGround
        {
            set
            {
                castToGround = value;
            }
            get
            {
                return castToGround;
            }
        }

        /// <summary>
        /// Copied straight to the emitter's UseOwnMaterialPerParticle. It is loaded only when
        /// CheckVersion(2) is true and otherwise keeps its current value, false on a new instance.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Animation")]
        [System.ComponentModel.Description("Enable this to give each particle its own material. This enables different animation states per particle. Beware this decreases performance. Only use for low MaxParticleCount emitters.")]
        public bool UseOwnMaterialPerParticle
        {
            get;
            set;
        }
        #endregion Properties

        /// <summary>
        /// Returns -1 whatever the argument is. Together with the empty SetIdentifier below, this
        /// means instances carry no identifier through IXmlSavable.
        /// </summary>
        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            return -1;
        }

        /// <summary>
        /// Accepts the identifier and stores nothing.
        /// </summary>
        public void SetIdentifier(int identifier)
        {
            
        }

        /// <summary>
        /// Creates the emitter node through info.SaveToXml and adds one attribute per setting. The
        /// node it returns is the one LoadFromXml expects to read.
        /// </summary>
        public virtual XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            // Every attribute below is added to this returned node, not to parentNode.
            XmlNode node = info.SaveToXml(parentNode, EmitterKeyword, this);
            node.AddAttribute(EmitterNameProperty, EmitterName);
            // Vectors and graphs are written with their own ToString. LoadFromXml reads them back
            // with Vector.FromString and Graph.FromString, so those two forms must stay
            // compatible.
            node.AddAttribute(PositionProperty, Position.ToString());
            // Numbers use the invariant culture so a value such as 1.5 is never written as "1,5".
            // LoadFromXml parses with the same culture.
            node.AddAttribute(NumParticlesProperty, MaxNumParticles.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(StartDelayProperty, StartDelay.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(MaterialNameProperty, MaterialName);
            node.AddAttribute(MeshNameProperty, MeshName);
            node.AddAttribute(LifeTimeMinProperty, LifeTimeMin.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(LifeTimeMaxProperty, LifeTimeMax.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(WidthMinProperty, WidthMin.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(WidthMaxProperty, WidthMax.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(HeightMinProperty, HeightMin.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(HeightMaxProperty, HeightMax.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(RandomSizeFactorMinProperty, RandomSizeFactorMin.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(RandomSizeFactorMaxProperty, RandomSizeFactorMax.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(RandomRotationSpeedFactorMinProperty, RandomRotationSpeedFactorMin.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(RandomRotationSpeedFactorMaxProperty, RandomRotationSpeedFactorMax.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(StartRotationMinProperty, StartRotationMin.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(StartRotationMaxProperty, StartRotationMax.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(RunTimeRotationStartProperty, RunTimeRotationStart.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(RunTimeRotationEndProperty, RunTimeRotationEnd.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(SpawnDelayProperty, SpawnDelay.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(SpawnVelocityMinProperty, SpawnVelocityMin.ToString());
            node.AddAttribute(SpawnVelocityMaxProperty, SpawnVelocityMax.ToString());
            node.AddAttribute(VelocityGraphXProperty, VelocityGraphX.ToString());
            node.AddAttribute(VelocityGraphYProperty, VelocityGraphY.ToString());
            node.AddAttribute(VelocityGraphZProperty, VelocityGraphZ.ToString());
            node.AddAttribute(SizeGraphProperty, SizeGraph.ToString());
            // The enum is written as its underlying integer, and LoadFromXml casts the parsed
            // integer back.
            int billboard = (int)CurrentBillboardMode;
            node.AddAttribute(BillboardModeProperty, billboard.ToString(CultureInfo.InvariantCulture.NumberFormat));
            // Booleans are written with bool.ToString as "True" or "False", which Boolean.Parse in
            // LoadFromXml accepts.
            node.AddAttribute(UseOwnMaterialPerParticleProperty, UseOwnMaterialPerParticle.ToString());
            node.AddAttribute(AnimationSpeedProperty, AnimationSpeed.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(ColorRedProperty, ColorRed.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(ColorGreenProperty, ColorGreen.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(ColorBlueProperty, ColorBlue.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(ColorAlphaProperty, ColorAlpha.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(RedGraphProperty, RedGraph.ToString());
            node.AddAttribute(GreenGraphProperty, GreenGraph.ToString());
            node.AddAttribute(BlueGraphProperty, BlueGraph.ToString());
            node.AddAttribute(AlphaGraphProperty, AlphaGraph.ToString());
            node.AddAttribute(SpawnOnceProperty, SpawnOnce.ToString());
            node.AddAttribute(SpawnOffsetProperty, SpawnOffset.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(SpawnIgnoreOffsetProperty, SpawnIgnoreOffset.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(SpawnZOffsetProperty, SpawnZOffset.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(GravityProperty, Gravity.ToString());
            // Reads the backing fields directly. The matching properties return these same fields,
            // so the output is identical.
            node.AddAttribute(MovementRotationProperty, movementRotation.ToString());
            node.AddAttribute(RelativeMovementProperty, relativeMovement.ToString());

            node.AddAttribute(PhysicalMovementProperty, PhysicalMovement.ToString());
            // The shape enum is written as an integer, the same way as the billboard mode.
            node.AddAttribute(PhysicsShapeTypeProperty, ((int)PhysicsShapeType).ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(MassProperty, Mass.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(FrictionProperty, Friction.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(RestitutionProperty, Restitution.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(SizeToPhysicalFactorProperty, SizeToPhysicalFactor.ToString(CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(CastToGroundProperty, CastToGround.ToString());

            // Returned so the caller can keep working with the created node.
            return node;
        }

        /// <summary>
        /// Assigns each setting from the node's attributes, mostly through the property setters. If
        /// any parse fails, for example text that is not an invariant-culture number, the exception
        /// leaves every earlier setting already overwritten and the later ones unchanged.
        /// </summary>
        public virtual void LoadFromXml(XmlNode node, XmlInfo info)
        {
            // Attribute text is taken as stored, so an empty attribute gives an empty name.
            EmitterName = node.GetAttribute(EmitterNameProperty);
            Position = Vector.FromString(node.GetAttribute(PositionProperty));
            // Int32.Parse with the invariant culture, matching the format SaveToXml uses for this
            // value.
            MaxNumParticles = Int32.Parse(node.GetAttribute(NumParticlesProperty), CultureInfo.InvariantCulture.NumberFormat);
            StartDelay = float.Parse(node.GetAttribute(StartDelayProperty), CultureInfo.InvariantCulture.NumberFormat);
            MaterialName = node.GetAttribute(MaterialNameProperty);
            // Each Min/Max pair is parsed separately and written into its range in place. No check
            // keeps Min at or below Max.
            LifeTimeMin = float.Parse(node.GetAttribute(LifeTimeMinProperty), CultureInfo.InvariantCulture.NumberFormat);
            LifeTimeMax = float.Parse(node.GetAttribute(LifeTimeMaxProperty), CultureInfo.InvariantCulture.NumberFormat);
            WidthMin = float.Parse(node.GetAttribute(WidthMinProperty), CultureInfo.InvariantCulture.NumberFormat);
            WidthMax = float.Parse(node.GetAttribute(WidthMaxProperty), CultureInfo.InvariantCulture.NumberFormat);
            HeightMin = float.Parse(node.GetAttribute(HeightMinProperty), CultureInfo.InvariantCulture.NumberFormat);
            HeightMax = float.Parse(node.GetAttribute(HeightMaxProperty), CultureInfo.InvariantCulture.NumberFormat);
            StartRotationMin = float.Parse(node.GetAttribute(StartRotationMinProperty), CultureInfo.InvariantCulture.NumberFormat);
            StartRotationMax = float.Parse(node.GetAttribute(StartRotationMaxProperty), CultureInfo.InvariantCulture.NumberFormat);
            RunTimeRotationStart = float.Parse(node.GetAttribute(RunTimeRotationStartProperty), CultureInfo.InvariantCulture.NumberFormat);
            RunTimeRotationEnd = float.Parse(node.GetAttribute(RunTimeRotationEndProperty), CultureInfo.InvariantCulture.NumberFormat);
            SpawnDelay = float.Parse(node.GetAttribute(SpawnDelayProperty), CultureInfo.InvariantCulture.NumberFormat);
            SpawnVelocityMin = Vector.FromString(node.GetAttribute(SpawnVelocityMinProperty));
            SpawnVelocityMax = Vector.FromString(node.GetAttribute(SpawnVelocityMaxProperty));
            // All three velocity graphs are read in every version.
            VelocityGraphX = Graph.FromString(node.GetAttribute(VelocityGraphXProperty));
            VelocityGraphY = Graph.FromString(node.GetAttribute(VelocityGraphYProperty));
            VelocityGraphZ = Graph.FromString(node.GetAttribute(VelocityGraphZProperty));

            // At most one of these branches runs. With CheckVersion(1, 2) true, the legacy
            // SizeMin/SizeMax pair is read and the size-graph key is ignored; otherwise, with
            // CheckVersion(3) true, the saved graph is read. If neither is true, SizeGraph keeps
            // its current value.
            if (info.CheckVersion(1, 2))
            {
                float min = float.Parse(node.GetAttribute(SizeMinProperty), CultureInfo.InvariantCulture.NumberFormat);
                float max = float.Parse(node.GetAttribute(SizeMaxProperty), CultureInfo.InvariantCulture.NumberFormat);
                // When both legacy values are 0, the widths and heights read above stay as the
                // size. Otherwise SizeMin 2 and SizeMax 4 become graph points (0, 2) and (1, 4),
                // and width and height are set to 1..1 so the graph's multiplier alone gives the
                // size.
                if (min != 0 || max != 0)
                {
                    // These assignments overwrite the width and height values parsed a few lines
                    // earlier from the same node.
                    WidthMin = 1;
                    WidthMax = 1;
                    HeightMin = 1;
                    HeightMax = 1;
                    SizeGraph = new Graph();
                    SizeGraph.Add(0, min);
                    SizeGraph.Add(1, max);
                }
            }
            else if (info.CheckVersion(3))
            {
                // A plain graph string. No conversion of width or height takes place in this
                // branch.
                SizeGraph = Graph.FromString(node.GetAttribute(SizeGraphProperty));
            }
            // The enum cast does not check that the integer matches a defined BillboardMode
            // member.
            CurrentBillboardMode = (BillboardMode)(Int32.Parse(node.GetAttribute(BillboardModeProperty), CultureInfo.InvariantCulture.NumberFormat));
            // This key is read only when CheckVersion(2) is true. Otherwise
            // UseOwnMaterialPerParticle keeps its current value.
            if (info.CheckVersion(2))
            {
                UseOwnMaterialPerParticle = Boolean.Parse(node.GetAttribute(UseOwnMaterialPerParticleProperty));
            }
            AnimationSpeed = Int32.Parse(node.GetAttribute(AnimationSpeedProperty), CultureInfo.InvariantCulture.NumberFormat);
            ColorRed = float.Parse(node.GetAttribute(ColorRedProperty), CultureInfo.InvariantCulture.NumberFormat);
            ColorGreen = float.Parse(node.GetAttribute(ColorGreenProperty), CultureInfo.InvariantCulture.NumberFormat);
            ColorBlue = float.Parse(node.GetAttribute(ColorBlueProperty), CultureInfo.InvariantCulture.NumberFormat);
            ColorAlpha = float.Parse(node.GetAttribute(ColorAlphaProperty), CultureInfo.InvariantCulture.NumberFormat);
            // The colour and alpha graphs are read in every version. Whether AddEmitter later
            // falls back to the fade values depends on this graph's InvalidLoad.
            AlphaGraph = Graph.FromString(node.GetAttribute(AlphaGraphProperty));
            RedGraph = Graph.FromString(node.GetAttribute(RedGraphProperty));
            GreenGraph = Graph.FromString(node.GetAttribute(GreenGraphProperty));
            BlueGraph = Graph.FromString(node.GetAttribute(BlueGraphProperty));
            // Boolean.Parse accepts "True" and "False" in any letter case, which covers what
            // SaveToXml writes.
            SpawnOnce = Boolean.Parse(node.GetAttribute(SpawnOnceProperty));
            SpawnOffset = float.Parse(node.GetAttribute(SpawnOffsetProperty), CultureInfo.InvariantCulture.NumberFormat);
            SpawnIgnoreOffset = float.Parse(node.GetAttribute(SpawnIgnoreOffsetProperty), CultureInfo.InvariantCulture.NumberFormat);
            SpawnZOffset = float.Parse(node.GetAttribute(SpawnZOffsetProperty), CultureInfo.InvariantCulture.NumberFormat);
            // Assigns the field directly; the Gravity setter does nothing more than this.
            gravity = Vector.FromString(node.GetAttribute(GravityProperty));
            MovementRotation = Boolean.Parse(node.GetAttribute(MovementRotationProperty));
            RelativeMovement = Boolean.Parse(node.GetAttribute(RelativeMovementProperty));
            // Read near the end, but it depends on no other value, so its position in this
            // sequence has no effect on the result.
            MeshName = node.GetAttribute(MeshNameProperty);
            PhysicalMovement = Boolean.Parse(node.GetAttribute(PhysicalMovementProperty));
            // Any integer is cast to the shape enum without a range check.
            PhysicsShapeType = (ParticlePhysicsShape)(Int32.Parse(node.GetAttribute(PhysicsShapeTypeProperty), CultureInfo.InvariantCulture.NumberFormat));
            Mass = float.Parse(node.GetAttribute(MassProperty), CultureInfo.InvariantCulture.NumberFormat);
            Friction = float.Parse(node.GetAttribute(FrictionProperty), CultureInfo.InvariantCulture.NumberFormat);
            Restitution = float.Parse(node.GetAttribute(RestitutionProperty), CultureInfo.InvariantCulture.NumberFormat);
            CastToGround = Boolean.Parse(node.GetAttribute(CastToGroundProperty));
            // Each of these last three blocks reads its keys only when its check passes. Otherwise
            // the constructor defaults of 1 stay in force.
            if (info.CheckVersion(4))
            {
                SizeToPhysicalFactor = float.Parse(node.GetAttribute(SizeToPhysicalFactorProperty), CultureInfo.InvariantCulture.NumberFormat);
            }
            // A pair that is not read keeps the factor range 1..1, which leaves particle size
            // unchanged.
            if (info.CheckVersion(5))
            {
                RandomSizeFactorMin = float.Parse(node.GetAttribute(RandomSizeFactorMinProperty), CultureInfo.InvariantCulture.NumberFormat);
                RandomSizeFactorMax = float.Parse(node.GetAttribute(RandomSizeFactorMaxProperty), CultureInfo.InvariantCulture.NumberFormat);
            }
            // Same pattern for the rotation speed factors: when this check fails, the factors stay
            // at 1..1.
            if (info.CheckVersion(6))
            {
                RandomRotationSpeedFactorMin = float.Parse(node.GetAttribute(RandomRotationSpeedFactorMinProperty), CultureInfo.InvariantCulture.NumberFormat);
                RandomRotationSpeedFactorMax = float.Parse(node.GetAttribute(RandomRotationSpeedFactorMaxProperty), CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        /// <summary>
        /// Builds a configured emitter from the settings and returns it. It reads options and, on
        /// the material path, may replace options.AlphaGraph with a generated graph. Every graph
        /// property must be non-null here, because InvalidLoad is read from SizeGraph and
        /// AlphaGraph.
        /// </summary>
        public static SpawnEmitter AddEmitter(SavedEffectVariables options)
        {
            SpawnEmitter emitter;
            // The SpawnOnce flag is the only setting that changes which emitter type is created.
            // Everything after this point is assigned the same way for both types.
            if (options.SpawnOnce)
            {
                emitter = new SpawnOnceEmitter();

            }
            else
            {
                emitter = new SpawnEmitter();
            }
            // The chained assignment gives Position and PositionStarted the same value.
            emitter.PositionStarted = emitter.Position = options.Position;
            emitter.MaxParticleLimit = options.MaxNumParticles;
            emitter.StartDelay = options.StartDelay;
            emitter.UseOwnMaterialPerParticle = options.UseOwnMaterialPerParticle;
            // Only an exactly empty MeshName takes the material path. A name made of spaces is
            // treated as a mesh name.
            if (options.MeshName == "")
            {
                // A new material is created on each call from the material name. It uses the
                // default effect draw layer and the saved animation speed.
                BaseMaterialColored mat = new Material3DColored(options.MaterialName);
                mat.DrawLayer = Effect.DefaultDrawLayer;
                mat.AnimationSpeed = options.AnimationSpeed;
                emitter.ParticleMaterial = mat;
                // The four colour floats are combined in R, G, B, A order. For example, 1, 0.5, 0
                // and 1 become Color(1, 0.5, 0, 1).
                emitter.ParticleBlendColor = new Color(options.ColorRed, options.ColorGreen, options.ColorBlue, options.ColorAlpha);
            }
            else
            {
                // The mesh path sets no material and no blend colour. The fade modifier further
                // down is also skipped for it.
                emitter.AssociatedMesh = new Mesh(options.MeshName);
            }
            // Each pair becomes a fresh Range. For example, LifeTimeMin 0.5 and LifeTimeMax 2 give
            // Range(0.5, 2) for the maximum lifetime.
            emitter.ParticleMaxLifeTime = new Range(options.LifeTimeMin, options.LifeTimeMax);
            emitter.ParticleWidth = new Range(options.WidthMin, options.WidthMax);
            emitter.ParticleHeight = new Range(options.HeightMin, options.HeightMax);
            emitter.ParticleSizeRandomFactor = new Range(options.RandomSizeFactorMin, options.RandomSizeFactorMax);
            emitter.ParticleRandomRotationSpeedFactor = new Range(options.RandomRotationSpeedFactorMin, options.RandomRotationSpeedFactorMax);
            emitter.ParticleSpawnRotation = new Range(options.StartRotationMin, options.StartRotationMax);
            emitter.ParticleSpawnDelay = options.SpawnDelay;
            // The min and max velocity vectors are regrouped by axis. A min of (−1,0,2) and a max
            // of (1,0,4) give X −1..1, Y 0..0 and Z 2..4.
            PositionRange positionRange = new PositionRange();
            positionRange.X = new Range(options.SpawnVelocityMin.X, options.SpawnVelocityMax.X);
            positionRange.Y = new Range(options.SpawnVelocityMin.Y, options.SpawnVelocityMax.Y);
            positionRange.Z = new Range(options.SpawnVelocityMin.Z, options.SpawnVelocityMax.Z);
            emitter.ParticleSpawnVelocity = positionRange;
            emitter.BillboardMode = options.CurrentBillboardMode;
            emitter.ParticleSpawnOffset = options.SpawnOffset;
            emitter.ParticleSpawnOffsetIgnoreRadius = options.SpawnIgnoreOffset;
            emitter.ParticleSpawnZOffset = options.SpawnZOffset;

            // Gravity, the velocity graphs, MovementRotation and RelativeMovement reach the
            // emitter only through this modifier. They therefore do nothing when PhysicalMovement
            // is true.
            if (!options.PhysicalMovement)
            {
                PositionModifier posMod = new PositionModifier();
                posMod.Gravity = options.Gravity;
                posMod.MovementRotation = options.MovementRotation;
                posMod.RelativeToEmitter = options.RelativeMovement;
                posMod.VelocityGraphX = options.VelocityGraphX;
                posMod.VelocityGraphY = options.VelocityGraphY;
                posMod.VelocityGraphZ = options.VelocityGraphZ;
                emitter.Add(posMod);
            }

            // The size modifier is added only for a graph that reports a valid load. The graph
            // object itself is handed to the modifier.
            if (!options.SizeGraph.InvalidLoad)
            {
                SizeModifier sizeModifier = new SizeModifier();
                sizeModifier.SizeGraph = options.SizeGraph;
                emitter.Add(sizeModifier);
            }

            // Colour and alpha graphs are applied only to material-based particles, so mesh
            // emitters get no fade modifier.
            if (options.MeshName == "")
            {
                Graph nAlphaGraph;

                // Fallback when the alpha graph did not load: the points are FadeStart at 0,
                // FadeMiddle at 0.5 and FadeEnd at 1. For example, fade values 0, 1 and 0 give
                // (0,0), (0.5,1) and (1,0). If the fade values were never set, all three points
                // are 0.
                if (options.AlphaGraph.InvalidLoad)
                {
                    nAlphaGraph = new Graph(0, 1);
                    nAlphaGraph.Add(0, options.FadeStart);
                    nAlphaGraph.Add(0.5f, options.FadeMiddle);
                    nAlphaGraph.Add(1, options.FadeEnd);

                    // Written back into options, so a later AddEmitter or SaveToXml on the same
                    // instance uses this generated graph instead of the one that failed to load.
                    options.AlphaGraph = nAlphaGraph;
                }
                else
                {
                    nAlphaGraph = options.AlphaGraph;
                }

                // The alpha graph and the three colour graphs are attached as a single modifier.
                FadeModifier fadeModifier = new FadeModifier();
                fadeModifier.AdvancedAlphaFade = nAlphaGraph;
                fadeModifier.RedGraph = options.RedGraph;
                fadeModifier.GreenGraph = options.GreenGraph;
                fadeModifier.BlueGraph = options.BlueGraph;
                

                emitter.Add(fadeModifier);
            }

            // Physical and non-physical emitters get different modifiers here. A rotation modifier
            // and a physics modifier are never both added.
            if (!options.PhysicalMovement)
            {
                // A rotation modifier is added when the run-time rotation actually changes or
                // MovementRotation is set. Start 0 and end 0 with MovementRotation false add
                // nothing; start 0 and end 180 add Range(0, 180).
                if (options.RunTimeRotationStart != options.RunTimeRotationEnd || options.MovementRotation)
                {
                    RotationModifier rotMod = new RotationModifier();
                    rotMod.Rotation = new Range(options.RunTimeRotationStart, options.RunTimeRotationEnd);
                    emitter.Add(rotMod);
                }
            }
            else
            {
                // Copies the four physics settings and the size-to-physics factor. The shape is
                // read from the backing field, which holds the same value as PhysicsShapeType.
                PhysicsModifier physMod = new PhysicsModifier();
                physMod.PhysicsShapeType = options.physicsShapeType;
                physMod.Friction = options.Friction;
                physMod.Mass = options.Mass;
                physMod.Restitution = options.Restitution;
                physMod.SizeToPhysicalFactor = options.SizeToPhysicalFactor;
                emitter.Add(physMod);
            }

            // Set last, after every modifier has been added, and applied whatever PhysicalMovement
            // is.
            emitter.CastToGround = options.CastToGround;

            // The caller receives a fully configured emitter. Nothing here adds it to an effect.
            return emitter;
        }
    }
}
