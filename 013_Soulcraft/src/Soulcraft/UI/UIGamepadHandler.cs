/*
 * Turns gamepad commands into UI navigation and rebuilds which controls each gamepad button
 * triggers. HandleGamepadInput is throttled to one accepted command every 100 ms. It moves the
 * selection among cards, pages and tabs, then always calls UpdateGamepadButtonContext. That method
 * empties and refills CommandManager's GamePadControlMapping and
 * BaseElement.InputNotificationElements. It gives the keyboard popup first claim, then a message
 * box, then a popup, then the page's action buttons and tile. Draw picks the highlighted element
 * in the same order each frame and pulses a glow alpha. The shared BaseElement.HighlightElements
 * and HighlightedElement statics tie the three methods together.
 */
using Delta;
using BralaVan;
using Delta.InputSystem;
using Delta.InputSystem.Buttons;
using Delta.InputSystem.Devices;
using Delta.UserInterface.Base;
using Delta.UserInterface.Commands;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Materials;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Hooks;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;

using Button = Delta.UserInterface.Controls.Button;
using InputCommand = Delta.UserInterface.Commands.InputCommand;
namespace Soulcraft.UI
{
  public class UIGamepadHandler
  {
    /// <summary>
    /// Minimum milliseconds between accepted gamepad commands. Commands inside this window skip
    /// navigation but still rebuild the button context.
    /// </summary>
    private const long GamepadInputRetriggerDelay = 100;

    /// <summary>
    /// Axis value a trigger must exceed to switch main pages, so a partly pressed trigger does
    /// nothing.
    /// </summary>
    private const float GamepadDeadzone = 0.9f;

    #region Gamepad Handler Materials
    private Material mainTabHighlightMaterial;
    private Material subTabHighlightMaterial;
    private Material buttonHighlightMaterial;
    private Material textBoxHighlightMaterial;
    private Material textBoxBigHighlightMaterial;

    /// <summary>
    /// Phase of the pulsing glow, advanced in Draw and reset to 0 once it passes 360.
    /// </summary>
    private float currentGlowBlendColor;
    #endregion

    #region GamePad ButtonContext
    /// <summary>
    /// Index i pairs with ActionButtonMaterials[i] and with buttons[i] in
    /// UpdateGamepadButtonContext: A, B, Y, X, then left stick press for details buttons.
    /// </summary>
    public static GamePadButton[] UIGamePadMapping = new GamePadButton[]
    {
                GamePadButton.GamePadA,
                GamePadButton.GamePadB,
                GamePadButton.GamePadY,
                GamePadButton.GamePadX,
                GamePadButton.GamePadLeftStickPressed
    };

    /// <summary>
    /// The first five icons follow the order of UIGamePadMapping. Indices 4 (left stick) and 9
    /// (Start) are also used directly.
    /// </summary>
    public static Material[] ActionButtonMaterials = new Material[]
    {
                new Material("ControllerButtonA"),
                new Material("ControllerButtonB"),
                new Material("ControllerButtonY"),
                new Material("ControllerButtonX"),
                new Material("ControllerButtonL"),
                new Material("ControllerLB"),
                new Material("ControllerRB"),
                new Material("ControllerLT"),
                new Material("ControllerRT"),
                new Material("ControllerButtonStart")
    };

    private Material[] navigationButtonMaterials;
    #endregion

    /// <summary>
    /// Time.Milliseconds of the last command that passed the retrigger delay.
    /// </summary>
    private long lastGamepadInput;

    public UIGamepadHandler()
    {
      mainTabHighlightMaterial = new Material("MainTabGlow");
      subTabHighlightMaterial = new Material("SubTabGlow");
      buttonHighlightMaterial = new Material("StandardGlow");
      textBoxHighlightMaterial = new Material("TextInputGlow");
      textBoxBigHighlightMaterial = new Material("TextInputBigGlow");

      // Ordered left, right, top, bottom.
      navigationButtonMaterials = new Material[4]
      {
                new Material("ControllerCrossLeft"),
                new Material("ControllerCrossRight"),
                new Material("ControllerCrossTop"),
                new Material("ControllerCrossBottom")
      };

      lastGamepadInput = 0;
    }

    public void HandleGamepadInput(BaseControl childControl, InputCommand command)
    {
      #region Gamepad UI Navigation
      // Commands from other devices are ignored entirely, including the context rebuild.
      if (command.Device == InputDevice.Gamepad)
      {
        if (Time.Milliseconds - lastGamepadInput > GamepadInputRetriggerDelay)
        {
          lastGamepadInput = Time.Milliseconds;

          GameScene gameScene = (Program.OverrideScene as GameScene);
          // Popups of an active GameScene also count, so they block the tab shortcuts just as root
          // popups do.
          bool isAnyPopupOpen = Program.RootScene.IsAnyPopupOpen() || (gameScene != null && gameScene.IsAnyPopupOpen());

          bool isAnyMessageBoxOpen = Program.RootScene.IsAnyMessageBoxOpen();

          KeyboardPopup calce = Program.RootScene.GetUIInstance<KeyboardPopup>();

          BaseMainPage activeMainPage = (BaseMainPage)Program.RootScene.GetActivePage();
          BaseSubPage activeSubPage = activeMainPage.GetActiveSubPage();

          //Use gamepad to change tiles between a row if no highlight elements are avaible (MessageBox etc.)
          if (BaseElement.HighlightElements == null)
          {
            if (command.button == GamePadButton.GamePadLeftStick)
            {
              Point dir = command.Position;

              //Special Case: If Calc is open use it
              if(calce.Visible)
              {
                calce.selectNextButton(dir);
              }
              else
              {
                // An X of 0.75 or more in either direction steps one card. The target is the
                // active popup (the game scene's first), else the message box, else the sub page.
                if (dir.X <= -0.75f)
                {
                  if (isAnyPopupOpen)
                  {
                    if (gameScene != null)
                      gameScene.GetActivePopup().SelectPrevCard();
                    else
                      Program.RootScene.GetActivePopup().SelectPrevCard();
                  }
                  else if (isAnyMessageBoxOpen)
                    Program.RootScene.GetActiveMessageBox().SelectPrevCard();
                  else
                    activeSubPage.SelectPrevCard();
                }
                if (dir.X >= 0.75f)
                {
                  if (isAnyPopupOpen)
                  {
                    if (gameScene != null)
                      gameScene.GetActivePopup().SelectNextCard();
                    else
                      Program.RootScene.GetActivePopup().SelectNextCard();
                  }
                  else if (isAnyMessageBoxOpen)
                    Program.RootScene.GetActiveMessageBox().SelectNextCard();
                  else
                    activeSubPage.SelectNextCard();
                }

                //Special Case: Special Up/Down Movement
                if (dir.Y != 0)
                {
                  // Any nonzero Y is forwarded, so a diagonal such as (0.8, 0.3) both steps to the
                  // next card and moves vertically. Game scene popups and message boxes get no
                  // vertical movement.
                  if (isAnyPopupOpen)
                  {
                    if (gameScene == null)
                      Program.RootScene.GetActivePopup().HandleGamepadMovement(dir);
                  }
                  else if (!isAnyMessageBoxOpen)
                    activeSubPage.HandleGamepadMovement(dir);
                }
              }
            }

            // Page and tab shortcuts work only when no popup and no keyboard popup is shown; an
            // open message box does not block them.
            if (!isAnyPopupOpen && !calce.Visible)
            {
              //Change Tabs as a shortcut
              if (Program.RootScene.IsMenuElementVisible(TopMenuFlags.TabControl))
              {
                // Triggers switch main pages only when pressed past the 0.9 deadzone.
                if (command.button == GamePadButton.GamePadRightTrigger && command.Position.Y > GamepadDeadzone)
                {
                  Program.RootScene.OpenNextPage();
                }
                if (command.button == GamePadButton.GamePadLeftTrigger && command.Position.X > GamepadDeadzone)
                {
                  Program.RootScene.OpenPrevPage();
                }
              }

              //Open Next/Prev Subpage
              if (activeMainPage.IsTabControlVisible())
              {
                // Sub page tabs switch on shoulder release, not on press.
                if (command.button == GamePadButton.GamePadRightShoulder && command.State == Delta.UserInterface.Commands.InputState.GamePadReleased)
                {
                  activeMainPage.SwitchToNextTab(true, false);
                }
                if (command.button == GamePadButton.GamePadLeftShoulder && command.State == Delta.UserInterface.Commands.InputState.GamePadReleased)
                {
                  activeMainPage.SwitchToPrevTab(true);
                }
              }
            }
          }
        }

        // Runs after every gamepad command, throttled ones included, so icons and mappings follow
        // the current focus.
        UpdateGamepadButtonContext();
      }
      #endregion

    }

    public void ClearGamepadButtonContext()
    {
      // Both tables are emptied together because each rebuild refills them as a pair: the mapping
      // decides which control a button triggers, and the notification list decides which controls
      // show an icon.
      CommandManager.Instance.GamePadControlMapping.Clear();
      BaseElement.InputNotificationElements.Clear();
    }

    public void UpdateGamepadButtonContext()
    {
      // Without a gamepad as active device the previous mapping is left in place.
      if (Input.ActiveDevice != DeviceType.GamePad)
        return;

      ClearGamepadButtonContext();

      GameScene gameScene = (Program.OverrideScene as GameScene);
      BasePopupScene popup = gameScene != null ? gameScene.GetActivePopup() : Program.RootScene.GetActivePopup();
      BasePopupScene messageBox = Program.RootScene.GetActiveMessageBox();

      KeyboardPopup calce = Program.RootScene.GetUIInstance<KeyboardPopup>();

      //Special Case: The Calc was opened within a Messagebox, so it is still shown on the stack. Let the Calc handle
      //all gamepad Input!
      if (calce.Visible)
      {
        calce.RegisterGamepadHandlers();
        return;
      }

      // The message box is checked before the popup, so a message box over a popup takes over all
      // gamepad handlers.
      if (messageBox != null)
      {
        messageBox.RegisterGamepadHandlers();
        return;
      }

      if (popup != null)
      {
        popup.RegisterGamepadHandlers();
        return;
      }

      // Hook ids are filled in reverse, so Button4 maps to A, Button3 to B, Button2 to Y and
      // Button1 to X.
      ActionButton[] buttons = new ActionButton[4];
      BaseSubPage subPage = ((BaseMainPage)Program.RootScene.GetActivePage()).GetActiveSubPage();

      buttons[0] = (ActionButton)Program.RootScene.HookManager.GetElementFromId(UIElementIdentifier.Button4);
      buttons[1] = (ActionButton)Program.RootScene.HookManager.GetElementFromId(UIElementIdentifier.Button3);
      buttons[2] = (ActionButton)Program.RootScene.HookManager.GetElementFromId(UIElementIdentifier.Button2);
      buttons[3] = (ActionButton)Program.RootScene.HookManager.GetElementFromId(UIElementIdentifier.Button1);

      for (int i = 0; i < 4; i++)
      {
        if (buttons[i] != null && buttons[i].Visible && buttons[i].Enable)
        {
          // When highlight elements are restricted, only buttons in that set get a mapping and an
          // icon.
          if (BaseElement.HighlightElements == null || BaseElement.HighlightElements.Contains(buttons[i]))
          {
            CommandManager.Instance.GamePadControlMapping.Add(UIGamePadMapping[i], buttons[i]);

            BaseElement.InputNotificationElements.Add(buttons[i], ActionButtonMaterials[i]);
          }
        }
      }

      //Add the Gamepad Navigation
      //Left and Right Page
      //DefaultTab (For twice the same tab)
      MainTabButton activeTab = Program.RootScene.GetActiveTabButton() as MainTabButton;
      AnchorButton activeSubTab = (Program.RootScene.GetActivePage() as BaseMainPage).GetActiveSubTabButton();
      // Tabs get a notification entry with a null material and no command mapping.
      BaseElement.InputNotificationElements.Add(activeTab, null);
      if (activeSubTab != null)
      {
        BaseElement.InputNotificationElements.Add(activeSubTab, null);
      }


      BaseTile activeTile = subPage.GetActiveTile();

      // Tile actions and page controls are mapped only when no highlight restriction is active.
      if (BaseElement.HighlightElements == null)
      {
        //Add Details
        if (activeTile != null)
        {
          //Add details button as action
          Button detailsButton = activeTile.GetChild<Button>("Details", true);

          // Story tiles name their details button differently, so this second name is tried.
          if (detailsButton == null)
          {
            detailsButton = activeTile.GetChild<Button>("StoryDetails", true); ;
          }

          // Mapping needs both a found button and the tile's ShowDetailsButton.
          if (detailsButton != null && activeTile.ShowDetailsButton)
          {
            CommandManager.Instance.GamePadControlMapping.Add(GamePadButton.GamePadLeftStickPressed, detailsButton);
            BaseElement.InputNotificationElements.Add(detailsButton, ActionButtonMaterials[4/*Left Stick Pressed*/]);
          }

          // Location and custom selection tiles register their own handlers on top of the details
          // mapping.
          LocationTile locationTile = activeTile as LocationTile;
          if (locationTile != null)
          {
            locationTile.RegisterGamepadHandlers();
          }
          CustomSelectionTile tb = activeTile as CustomSelectionTile;
          if (tb != null)
          {
            tb.RegisterGamepadHandlers();
          }
        }
        else
        {
          // With no active tile, only the account and settings pages expose a control.
          MainAccountPage mainAccountPage = subPage as MainAccountPage;
          MainSettingsPage mainSettingsPage = subPage as MainSettingsPage;

          BaseControl control = null;

          if (mainAccountPage != null)
          {
            control = mainAccountPage.GetActiveElement();
            // Left stick press and Start both trigger the same element, while the icon shown is
            // the Start one.
            CommandManager.Instance.GamePadControlMapping.Add(GamePadButton.GamePadLeftStickPressed, control);
            CommandManager.Instance.GamePadControlMapping.Add(GamePadButton.GamePadStart, control);
          }
          else if (mainSettingsPage != null)
          {
            control = mainSettingsPage.GetActiveElement();
            CommandManager.Instance.GamePadControlMapping.Add(GamePadButton.GamePadLeftStickPressed, control);
            CommandManager.Instance.GamePadControlMapping.Add(GamePadButton.GamePadStart, control);
          }

          if (control != null)
            BaseElement.InputNotificationElements.Add(control, ActionButtonMaterials[9]/*Start*/);
        }
      }
    }

    public void Draw()
    {
      // Highlights are drawn only while a gamepad is the active device.
      if (Input.ActiveDevice == DeviceType.GamePad)
      {
        //Select Highlighted View ////////////////////////////////////

        //Sin wave 
        currentGlowBlendColor += Time.Delta * 180;
        // At 60 frames a second Time.Delta is about 0.0167, so the phase grows about 3 per frame
        // and wraps after about two seconds. Resetting to 0 drops any overshoot.
        if (currentGlowBlendColor > 360)
        {
          currentGlowBlendColor = 0;
        }
        Color c = Color.White;
        // Alpha is the absolute sine of the phase, from 0 to 1. It is used only to colour the
        // settings description label below.
        c.A = (0.0f + MathHelper.Abs(MathHelper.Sin(currentGlowBlendColor)) * 1.0f);

        BaseControl element = null;

        GameScene gameScene = (Program.OverrideScene as GameScene);
        BasePopupScene popup = gameScene != null ? gameScene.GetActivePopup() : Program.RootScene.GetActivePopup();
        BasePopupScene messageBox = Program.RootScene.GetActiveMessageBox();
        
        KeyboardPopup calce = Program.RootScene.GetUIInstance<KeyboardPopup>();

        // The keyboard popup wins over message boxes and popups, matching
        // UpdateGamepadButtonContext.
        if (calce.Visible)
        {
          element = calce.GetActiveButton();

          if (element != null)
          {
            element.HighlightMaterial = subTabHighlightMaterial;

            if (BaseElement.HighlightedElement != element)
              BaseElement.HighlightedElement = element;
          }
        }
        else if (popup != null || messageBox != null)
        {
          // A message box takes precedence over a popup, as in UpdateGamepadButtonContext.
          element = messageBox != null ? messageBox.GetActiveElement() : popup.GetActiveElement();

          if (element != null)
          {
            // ActionButton is tested before Button, so an element matching both gets the standard
            // glow.
            if(element is ActionButton)
              element.HighlightMaterial = buttonHighlightMaterial;
            else if (element is TextBox)
            {
              // The big text box is recognised only by its default material name.
              if(element.DefaultMaterial.Name == "TextInputBig")
                element.HighlightMaterial = textBoxBigHighlightMaterial;
              else
                element.HighlightMaterial = textBoxHighlightMaterial;
            }
            else if (element is Button)
              element.HighlightMaterial = subTabHighlightMaterial;


            if (BaseElement.HighlightedElement != element)
              BaseElement.HighlightedElement = element;
          }
        }
        else if (gameScene == null)
        {
          BaseSubPage activeSubPage = ((BaseMainPage)Program.RootScene.GetActivePage()).GetActiveSubPage();
          MainAccountPage mainAccountPage = activeSubPage as MainAccountPage;
          MainSettingsPage mainSettingsPage = activeSubPage as MainSettingsPage;

          if (mainAccountPage != null)
          {
            element = mainAccountPage.GetActiveElement();

            if (element != null)
            {
              // Account page elements always get a text box glow, chosen by the same material name
              // test.
              if (element.DefaultMaterial.Name == "TextInputBig")
                element.HighlightMaterial = textBoxBigHighlightMaterial;
              else
                element.HighlightMaterial = textBoxHighlightMaterial;

              if (BaseElement.HighlightedElement != element)
              {
                BaseElement.HighlightedElement = element;
              }
            }
          }
          else if (mainSettingsPage != null)
          {
            // On the settings page the description label is highlighted and its colour pulses:
            // gold, with the current glow alpha.
            element = mainSettingsPage.GetActiveElementDescription();

            if (element != null)
            {
              if (BaseElement.HighlightedElement != element)
              {
                BaseElement.HighlightedElement = element;
              }
              ((Label)element).FontColor = new Color(BaseTile.TileColor_Gold, c.A);
            }
          }
        }
      }
    }

  }
}
