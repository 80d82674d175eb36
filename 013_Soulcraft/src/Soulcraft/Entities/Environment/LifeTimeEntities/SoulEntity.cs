/*
 * Spawns a soul pickup one unit above the caster that lasts 15 seconds, bobs its effect up and
 * down, drifts toward the player once within the player's SoulSuckRange, and grants soulAmount
 * when the player or pet touches it. Collection sets RemainingTime to zero, leaving removal to the
 * base lifetime handling. Distances are measured in the XY plane only, from the target's edge
 * rather than its centre.
 */
using System;
using BralaVan;
using Android.Runtime;
using Delta.Rendering;
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.Engine;
using Delta.Rendering.Models;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Helpers;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.Entities.Units.Pets;
using Soulcraft.Effects;

namespace Soulcraft.Entities.Environment.LifeTimeEntities
{
    [Preserve(AllMembers = true)]
    public class SoulEntity : BaseLifeTimeEntity
    {
        private float hitRange;
        private string effectName;
        private bool firstRun;
        private long soulAmount;
        private float energyAmount;

        public SoulEntity(BaseUnit setCaster, long soulAmount, float energyAmount) :
            base(setCaster, setCaster.Position + Vector.UnitZ, 15f)
        {
            hitRange = 0.25f;
            effectName = "SoulCollectible";
            SoundEffectName = "soul_spawn";
            firstRun = true;
            this.soulAmount = soulAmount;
            this.energyAmount = energyAmount;
            EffectInstantDeactivate = true;
        }

        public override void Tick()
        {
            if (firstRun)
            {
                if (effectName != "")
                {
                    effect = EditorEffect.Activate(effectName, Position);
                }
                firstRun = false;
            }

            if (effect != null)
            {
                // Only the visual bobs, up to 0.25 above or below; the entity's Position, used for
                // pickup, stays put.
                effect.Effect.Position = new Vector(Position.X, Position.Y, Position.Z + MathHelper.Sin(LifeTime * 180f) * 0.25f);
            }

            base.Tick();

            // Skips the pickup logic once collected or expired and when no level is set.
            if ((RemainingTime > 0f) && (ParentLevel != null))
            {
                BasePlayer player = ParentLevel.Player;
                BasePet pet = ParentLevel.Pet;

                if (player != null)
                {
                    float soulSuckRange = player.BuffProperties.SoulSuckRange;

                    Vector posDiff = new Vector(player.Position.X, player.Position.Y, 0f) - new Vector(Position.X, Position.Y, 0f);
                    // Edge distance ignores height, so the unit's spawn height above the caster
                    // does not block pickup.
                    float dist = (posDiff.Length - player.HitRadius);
                    // Touching within 0.25 of the player's edge collects and returns before the
                    // pull and pet checks.
                    if (dist <= hitRange)
                    {
                        //destroy
                        player.TakeLevelSouls(this.soulAmount);
                        RemainingTime = 0f;
                        return;
                    }
                    if (dist <= soulSuckRange)
                    {
                        posDiff.Normalize();
                        // Pull speed is 7.5 times (1 - dist/range) per second: with range 4 and
                        // distance 2 that is 3.75 per second, rising as it nears the player.
                        float divisor = (1f - dist / soulSuckRange);
                        Position += posDiff * divisor * 7.5f * Time.Delta;
                    }
                }

                if (pet != null)
                {
                    Vector petPosDiff = new Vector(pet.Position.X, pet.Position.Y, 0f) - new Vector(Position.X, Position.Y, 0f);
                    float petDist = (petPosDiff.Length - pet.HitRadius);
                    // A pet touching the soul credits the player, so it only counts when a player
                    // exists.
                    if ((petDist <= hitRange) && (player != null))
                    {
                        //destroy
                        player.TakeLevelSouls(this.soulAmount);
                        RemainingTime = 0f;
                    }
                }
            }
        }
    }
}
