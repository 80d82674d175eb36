/*
 * Builds a boss enemy that imitates a player. When given a player, it copies that player's name,
 * mesh, animation names, health, energy, speed, level, attack and damage values, takes over the
 * player's skill system and items, and activates item and skin buffs on itself. Movement and
 * attacks run on the tank AI states. PickNextSkill chooses among usable, in-range skills with a
 * weighted random draw based on each skill's AI probability at the current distance. Animation
 * names are built from speed and walk direction.
 */
using System;
using System.Collections.Generic;
using BralaVan;
using Delta.Rendering.Models.Animations;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.AI.States.Enemies;
using Soulcraft.AI.States.Enemies.Tank;
using Soulcraft.AttributeModifiers;
using Soulcraft.Engine;
using Soulcraft.Engine.FSM;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Multiplayer;
using Soulcraft.Skills;
using MathHelper = Delta.Utilities.Helpers.MathHelper;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.Entities.Units.Enemies
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class PlayerBoss : BaseEnemy
    {
        /// <summary>
        /// Null for bosses created without a player, in which case SetPlayer never runs.
        /// </summary>
        private BasePlayer player;

        /// <summary>
        /// The player whose mesh, stats, skills and items the boss copies.
        /// </summary>
        public BasePlayer PlayerToImitate
        {
            get { return player; }
        }

        public PlayerBoss()
            : this(null, Vector.Zero, Vector.Zero)
        {
        }

        public PlayerBoss(Vector setPosition)
            : this(null, setPosition, Vector.Zero)
        {
        }

        private int nextSkillIndexToUse = 1;

        /// <summary>
        /// The base is named after the player's mesh; SetPlayer runs last, so its copied values
        /// override anything set earlier in the constructor.
        /// </summary>
        public PlayerBoss(BasePlayer player, Vector setPosition, Vector setOrientation)
            : base(player != null ? player.MeshName : "", setPosition, setOrientation)
        {
            Race = UnitRace.Demon;
            IsBossUnit = true;
            Type = EnemyType.Massive;

            fsm = new StateMachine(this);
            fsm.Add((int)UnitAIStates.Spawn, new BaseEnemySpawnState());
            fsm.Add((int)UnitAIStates.Idle, new TankIdleState());
            fsm.Add((int)UnitAIStates.Walk, new TankWalkState());
            fsm.Add((int)UnitAIStates.Attack, new TankAttackState());
            if (player != null)
            {
                SetPlayer(player);
            }
        }

        /// <summary>
        /// Copies the player's state onto the boss. Health and energy are taken as current values,
        /// not refilled, and Level is set before the buffs, so skin buffs use the boss level.
        /// </summary>
        private void SetPlayer(BasePlayer player)
        {
            this.player = player;
            Name = player.Name;
            MeshName = player.MeshName;
            animationMetaNames = player.animationMetaNames;

            Health = player.Health;
            MaxHealth = player.MaxHealth;
            BaseHealth = player.BaseHealth;
            Energy = player.Energy;
            MaxEnergy = player.MaxEnergy;
            BaseEnergy = player.MaxEnergy;
            MoveSpeed = player.MoveSpeed;
            BaseMoveSpeed = player.BaseMoveSpeed;
            BaseTurnSpeed = player.BaseTurnSpeed;
            physicObjectRadius = 0.8f;

            BaseLevel = player.BaseLevel;
            Level = player.Level;
            BaseAttackSpeed = player.BaseAttackSpeed;
            AttackSpeed = player.AttackSpeed;
            BaseDamage = player.BaseDamage;
            Damage = player.Damage;
            BaseTurnSpeed = player.BaseTurnSpeed;

            HeadBoneId = player.HeadBoneId;
            HeadBoneName = player.HeadBoneName;
            // The boss takes the player's skill system and points its caster at itself, so skills
            // cast from it act for the boss.
            SkillSystem = player.SkillSystem;
            SkillSystem.Caster = this;

            ShowWeapon = player.ShowWeapon;
            StunnedSoundName = player.StunnedSoundName;

            Level = player.Level;

            // Item buffs are bound to the boss as caster, levelled by each item's own level and
            // activated on the boss; empty slots are skipped.
            Items = player.Items;

            for (int j = 0; j < Items.Length; ++j)
            {
                Item item = Items[j];

                // are there items in this slot?
                if (item != null)
                {
                    // activate all item buffs
                    for (int i = 0; i < item.BuffList.Count; ++i)
                    {
                        item.BuffList[i].SetCaster(this);
                        item.BuffList[i].SetLevel(item.Level);
                        item.BuffList[i].Activate(this);
                    }
                }
            }

            // Skin buffs are levelled by the boss level rather than an item level;
            // UpdateBuffsAndAbilities runs once all buffs are active.
            var skin = player.EquippedSkin as Skins.PlayerSkins.BasePlayerSkin;
            // activate all skin buffs
            for (int i = 0; i < skin.BuffList.Count; ++i)
            {
                skin.BuffList[i].SetCaster(this);
                skin.BuffList[i].SetLevel(Level);
                skin.BuffList[i].Activate(this);
            }
            UpdateBuffsAndAbilities();
        }

        /// <summary>
        /// Below speed 0.6 the walk animation plays at double speed; otherwise it plays at normal
        /// speed and becomes Run when a direction is included. Speed 1.0, Left and includeDirection
        /// give RunLeft with factor 1. Speed 0.3 and Forward give WalkFront with factor 2. Without
        /// a direction the name is plain Walk.
        /// </summary>
        protected override string GetAnimationName(
            WalkDirection walkDirection, float speed, bool includeDirection, out float animationSpeedFactor)
        {
            string animationName;
            if (speed < 0.6f)
            {
                animationSpeedFactor = 2;
                animationName = "Walk";
            }
            else
            {
                animationSpeedFactor = 1;
                if (includeDirection)
                {
                    animationName = "Run";
                }
                else
                {
                    animationName = "Walk";
                }
            }

            if (includeDirection)
            {
                switch (walkDirection)
                {
                    case WalkDirection.Backward:
                        animationName += "Back";
                        break;

                    case WalkDirection.Forward:
                        animationName += "Front";
                        break;

                    case WalkDirection.Left:
                        animationName += "Left";
                        break;

                    case WalkDirection.Right:
                        animationName += "Right";
                        break;
                }
            }

            return animationName;
        }

        /// <summary>
        /// Returns true only for the listed directional walk and run names and for plain Run.
        /// </summary>
        protected override bool IsMovementAnimation(string animationName)
        {
            return animationName == "WalkFront" || animationName == "WalkBack" || animationName == "WalkLeft" || animationName == "WalkRight" ||
                   animationName == "Run" || animationName == "RunFront" || animationName == "RunBack" ||
                   animationName == "RunLeft" || animationName == "RunRight";
        }

        public override void LoadResources()
        {
            base.LoadResources();
            // The hand bone is looked up once; later calls keep the cached id.
            if (handBoneId == -1)
            {
                handBoneId = Model.GetBoneId("AngelRArmPalm", true);
            }
            // Routes animation frame triggers to the slash toggle below.
            Model.Animation.FrameTriggerEvent = FrameTriggerEventHandler;
        }

        /// <summary>
        /// Shows the slash when a frame trigger starts and hides it when it ends, whatever the
        /// animation name.
        /// </summary>
        private void FrameTriggerEventHandler(string animationName, bool isStarting)
        {
            if (isStarting)
            {
                slashVisible = true;
            }
            else
            {
                slashVisible = false;
            }
        }

        /// <summary>
        /// Determines wether the caster has a next skill to use against a random draw.
        /// </summary>
        /// <param name="skillRangeMultiplier">The multiplicator to the skill range, used with one of all skills needs to match.</param>
        public override bool PickNextSkill(float skillRangeMultiplier, out float maxSkillRange)
        {
            // NextSkill starts as the selected skill. If the skill system is charging, no choice
            // is made, and false is returned with maxSkillRange 0.
            maxSkillRange = 0;
            NextSkill = null;
            if (TargetUnit == null)
            {
                return false;
            }
            float distance = Vector.Distance(Position, TargetUnit.Position);
            float distanceSquared = distance * distance;
            NextSkill = SkillSystem.SelectedSkill;

            if (!SkillSystem.IsCharging)
            {
                List<ActiveSkill> skillList = new List<ActiveSkill>();
                // Skills are scanned from last to first, so candidates are in reverse order. Every
                // activatable skill widens maxSkillRange, but only those within range and with a
                // positive probability become candidates. Range is compared with the plain
                // distance, while the probability is looked up with the squared distance.
                for (int i = SkillSystem.Skills.Length - 1; i >= 0; i--)
                {
                    var skill = SkillSystem.Skills[i];
                    if (skill != null && skill.CanActivate)
                    {
                        var range = (skill.CastingRange + skill.AoERange) * skillRangeMultiplier;
                        maxSkillRange = MathHelper.Max(maxSkillRange, range);
                        if (distance < range && skill.SkillAIInfo.GetProbability(distanceSquared) > 0)
                        {
                            skillList.Add(skill);
                        }
                    }
                }

                if (skillList.Count == 0)
                {
                    return false;
                }

                // A single candidate is taken without a draw.
                if (skillList.Count == 1)
                {
                    NextSkill = skillList[0];
                    return true;
                }

                // Skill selection listed by probability.
                float[] skillProbability = new float[skillList.Count];

                // Sum up probabilities for each skill.
                float skillProbabilitySum = 0;
                int skillIndex = 0;
                foreach (var skill in skillList)
                {
                    skillProbability[skillIndex] = skill.SkillAIInfo.GetProbability(distanceSquared);
                    skillProbabilitySum += skillProbability[skillIndex];
                    skillIndex++;
                }

                // Decide between skills.
                skillIndex = 0;
                float cumulativeProbability = 0;
                // Weighted draw: with probabilities 1 and 3 the sum is 4. A random 0.6 gives 2.4,
                // which exceeds the first bound 1 but not 1 + 3 = 4, so the second skill wins.
                float randomPosition = RandomHelper.RandomFloat() * skillProbabilitySum;
                foreach (var skill in skillList)
                {
                    if (randomPosition <= cumulativeProbability + skillProbability[skillIndex])
                    {
                        NextSkill = skill;
                        return true;
                    }
                    cumulativeProbability += skillProbability[skillIndex];
                    skillIndex++;
                }
            }

            return false;
        }

        /// <summary>
        /// Empty bodies that do not call the base, so the boss neither loads nor saves default
        /// values here.
        /// </summary>
        public override void LoadDefaultValues(bool fromContent)
        {
        }

        public override void SaveDefaultValues(string filename)
        {
        }
    }
}
