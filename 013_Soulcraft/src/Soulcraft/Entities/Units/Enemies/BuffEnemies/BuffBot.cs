/*
 * Defines a defensive enemy whose AI runs on a state machine with three states, a spawn state and
 * healer idle and heal states, and which carries a buff skill. The buff type name and
 * unlimited-range flag are editable properties stored as XML attributes. SaveToXml writes both,
 * and LoadFromXml restores each only when its attribute holds a usable value. When the unit dies
 * directly, the first skill in its skill list is deactivated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Delta.Utilities.Datatypes;
using Delta.Utilities;
using Soulcraft.AI.States.Enemies;
using Soulcraft.AI.States.Enemies.Healer;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Delta.Rendering.Models.Animations;
using Delta.Utilities.Helpers;
using Soulcraft.Engine;
using Soulcraft.Engine.FSM;
using Soulcraft.Equipment;
using Soulcraft.Level;
using Soulcraft.Skills;
using Soulcraft.Skills.ActiveSkills.EnemySkills;

namespace Soulcraft.Entities.Units.Enemies.BuffEnemies
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class BuffBot : BaseEnemy
    {
        #region Constructor
        public BuffBot()
            : this("Buffer", Vector.Zero, Vector.Zero, false)
        {
        }

        public BuffBot(string setName, Vector setPosition)
            : this(setName, setPosition, Vector.Zero, false)
        {
        }

        public BuffBot(string setName, Vector setPosition, Vector setOrientation, bool setUnlimitedRange)
            : base(setName, setPosition, setOrientation)
        {
            Type = EnemyType.Defensive;

            // Default buff type, kept by LoadFromXml whenever the saved name is missing or empty.
            BuffTypeName = "Soulcraft.AttributeModifiers.SpellBuffs.MoveSpeedIncreaseBuff";

            // States are keyed by UnitAIStates values cast to int.
            fsm = new StateMachine(this);

            fsm.Add((int)UnitAIStates.Spawn, new BaseEnemySpawnState());
            fsm.Add((int)UnitAIStates.Idle, new HealerIdleState());
            fsm.Add((int)UnitAIStates.Heal, new HealerHealState());

            // The constructor's range argument goes to the skill only; it is not copied into
            // HasUnlimitedRange.
            SkillSystem.AddSkill(new BuffSkill(this, setUnlimitedRange, appliedBuff));
            ImmuneToAggro = true;

        }
        #endregion

        public override void OnDeathDirect(BaseUnit killer, Damage damage)
        {
            base.OnDeathDirect(killer, damage);

            // Runs after base death handling and deactivates the skill at index 0.
            SkillSystem.Skills[0].Deactivate();
        }
                
        #region Methods

        [Browsable(true), Category("Buff"), Description("If this is set, the buff will be applied to all enemies in the level")]
        public bool HasUnlimitedRange { get; set; }

        [Browsable(true), Category("Buff"), Description("Fully-qualified type name of the buff that will be applied.")]
        public string BuffTypeName { get; set; }

        private const string BuffNameProperty = "BuffName";
        private const string RangeProperty = "UnlimitedRange";
        /// <summary>
        /// The flag is written with bool.ToString, giving "True" or "False", which LoadFromXml
        /// reads back with TryParse.
        /// </summary>
        public override Delta.Utilities.Xml.XmlNode SaveToXml(Delta.Utilities.Xml.XmlNode parentNode, Delta.Utilities.Xml.XmlInfo info)
        {
            Delta.Utilities.Xml.XmlNode node = base.SaveToXml(parentNode, info);
            node.AddAttribute(BuffNameProperty, BuffTypeName);
            node.AddAttribute(RangeProperty, HasUnlimitedRange.ToString());
            return node;
        }

        /// <summary>
        /// Reads the base fields, then the buff type name and the range flag written on save.
        /// </summary>
        public override void LoadFromXml(Delta.Utilities.Xml.XmlNode node, Delta.Utilities.Xml.XmlInfo info)
        {
            base.LoadFromXml(node, info);
            string buffName = node.GetAttribute(BuffNameProperty);
            // A missing or empty name keeps the current BuffTypeName, which is the constructor
            // default for a new instance.
            if (!String.IsNullOrEmpty(buffName))
                BuffTypeName = buffName;
            bool unlimitedRange;
            // Unparseable or missing text leaves HasUnlimitedRange unchanged instead of throwing.
            if (bool.TryParse(node.GetAttribute(RangeProperty), out unlimitedRange))
                HasUnlimitedRange = unlimitedRange;
        }


        #endregion

        #region Instance Fields

        private BaseBuff appliedBuff;

        protected List<BaseUnit> targetUnits;

        #endregion
    }
}
