/*
 * Implements a boss skill that, on each successful activation, fires a growing number of randomly
 * chosen FireWaveEntity objects from the caster's level. The level is scanned only on the first
 * successful activation. Every fire wave found is bound to the caster and cached in fireWaveList.
 * currentPhase counts activations and decides how many waves fire. The waves are drawn from a copy
 * of the cache without repetition, and each one gets its own new magical Damage.
 */
using System.Collections.Generic;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class ExplodeBossSkill : ActiveSkill
    {
        #region Variables

        /// <summary>
        /// Null until the first successful Activate. After that it holds every fire wave found at
        /// that moment and is never rescanned.
        /// </summary>
        private List<FireWaveEntity> fireWaveList = null;

        /// <summary>
        /// Counts successful activations and only grows, so later activations never drop back to a
        /// single wave.
        /// </summary>
        private int currentPhase = 0;
        #endregion Variables

        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ExplodeBossSkill()
            : this(null)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="setCaster">Caster</param>
        public ExplodeBossSkill(BaseUnit setCaster)
            : base(TrackingType.ExplodeBoss, "ExplodeBoss", setCaster, EquipmentType.Amulet, UnitRace.None)
        {
        }

        #endregion Constructor

        #region Activate

        public override bool Activate(Vector position, bool direct)
        {
            if (base.Activate(position, direct))
            {
                if (fireWaveList == null)
                {
                    fireWaveList = new List<FireWaveEntity>();
                    Caster.ParentLevel.ForEachEntity((entity) =>
                    {
                        FireWaveEntity se = entity as FireWaveEntity;
                        if (se != null)
                        {
                            se.SetCaster(Caster);
                            fireWaveList.Add(se);
                        }
                        return true;
                    });
                }

                // Worked example: activations 1 and 2 fire one wave, 3 and 4 fire two, and from
                // the fifth on 2 + RandomHelper.RandomInt(3) waves fire.
                currentPhase++;
                int fireFlameCount = 0;
                if (currentPhase <= 2)
                {
                    fireFlameCount = 1;
                }
                else
                    if (currentPhase <= 4)
                    {
                        fireFlameCount = 2;
                    }
                    else
                    {
                        fireFlameCount = 2 + RandomHelper.RandomInt(3);
                    }

                // Picks come from a copy, so the removals below leave the cached list intact.
                IList<FireWaveEntity> randomFlameList = new List<FireWaveEntity>();
                foreach (FireWaveEntity fireWaveEntity in fireWaveList)
                {
                    randomFlameList.Add(fireWaveEntity);
                }

                // Caps the count at the number of waves. With three waves and a count of 4 only
                // three fire, and an empty list fires none.
                if (randomFlameList.Count < fireFlameCount)
                {
                    fireFlameCount = randomFlameList.Count;
                }

                // Each pick removes the chosen wave from the copy, so no wave fires twice. For
                // example, with 5 waves and 2 to fire, the second index is drawn from the
                // remaining 4.
                for (int i = 0; i < fireFlameCount; i++)
                {
                    int entityIndex = RandomHelper.RandomInt(randomFlameList.Count);
                    randomFlameList[entityIndex].Fire(new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical), false);
                    randomFlameList.RemoveAt(entityIndex);
                }

                return true;
            }
            return false;
        }
        #endregion Activate

        #region GetNamePrefix

        public override string GetNamePrefix()
        {
            return "";
        }
        #endregion GetNamePrefix

        #region GetNameSuffix

        public override string GetNameSuffix()
        {
            return "";
        }
        #endregion GetNameSuffix
    }
}
