/*
 * Extends BasePreloader so game types load alongside the base assets in time-sliced steps. The
 * constructor puts four game states ahead of the existing state names, copies the unit and skill
 * types and the two flags from PreloadData, adds their count to TotalCount and starts at
 * LoadingUnits. Each PreloadNext call works for up to 0.3 seconds, loading the item at StateIndex
 * for the current state. When a state runs out of items, it moves to the next name in StateNames.
 * SwitchState sets StateIndex and StateCount for the four game states and leaves the rest to
 * base.SwitchState.
 */
using System;
using System.Collections.Generic;

using BralaVan;
using Delta.Rendering;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Rendering.Models;
using Delta.Rendering.Models.Animations;
using Delta.UserInterface.Base;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;

using Soulcraft.Effects;
using Soulcraft.Entities.Trigger;
using Soulcraft.Entities.Units;
using Soulcraft.Skills;



namespace Soulcraft.Engine
{
    public class Preloader : BasePreloader
    {
        public const string LoadingUnits = "LoadingUnits";
        public const string LoadingSkills = "LoadingSkills";
        public const string LoadingEnemyGroups = "LoadingEnemyGroups";
        public const string LoadingQuests = "LoadingQuests";

        private List<Type> unitList, skillList;
        private bool preloadEnemyGroups, preloadDefaultQuests;

        public Preloader(PreloadData data) : base(data)
        {
            // Add names to the state list
            StateNames.Insert(0, LoadingUnits);
            // Inserting at 0 through 3 places the game states first, in this order, before every
            // name the base constructor added.
            StateNames.Insert(1, LoadingSkills);
            StateNames.Insert(2, LoadingEnemyGroups);
            StateNames.Insert(3, LoadingQuests);

            // Fill lists
            unitList = new List<Type>();
            // The sets are copied into lists because PreloadNext reads items by position
            // (unitList[StateIndex]), which a HashSet cannot do.
            skillList = new List<Type>();
            foreach (Type unit in data.UnitNames)
                unitList.Add(unit);
            foreach (Type skill in data.SkillNames)
                skillList.Add(skill);
            preloadEnemyGroups = data.LoadEnemyGroups;
            // Each flag counts as one item in TotalCount; for example, 3 units, 2 skills, enemy
            // groups on and quests off add 6.
            preloadDefaultQuests = data.LoadDefaultQuests;

            // Update count
            TotalCount += unitList.Count + skillList.Count + (preloadEnemyGroups ? 1 : 0) + (preloadDefaultQuests ? 1 : 0);

            // Set preload state
            SwitchState(LoadingUnits);
        }

        /// <summary>
        /// Runs base.SwitchState first, then resets StateIndex to 0 and sets StateCount for a game
        /// state. A false flag gives a count of 0, so the next PreloadNext pass moves straight on
        /// to the next state.
        /// </summary>
        protected override void SwitchState(string newState)
        {
            base.SwitchState(newState);

            if (newState.Equals(LoadingUnits))
            {
                StateIndex = 0;
                StateCount = unitList.Count;
            }
            else if (newState.Equals(LoadingSkills))
            {
                StateIndex = 0;
                StateCount = skillList.Count;
            }
            else if (newState.Equals(LoadingEnemyGroups))
            {
                StateIndex = 0;
                StateCount = preloadEnemyGroups ? 1 : 0;
            }
            else if (newState.Equals(LoadingQuests))
            {
                StateIndex = 0;
                StateCount = preloadDefaultQuests ? 1 : 0;
            }
        }

        public override void PreloadNext()
        {
            // The time budget is measured from this call, so one call never starts a new item once
            // 0.3 seconds have passed, although one slow item can overrun it.
            float startTime = Time.CurrentExactTime;
            // Preload as much as we can until the time is up
            while (!PreloadFinished && Time.CurrentExactTime-startTime < 0.3f)
            {
                // States that are not game states use the inherited lists (sceneList, meshList and
                // others), indexed by the same StateIndex.
                if (StateIndex < StateCount)
                {
                    // Unit things
                    if (State.Equals(LoadingUnits))
                        PreloadUnit(unitList[StateIndex]);

                    // Skill things
                    else if (State.Equals(LoadingSkills))
                        PreloadSkill(skillList[StateIndex]);

                    // Enemy group things
                    else if (State.Equals(LoadingEnemyGroups))
                        PreloadEnemyGroups();

                    // Default quests
                    else if (State.Equals(LoadingQuests))
                        PreloadDefaultQuests();

                    // Scene things
                    else if (State.Equals(LoadingScenes))
                        PreloadScene(sceneList[StateIndex]);

                    // Mesh things
                    else if (State.Equals(LoadingMeshes))
                        PreloadMesh(meshList[StateIndex]);

                    // Animation things
                    else if (State.Equals(LoadingAnimations))
                        PreloadAnimation(animList[StateIndex]);

                    // Effect things
                    else if (State.Equals(LoadingEffects))
                    {
                        // Effects are stored as a name with a count, and both are passed through
                        // to EditorEffect.Preload.
                        NameCountPair nameCountPair = effectList[StateIndex];
                        PreloadEffect(nameCountPair.Name, nameCountPair.Count);
                    }

                    // SoundInstance things
                    else if (State.Equals(LoadingSounds))
                        PreloadSound(soundList[StateIndex]);

                    // Material things
                    else if (State.Equals(LoadingMaterials))
                        PreloadMaterial(materialList[StateIndex]);

                    // UI Material things
                    else if (State.Equals(LoadingUIMaterials))
                        PreloadUIMaterial(uimaterialList[StateIndex]);

                    // Font things
                    else if (State.Equals(LoadingFonts))
                        PreloadFont(fontList[StateIndex]);

                    // Next preloadable
                    StateIndex++;
                    // TotalIndex keeps rising across every state, while StateIndex goes back to 0
                    // on each switch.
                    TotalIndex++;
                }

                // We finished with this preloader state, switch to another state
                else
                {
                    // The next state is found by its position in StateNames; for example,
                    // finishing LoadingSkills at index 1 switches to LoadingEnemyGroups at index
                    // 2.
                    int index = StateNames.IndexOf(State);
                    SwitchState(StateNames[index + 1]);
                }
            }
        }

        /// <summary>
        /// Shared transform for preload draws, translating by -1000 on every axis.
        /// </summary>
        private static Matrix PreloadMatrix = Matrix.CreateTranslation(-1000f, -1000f, -1000f);
        /// <summary>
        /// Small fixed rectangle used as both arguments of the 2D material preload draws.
        /// </summary>
        private static Rectangle PreloadRectangle = new Rectangle(-0.1f, -0.1f, 0.1f, 0.1f);

        /// <summary>
        /// Creates a Model and draws it once at PreloadMatrix. For weapon meshes with advanced
        /// shader features on, the main material goes to RenderLayer.Normal and a copy on
        /// NormalWithDepth is added for the shadow pass.
        /// </summary>
        public static void PreloadMesh(string meshName)
        {
            // Create
            Model preloadModel = new Model(meshName);

            // The mesh name is tested against the WeaponMeshNames list declared at the end of the
            // class.
            if (Settings.UseAdvancedShaderFeatures && StringHelper.StartsWith(meshName, WeaponMeshNames))
            {
                preloadModel.Mesh.Material.DrawLayer = RenderLayer.Normal;
                BaseMaterial weaponMaterial = new BaseMaterial(preloadModel.Mesh.Material.Data);
                weaponMaterial.DrawLayer = RenderLayer.NormalWithDepth;
                preloadModel.Mesh.AddAdditionalDrawMaterialForPass(weaponMaterial, RenderPasses.ShadowPass);
            }

            // Draw
            if (preloadModel != null)
                preloadModel.Draw(ref PreloadMatrix);
        }

        /// <summary>
        /// Loads the animation meta info by name, then requests its AnimationMeshName through
        /// MeshAnimation.Cache.
        /// </summary>
        public static void PreloadAnimation(string animName)
        {
            // Create
            MeshAnimationMetaInfo animMetaInfo = new MeshAnimationMetaInfo();
            animMetaInfo.Load(animName);
            MeshAnimation preloadAnimation = MeshAnimation.Cache.Get(animMetaInfo.AnimationMeshName);
        }

        public static void PreloadEffect(string effectName, int count)
        {
            EditorEffect.Preload(effectName, count);
        }

        public static void PreloadSound(string soundName)
        {
            Sound.Load(soundName);
        }

        public static void PreloadMaterial(string materialName)
        {
            // Create the material instance
            Material2D preloadMaterial = new Material2D(materialName);
            // The Dynamic layer is set before the draw, so the preload draws on that layer.
            preloadMaterial.DrawLayer = RenderLayer.Dynamic;

            // Draw the material
            if (preloadMaterial != null)
                preloadMaterial.Draw(PreloadRectangle, PreloadRectangle);
        }

        public static void PreloadUIMaterial(string materialName)
        {
            // Create the material instance
            Material2DColored preloadMaterial = new Material2DColored(materialName);
            // Same steps as PreloadMaterial but for the colored UI material, whose Draw takes an
            // extra value, passed here as 0f.
            preloadMaterial.DrawLayer = RenderLayer.Dynamic;

            // Draw the material
            if (preloadMaterial != null)
                preloadMaterial.Draw(PreloadRectangle, PreloadRectangle, 0f);
        }

        /// <summary>
        /// For every RenderLayer value, gets the game font at the scaled size and writes a single
        /// space at Point.Zero, so the font is requested once per layer.
        /// </summary>
        public static void PreloadFont(int fontSize)
        {
            RenderLayer[] drawLayers = EnumHelper.GetValues<RenderLayer>();
            foreach (RenderLayer drawLayer in drawLayers)
            {
                Font.GetFont(
                    Font.GameFontName,
                    Font.GetScaledFontSize(fontSize),
                    drawLayer)
                    .Write(Point.Zero, " ");
            }
        }

        public static void PreloadUnit(Type unitType)
        {
            // Activator needs a public parameterless constructor, and the cast throws if the type
            // does not derive from BaseUnit.
            BaseUnit unit = (BaseUnit)Activator.CreateInstance(unitType);
            unit.LoadDefaultValues(true);
            // The key is the short type name, so types with the same name in different namespaces
            // share a key.
            GameplayValues.SetDefaultValueObject(unitType.Name, unit);
        }

        public static void PreloadSkill(Type skillType)
        {
            // Same steps as PreloadUnit, with BaseSkill in place of BaseUnit.
            BaseSkill skill = (BaseSkill)Activator.CreateInstance(skillType);
            skill.LoadDefaultValues(true);
            GameplayValues.SetDefaultValueObject(skillType.Name, skill);
        }

        /// <summary>
        /// The scene type needs a constructor taking one bool, and true is passed to it. The loaded
        /// element is added to Program.RootScene only when a root scene exists.
        /// </summary>
        public static void PreloadScene(Type sceneType)
        {
            // Create
            BaseElement ui = (BaseElement)Activator.CreateInstance(sceneType, new object[] { true });

            // Load
            ui.Load();

            // Assign references if needed
            if (UICacheAttribute.IsAutoAssignReferencesType(sceneType))
                ui.AssignReferences();

            // Add instance
            if (Program.RootScene != null)
                Program.RootScene.AddUIInstance(ui);
        }

        public static void PreloadEnemyGroups()
        {
            // One call loads the random group defaults, which matches the single item counted for
            // this state.
            RandomGroup.LoadDefaultValues(true);
        }

        public static void PreloadDefaultQuests()
        {
        }

        public static bool IsValidScene(string sceneName)
        {
            return false;
        }

        /// <summary>
        /// Frees the mesh cache, the animation cache, material resources and sounds, which releases
        /// what the mesh, animation, material and sound preloads created.
        /// </summary>
        public static void Clear()
        {
            Mesh.Cache.DisposeAll();
            MeshAnimation.Cache.DisposeAll();
            MaterialManager.FreeResources(true);
            Sound.DisposeAll();
        }

        /// <summary>
        /// WeaponMeshNames needed for advanced features of the shader.
        /// </summary>
        private static string[] WeaponMeshNames = {
            "Axe",
            "Sword",
            "Mace"
            };
    }
}
