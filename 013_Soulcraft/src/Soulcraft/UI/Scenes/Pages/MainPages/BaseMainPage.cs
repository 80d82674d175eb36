/*
 * Runs a main menu page that holds a row of sub pages and a tab control whose anchor buttons
 * choose among them. AssignReferences gathers the sub pages and buttons in element order, so
 * button n and sub page n share index n. It also wires tab clicks to ActiveSubTabChanged. Every
 * switch request, whether from a click, SwitchTab, or the next or previous tab, only stores a
 * target index. UpdateControl then calls ExecuteSwitchTab, which closes the old sub page, opens
 * the new one, records history and refreshes titles. Moving past the last tab hands over to
 * another main page through rootScene.
 */
using System;
using System.Collections.Generic;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Controls.Groups;
using Delta.UserInterface.I18n;
using Soulcraft.Engine.Achievements;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Controls;
using Soulcraft.UI.Scenes.Pages.SubPages;

namespace Soulcraft.UI.Scenes.Pages.MainPages
{
    public abstract class BaseMainPage : BasePage
    {
        /// <summary>
        /// Sub pages by index; that index is the id shared by activeSubPageId, switchToMenuId,
        /// anchorButtons and the values of anchorPageIdMap.
        /// </summary>
        protected List<BaseSubPage> subPages;
        protected List<AnchorButton> anchorButtons;
        /// <summary>
        /// Index into subPages of the open sub page; in this class only AssignReferences and
        /// ExecuteSwitchTab set it.
        /// </summary>
        public int activeSubPageId = 0;
        /// <summary>
        /// Maps each anchor button to its sub page index so a tab click can be turned into a
        /// SwitchTab call.
        /// </summary>
        private Dictionary<BaseControl, int> anchorPageIdMap = new Dictionary<BaseControl, int>();
        protected RadioGroup tabControl;
        private Label mainLabel;
        private Label subLabel;
        /// <summary>
        /// Requested sub page index; it takes effect on the next UpdateControl, when
        /// ExecuteSwitchTab compares it with activeSubPageId.
        /// </summary>
        private int switchToMenuId;
        /// <summary>
        /// Makes the next ExecuteSwitchTab reopen the active sub page even when no other index was
        /// requested; Open sets it and ExecuteSwitchTab clears it.
        /// </summary>
        private bool forceSubPageReload;

        //  reset tab title, if player changes tab to campaign page
        private bool hasCustomCampaignTitle = false;

        //  defines the main page to switch to next
        protected Type nextMainPage = null;

        public BaseMainPage() : this(false) { }
        public BaseMainPage(bool constructFromContent) : base(constructFromContent)
        {
            subPages    = new List<BaseSubPage>();
            anchorButtons = new List<AnchorButton>();

            mainLabel = null;
            subLabel = null;
            hasCustomCampaignTitle = false;
            nextMainPage = null;
        }

        public override void Open()
        {
            base.Open();
            // Close closed every sub page, so without this flag reopening the main page on the
            // same tab would leave its sub page closed.
            forceSubPageReload = true;
        }

        /// <summary>
        /// Closes every sub page, not just the active one, before closing the main page itself.
        /// </summary>
        public override void Close()
        {
            foreach (BasePage subPage in subPages)
            {
                subPage.Close();
            }
            base.Close();
        }

        /// <summary>
        /// Takes the first sub page whose runtime type equals subPageType exactly, so a derived
        /// type does not match; with no match the request is dropped and the tab stays.
        /// </summary>
        public void SwitchTab(Type subPageType)
        {
            int subPageId = -1;

            for (int i = 0; i < subPages.Count; i++)
            {
                BaseSubPage subPage = subPages[i];

                if (subPage != null && subPage.GetType() == subPageType)
                {
                    subPageId = i;
                    break;
                }
            }

            if (subPageId != -1)
                SwitchTab(subPageId);
        }

        /// <summary>
        /// Only records the target, and the switch happens on the next update; callers must pass a
        /// valid subPages index, since ExecuteSwitchTab indexes subPages with it directly.
        /// </summary>
        public void SwitchTab(int menuId)
        {
            switchToMenuId = menuId;
        }

        /// <summary>
        /// On MainPage, with both flags true, this leaves for the next main page at once, even from
        /// a middle tab. On the last tab, switchPage calls SwitchToNextPage(false), which opens
        /// nextMainPage, or PlayPage when that is null; with switchPage false nothing happens.
        /// </summary>
        public void SwitchToNextTab(bool switchPage = true, bool skipSpecialPages = true)
        {
            if (activeSubPageId < subPages.Count - 1)
            {
                //  main page switches to the next main page instead of its sub pages
                if (skipSpecialPages && switchPage && this is MainPage)
                {
                    SwitchToNextPage();
                    return;
                }

                //  find next valid subpage
                int newSubPageId = activeSubPageId + 1;
                // Without a tab control no button is checked and the very next index is taken.
                if (this.tabControl != null)
                {
                    List<AnchorButton> tabButtons = tabControl.GetChildren<AnchorButton>(0);
                    // Skips sub pages whose button is disabled or missing. Example: with four sub
                    // pages, active 1, button 2 disabled and button 3 enabled, the id goes 2 then
                    // 3 and SwitchTab(3) follows. If button 3 were disabled too, the id reaches 4,
                    // the count, and the pending index is reset to the current one.
                    while (newSubPageId < subPages.Count && (newSubPageId >= tabButtons.Count || !tabButtons[newSubPageId].Enable))
                    {
                        newSubPageId++;
                        if (newSubPageId == subPages.Count)
                        {
                            //  can not switch to next page
                            this.switchToMenuId = this.activeSubPageId;
                            return;
                        }
                    }
                }

                //  switch to next subpage
                SwitchTab(newSubPageId);

                //  set button highlighted
                foreach (KeyValuePair<BaseControl, int> pair in anchorPageIdMap)
                {
                    if (pair.Value == activeSubPageId)
                    {
                        this.tabControl.SetSelectedElement(pair.Key);
                        break;
                    }
                }
            }
            else
            {
                //  switch to next main page
                if (switchPage)
                    SwitchToNextPage(false);
            }
        }

        /// <summary>
        /// Null when there are fewer buttons than the active index needs.
        /// </summary>
        public AnchorButton GetActiveSubTabButton()
        {
            if (this.activeSubPageId < this.anchorButtons.Count)
            {
                return this.anchorButtons[this.activeSubPageId];
            }

            return null;
        }

        /// <summary>
        /// At the first tab this asks rootScene for the previous page. Otherwise it sets the
        /// pending index to the nearest earlier tab with an enabled button, taking index 0 even if
        /// that button is disabled. Example: active 3, button 2 disabled and button 1 enabled gives
        /// 1.
        /// </summary>
        public void SwitchToPrevTab(bool switchPage = true)
        {
            if (activeSubPageId == 0)
            {
                //  switch to prev main page
                rootScene.OpenPrevPage();
            }
            else
            {
                switchToMenuId = Math.Max(this.activeSubPageId - 1, 0);

                while(this.switchToMenuId > 0 && !this.anchorButtons[this.switchToMenuId].Enable)
                {
                    this.switchToMenuId--;
                }
            }
        }

        /// <summary>
        /// Applies a pending switch and is called once per update from UpdateControl; with nothing
        /// forced and the pending index equal to the active one it does nothing.
        /// </summary>
        protected void ExecuteSwitchTab()
        {
            if (forceSubPageReload || switchToMenuId != activeSubPageId)
            {
                forceSubPageReload = false;

                if (activeSubPageId != -1)
                {
                    subPages[activeSubPageId].Close();
                }

                rootScene.SetTopMenuVisibility(TopMenuFlags.All);

                activeSubPageId = switchToMenuId;

                subPages[activeSubPageId].Open();

                // Records the pair of main page type and sub page type for each completed switch.
                PageHistory.Add(this.GetType(), subPages[activeSubPageId].GetType());

                if (activeSubPageId < anchorButtons.Count && anchorButtons[activeSubPageId] != null && tabControl != null)
                {
                    tabControl.SetSelectedElement(anchorButtons[activeSubPageId]);
                }

                // Runs after activeSubPageId is updated, so titles and selection follow the new
                // sub page.
                HandlePageChanged();
            }
        }

        public virtual BaseControl GetActiveButton()
        {
            if (tabControl != null)
                return tabControl.SelectedElement;
            return null;
        }

        protected override void UpdateControl()
        {
            base.UpdateControl();

            ExecuteSwitchTab();
        }

        /// <summary>
        /// Handler for the tab control's ActiveChanged event; a null control or one not in
        /// anchorPageIdMap is ignored, and the switch is deferred like any other.
        /// </summary>
        private void ActiveSubTabChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
        {
            int subPageId = 0;
            if (active != null && anchorPageIdMap.TryGetValue(active, out subPageId))
            {
                SwitchTab(subPageId);
            }
        }

        /// <summary>
        /// Null when activeSubPageId is past the end, for instance with an empty subPages list and
        /// index 0.
        /// </summary>
        public BaseSubPage GetActiveSubPage()
        {
            if (activeSubPageId >= subPages.Count)
            {
                return null;
            }
            return subPages[activeSubPageId];
        }

        public List<BaseSubPage> GetSubPages()
        {
            return this.subPages;
        }

        /// <summary>
        /// Needs the tab control and both labels to be non-null, since each is used without a
        /// check.
        /// </summary>
        public void HideSubMenuPanel()
        {
            tabControl.Visible = false;
            mainLabel.Visible  = false;
            subLabel.Visible   = false;
        }

        public void ShowSubMenuPanel()
        {
            tabControl.Visible = true;
            mainLabel.Visible  = true;
            subLabel.Visible   = true;
        }

        public bool IsTabControlVisible()
        {
            return tabControl != null && tabControl.Visible;
        }

        /// <summary>
        /// Writes "#" plus the identifier, so head_play becomes #head_play. The main title is
        /// written first and the sub page title second, so when both labels are the same control
        /// the sub page title is what remains.
        /// </summary>
        public virtual void HandlePageChanged()
        {
            if (mainLabel != null && TitleIdentifier != "")
            {
                mainLabel.Text = "#"+TitleIdentifier;
            }

            if (subLabel != null && subPages.Count >= activeSubPageId+1 && subPages[activeSubPageId].TitleIdentifier != "")
            {
                // After SetCustomCampaignTitle, the first change onto a PlayCampaignPage keeps the
                // custom text and clears the flag; a later change writes the normal title again.
                if (hasCustomCampaignTitle && subPages[activeSubPageId] is PlayCampaignPage)
                {
                    //  reset custom title only, once, after leaving the campaign page (for sariel mode)
                    hasCustomCampaignTitle = false;
                }
                else
                {
                    subLabel.Text = "#"+subPages[activeSubPageId].TitleIdentifier;
                }
            }

            if (anchorButtons.Count > 0 && anchorButtons[activeSubPageId] != null)
            {
                this.tabControl.SetSelectedElement(anchorButtons[activeSubPageId]);
            }

            if (activeSubPageId == 1 || activeSubPageId == 2) //Shop -> Gems/Silver
            {
                //  hide ad in shop, if its shown after click in game >> force hide ad
                Delta.Platforms.MonoDroid.MonoDroidActivity.HideAd();
            }
        }

        /// <summary>
        /// Resets the active index to 0, then gives every gathered sub page this page as ParentPage
        /// and hides all but the first. The visiting order of ForEachElement sets the indices of
        /// sub pages and buttons alike.
        /// </summary>
        public override void AssignReferences()
        {
            base.AssignReferences();

            activeSubPageId = 0;
            ForEachElement(element =>
            {
                BaseSubPage subPage = element as BaseSubPage;
                if (subPage != null)
                {
                    subPage.ParentPage = this;
                    subPages.Add(subPage);

                    //  disable all pages, except active one!
                    if (activeSubPageId != -1 && subPage != subPages[activeSubPageId])
                        subPage.Visible = false;
                }
                return true;
            }, true);

            //  setup tab control
            tabControl = this.GetChild<SubTabControl>("SubTabControl", true);
            // Without a SubTabControl no buttons or map entries exist, so clicks cannot switch
            // tabs.
            if (tabControl != null)
            {
                int id = 0;
                tabControl.ForEachElement(element =>
                {
                    AnchorButton anchor = element as AnchorButton;
                    if (anchor != null)
                    {
                        anchorButtons.Add(anchor);
                        anchorPageIdMap.Add(anchor, id++);
                    }
                    return true;
                });

                if (activeSubPageId != -1 && anchorButtons[activeSubPageId] != null)
                    this.tabControl.SetSelectedElement(anchorButtons[activeSubPageId]);

                // Detached again in Dispose.
                tabControl.ActiveChanged += this.ActiveSubTabChanged;
            }


            mainLabel = this.GetChild<Label>("MainLabel", true);
            subLabel = this.GetChild<Label>("SubLabel", true);

            // A layout with only a SubLabel uses it for both titles.
            if (mainLabel == null)
            {
                mainLabel = subLabel;
            }
        }

        /// <summary>
        /// Detaches the click handler, closes every sub page through Close, disposes the base and
        /// finally clears the button map.
        /// </summary>
        public override void Dispose()
        {
            if (this.tabControl != null)
            {
                tabControl.ActiveChanged -= this.ActiveSubTabChanged;
            }

            this.Close();

            base.Dispose();

            anchorPageIdMap.Clear();
        }

        public override void UpdatePageContent()
        {
            base.UpdatePageContent();

            //  update all subpages, so they can update their producer data
            if (subPages != null)
            {
                // Only the sub page at activeSubPageId is updated.
                subPages[activeSubPageId].UpdatePageContent();
            }
        }

        /// <summary>
        /// Forwards to the active sub page, if any, refreshing its content and then its tiles.
        /// </summary>
        public override void RefreshPageContent()
        {
            base.RefreshPageContent();
            
            //  refresh subpages with segment rendering (should be only the active page)
            BaseSubPage subPage = GetActiveSubPage();
            if (subPage != null)
            {
                subPage.RefreshPageContent();
                subPage.RefreshAllTiles();
            }
        }

        /// <summary>
        /// Adds a sub page that only code opens (with SwitchTab). Its tab button, if the layout has
        /// one, is hidden and disabled, so neither a click nor the next-tab step reaches it.
        /// </summary>
        protected void AddHiddenSubPage(Panel panel, BasePage subPage, string tabButtonName)
        {
            panel.Add(subPage);
            subPage.InitializeCustomElements();

            // Looks the tab control up by name; if it or the named button is absent, the sub page
            // is still added and no button changes.
            SubTabControl subTabControl = this.GetChild<SubTabControl>("SubTabControl", true);
            AnchorButton tabButton = subTabControl?.GetChild(tabButtonName) as AnchorButton;
            if (tabButton != null)
            {
                tabButton.Visible = false;
                tabButton.Enable = false;
            }
        }

        /// <summary>
        /// With skipToPlayPage true or no nextMainPage this opens PlayPage, otherwise nextMainPage.
        /// The derived pages' Button4Clicked handlers pass true, while SwitchToNextTab passes
        /// false.
        /// </summary>
        protected void SwitchToNextPage(bool skipToPlayPage = false)
        {
            if (nextMainPage == null || skipToPlayPage)
            {
                //  switch to default page
                rootScene.SwitchTab(typeof(PlayPage), false);
            }
            else
            {
                //  switch to configured page
                rootScene.SwitchTab(nextMainPage, false);
            }
        }

        /// <summary>
        /// Shows the localized text of tilehead_sariel_campaign, a space, then titleNumbers; for
        /// titleNumbers "3" the text ends in " 3". Without a subLabel nothing changes and the flag
        /// is not set.
        /// </summary>
        public void SetCustomCampaignTitle(string titleNumbers)
        {
            if (subLabel != null)
            {
                this.hasCustomCampaignTitle = true;
                subLabel.Text = Localization.Get("tilehead_sariel_campaign") +" "+ titleNumbers;
            }
        }

        /// <summary>
        /// Sets the pending index to 0; the next update then opens the first sub page if another
        /// one is active.
        /// </summary>
        public void ResetStoredSubPageId()
        {
            this.switchToMenuId = 0;
        }
    }
}
