/*
 * Shows a popup that lets the player replace the skill item in their first slot with one of two
 * strike skills. The constructor lays out the background art, the two skill images, a title, two
 * descriptions and two buttons. Each click handler stops the running slot-0 skill, looks in the
 * inventory for an item with the wanted skill, swaps it with the equipped slot-0 item and closes
 * the menu. Draw paints the three materials over whatever the base scene draws.
 */
using System;
using Delta.Scenes.UserInterfaces;
using Soulcraft.UI;
using Soulcraft.UI.Labels;
using Delta.Rendering.Basics.Materials;
using Delta.Utilities.Datatypes;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel;
using Soulcraft.Entities.Units;
using Delta.InputSystem;
using Delta.Scenes.BaseUI;
using Delta.Utilities.Helpers;
using Soulcraft.Engine;
using Soulcraft.I18n;
using Soulcraft.Skills.ActiveSkills;
using Soulcraft.Level;

namespace Soulcraft.Scenes
{
    public class ChooseSkillMenu : UIScene
    {
        //UI
        private UIButton skill1Button;
        private UIButton skill2Button;

        private Material2DColored overlayMaterial;
        private Rectangle overlayDrawArea;
        private Material2DColored skill1Material;
        private Rectangle skill1DrawArea;
        private Material2DColored skill2Material;
        private Rectangle skill2DrawArea;
        private Label titleLabel;
        private Label skillDescription1;
        private Label skillDescription2;

        //old skill
        private BasePlayer player;

        // ------ constructor ------
        public ChooseSkillMenu(BasePlayer setPlayer)
            : base("<ChooseSkillMenu", true)
        {
            // No background is set, so the scene underneath stays visible around the popup.
            this.Background = null;

            overlayMaterial = new Material2DColored("PopupBig");
            // One layer below OverlayText, so the popup art sits under the skill images and
            // buttons on OverlayText, and the labels on OverlayText + 1 draw above both.
            overlayMaterial.DrawLayer = Delta.Rendering.Enums.RenderLayer.OverlayText - 1;
            // All areas here are pixel values in a 1280-wide layout divided by 1280. For example,
            // the overlay starts 165/1280 ≈ 0.129 across and is 980/1280 ≈ 0.766 wide.
            overlayDrawArea = new Rectangle(165f / 1280, 425f / 1280, 980f / 1280, 425f / 1280);

            skill1Material = new Material2DColored("SkillChooseStrike");
            skill1Material.DrawLayer = Delta.Rendering.Enums.RenderLayer.OverlayText;
            skill1DrawArea = new Rectangle(209f/1280, 525f/1280, 402f/1280, 162f/1280);

            skill2Material = new Material2DColored("SkillChooseSonicStrike");
            skill2Material.DrawLayer = Delta.Rendering.Enums.RenderLayer.OverlayText;
            skill2DrawArea = new Rectangle(698f/1280, 525f/1280, 402f/1280, 162f/1280);

            //skill1 button
            this.skill1Button = new UIButton() { Text = Language.Get("skill_strike"), DrawLayer = Delta.Rendering.Enums.RenderLayer.OverlayText };
            this.skill1Button.LocalArea = new Rectangle(265f/1280, 755f/1280, 280f/1280, 60f/1280);
            this.Add(this.skill1Button);

            //skill2 button
            this.skill2Button = new UIButton() { Text = Language.Get("skill_sonicstrike"), DrawLayer = Delta.Rendering.Enums.RenderLayer.OverlayText };
            this.skill2Button.LocalArea = new Rectangle(770f/1280, 755f/1280, 280f/1280, 60f/1280);
            this.Add(this.skill2Button);

            this.titleLabel = new Label() { Text = Language.Get("tut_title"), LocalArea = new Rectangle(0.2f, 0.325f, 0.6f, 0.1f), TextAlignment = Delta.Rendering.Basics.Fonts.TextAlignmentType.Center, Layer = Delta.Rendering.Enums.RenderLayer.OverlayText + 1, FontColor = Color.Black, FontSize = 32 };
            this.Add(this.titleLabel);

            // Two localized lines are joined with a newline into one label. Top alignment keeps
            // the first line at the top of the short 50-pixel area.
            this.skillDescription1 = new Label() { Text = Language.Get("tut_strike1") + "\n" + Language.Get("tut_strike2"), LocalArea = new Rectangle(207f/1280, 698f/1280, 402f/1280, 50f/1280), TextAlignment = Delta.Rendering.Basics.Fonts.TextAlignmentType.Top, Layer = Delta.Rendering.Enums.RenderLayer.OverlayText + 1, FontColor = Color.Black, FontSize = 20 };
            this.Add(this.skillDescription1);

            this.skillDescription2 = new Label() { Text = Language.Get("tut_sonic1") + "\n" + Language.Get("tut_sonic2"), LocalArea = new Rectangle(698f/1280, 698f/1280, 402f/1280, 50f/1280), TextAlignment = Delta.Rendering.Basics.Fonts.TextAlignmentType.Top, Layer = Delta.Rendering.Enums.RenderLayer.OverlayText + 1, FontColor = Color.Black, FontSize = 20 };
            this.Add(this.skillDescription2);
            
            
            //events
            this.skill1Button.Clicked += Skill1Clicked;
            this.skill2Button.Clicked += Skill2Clicked;

            // The player is stored last. The handlers only read it, and with a null player a click
            // just closes the menu.
            this.player = setPlayer;
        }

        /// <summary>
        /// Handles the first button by equipping a StrikeSkill item from the inventory.
        /// </summary>
        private void Skill1Clicked(BaseUIElement sender, Command inputData)
        {
            // Marks the command handled before any other work.
            inputData.IsHandled = true;

            if (this.player != null)
            {
                // A filled ability slot 0 is taken to mean the item in Items[0] has a skill. That
                // skill is stopped and SkillRunning cleared before any swap.
                if (player.Abilities[0] != null) //deactivate old sill if already active
                {
                    player.Items[0].AssociatedSkill.Deactivate();
                    player.SkillRunning = false;
                }
                // Types are compared by simple name, so any class named StrikeSkill matches. If it
                // is already in slot 0, the menu only closes.
                if (player.Abilities[0] != null && player.Abilities[0].GetType().Name == typeof(StrikeSkill).Name)
                {
                    //already active nothing to do
                    this.Close();
                }
                else //check equipment
                {
                    // Takes the first inventory item whose skill is a StrikeSkill. If there is
                    // none, nothing is swapped.
                    foreach (Item item in player.Inventory.ItemList)
                    {
                        if (item.AssociatedSkill != null)
                        {
                            if (item.AssociatedSkill.GetType().Name == typeof(StrikeSkill).Name)
                            {
                                // The found item's resources are loaded before it is equipped.
                                item.LoadResources();

                                // The swap runs in a fixed order: the current slot-0 item goes
                                // back into the inventory, the found item is equipped, it is then
                                // removed from the inventory, and its type is selected. The break
                                // ends the scan right after the inventory list has been changed.
                                player.Inventory.AddItem(player.Items[0]);
                                player.AddItem(item);
                                player.Inventory.RemoveItem(item);
                                player.SelectSkill(item.Type);

                                break;
                            }
                        }
                    }
                }
            }

            // Reached on every path, including a null player or no matching item.
            this.Close();
        }

        /// <summary>
        /// Same flow as Skill1Clicked, but it matches a FireStrikeSkill by simple type name.
        /// </summary>
        private void Skill2Clicked(BaseUIElement sender, Command inputData)
        {
            inputData.IsHandled = true;

            if (this.player != null)
            {
                if (player.Abilities[0] != null) //deactivate old sill if already active
                {
                    player.Items[0].AssociatedSkill.Deactivate();
                    player.SkillRunning = false;
                }
                if (player.Abilities[0] != null && player.Abilities[0].GetType().Name == typeof(FireStrikeSkill).Name)
                {
                    //already active nothing to do
                    this.Close();
                }
                else //check equipment
                {
                    foreach (Item item in player.Inventory.ItemList)
                    {
                        if (item.AssociatedSkill != null)
                        {
                            if (item.AssociatedSkill.GetType().Name == typeof(FireStrikeSkill).Name)
                            {
                                item.LoadResources();

                                player.Inventory.AddItem(player.Items[0]);
                                player.AddItem(item);
                                player.Inventory.RemoveItem(item);
                                player.SelectSkill(item.Type);

                                break;
                            }
                        }
                    }
                }
            }

            this.Close();
        }

        protected override void OnActivated()
        {
            base.OnActivated();

            // Forces IsActive on after the base activation.
            this.IsActive = true;
        }

        public override void Open()
        {
            base.Open();
        }

        protected override void Draw()
        {
            // The base draws the buttons and labels; the overlay and both skill images follow,
            // using the draw layers set in the constructor.
            base.Draw();

            this.overlayMaterial.Draw(this.overlayDrawArea, 0.0f);

            this.skill1Material.Draw(this.skill1DrawArea, 0.0f);
            this.skill2Material.Draw(this.skill2DrawArea, 0.0f);
        }
    }
}
