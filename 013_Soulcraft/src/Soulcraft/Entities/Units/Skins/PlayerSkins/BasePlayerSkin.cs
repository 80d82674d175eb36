/*
 * Base for hero skins. It sets the head bone, animation info and Player skin type, and gives each
 * skin an empty buff list for subclasses to fill. Ownership checks the account's owned set by
 * runtime type. Equipped compares types with the player's skin, so separate instances of one skin
 * class count as the same skin. The Type value becomes Id, which is read back as SkinId.
 */
using System;
using System.Collections.Generic;
using Delta.Utilities.Datatypes;
using Soulcraft.AttributeModifiers;
using Soulcraft.Skills.Shapes;

namespace Soulcraft.Entities.Units.Skins.PlayerSkins
{
	[Android.Runtime.Preserve(AllMembers = true)]
	public abstract class BasePlayerSkin : BaseSkin
	{
		public enum Type
		{
			Basic,
			Bro,
			Crystal,
			Gold,
			Santa,
			Thief,
			Viking,
			Gladiator,
			Veteran,
			SwiftWing
		}

		public override bool IsOwned
		{
			get
			{
				return Program.RootScene.AccountData.OwnedSkinSet.Contains(GetType());
			}
		}

		public override bool IsEquipped
		{
			get
			{
				return Program.RootScene.Player.EquippedSkin != null && GetType() == Program.RootScene.Player.EquippedSkin.GetType();
			}
		}

		public List<BaseBuff> BuffList { get; set; }

		/// <summary>
		/// The hero form of this skin.
		/// </summary>
		public SkinId SkinId
		{
			get { return (SkinId)Id; }
		}

		/// <summary>
		/// Creates the skin of the given hero form.
		/// </summary>
		public static BasePlayerSkin Create(SkinId id)
		{
			return ShapeManager.Instance.GetSkinFromSkinId(id);
		}

		public BasePlayerSkin(Type type) :
			base((int)type)
		{
			HeadBoneName = "AngelHead";

			BuffList = new List<BaseBuff>();
			
			BaseType = SkinType.Player;

			AnimationMetaNames = new string[] { "AngelAnimationInfo" };
		}
	}
}
