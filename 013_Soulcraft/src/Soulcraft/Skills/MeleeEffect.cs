/*
 * Shows a visual effect after a delay during a melee swing, placed at the center of the owning
 * MeleeDamage's slice. Activate arms the timer, and MeleeDamage.Tick drives Tick, which spawns the
 * named effect once and then disarms.
 */
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Helpers;
using Soulcraft.Level;

namespace Soulcraft.Skills
{
    public class MeleeEffect : IXmlSavable
    {
        public const string EffectKeyword = "Effect";
        public const string EffectNameKeyword = "EffectName";
        public const string DelayKeyword = "Delay";

        private bool activated;
        private float remainingTime;

        public string EffectName { get; set; }
        public float Delay { get; set; }

        public MeleeEffect()
        {
            EffectName = "";
        }

        public virtual void GetPreloadData(PreloadData data)
        {
            data.AddEffect(EffectName, 1);
        }

        public void Activate()
        {
            activated = true;
            remainingTime = Delay;
        }

        /// <summary>
        /// Returns before counting down when there is no caster, so the delay pauses rather than
        /// runs out.
        /// </summary>
        public void Tick(MeeleSkill meeleSkill, MeleeDamage meeleDamage)
        {
            if (meeleSkill.Caster == null)
                return;

            if (activated)
            {
                remainingTime -= BralaVan.Time.Delta;
                if (remainingTime <= 0)
                {
                    // Uses the damage's Rotation and Offset, so the effect appears where that
                    // damage's slice is centered, raised by EffectOffsetFromGround.
                    float angle = AngleHelper.AngleFromDirection(meeleSkill.Caster.Direction) + meeleDamage.Rotation;
                    Vector damageDirection = AngleHelper.DirectionFromAngle(angle);
                    Vector damageCenter = meeleSkill.Caster.Position + damageDirection * meeleDamage.Offset;

                    if (!string.IsNullOrEmpty(EffectName))
                    {
                        EditorEffect effect = EditorEffect.Activate(EffectName, damageCenter + SoulcraftLevel.EffectOffsetFromGround);
                        if (effect != null)
                        {
                            // Rotation is set only when Activate returned an effect, and it uses
                            // the negated caster orientation.
                            effect.Effect.Rotation = -meeleSkill.Caster.Orientation;
                        }
                    }

                    // Disarms after one attempt, even when EffectName is empty and nothing was
                    // spawned.
                    activated = false;
                }
            }
        }

        public void SetIdentifier(int identifier)
        {
        }

        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            return -1;
        }

        /// <summary>
        /// Saves the name and delay only in static mode; the delay uses invariant formatting to
        /// match LoadFromXml.
        /// </summary>
        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode me = info.SaveToXml(parentNode, EffectKeyword, this);

            if (info.Mode == LoadSaveMode.StaticMode)
            {
                me.AddAttribute(EffectNameKeyword, EffectName);
                me.AddAttribute(DelayKeyword, Delay.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
            }
            return me;
        }

        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                EffectName = node.GetAttribute(EffectNameKeyword);
                Delay = float.Parse(node.GetAttribute(DelayKeyword), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }
        }
    }
}
