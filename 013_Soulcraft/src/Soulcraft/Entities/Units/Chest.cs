/*
 * A neutral, global, breakable crate unit that drops a reward and extra essence when destroyed.
 * The constructor makes it ignore buffs and stuns, and it chooses an Easter skin during Easter
 * time outside the editor. OnDeathDirect plays the loot sound, plays the die animation,
 * deactivates the chest, drops the reward for RewardType, spawns essence entities, runs any death
 * action and reports a kill to the quest manager. Loading places the chest at the level's unit
 * base level. The XML methods round-trip IsRandom and RewardType in instance mode only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Delta.Rendering.Enums;
using BralaVan;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Soulcraft.Engine;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Multiplayer;
using Soulcraft.Multiplayer.Events;
using Soulcraft.Quests.Events;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.Entities.Units
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class Chest : BaseUnit
    {
        #region Properties
        [System.ComponentModel.Category("Chest")]
        [System.ComponentModel.Description("Type of given stuff")]
        public ChestType RewardType { get; set; }
        [System.ComponentModel.Category("Chest")]
        [System.ComponentModel.Description("If this crate is only randomly available")]
        public bool IsRandom { get; set; }
        private const string IsRandomProperty = "IsRandom";
        private const string RewardTypeProperty = "RewardType";
        #endregion

        #region Constructors
        public Chest() : this(Vector.Zero, Vector.Zero) { }
        public Chest(Vector setPosition) : this(setPosition, Vector.Zero) { }
        public Chest(Vector setPosition, Vector setOrientation) : base("Chest", setPosition, setOrientation)
        {
            Race = UnitRace.None;
            Team = UnitTeam.Neutral;
            IsGlobal = true;
            Stunable = false;
            IgnoreBuffs = true;
            IsRandom = true;
            RewardType = ChestType.Random;
            ShadowMaterialName = "";
            HitSoundName = "hit_crate";
            this.dieSoundName = "status_loot_treasure";
            hitEffectName = "";
            killEffectName = "";
            // The editor always gets the default skin, so saved levels do not depend on the
            // current date.
            if (ShopHelper.IsEasterTime() && !BaseEntity.InsideEditor) EquippedSkin = new Soulcraft.Entities.Units.Skins.ChestSkins.EasterChestSkin();
            else EquippedSkin = new Soulcraft.Entities.Units.Skins.ChestSkins.DefaultChestSkin();
        }
        #endregion

        #region Methods
        public override void OnDeathDirect(BaseUnit killer, Damage damage)
        {
            // Captured at the start for the null check before the quest event at the end.
            BasePlayer player = ParentLevel.Player;

            if(dieSoundName != "")
            {
                Sound.Play(dieSoundName, Sound.GetVolume(ParentLevel.Player.Position, Position));
            }
          
            // Health is forced to zero and the chest is deactivated before the reward drops, so it
            // cannot be hit again.
            Health = 0;
            Model.BlendAnimation("Die", true);
            IsActive = false;
            DropIngameReward(RewardType, Vector.Zero);

            // Calculate the amount of extra soulfragments
            List<int> valueSet = new List<int> { 50, 50 };
            // The essence count is drawn from two equally weighted entries.
            SecureLong factor = (SecureLong)RandomHelper.GetRandomValueWithFactors(valueSet);

            for (int i = 0; i < factor; i++)
            {
                if (factor > 0)
                {
                    List<int> randomSet = new List<int>();
                    randomSet.AddRange(new int[] { 80, 250, 220, 250, 200 });
                    // The five weights give the relative odds for each essence kind. The +1 maps
                    // the drawn value to the EssenceType value one above it.
                    var Type = (EssenceType)(RandomHelper.GetRandomValueWithFactors(randomSet) + 1);

                    // Each essence starts one unit above the chest, plus a random square offset of
                    // size 2, so the pieces spread out.
                    var essencePosition = Position + Vector.UnitZ + Vector.GetRandomSquareVector(2);
                    // Clients do not spawn essence locally. The host and single-player modes do.
                    if (MultiplayerSystem.Instance.Mode != MultiplayerMode.Client)
                    {
                        ParentLevel.Add(new EssenceEntity(this, essencePosition, Type));
                    }

                    // Only the host broadcasts the spawn, with the same position and type, so
                    // clients create matching essence.
                    if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Host)
                    {
                        MultiplayerSystem.Instance.EventManager.AddSendEvent(new SpawnEssenceEvent(this, essencePosition, Type));
                    }
                }
            }

            if (DeathAction != null)
            {
                DeathAction.PrepareExecute(ParentLevel);
            }

            if (ParentLevel != null && player != null)
            {
                // The kill is credited with the skill that dealt the final damage, stamped with
                // the current time in milliseconds.
                ParentLevel.Player.QuestManager.AddQuestEvent(new KillEvent(this, damage.Skill, Time.Milliseconds));
            }
        }

        public override void LoadResources()
        {
            base.LoadResources();

            // Update the level by current playing level
            if (ParentLevel != null)
            {
                // Example: BaseLevel 3 and UnitBaseLevel -5 give -2, which is clamped to level 1.
                // Stats are then recomputed for that level.
                Level = MathHelper.Max(1, BaseLevel.GetValue() + ParentLevel.UnitBaseLevel);
                UpdateValuesByLevel();
            }

            // Multiplies the current scale by DefaultScale component by component. Each call
            // applies the factor again.
            Scale = new Vector(Scale.X * this.DefaultScale.X, Scale.Y * DefaultScale.Y, Scale.Z * DefaultScale.Z);
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                // bool.Parse accepts only "True" or "False", ignoring case, and throws on any
                // other text.
                this.IsRandom = bool.Parse(node.GetAttribute(IsRandomProperty, false));
                this.RewardType = EnumHelper.ToEnum<ChestType>(node.GetAttribute(RewardTypeProperty, false));
            }
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);

            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                // bool.ToString and the enum name give the strings that LoadFromXml parses back.
                node.AddAttribute(IsRandomProperty, this.IsRandom.ToString());
                node.AddAttribute(RewardTypeProperty, this.RewardType.ToString());
            }
            return node;
        }

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);
            // Registers the crate reward effects for preloading, alongside the base unit's preload
            // data.
            data.AddEffect("CratePotion", 1);
            data.AddEffect("CrateSoul", 1);
            data.AddEffect("CrateXP", 1);
            data.AddEffect("CrateGold", 1);
            data.AddEffect("CrateGoldExtra", 1);
            data.AddEffect("CrateItem", 1);
        }
        #endregion

        #region Tests
        public static class Tests
        {
            /// <summary>
            /// An interactive viewer that draws a grid and ticks and renders a chest each frame.
            /// Releasing Space plays Die and releasing Enter plays Idle.
            /// </summary>
            public static void ChestAnimation()
            {
                Screen.BackgroundColor = Color.CornflowerBlue;
                Delta.Rendering.Cameras.LookAtCamera camera = new Delta.Rendering.Cameras.LookAtCamera(new Vector(-5, -5, 5), Vector.Zero);
                BaseUnit Chest = new Chest();
                Chest.LoadResources();

                Application.Start(new BralaVan.Dynamic.RunDelegate(
                    delegate()
                    {
                        Delta.Rendering.Basics.Drawing.Grid.Draw();

                        if (Delta.InputSystem.Input.Keyboard.GetState(Delta.InputSystem.Buttons.KeyboardButton.Space) == Delta.InputSystem.InputState.Released)
                        {
                            Chest.Model.BlendAnimation("Die", true);
                        }

                        if (Delta.InputSystem.Input.Keyboard.GetState(Delta.InputSystem.Buttons.KeyboardButton.Enter) == Delta.InputSystem.InputState.Released)
                        {
                            Chest.Model.BlendAnimation("Idle", true);
                        }

                        Chest.Tick();
                        Chest.Render();
                    }));
            }
        }

        #endregion
    }
}
