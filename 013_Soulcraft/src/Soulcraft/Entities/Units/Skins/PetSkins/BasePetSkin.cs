/*
 * Base for pet skins: ownership and equipped state compare runtime types against the account's
 * owned set and the player's equipped pet, so each subclass counts as a distinct pet. The
 * constructor builds menu and preview matrices from the virtual Scale, which already dispatches to
 * the subclass override at that point, so overrides should not read subclass fields.
 */
using Soulcraft.AttributeModifiers.SkinBuffs;
using Soulcraft.Entities.Units.Skins.PetSkins;
using Delta.Utilities.Datatypes;

using System;
using System.Linq;

namespace Soulcraft.Entities.Units.Skins.PetSkins
{
    [Android.Runtime.PreserveAttribute(AllMembers = true)]
    public abstract class BasePetSkin : BaseSkin
    {
        public override bool IsOwned { get { return Program.RootScene.AccountData.OwnedPetSet.Contains(this.GetType()); } }
        public override bool IsEquipped
        {
            get
            {
                // The null check comes first, so with no equipped pet this returns false rather
                // than throwing.
                return Program.RootScene.Player.EquippedPetSkin != null && this.GetType() == Program.RootScene.Player.EquippedPetSkin.GetType();
            }
        }
        public override float Scale { get { return 1.5f; } }

        public BasePetSkin(Type type) : base((int)type)
        {
            Matrix rotation = Matrix.CreateRotationZ( -55);
            // Scale is divided by the base 1.5: Scale 1.5 gives 1, and Scale 0.75 gives 0.5.
            Matrix scale = Matrix.CreateScale(Scale / 1.5f);

            Matrix.Multiply(ref scale, ref rotation, ref MainMenuMatrix);

            // This is set after Multiply fills MainMenuMatrix, so the product does not replace the
            // translation.
            MainMenuMatrix.Translation = new Vector((-0.9f), (-0.58f), 0.1f);

            rotation = Matrix.CreateRotationZ( -45);
            Matrix translation = Matrix.CreateScaleAndTranslation(Scale, Vector.UnitZ * 0.4f);

            Matrix.Multiply(ref translation, ref rotation, ref PreviewMatrix);

            BaseType = SkinType.Pet;
        }

        /// <summary>
        /// Add new type here
        /// </summary>
        public enum Type
        {
            Raptor,
            Chicken,
            Gift,
            Reindeer,
            Robot,
            Sheep,
            Snail,
            Bunny,
            Bat
        }
    }
}
