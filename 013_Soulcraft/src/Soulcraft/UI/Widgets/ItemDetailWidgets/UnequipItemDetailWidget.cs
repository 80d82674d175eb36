/*
 * Shows an equipped item's details with two buttons, unequip and forge, that pass the shown item
 * to subscribers of the Unequip and Forge events. The constructor stacks both buttons inside the
 * widget's area and one render layer above it. The Layer override keeps them above it when it
 * changes. SetItem disables the forge button and then calls UpdateButtonStates. That override only
 * re-enables it when an item is shown on the first page and the scene's player has unlocked
 * "Forge" at their level. Each button handler marks its input command handled, whether or not an
 * event was raised.
 */
#region Using Statements

using Soulcraft.Engine;
using Soulcraft.Equipment;
using Soulcraft.UI.Buttons;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Scenes;
using Delta.InputSystem;
using Delta.Rendering.Basics;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Scenes.BaseUI;
using Delta.Scenes.Enums;
using Delta.Scenes.UserInterfaces.Controls;
using Delta.Utilities.Datatypes;
using Button = Soulcraft.UI.Buttons.Button;

#endregion Using Statements

namespace Soulcraft.UI.Widgets.ItemDetailWidgets
{
    /// <summary>
    /// A BaseItemDetailWidget that contain an unequip button.
    /// </summary>
    public class UnequipItemDetailWidget : BaseItemDetailWidget
    {
        #region Events

        /// <summary>
        /// Signature shared by the Unequip and Forge events; it receives the item shown in the
        /// widget.
        /// </summary>
        public delegate void UnequippCallback(Item item);

        /// <summary>
        /// Event called when clicken on an unquip button.
        /// </summary>
        public event UnequippCallback Unequip;

        /// <summary>
        /// Event called when clicken on a forge button.
        /// </summary>
        public event UnequippCallback Forge;

        #endregion Events

        #region Fields

        private Button unequipButton;
        private Button forgeButton;

        #endregion Fields

        #region Properties


        /// <summary>
        /// Keeps both buttons exactly one layer above the widget; nothing is reassigned when the
        /// layer does not change.
        /// </summary>
        public override RenderLayer Layer
        {
            get
            {
                return base.Layer;
            }
            set
            {
                if (base.Layer != value)
                {
                    base.Layer = value;
                    int render = (int)value + 1;
                    unequipButton.Layer = (RenderLayer)render;
                    forgeButton.Layer = (RenderLayer)render;
                }
            }
        }

        #endregion Properties

        #region Constructor

        public UnequipItemDetailWidget() { 
            this.Identifier = "UnequipItemDetailWidget";

            // Positions are worked out from the widget's area minus its Left and Top, which makes
            // them relative to the widget. Both buttons share the same X, and the forge button
            // sits higher than the unequip button by a further 0.061523438.
            unequipButton = new Button
            {
                Position = new Point(
                                this.LocalArea.Center.X -
                                0.13671875f
                                - this.LocalArea.Left,
                                this.LocalArea.Bottom -
                                0.024414062f
                                - 0.061523438f
                                - this.LocalArea.Top),
                Layer = this.Layer + 1,
                ClickSoundName = "general_drop_cloth",
                I18nIdentifier = "menu_unquip"
            };
            unequipButton.Clicked += UnequipButtonClicked;
            this.Add(unequipButton);

            forgeButton = new Button
            {
                Position = new Point(
                                this.LocalArea.Center.X -
                                0.13671875f
                                - this.LocalArea.Left,
                                this.LocalArea.Bottom -
                                0.024414062f
                                - 0.123046875f -
                                this.LocalArea.Top),
                Layer = this.Layer + 1,
                I18nIdentifier = "menu_forge"
            };
            forgeButton.Clicked += ForgButtonClicked;
            this.Add(forgeButton);
        }

        #endregion Constructor

        #region Method

        public override void Preload()
        {
            base.Preload();
            // Each button is preloaded only if it exists.
            if (unequipButton != null)
            {
                unequipButton.Preload();
            }
            if (forgeButton != null)
            {
                forgeButton.Preload();
            }
        }


        /// <summary>
        /// Sets the item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="compareItem">The compare item.</param>
        /// <param name="player">The player.</param>
        public override void SetItem(Item item, Item compareItem, BasePlayer player)
        {
            base.SetItem(item, compareItem, player);
            // Forge starts disabled for every new item, so enabling it depends only on the checks
            // in UpdateButtonStates.
            forgeButton.State = ControlState.Disabled;
            this.UpdateButtonStates();
        }

        public override void UpdateButtonStates()
        {
            base.UpdateButtonStates();
            // Forge needs an item to be shown, the first page to be open and the widget to be
            // inside a SoulcraftScene.
            if (this.Equipment != null && this.currentPage == 0 && 
                this.Scene is SoulcraftScene)
            {
                SoulcraftScene scene = this.Scene as SoulcraftScene;
                // The master scene and its player must exist before the progress check can use the
                // player's level.
                if (scene.MasterScene != null && 
                    scene.MasterScene.Player != null && 
                    Progress.ProgressManager.Instance.Unlocked(
                    "Forge", 
                    scene.MasterScene.Player.Level))
                {
                    forgeButton.State = ControlState.Enabled;
                }
            }
        }

        /// <summary>
        /// Called when [unequip button clicked].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="inputData">The input data.</param>
        private void UnequipButtonClicked(BaseUIElement sender, Command inputData)
        {
            // The unequip event is raised only when someone is subscribed and an item is shown.
            if (Unequip != null)
            {
                var item = this.Equipment;
                if (item != null)
                {
                    Unequip(item);
                }
            }
            // The command is marked handled even when no event was raised.
            inputData.IsHandled = true;
        }

        /// <summary>
        /// Called when [forge button clicked].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="inputData">The input data.</param>
        private void ForgButtonClicked(BaseUIElement sender, Command inputData)
        {
            // Works like the unequip handler, but raises Forge with the shown item.
            if (Forge != null)
            {
                var item = this.Equipment;
                if (item != null)
                {
                    Forge(item);
                }
            }
            inputData.IsHandled = true;
        }

        #endregion Method
    }
}
