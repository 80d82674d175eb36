/*
 * Drives a collectible essence pickup that lives 15 seconds, bobs up and down and drifts toward
 * the player or pet. Its visual effect is started on the first Tick rather than in the
 * constructor. Each later tick measures flat XY distances to the player and pet, minus their hit
 * radius. Inside collectRange the essence is credited to the player and the entity ends. Within
 * pull range it slides toward the target, faster the closer it gets. Once the level is won the pet
 * no longer attracts it and the player pull is five times stronger.
 */
using System;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Pets;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Effects;
using Soulcraft.Helpers;
using Soulcraft.Engine;

namespace Soulcraft.Entities.Environment.LifeTimeEntities
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class EssenceEntity : BaseLifeTimeEntity
    {
        /// <summary>
        /// Public constant not read in this class.
        /// </summary>
        public const float MaxSpawnDistance = 2;
        private const float DragToPlayerTime = 5;

        public EssenceType Type { get; private set; }

        private const string TakeEssenceSoundName = "bling_1";

        private string effectName;
        private float collectRange;
        /// <summary>
        /// Set in the constructor and cleared on the first Tick, so the effect is started exactly
        /// once.
        /// </summary>
        private bool firstRun;
        private float essenceLifeTime;

        public EssenceEntity(Soulcraft.Skills.ICaster setCaster, Delta.Utilities.Datatypes.Vector position, EssenceType setType)
            : base(setCaster, position, 15)
        {
            effectName = "Essence" + setType.ToString() + "Collectible";
            SoundEffectName = "";
            collectRange = 0.25f;
            firstRun = true;
            EffectInstantDeactivate = true;
            Type = setType;
        }

        public override void Tick()
        {
            if (firstRun)
            {
                firstRun = false;
                essenceLifeTime = 0;

                if (effectName != "")
                {
                    effect = EditorEffect.Activate(effectName, Position);
                }
            }

            if (effect != null)
            {
                // Offsets only Z from the entity position, bobbing the effect by at most 0.25
                // above or below it, driven by LifeTime.
                effect.Effect.Position = new Delta.Utilities.Datatypes.Vector(Position.X, Position.Y, Position.Z + Delta.Utilities.Helpers.MathHelper.Sin(LifeTime * 180) * 0.25f);
            }

            base.Tick();

            // Skips the pickup logic once base.Tick has run the lifetime out.
            if (RemainingTime > 0)
            {
                if (ParentLevel != null)
                {

                    BasePlayer player = ParentLevel.Player;
                    if (player != null)
                    {
                        // Pull range grows with the player's soul suck buff; with a buff range of
                        // 2 the essence starts moving at 4 units.
                        float range = player.BuffProperties.SoulSuckRange + 2f;
                        Delta.Utilities.Datatypes.Vector distance = new Delta.Utilities.Datatypes.Vector(player.Position.X, player.Position.Y, 0) - new Delta.Utilities.Datatypes.Vector(Position.X, Position.Y, 0);
                        // Subtracting HitRadius makes distances count from the player's edge, so a
                        // collectRange of 0.25 means within 0.25 of that edge.
                        float distanceLength = distance.Length - player.HitRadius;

                        essenceLifeTime += BralaVan.Time.Delta;
                        if (distanceLength <= collectRange)
                        {
                            player.TakeLevelEssence(Type, 1);
                            Soulcraft.Engine.Sound.Play(TakeEssenceSoundName);
                            // Ending the lifetime and returning at once stops the pet branch below
                            // from crediting the same essence a second time.
                            this.RemainingTime = 0;
                            return;
                        }

                        float speedFactor = ParentLevel.LevelWon ? 5f : 1f;
                        if (distanceLength <= range)
                        {
                            distance.Normalize();
                            // Speed falls linearly from 2 at the edge to 0 at the pull range: with
                            // range 4 and distance 1 it is (1 - 0.25) * 2 = 1.5, or 7.5 once the
                            // level is won.
                            float speed = (1 - distanceLength / range) * 2 * speedFactor;
                            Position += distance * speed * BralaVan.Time.Delta;
                        }

                        Soulcraft.Entities.Units.Pets.BasePet pet = ParentLevel.Pet;
                        if (pet != null && !ParentLevel.LevelWon)
                        {
                            Delta.Utilities.Datatypes.Vector distancePet = new Delta.Utilities.Datatypes.Vector(pet.Position.X, pet.Position.Y, 0) - new Delta.Utilities.Datatypes.Vector(Position.X, Position.Y, 0);
                            float distancePetLength = distancePet.Length - pet.HitRadius;
                            float petMoveSpeed = 3;

                            // Pet pickup credits the player like a direct pickup but plays no
                            // sound.
                            if (distancePetLength <= collectRange)
                            {
                                if (player != null)
                                {
                                    player.TakeLevelEssence(Type, 1);
                                    this.RemainingTime = 0;
                                }
                            }
                            else if (distancePetLength <= petMoveSpeed)
                            {
                                distancePet.Normalize();
                                // Pet pull reaches 3 units and peaks at 5 near the pet: at
                                // distance 1.5 the speed is (1 - 0.5) * 5 = 2.5.
                                float speed = (1 - distancePetLength / petMoveSpeed) * 5;
                                Position += distancePet * speed * BralaVan.Time.Delta;
                            }
                        }

                    }
                }
            }
        }

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);
            // The pickup sound is preloaded because it is played by name when collected.
            data.AddSound(TakeEssenceSoundName);
        }
    }
}
