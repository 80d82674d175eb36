#region Using Statements

using System.Collections.Generic;
using System.IO;
using Android.Runtime;
using Soulcraft.Helpers;
using Soulcraft.Multiplayer;
using Soulcraft.Multiplayer.Events;
using Soulcraft.Skills;
using Soulcraft.Entities.Units;

#endregion

namespace Soulcraft.Engine
{
    /// <summary>
    /// Value type: copies are independent except for the shared Skill and ArmorModifiers
    /// references.
    /// </summary>
    public struct Damage : INetworkData
    {
        #region Fields

        /// <summary>
        /// The level of the damage.
        /// </summary>
        public int Level;

        /// <summary>
        /// The damage strength, that defines the damage.
        /// </summary>
        public float Strength;

        /// <summary>
        /// Some skills are more efficient with specific weapons.
        /// This field is an optional field, to save which skill did create the dmage.
        /// </summary>
        public ActiveSkill Skill;

        /// <summary>
        /// The armor modifiers that determine how much damage
        /// is reduced when coming into contact with these enemies.
        /// Null, if the damage can't be reduced when hit.
        /// </summary>
        public ArmorModifiers ArmorModifiers;

        /// <summary>
        /// The used damage type to damage the enemy with.
        /// </summary>
        public DamageType DamageType;

        /// <summary>
        /// true, if this damage comes from a damage that was reflected;
        /// Only reflected once
        /// </summary>
        public bool IsReflected;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Creates a new Damage.
        /// </summary>
        /// <param name="strength">The strength of the damage.</param>
        /// <param name="skill">The active skill that created the damage, null if it wasn't created by a skill.</param>
        /// <param name="armorModifiers">The modifier to defense the damages.</param>
        /// <param name="damageType">The damage type.</param>
        public Damage(int level, float strength, ActiveSkill skill, ArmorModifiers armorModifiers, DamageType damageType)
            : this(level, strength, skill, armorModifiers, damageType, false)
        { }

        /// <summary>
        /// Creates a new Damage.
        /// </summary>
        /// <param name="level">The level of the damage, used for text display, xp gain and scaling.</param>
        /// <param name="strength">The strength of the damage, used to actually determine the amount of health lost.</param>
        /// <param name="skill">The active skill that created the damage, null if it wasn't created by a skill.</param>
        /// <param name="armorModifiers">The modifier to defense the damages.</param>
        /// <param name="damageType">The damage type.</param>
        /// <param name="isReflected">true, if this damage is reflected at least once, otherwise false.</param>
        public Damage(int level, float strength, ActiveSkill skill, ArmorModifiers armorModifiers, DamageType damageType, bool isReflected)
        {
            this.Level = level;
            this.Strength = strength;
            this.Skill = skill;
            this.ArmorModifiers = armorModifiers;
            this.DamageType = damageType;
            this.IsReflected = isReflected;
        }

        #endregion Constructors

        #region Save / Load

        public void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            writer.Write(this.Level);
            writer.Write(this.Strength);
            writer.Write((int)this.DamageType);
            writer.Write(this.IsReflected);

			// -1 marks no skill; a registered skill sends its network id so the receiver can look
			// it up.
			int skillId = -1;

            if (this.Skill != null)
            {
				// The skill is registered before its id is read so that the id is valid on the
				// other side.
				Multiplayer.MultiplayerSystem.Instance.ObjectManager.Register(this.Skill);

				skillId = this.Skill.NetworkId;
            }

			writer.Write(skillId);

            // Optional modifiers travel as a list of zero or one entry, so null needs no separate
            // flag.
            IList<ArmorModifiers> modifiers = new List<ArmorModifiers>();

            if (this.ArmorModifiers != null)
            {
                modifiers.Add(this.ArmorModifiers);
            }

            ObjectHelper.ListToStream(writer, mode, modifiers);
        }

        public void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            this.Level = reader.ReadInt32();
            this.Strength = reader.ReadSingle();
            this.DamageType = (DamageType)reader.ReadInt32();
            this.IsReflected = reader.ReadBoolean();

			// For a negative id, Skill keeps whatever value this struct already had.
			int id = reader.ReadInt32();

			if (id >= 0)
			{
				this.Skill = Soulcraft.Multiplayer.MultiplayerSystem.Instance.ObjectManager.Get<ActiveSkill>(id);
			}

            IList<ArmorModifiers> modifiers = ObjectHelper.ListFromStream<ArmorModifiers>(reader, mode);

            // An empty list likewise leaves ArmorModifiers unchanged rather than setting it to
            // null.
            if (modifiers.Count > 0)
            {
                this.ArmorModifiers = modifiers[0];
            }
        }

        #endregion
    }
}
