/*
 * Keeps a stack of visited main page and sub page types and turns back presses into navigation. A
 * press arrives from the Android back hook (installed by the static constructor) or from GoBack.
 * Both only set a flag, and Update reads that flag together with a released gamepad back button
 * once per frame. Update hands the press to the first handler that applies: the keyboard popup,
 * the active popup, the page history, a loading scene or a game scene. Add clears the stack
 * whenever the home page is pushed, so the history always starts from home.
 */
using Delta.InputSystem;
using Delta.InputSystem.Buttons;
using Delta.Platforms.MonoDroid;
using Delta.UserInterface.Base;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes;
using System;
using System.Collections.Generic;
using Soulcraft.UI.Scenes.Popups.Menu;

namespace Soulcraft.UI
{
  public class PageHistory
  {
    /// <summary>
    /// One history entry, holding the two types that RootScene.SwitchTab takes as main page and sub
    /// page.
    /// </summary>
    private struct PageTypePair
    {
      public Type MainPage;
      public Type SubPage;
    }

    /// <summary>
    /// The most recent page is on top. The home pair, when present, is always at the bottom,
    /// because Add clears the stack before pushing it.
    /// </summary>
    private static Stack<PageTypePair> pageHistory;
    /// <summary>
    /// Set by BackPressed or GoBack and reset at the end of every Update, so a press is acted on at
    /// most once.
    /// </summary>
    private static bool backWasPressed;

    public static bool CanExit
    {
      get
      {
        // True only when there is no override scene and the root scene shows exactly MainPage with
        // MainHomePage; because the check compares GetType, subclasses of those pages do not
        // count.
        if (Program.OverrideScene == null && Program.RootScene != null)
        {
          BaseMainPage mainPage = Program.RootScene.GetActivePage() as BaseMainPage;
          BaseSubPage subPage = mainPage?.GetActiveSubPage();
          if (mainPage != null && subPage != null && mainPage.GetType() == typeof(MainPage) && subPage.GetType() == typeof(MainHomePage))
            return true;
        }
        return false;
      }
    }

    static PageHistory()
    {
      pageHistory = new Stack<PageTypePair>();

      // The static constructor runs on first use of the class, so the Android back hook exists
      // only once PageHistory has been touched.
      MonoDroidActivity.OnBackButtonPressed = new BackButtonPressed(BackPressed);
    }

    public static void Add(Type mainPageId, Type subPageId)
    {
      // Pushing home resets the history, so walking back never goes past home. Other pages may be
      // pushed more than once.
      if (mainPageId == typeof(MainPage) && subPageId == typeof(MainHomePage))
        Clear();

      pageHistory.Push(new PageTypePair { MainPage = mainPageId, SubPage = subPageId });
    }

    public static void Clear()
    {
      pageHistory.Clear();
    }

    public static void Update()
    {
      // Without a root scene a pending press is discarded, not kept for later.
      if (Program.RootScene == null)
      {
        backWasPressed = false;
        return;
      }

      //Input.GamePad is only avaible if a gamepad is connected. (FireTv may not support a gamepad back button)
      bool exitGesturePressed = (Input.GamePad != null && Input.GamePad.GetState(GamePadButton.GamePadBack) == InputState.Released) || backWasPressed;

      if (exitGesturePressed)
      {
        if (Program.OverrideScene == null)
        {
          var keyPopup = Program.RootScene.GetUIInstance<KeyboardPopup>();
          BaseMainPage mainPage = Program.RootScene.GetActivePage() as BaseMainPage;
          BaseSubPage subPage = mainPage?.GetActiveSubPage();

          if (keyPopup != null && keyPopup.Visible)
          {
            // The keyboard popup is hidden only when the press did not come from a released
            // gamepad back button, even if the Android back flag is set in the same frame.
            bool triggerClosePopup = true;

            //Powerbar / Return only done via MainButtons with the Gamepad... do not close Popup in the rooster Calc
            if (Input.GamePad != null && Input.GamePad.GetState(GamePadButton.GamePadBack) == InputState.Released)
            {
              triggerClosePopup = false;
            }

            //GamePad can also call Popup Calc with Powerbar/Return
            if (triggerClosePopup)
            {
              keyPopup.Hide();
            }
          }
          else if (Program.RootScene.IsAnyPopupOpen())
          {
            var popup = Program.RootScene.GetActivePopup();
            if (popup != null)
            {
              popup.OnBack(null);
            }
            else
            {
              Log.Warning("You try to close a null popup.", false);
            }
          }
          else if (pageHistory.Count <= 2 || BaseElement.ActiveInputElements != null)
          {
            Program.RootScene.SwitchTab(typeof(MainPage), typeof(MainHomePage));
          }
          else if (pageHistory.Count >= 2)
          {
            // This branch is reached only with three or more entries. For [Home, A, B], the first
            // pop discards B (the current page), the second yields A, and A is shown while the
            // stack holds only Home.
            PageTypePair previousPage = pageHistory.Pop();
            previousPage = pageHistory.Pop();
            Program.RootScene.SwitchTab(previousPage.MainPage, previousPage.SubPage);
          }
        }
        else if (Program.OverrideScene.GetType() == typeof(LoadingScene))
        {
          LoadingScene loadingScene = Program.OverrideScene as LoadingScene;
          // The loading scene only receives a flag and reacts to it itself.
          loadingScene.BackWasPressed = true;
        }
        else if (Program.OverrideScene is GameScene gameScene)
        {
          // In the level back pauses, resumes, or gives up from the death popup, as the menu key.
          gameScene.OnBackButtonPressed();
        }
      }
      // Cleared on every path, so a press under any other override scene type is dropped.
      backWasPressed = false;
    }

    public static void GoBack()
    {
      // Handled by the next Update, just like a hardware back press.
      backWasPressed = true;
    }

    private static void BackPressed()
    {
      // Called from the Android back hook. Navigation waits for Update; only the exit hint is
      // shown right away, and only when CanExit holds.
      backWasPressed = true;

      if (CanExit)
      {
        MonoDroidActivity.ShowBackButtonHint(Localization.Get("messagetext_exitgame"));
      }
    }
  }
}
