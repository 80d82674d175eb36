/*
 * Defines a demon Tank boss that equips a generated sword when its resources load and maps speed
 * and walk direction to animation names. It also picks its next skill from the distance to its
 * target. Close to the target it queues the skill at index 0. When that skill reaches its last
 * attack, the boss moves through indices 1 to 3 in turn, using the nextSkillIndexToUse counter,
 * which keeps its value between calls. Animation frame triggers set slashVisible on and off.
 */
using Delta.Rendering.Models.Animations;
using Delta.Utilities.Datatypes;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.Equipment;
using Soulcraft.Skills;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;

namespace Soulcraft.Entities.Units.Enemies.BossEnemies
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class GladiatorBoss : Tank
    {
        #region Constructor
        public GladiatorBoss()
            : this(Vector.Zero, Vector.Zero)
        {
        }

        public GladiatorBoss(Vector setPosition)
            : this(setPosition, Vector.Zero)
        {
        }        

         /// <summary>
         /// Next slot handed out by the rotation in PickNextSkill; it cycles 1, 2, 3, 1, so index 0
         /// is never chosen by the rotation.
         /// </summary>
         private int nextSkillIndexToUse = 1;
        public GladiatorBoss(Vector setPosition, Vector setOrientation)
            : base("GladiatorBoss", setPosition, setOrientation)
        {
            Race = UnitRace.Demon;
            IsBossUnit = true;
            helpArrowType = Soulcraft.Level.HelpArrowType.Navigation;

            // Eight empty item slots, replacing whatever the base set.
            Items = new Item[8];

            SkillSystem.AddSkill(new BossEarthquakeSkill(this));
            SkillSystem.AddSkill(new BossLineOfFireSkill(this));
            SkillSystem.AddSkill(new BossDivineChargeSkill(this));
            SkillSystem.AddSkill(new BossBlastSkill(this));
                        
            ShowWeapon = true;
            spawnSoundName = "Spider";
            dieSoundName = "enmy_efx_angel_die_crusader";
        }
        #endregion

        #region Animation Methods

        /// <summary>
        /// Example: speed 0.5 heading Left with direction gives "WalkLeft" at factor 2. Speed 1
        /// heading Forward with direction gives "RunFront" at factor 1. Speed 1 without direction
        /// gives "Walk" at factor 1.
        /// </summary>
        protected override string GetAnimationName(WalkDirection walkDirection, float speed, bool includeDirection, out float animationSpeedFactor)
        {
            string animationName = null;

            // Below 0.6 the walk animation plays at double speed, whether or not a direction
            // suffix is added.
            if (speed < 0.6f)
            {
                animationSpeedFactor = 2f;
                animationName = "Walk";
            }
            else
            {
                animationSpeedFactor = 1f;
                if (includeDirection)
                {
                    animationName = "Run";
                }
                else
                {
                    animationName = "Walk";
                }
            }

            // A direction not matched in the switch adds no suffix, leaving plain "Walk" or "Run".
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
        /// Plain "Run" counts as movement here but plain "Walk" does not, so the undirected walk
        /// name from GetAnimationName is not reported as movement.
        /// </summary>
        protected override bool IsMovementAnimation(string animationName)
        {
            return (animationName == "WalkFront" ||
                animationName == "WalkBack" ||
                animationName == "WalkLeft" ||
                animationName == "WalkRight" ||
                animationName == "Run" ||
                animationName == "RunFront" ||
                animationName == "RunBack" ||
                animationName == "RunLeft" ||
                animationName == "RunRight");
        }

        #endregion

        #region Load

        public override void LoadResources()
        {
          base.LoadResources();
          int artifactLevel = 1;
            // Creates a level 1 weapon for this unit's race, then replaces whatever buffs it came
            // with by a single weapon damage buff whose BaseRandom is 0, and gives it sword mesh
            // variant 2.
            Equipment.Item newItem = Equipment.ItemHelper.CreateItem(artifactLevel, artifactLevel, Race, Equipment.EquipmentType.Weapon, true, true);
            BaseBuff weaponDamageBuff = new WeaponDamageBuff();
            weaponDamageBuff.BaseRandom = 0;

            ((Equipment.WeaponItem)newItem).SetMesh(Equipment.WeaponKind.Sword, 2);
            newItem.BuffList.Clear();
            newItem.BuffList.Add(weaponDamageBuff);
            AddItem(newItem);

          // The bone id is looked up only while it is still -1, so repeated LoadResources calls
          // reuse the first result.
          if (handBoneId == -1)
          {
            handBoneId = Model.GetBoneId("AngelRArmPalm", true);
          }
          // From here on, each animation frame trigger sets slashVisible: true when the trigger
          // starts and false when it ends.
          Model.Animation.FrameTriggerEvent = FrameTriggerEventHandler;
        }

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
        #endregion

        /// <summary>
        /// Returns true only when a target is closer than 4 units. maxSkillRange stays 0 with no
        /// target or while charging, and is 4 in every other case.
        /// </summary>
        public override bool PickNextSkill(float skillRangeMultiplier, out float maxSkillRange)
        {
           maxSkillRange = 0;

         if(TargetUnit == null)
         {
           return false;
         }
         
          float distanceToTarget = Vector.Distance(Position, TargetUnit.Position);


          // Leaves the queued skill untouched and reports no pick while a charge is in progress.
          if (SkillSystem.IsCharging)
          {
            // don't add meele attack or aoe attack if we want to charge
            return false;
          }

          if (distanceToTarget < 4)
          {
            // A weapon skill at its last attack index hands over to the rotation; the cast assumes
            // weapon-type skills are MeeleSkill. Example: with the counter at 3, Skills[3] is
            // queued, the counter becomes 4 and wraps to 1.
            if(this.NextSkill != null && this.NextSkill.Type == EquipmentType.Weapon && ((MeeleSkill)this.NextSkill).IsLastAttackIndex)
            {
                this.NextSkill = SkillSystem.Skills[nextSkillIndexToUse];
                nextSkillIndexToUse++;
                if (nextSkillIndexToUse > 3)
                {
                    nextSkillIndexToUse = 1;
                }
            }
            else if(this.NextSkill == null || (this.NextSkill.Type != EquipmentType.Weapon && (SkillSystem.SkillRunning || this.NextSkill.IsActive)))
            {
                this.NextSkill = SkillSystem.Skills[0]; 
            }

            maxSkillRange = 4;
            return true;
          }
          else if (distanceToTarget > 12)
          {            
              if(this.NextSkill != null && !SkillSystem.SkillRunning && !this.NextSkill.IsActive)
              {
                  this.NextSkill = null;
              }

              maxSkillRange = 4;
          }
          else
          {
              maxSkillRange = 4;
          }

         return false;
        }


    }
}
