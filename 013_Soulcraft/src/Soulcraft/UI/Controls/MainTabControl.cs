using System.Collections.Generic;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Soulcraft.UI.Buttons;

namespace Soulcraft.UI.Controls
{
    /// <summary>
    /// The tab buttons of the main menu. The n-th MainTabButton stands for the n-th page of the
    /// root scene's page list; releasing a tab switches to its page.
    /// </summary>
    public class MainTabControl : Delta.UserInterface.Controls.Groups.RadioGroup
    {
        public MainTabControl() : this(false)
        {
        }

        public MainTabControl(bool constructFromContent) : base(constructFromContent)
        {
            this.ActiveChanged += this.OnActiveChanged;
        }

        /// <summary>
        /// Shows the tab of the page with the given index as the active one and asks the root scene
        /// to switch to that page. Pages without a tab (the result page) leave no tab selected.
        /// </summary>
        public void SetActivePage(int pageIndex)
        {
            List<MainTabButton> tabs = this.GetChildren<MainTabButton>();
            BaseControl tab = pageIndex >= 0 && pageIndex < tabs.Count ? tabs[pageIndex] : null;
            if (Program.RootScene != null)
            {
                Program.RootScene.SwitchTab(pageIndex);
            }
            this.SetSelectedElement(tab);
        }

        public BaseControl GetActiveButton()
        {
            return this.SelectedElement;
        }

        private void OnActiveChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
        {
            int pageIndex = this.GetChildren<MainTabButton>().IndexOf(active as MainTabButton);
            if (pageIndex >= 0 && !changedOnAdding && Program.RootScene != null)
            {
                Program.RootScene.SwitchTab(pageIndex);
            }
        }
    }
}
