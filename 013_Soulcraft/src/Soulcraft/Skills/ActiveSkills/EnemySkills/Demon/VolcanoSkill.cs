/*
 * Enemy skill that spawns a VolcanoEntity at the target position. StandardSpawnValue, EndingTime
 * and EndingSpawnValue are copied from the gameplay default object for this class, saved to XML
 * and passed to the entity. Activate always casts with direct set to false. In that case a
 * multiplayer client creates nothing itself. A host adds the volcano locally, queues it with the
 * object manager and sends an AddToLevelEvent. With direct set to true, the client check and the
 * host broadcast are both skipped.
 */
using System.ComponentModel;
using System.Globalization;
using BralaVan;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Equipment;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.Multiplayer;
using Soulcraft.Multiplayer.Events;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
	/// <summary>
	/// Spawns a magma spitting volcano somewhere close.
	/// </summary>
	public class VolcanoSkill : ActiveSkill
	{
		private const string StandardSpawnValueProperty = "StandardSpawnValue";
		private const string EndingSpawnValueProperty = "EndingSpawnValue";
		private const string EndingTimeProperty = "EndingTime";

		[Browsable(true)]
		[Category("Spawning")]
		[Description("The interval between spawning fireballs, standardly.")]
		public float StandardSpawnValue { get; set; }

		[Browsable(true)]
		[Category("Spawning")]
		[Description("The percentage the movement speed gets reduced with")]
		public float EndingSpawnValue { get; set; }

		[Browsable(true)]
		[Category("Spawning")]
		[Description("The mark at which the vulcano should start spewing out fireballs faster.")]
		public float EndingTime { get; set; }

		public VolcanoSkill() : this(null)
		{
		}

		public VolcanoSkill(BaseUnit setCaster) :
			base(TrackingType.Vulcano, "Vulcano", setCaster, EquipmentType.Armor, UnitRace.None)
		{
			// If no default object of this type exists, the three spawn values stay at zero until
			// XML or a setter changes them.
			VolcanoSkill sampleObject = Soulcraft.Engine.GameplayValues.GetDefaultValueObject(this.GetType().Name) as VolcanoSkill;
			if (sampleObject != null)
			{
				this.StandardSpawnValue = sampleObject.StandardSpawnValue;
				this.EndingSpawnValue = sampleObject.EndingSpawnValue;
				this.EndingTime = sampleObject.EndingTime;
			}
		}

		public override bool Activate(Vector targetPosition, bool direct)
		{
			if (base.Activate(targetPosition, direct))
			{
				CastVolcano(targetPosition, false);
				return true;
			}
			return false;
		}

		public void CastVolcano(Vector position, bool direct)
		{
			// Only a client call with direct false returns here; hosts and other modes continue.
			if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Client && !direct)
			{
				return;
			}

			// With no caster or no level, nothing is created or sent.
			if (Caster != null && Caster.ParentLevel!=null)
			{
				// The literal arguments are fixed for each cast and are not read from XML or the
				// default object; only the three spawn properties can be set.
				VolcanoEntity volcanoEntity = new VolcanoEntity(
					this.Caster,
					position,
					10.0f,
					new Damage(Caster.Level, this.Damage, this, ArmorModifiers, DamageType.Magical),
					7.0f,
					7.0f,
					StandardSpawnValue,
					EndingTime,
					EndingSpawnValue,
					10.0f);

				volcanoEntity.SoundHitEffectName = this.SoundHitName;
				volcanoEntity.SoundEffectName = this.SoundActivateName;

				this.Caster.ParentLevel.Add(volcanoEntity);

				// The broadcast comes after the entity is in the host's own level, and only when
				// direct is false.
				if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Host && !direct)
				{
					MultiplayerSystem.Instance.ObjectManager.AddToCreateList(volcanoEntity);
					MultiplayerSystem.Instance.EventManager.AddSendEvent(new AddToLevelEvent(volcanoEntity));
				}
			}
		}

		public override void GetPreloadData(PreloadData data)
		{
			base.GetPreloadData(data);
			// These counts are passed to PreloadData along with one Spawn effect and the
			// Volcano001 mesh.
			data.AddEffect("FireBall", 10);
			data.AddEffect("FireBallExplosion", 10);
			data.AddEffect("Spawn", 1);
			data.AddMesh("Volcano001");
		}

		public override string GetNamePrefix()
		{
			return "";
		}

		public override string GetNameSuffix()
		{
			return "";
		}

		public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			XmlNode node = base.SaveToXml(parentNode, info);
			// Values are written with the invariant culture so LoadFromXml reads them back in any
			// locale.
			node.AddAttribute(VolcanoSkill.StandardSpawnValueProperty, this.StandardSpawnValue.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
			node.AddAttribute(VolcanoSkill.EndingSpawnValueProperty, this.EndingSpawnValue.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
			node.AddAttribute(VolcanoSkill.EndingTimeProperty, this.EndingTime.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
			return node;
		}

		public override void LoadFromXml(XmlNode node, XmlInfo info)
		{
			base.LoadFromXml(node, info);
			// Each value is parsed with the same invariant culture that SaveToXml used.
			this.StandardSpawnValue = float.Parse(node.GetAttribute(StandardSpawnValueProperty, false), CultureInfo.InvariantCulture.NumberFormat);
			this.EndingSpawnValue = float.Parse(node.GetAttribute(EndingSpawnValueProperty, false), CultureInfo.InvariantCulture.NumberFormat);
			this.EndingTime = float.Parse(node.GetAttribute(EndingTimeProperty, false), CultureInfo.InvariantCulture.NumberFormat);
		}
	}
}
