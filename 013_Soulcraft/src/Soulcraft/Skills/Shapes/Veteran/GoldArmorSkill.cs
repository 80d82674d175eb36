/*
 * Handles an armor skill whose short cast empowers the caster and orbits three fire globes around
 * it. Activate spawns the globes, starts the ember buff and asks EmpowerBuff to empower the
 * caster. Each Tick then does one of two things. While the caster stays empowered, it spins the
 * globes and removes one whenever the buff's charges fall below the globe count. Once the empower
 * window or the buff ends, it clears the globes and visual state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using BralaVan;
using Delta.InputSystem;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.AttributeModifiers;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.Level;

namespace Soulcraft.Skills.Shapes.Veteran
{
	/// <summary>
	/// Armor skill that empowers the caster and spins fire globes around it
	/// </summary>
	public class GoldArmorSkill : ActiveSkill
	{
        #region Constants

        /// <summary>
        /// XML attribute name used by both LoadFromXml and SaveToXml, so the two stay in step.
        /// </summary>
        private const string empowerAmountProperty = "EmpowerAmount";

		private const string GlobeEffectName = "FireGlobe";

        #endregion

        #region Attributes

		/// <summary>
		/// Amount handed to EmpowerBuff.EmpowerIfCapable; comes from the default value object or
		/// from static-mode XML.
		/// </summary>
		private int empowerAmount;
        /// <summary>
        /// Accumulated spin time; multiplied by 80 in Tick to get the rotation offset of the
        /// globes.
        /// </summary>
        private float spinAmount;

        /// <summary>
        /// Length of the empower window, measured by currentDuration in Tick.
        /// </summary>
        private float empowerDuration;
        private float currentDuration;

        /// <summary>
        /// Globes in spawn order; Tick spaces index i at 120 times i behind index 0 and always
        /// removes the last entry first.
        /// </summary>
        private List<EditorEffect> globeList;
       
        #endregion

        #region Constructors

        public override bool CanActivate
        {
            get
            {
                BaseUnit unit = Caster as BaseUnit;
                // Blocks recasting while the caster is already empowered, so globes are not
                // spawned twice.
                return base.CanActivate && !EmpowerBuff.IsEmpowered(unit);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
		public GoldArmorSkill() : this(null)
        {
        }

        private AttributeModifiers.SkinBuffs.EmberEffectBuff emberEffectBuff = new AttributeModifiers.SkinBuffs.EmberEffectBuff();

        /// <summary>
        /// Constructor
        /// </summary>
        public GoldArmorSkill(BaseUnit setCaster)
            : base(TrackingType.Armor, "GoldArmorSkill", setCaster, EquipmentType.Armor, UnitRace.Angel)
        {
            AnimationName = "LeftHandGesture";

            globeList = new List<EditorEffect>();

            // Keeps the Duration value set by the base constructor as the empower window before
            // Duration is cut to the half-second cast time below; swapping these two lines would
            // make the window 0.5 as well.
            empowerDuration = Duration;

            Duration = 0.5f;

            GoldArmorSkill defaultValues = GameplayValues.GetDefaultValueObject(GetType().Name) as GoldArmorSkill;
            if (defaultValues != null)
            {
                empowerAmount = defaultValues.empowerAmount;
            }
        }

        #endregion

        #region Eventhandling

        public override void Tick()
        {
            base.Tick();

            BaseUnit casterUnit = Caster as BaseUnit;
            if (EmpowerBuff.IsEmpowered(casterUnit))
            {
                // Only counts up while empowered; reset to zero when the window ends and on each
                // Activate.
                currentDuration += Time.Delta;

                EmpowerBuff buff = EmpowerBuff.GetInstanceFromUnit(casterUnit);
                if (currentDuration <= empowerDuration)
                {
                    // Drops at most one globe per tick, so losing two charges at once takes two
                    // ticks to show.
                    if (buff.CountOfCharges < globeList.Count)
                    {
                        globeList[globeList.Count - 1].Deactivate();
                        globeList.RemoveAt(globeList.Count - 1);
                    }
                    
                    spinAmount += Time.Delta % 360;
                    for (int i = 0; i < globeList.Count; i++)
                    {
                        // With spinAmount 0 the angles are 360, 240 and 120, matching the 0, 240
                        // and 120 used in Activate, so the globes don't jump on the first tick;
                        // after 0.5 they are 320, 200 and 80.
                        float angle = 360 - spinAmount * 80 - 120 * i;

                        Matrix m = Matrix.CreateRotationZ(angle);
                        // Places the globe 2 units from the caster along the negated Up axis of
                        // the rotation.
                        globeList[i].Effect.Position = Caster.Position + -m.Up * 2;
                    }
                }
                else
                {
                    // Window expired: zeroing the charges ends the empowerment along with the
                    // visuals.
                    buff.CountOfCharges = 0;

                    foreach (EditorEffect effect in globeList)
                    {
                        effect.Deactivate();
                    }
                    globeList.Clear();

                    currentDuration = 0f;
                }
            }
            else
            {
                emberEffectBuff.Deactivate();
                
                // Only writes the blend color when it differs, so an idle caster is not touched
                // every tick.
                if (Caster.Model != null && Caster.Model.BlendColor != PreciseColor.Black)
                {
                    Caster.Model.BlendColor = PreciseColor.Black;
                }

                if (globeList.Count > 0)
                {
                    foreach (EditorEffect effect in globeList)
                    {
                        effect.Deactivate();
                    }
                    globeList.Clear();

                }
            }
        }

        public override bool Activate(Vector targetPosition, bool direct)
        {
            if (base.Activate(targetPosition, direct))
            {
                BaseUnit casterUnit = Caster as BaseUnit;

                // Globes and the ember buff are started before EmpowerIfCapable; if empowering
                // fails, the next Tick's non-empowered branch removes them again.
                EditorEffect.Activate(EffectName, Caster.Position + Vector.UnitZ);

                Matrix m = Matrix.CreateRotationZ(0);
                globeList.Add(EditorEffect.Activate(GlobeEffectName, Caster.Position + -m.Up * 2));

                m = Matrix.CreateRotationZ(240);
                globeList.Add(EditorEffect.Activate(GlobeEffectName, Caster.Position + -m.Up * 2));

                m = Matrix.CreateRotationZ(120);
                globeList.Add(EditorEffect.Activate(GlobeEffectName, Caster.Position + -m.Up * 2));

                spinAmount = 0f;
                currentDuration = 0f;

                emberEffectBuff.Activate(Caster.Unit);

                // The skill reports success only when the empower call succeeds, even though
                // base.Activate already passed.
                return EmpowerBuff.EmpowerIfCapable(casterUnit, empowerAmount, "");
            }

            return false;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            if (info.Mode == LoadSaveMode.StaticMode)
            {
                // Read only in static mode; int.Parse throws if the attribute text is not a valid
                // integer.
                empowerAmount = int.Parse(node.GetAttribute(empowerAmountProperty, false), CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);

            node.AddAttribute(empowerAmountProperty, empowerAmount.ToString(CultureInfo.InvariantCulture.NumberFormat));

            return node;
        }

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            // Three globes, matching the three spawned per Activate.
            data.AddEffect(GlobeEffectName, 3);

            emberEffectBuff.GetPreloadData(data);
        }

        #endregion
    }
}
