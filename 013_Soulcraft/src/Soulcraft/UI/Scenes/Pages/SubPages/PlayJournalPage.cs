/*
 * Shows the campaign journal as a vertical column of text labels in a scrollable panel.
 * AssignReferences takes over the base page's card panel as journalPanel. Open rebuilds the labels
 * from the player's story entries when the journal is flagged for an update or the panel is empty,
 * and on a rebuild it appends a continue entry and fourteen blank lines. Each label's height is
 * estimated by counting wrapped lines, and UpdateControl forces a layout shortly after opening,
 * shows a scroll hint and scrolls with the gamepad.
 */
using BralaVan;
using Delta.InputSystem;
using Delta.InputSystem.Data;
using static Delta.InputSystem.Input;
using Delta.UserInterface;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.UserInterface.LayoutProperties;
using Delta.UserInterface.Scenes;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Analytics;
using Soulcraft.Campaign;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Level;
using Soulcraft.UI.Controls;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using System.Collections.Generic;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
    /// <summary>
    /// Presents the campaign journal to the player.
    /// </summary>
    [HideFromEditor]
    [UICache]
    public class PlayJournalPage : BaseSubPage
    {
        /// <summary>
        /// Takes the place of the base cardPanel, which AssignReferences sets to null.
        /// </summary>
        private ScrollablePanel journalPanel;
        /// <summary>
        /// Counts frames after Open, up to 3, to time the forced layout in UpdateControl.
        /// </summary>
        private int ticks = 0;
        private Label scrolldownLabel;

        /// <summary>
        /// Creates a new instance of the <see cref="PlayJournalPage"/>.
        /// </summary>
        public PlayJournalPage() : this(false)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="PlayJournalPage"/>.
        /// </summary>
        /// <param name="constructFromContent">If true, constructed from content, some redundancy code can be avoided.</param>
        public PlayJournalPage(bool constructFromContent) : base(constructFromContent)
        {
            contentName = "StoryCardPanel";
            TitleIdentifier = "tab_play5";
        }

        /// <summary>
        /// Assign references to other controls.
        /// </summary>
        public override void AssignReferences()
        {
            base.AssignReferences();

            // From here on the base page sees no cardPanel, and all content goes through
            // journalPanel.
            journalPanel = cardPanel;
            cardPanel = null;

            journalPanel.ScrollbarOrientation = OrientationType.Vertical;
            journalPanel.UseOverscrolling = false;
            journalPanel.MinChildMargin = 0;

            scrolldownLabel = GetChild<Label>("SCROLLDOWNLabel");
        }

        /// <summary>
        /// Opens the page.
        /// </summary>
        public override void Open()
        {
            base.Open();
            buttonBar[3].Visible = false;

            ticks = 0;

            journalPanel.ScrollPosition = 0;
            journalPanel.ResetScrolling();
            journalPanel.ForcePanelUpdate();

            BasePlayer player = Program.RootScene.Player;

            List<SoulcraftLabel> contentList = journalPanel.GetContent<SoulcraftLabel>();
            // An empty panel always causes a rebuild, for example after UpdateLanguage has cleared
            // it.
            bool rebuildContent = contentList.Count == 0;

            if (player != null)
            {
                // Clears the panel and adds every story entry in order whenever the player flags
                // the journal for an update.
                if (player.UpdateJournal || contentList.Count == 0)
                {
                    journalPanel.RemoveAllContent();
                    rebuildContent = true;
                    foreach (JournalEntry id in player.StorySnippetIds)
                    {
                        AddStorySnippet(id);
                    }
                }

                // The continue text and the 14 blank lines below are appended only when the panel
                // content is rebuilt.
                if(rebuildContent && player.IsCampaignFinished)
                {
                    AddStorySnippet(new JournalEntry("campaign_journal_continue", JournalEntryType.Text));
                }
            }

            if(scrolldownLabel != null)
            {
                scrolldownLabel.Text = Localization.Get("campaign_journal_scrolldown");
            }
            
            // Trailing blank lines are added only on a rebuild, so reopening an unchanged journal
            // does not add more of them.
            for(int i = 0; rebuildContent && i < 14; i++)
            {
                AddStorySnippet(new JournalEntry("campaign_journal_newline", JournalEntryType.Text));
            }
        }

        /// <summary>
        /// Adds a story snippet to the scroll panel.
        /// </summary>
        /// <param name="entry">Journal entry.</param>
        private void AddStorySnippet(JournalEntry entry)
        {
            SoulcraftLabel textLabel = null;
            // Titles use size 36, subtitles 32 and text 28. Any other entry type produces no label
            // and adds nothing.
            switch (entry.EntryType)
            {
                case JournalEntryType.Title:
                    textLabel = GetText(entry.Text, Color.White, 36);
                    break;
                case JournalEntryType.Subtitle:
                    textLabel = GetText(entry.Text, Color.White, 32);
                    break;
                case JournalEntryType.Text:
                    textLabel = GetText(entry.Text, Color.White, 28);
                    break;
            }

            if(textLabel != null)
            {
                journalPanel.AddContent(textLabel);
            }
        }

        /// <summary>
        /// Creates a text label out of the given text.
        /// </summary>
        /// <param name="text">Text of the label.</param>
        /// <param name="color">Font color.</param>
        /// <param name="fontSize">Font size.</param>
        /// <returns>Label.</returns>
        private SoulcraftLabel GetText(string text, Color color, int fontSize)
        {
            SoulcraftLabel labelToToggle = new SoulcraftLabel();
            labelToToggle.HorizontalAlignment = HorizontalAlignmentType.Strech;
            labelToToggle.TextHorizontalAlignment = HorizontalAlignmentType.Left;
            labelToToggle.FontColor = color;
            labelToToggle.FontSize = fontSize;
            labelToToggle.Text = text;
            labelToToggle.TextMargin = new Margin(0.02f, 0.01f, 0.02f, 0.01f);

            int requiredLines = 0;
            float availableSpace = journalPanel.Size.Width;

            List<string> splitList = new List<string>();
            // Splits on the two-character sequence of backslash and n, not on a newline character.
            // Each piece is measured separately against the panel's draw width.
            splitList.AddRange(text.Split(new string[] { "\\n" }, System.StringSplitOptions.None));

            foreach(string str in splitList)
            {
                requiredLines += GetRequiredLines(str, journalPanel.DrawArea.Width, labelToToggle.GetFont());
            }         
            
            // An empty text still gets the height of one line.
            requiredLines = MathHelper.Max(requiredLines, 1);

            // Height is lines × 0.03 plus the top and bottom margins, then the whole size is
            // scaled by the font size relative to the default. For 2 lines this is 0.06 + 0.01 +
            // 0.01 = 0.08 before scaling.
            labelToToggle.Size = new Size(0.25f, ((requiredLines * 0.03f) + labelToToggle.TextMargin.Top + labelToToggle.TextMargin.Bottom)) * (fontSize / Label.DefaultTextFontSize);


            return labelToToggle;
        }


        /// <summary>
        /// Measures the required lines for a text.
        /// </summary>
        /// <param name="text">Text to measure.</param>
        /// <param name="availableSpace">Available space to check for.</param>
        /// <param name="font">Font of the text.</param>
        /// <returns>Required lines of text.</returns>
        private int GetRequiredLines(string text, float availableSpace, Delta.Rendering.Basics.Fonts.Font font)
        {
            int requiredLines = 1;
            float textSpace = font.TextWidth(text);

            // Text that fits on one line returns 1. Otherwise words are packed greedily, and a
            // word that would reach the available width starts a new line. With a width of 100 and
            // words of widths 60, 50 and 30, the first line holds 60 and the second holds 50 + 30,
            // so the result is 2.
            if (textSpace > availableSpace)
            {
                string[] words = text.Split(' ');
                float requiredSpace = 0;

                for (int i = 0; i < words.Length; i++)
                {
                    float wordWidth = font.TextWidth(words[i]);
                    if ((requiredSpace + wordWidth) < availableSpace)
                    {
                        requiredSpace = requiredSpace + wordWidth;
                    }
                    else
                    {
                        requiredLines++;
                        requiredSpace = wordWidth;
                    }
                }
            }

            return requiredLines;
        }

        /// <summary>
        /// Updates all language dependent/ multilingual elements.
        /// </summary>
        public override void UpdateLanguage()
        {
            // Clearing the panel makes the next Open rebuild the labels in the new language.
            journalPanel.RemoveAllContent();
            base.UpdateLanguage();
        }

        /// <summary>
        /// Updates the control.
        /// </summary>
        protected override void UpdateControl()
        {
            base.UpdateControl();

            if(ticks < 3)
            {
                ticks++;
                // On the third frame after Open, the panel layout is forced once more so that
                // MaxScrollValue reflects the added labels.
                if(ticks == 3)
                {
                    journalPanel.ForcePanelUpdate();
                }
            }

            // The scroll-down hint stays visible until the panel is scrolled to its end.
            scrolldownLabel.Visible = journalPanel.MaxScrollValue > journalPanel.ScrollPosition;

            Point stickPos = GamePad.GetStickPosition(GamePadStick.LeftStick);

            // Holding the stick down past 0.75 or pressing down on the pad scrolls down at 0.07
            // per unit of Time.Delta, clamped at MaxScrollValue.
            if(stickPos.Y < -0.75f || (GamePad.GetState(Delta.InputSystem.Buttons.GamePadButton.GamePadDown) == InputState.IsPressed))
            {
                journalPanel.ScrollPosition = System.Math.Min(journalPanel.MaxScrollValue, journalPanel.ScrollPosition + (0.07f * Time.Delta));
            }

            // Scrolling up runs faster, at 0.175 per unit of Time.Delta, and is clamped at 0.
            if (stickPos.Y > 0.75f || (GamePad.GetState(Delta.InputSystem.Buttons.GamePadButton.GamePadUp) == InputState.IsPressed))
            {
                journalPanel.ScrollPosition = System.Math.Max(0f, journalPanel.ScrollPosition - (0.175f * Time.Delta));
            }
        }
    }
}
