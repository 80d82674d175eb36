/*
 * Per-caster skill manager that keeps up to four active skills in slots indexed by their
 * EquipmentType value and tracks the selected one. UseAbility either selects a charge skill or
 * activates a skill at once; if another skill is running, it queues a non-weapon skill instead.
 * Charge adds up chargeTime while input is held, and CheckCharging fires the selected skill once
 * enough time has built up. Tick ticks every skill, decides whether the caster is in any attack,
 * and fires the queued skill on the tick when the last active skill stops.
 */
using System;
using Soulcraft.Controller;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using BralaVan;
using Soulcraft.Level;
using Soulcraft.Equipment;
using Delta.Utilities.Helpers;
using Delta.Utilities.Datatypes;
using Soulcraft.Skills;


namespace Soulcraft.Skills
{
    public delegate bool SkillDelegate(ActiveSkill skill);

    public class SkillSystem
    {
        #region Members

        /// <summary>
        /// The skill that charge input, the charge effect and the charge target refer to; AddSkill
        /// and SelectSkill change it.
        /// </summary>
        public ActiveSkill SelectedSkill;
        public ICaster Caster;

        /// <summary>
        /// Seconds the current charge has been held; any value above zero means IsCharging.
        /// </summary>
        private float chargeTime;

        /// <summary>
        /// True only on a tick where some skill was active on the previous tick and none is active
        /// now. It fires the queued skill and stops a charge from firing on that tick.
        /// </summary>
        private bool skillDeactivatedThisFrame;
        private bool skillActiveLastFrame;
        private bool renderChargeEffect;

        /// <summary>
        /// Slot type queued by UseAbility while another skill was running; Invalid means nothing is
        /// queued.
        /// </summary>
        private EquipmentType pendingSkill;

        #endregion

        #region Properties

        [System.ComponentModel.Browsable(false)]
        public ActiveSkill[] Skills { get; protected set; }

        [System.ComponentModel.Browsable(false)]
        public ActiveSkill ActiveSkill { get; set; }

        [System.ComponentModel.Browsable(false)]
        public bool IsCharging { get { return chargeTime > 0; } }

        [System.ComponentModel.Browsable(false)]
        public bool IsInAnyAttack { get; private set; }

        [System.ComponentModel.Browsable(false)]
        public bool SkillRunning { get; set; }

        [System.ComponentModel.Browsable(false)]
        public float MoveOverrideTime { get; set; }

        [System.ComponentModel.Browsable(false)]
        public float MoveOverrideSpeed { get; set; }

        #endregion

        #region Constructors

        public SkillSystem(ICaster caster)
        {
            // Slot array of four; AddSkill and RemoveSkill write only the Weapon, Amulet, Boots
            // and Armor slots.
            Skills = new ActiveSkill[4];
            Caster = caster;
            pendingSkill = EquipmentType.Invalid;
        }

        #endregion

        #region Abstract / Virtual Methods

        public void LoadResources()
        {
            ForEachSkill((skill) =>
                {
                    skill.LoadResources();
                    return true;
                });
        }

        /// <summary>
        /// Iterates over all added skills. You can abort the iteration by returning false.
        /// </summary>
        public void ForEachSkill(SkillDelegate skillDelegate)
        {
            foreach (var skill in Skills)
            {
                if (skill != null)
                {
                    if (!skillDelegate(skill))
                    {
                        return;
                    }
                }
            }
        }


        public void CheckChargeEffectRenderingNeeded()
        {
            // Must run before RenderChargeEffect, which reads this flag; it is true during a
            // casting delay or while charge time has built up.
            renderChargeEffect = !Caster.IsDead && SelectedSkill != null && (SelectedSkill.RemainingCastingDelay > 0 || chargeTime > 0);
        }
        #region Charging

        public void CheckCharging(ControllerData attackData)
        {
            if (SelectedSkill != null && SelectedSkill.ChargeTime > 0)
            {
                // Skips the tick on which a skill has just ended; the charge stays full and can
                // fire on a later call.
                if (chargeTime >= SelectedSkill.ChargeTime && !skillDeactivatedThisFrame)
                {
                    if (ActivateSkill(SelectedSkill.Type, GetChargeTargetPosition(attackData)))
                    {
                        // A failed activation keeps the charge, so the next call tries again.
                        chargeTime = 0;
                    }
                }
            }
        }

        public void Charge(ControllerData attackData)
        {
            if (ActiveSkill != null)
            {
                // A running weapon skill cancels any charge.
                if (ActiveSkill.Type == EquipmentType.Weapon)
                {
                    if (ActiveSkill.IsActive)
                    {
                        chargeTime = 0;
                        return;
                    }
                }
            }
            // All conditions must hold on every call: input present, skill off cooldown and
            // enabled, and enough energy; if any fails, the charge is cleared.
            if (attackData != ControllerData.Zero && SelectedSkill != null && SelectedSkill.RemainingCooldown <= 0 && SelectedSkill.Enabled && Caster.Energy >= SelectedSkill.EnergyCost)
            {
                // On the first tick of a charge, the sound plays and the charge material's
                // animation starts.
                if (chargeTime == 0)
                {
                    Caster.PlayChargeSound();

                    if (SelectedSkill.ChargeMaterial != null)
                    {
                        var mat = SelectedSkill.ChargeMaterial.Material;
                        mat.StartAnimation(false);
                        // The speed spreads the frames over the charge: 20 frames with a
                        // ChargeTime of 2 gives 10.
                        mat.AnimationSpeed = mat.AnimationFrameCount / SelectedSkill.ChargeTime;
                    }
                }
                // An interrupted caster, or a skill without NeedsCharge, keeps the charge time
                // where it is.
                if (!Caster.BuffProperties.InterruptedCharge && SelectedSkill.NeedsCharge)
                {
                    chargeTime += Time.Delta;
                    return;
                }

            }
            else
            {
                chargeTime = 0;
            }
        }

        public float GetChargeMoveSpeedFactor()
        {
            if (chargeTime > 0)
                return SelectedSkill.ChargeMoveSpeedFactor;
            return 1;
        }

        public float GetCastingMoveSpeedFactor()
        {
            if (ActiveSkill != null && ActiveSkill.IsActive)
                return ActiveSkill.CastingMoveSpeedFactor;
            return 1;
        }

        public float GetCastingTurnSpeedFactor()
        {
            if (ActiveSkill != null && ActiveSkill.IsActive)
                return ActiveSkill.CastingTurnSpeedFactor;
            return 1;
        }

        public void RenderChargeEffect(ControllerData attackData)
        {
            if (renderChargeEffect && !SelectedSkill.HideChargeMaterial && SelectedSkill.ChargeMaterial != null)
            {
                float alpha = 1;
                if (SelectedSkill.ChargeTime != 0)
                {
                    // This reduces to chargeTime divided by ChargeTime: a charge of 0.5 out of 2
                    // gives alpha 0.25, and a full charge gives 1.
                    alpha = ((SelectedSkill.ChargeTime + chargeTime) / SelectedSkill.ChargeTime) - 1;
                }

                SelectedSkill.ChargeMaterial.Render(GetChargeTargetPosition(attackData), Caster.Direction, Caster.GroundNormalBelowEntity, 180 - Caster.Orientation.Z, alpha);
            }
        }

        public Vector GetChargeTargetPosition(ControllerData attackData)
        {
            if (SelectedSkill == null)
                return Caster.Position;

            // A point ahead of the caster at CastingRange scaled by the input SpeedFactor, raised
            // by the effect offset; a range of 10 at factor 0.5 gives 5 units ahead.
            var position = SoulcraftLevel.EffectOffsetFromGround + Caster.Position + (Caster.Direction * (SelectedSkill.CastingRange * attackData.SpeedFactor));

            // Skills with no range skip the ground probe and use the caster's own spot plus the
            // offset.
            if (SelectedSkill.CastingRange <= 0)
            {
                return position;
            }
            Vector gotoVecGround, normalVecGround;

            if (Caster.ParentLevel != null)
            {
                // Casts straight down from 3 units above the point; on a hit, the height snaps to
                // the ground plus the offset, otherwise the unprobed height is kept.
                if (Caster.ParentLevel.RayGroundCast(new Delta.Utilities.Datatypes.Collisions.Ray(new Vector(position.X, position.Y, position.Z + 3), -Vector.UnitZ), out gotoVecGround, out normalVecGround))
                {
                    position.Z = gotoVecGround.Z + SoulcraftLevel.EffectOffsetFromGround.Z;
                }
            }
            return position;
        }

        #endregion

        #endregion

        public void Tick()
        {
            // Activity is read before each skill's Tick, so it reflects the state going into this
            // tick.
            bool anySkillActiveNow = false;
            IsInAnyAttack = false;
            ForEachSkill((skill) =>
                {
                    if (skill.IsActive)
                    {
                        anySkillActiveNow = true;
                    }
                    // A skill that is idle but still blocks movement, such as a melee combo inside
                    // its 0.25 s window, also counts as an attack.
                    if (skill.IsActive || !skill.AllowMovement)
                    {
                        IsInAnyAttack = true;
                    }
                    skill.Tick();
                    return true;
                });
            if (IsCharging)
                IsInAnyAttack = true;
            skillDeactivatedThisFrame = skillActiveLastFrame && !anySkillActiveNow;
            skillActiveLastFrame = anySkillActiveNow;

            // The queued type is cleared before UseAbility runs, so a new queue set by that call
            // survives.
            if (skillDeactivatedThisFrame && pendingSkill != EquipmentType.Invalid)
            {
                var skillType = pendingSkill;
                pendingSkill = EquipmentType.Invalid;
                UseAbility(skillType);
            }
        }

        public ActiveSkill GetActiveSkill()
        {
            ActiveSkill skillResult = null;
            // Returns the first active skill in slot order, or null if none is active.
            ForEachSkill((skillToCheck) =>
                {
                    if (skillToCheck.IsActive)
                    {
                        skillResult = skillToCheck;
                        return false;
                    }
                    return true;
                });
            return skillResult;
        }

        #region Skill Setup Methods

        /// <summary>
        /// SetPlayerAttackMethod which should be used for attack
        /// </summary>
        /// <param name="type">type to set</param>
        public void SelectSkill(EquipmentType type)
        {
            // Types whose value is at least the slot count are rejected with a warning.
            if ((int)type < Skills.Length)
            {
                // Selecting the current skill or an empty slot does nothing and does not raise
                // SkillChanged.
                if (Skills[(int)type] != null && SelectedSkill != Skills[(int)type])
                {
                    SelectedSkill = Skills[(int)type];
                    Caster.SkillChanged(SelectedSkill);
                }
            }
            else
            {
                Log.Warning("Trying to select secondary items skill?!?", false);
            }
        }

        public void AddSkill(ActiveSkill newSkill)
        {
            if (newSkill != null)
            {
                if (newSkill.Type == EquipmentType.Weapon || newSkill.Type == EquipmentType.Amulet || newSkill.Type == EquipmentType.Boots || newSkill.Type == EquipmentType.Armor)
                {
                    newSkill.SetCaster(Caster);
                    Skills[(int)newSkill.Type] = newSkill;
                    // Adding a skill replaces that slot's old skill without deactivating it, and
                    // selects the new one.
                    SelectedSkill = newSkill;
                }
                else
                {
                    Log.Warning("Tried to add a passive skill into unit. Only Weapon, Magic, Armor and Movement allowed! " + newSkill.GetType().Name, false);
                }
            }
            else
            {
                Log.Warning("Trying to set null skill?", false);
            }
        }

        public void RemoveSkill(EquipmentType skillType)
        {
            if (skillType == EquipmentType.Weapon || skillType == EquipmentType.Amulet || skillType == EquipmentType.Boots || skillType == EquipmentType.Armor)
            {
                if (Skills[(int)skillType] != null)
                {
                    // The old skill is deactivated before its slot is cleared; other types are
                    // ignored.
                    Skills[(int)skillType].Deactivate();
                }

                Skills[(int)skillType] = null;
            }
        }

        public void RemoveDefaultWeaponSkill()
        {
            // Clears the slot without deactivating the skill.
            Skills[(int)EquipmentType.Weapon] = null;
        }

        #endregion

        #region Main Methods
        public bool ActivateSkill(EquipmentType equipmentType, Vector position)
        {         
            if (Caster.BuffProperties.InterruptedCharge) // Interupted when in charge position
                return false;

            ActiveSkill weaponSkill = null;
            // A skill is looked up only when the tracked ActiveSkill is not running; otherwise
            // weaponSkill stays null and nothing starts.
            if (ActiveSkill == null || !ActiveSkill.IsActive)
            {
                weaponSkill = Skills[(int)equipmentType];
            }

            if (ActiveSkill != null && ActiveSkill.IsActive && ActiveSkill.IsHoldable)
            {
                // While input is held on a holdable active skill, this calls KeepActive(false) at
                // most once per 0.1 s and reports no activation.
                if (Time.CheckEvery(0.1f))
                {
                    ActiveSkill.KeepActive(false);
                    return false;
                }
            }

            if (weaponSkill != null)
            {
                // While SkillRunning is true, nothing is activated.
                if (weaponSkill.CanActivate && SkillRunning == false)
                {
                    if (weaponSkill.Activate(position, false))
                        return true;
                }
            }

            return false;
        }
        
        public bool UseAbility(EquipmentType equipmentType)
        {
            // A frozen level ignores ability input entirely.
            if (Caster.ParentLevel != null && Caster.ParentLevel.IsFreezed)
                return false;
            var skill = Skills[(int)equipmentType];

            Caster.KeepAttackAngle();

            bool anotherSkillActive = false;
            ForEachSkill((skillToCheck) =>
                {
                    if (skillToCheck != skill && skillToCheck.IsActive)
                    {
                        anotherSkillActive = true;
                        return false;
                    }
                    return true;
                });

            if (skill != null)
            {
                if (anotherSkillActive)
                {
                    // Weapon presses during another skill are dropped, while other types are
                    // queued for Tick to replay when the running skill ends. Only one skill is
                    // queued, so a later press overwrites it.
                    if (skill.Type != EquipmentType.Weapon)
                    {
                        pendingSkill = skill.Type;
                    }
                    return false;
                }
                // Charge skills are only selected here; Charge and CheckCharging fire them.
                if (skill.NeedsCharge)
                {
                    SelectSkill(equipmentType);
                }
                else
                {
                    if (ActivateSkill(equipmentType, Caster.Position))
                    {
                        Caster.SkillChanged(Skills[(int)equipmentType]);
                    }
                }
            }

            // Returns true even when the slot is empty or activation fails; it returns false only
            // for a frozen level or while another skill is running.
            return true;
        }
        #endregion

        public void GetPreloadData(PreloadData data)
        {
            ForEachSkill((skill) =>
            {
                skill.GetPreloadData(data);
                return true;
            });
        }

        public bool PickNextSkill()
        {
            return false;
        }

        #region Helpers
            
        public void Reset()
        {
            ResetChargeTime();
            ForEachSkill((skill) =>
            {
                skill.Reset();
                return true;
            });
        }

        public void Deactivate()
        {
            ForEachSkill((skill) =>
            {
                skill.Deactivate();
                return true;
            });
        }

        public void ResetChargeTime()
        {
            chargeTime = 0;
        }

        public void ResetMoveOverride()
        {
            MoveOverrideSpeed = 0;
            MoveOverrideTime = 0;
        }

        public void UpdateMoveOverrideTime()
        {
            // The value is not clamped, so it goes negative once time runs out.
            MoveOverrideTime -= Time.Delta;
        }
        #endregion



    }
}
