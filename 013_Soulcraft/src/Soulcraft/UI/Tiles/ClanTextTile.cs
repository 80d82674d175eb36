/*
 * Shows one text-only clan tile whose title and body depend on LayoutType. AutoJoinClan and
 * CreateClan show fixed localized texts, ChatTeaser shows the own clan's last two chat messages,
 * and ClanInfo shows DisplayClan's name, description and open or closed state. Refresh resets the
 * bottom label first, so only ClanInfo shows it. DisplayClan is needed only for ClanInfo, and
 * ChatTeaser needs the scene's own clan to be loaded.
 */
#region

using System.Collections.Generic;
using Soulcraft.Social.ClanSystem;
using Soulcraft.UI.Scenes.Tiles;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Delta.UserInterface.Base;

#endregion

namespace Soulcraft.UI.Tiles
{
    [UICache]
    [HideFromEditor]
    public class ClanTextTile : BaseTile
    {
        #region Enums

        /// <summary>
        /// Undefined has no case in Refresh, so a tile left at Undefined keeps whatever title and
        /// text it had before.
        /// </summary>
        public enum TileTextType
        {
            Undefined,
            AutoJoinClan,
            CreateClan,
            ChatTeaser,
            ClanInfo
        }

        #endregion

        #region Constructors

        public ClanTextTile()
            : this(false)
        {
        }

        public ClanTextTile(bool constructFromContent)
            : base(constructFromContent)
        {
            // Loads the "ClanInfoTile" content, not a layout named after this class.
            contentName = "ClanInfoTile";
        }

        #endregion

        #region Members

        private Label clanInfoLabel;
        private Label bottomLabel;

        public TileTextType LayoutType { get; set; }
        public Clan DisplayClan { get; set; }

        #endregion

        public override void AssignReferences()
        {
            base.AssignReferences();
            clanInfoLabel = GetChild<Label>("ClanInfoLabel");
            bottomLabel = GetChild<Label>("BottomLabel");
        }

        public override void Refresh()
        {
            base.Refresh();

            // Hidden up front so switching an existing tile away from ClanInfo does not leave the
            // old open or closed state visible.
            bottomLabel.Visible = false;

            switch (LayoutType)
            {
                case TileTextType.AutoJoinClan:
                    Title = Localization.Get("tilehead_clan_autojoin");
                    clanInfoLabel.Text = Localization.Get("tilecontent_clan_autojoin");
                    break;
                case TileTextType.ChatTeaser:
                    Title = Localization.Get("tilehead_chatteaser");
                    clanInfoLabel.Text = CreateChatTeaser();
                    break;
                case TileTextType.CreateClan:
                    Title = Localization.Get("tilehead_clan_createclan");
                    clanInfoLabel.Text = Localization.Get("tilecontent_clan_createclan");
                    break;
                case TileTextType.ClanInfo:
                    // Reads DisplayClan without a null check, so it must be set before refreshing
                    // with this layout.
                    Title = DisplayClan.Name;
                    clanInfoLabel.Text = CreateClanInfo();
                    bottomLabel.Text = DisplayClan.Open ? Localization.Get("clanstate_open") : Localization.Get("clanstate_closed");
                    bottomLabel.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// Takes up to the last two messages, oldest first: with five messages it uses index 3 then
        /// 4, with one message only index 0, with none nothing.
        /// </summary>
        private string CreateChatTeaser()
        {
            string chatTeaser = "";
            List<ClanMessage> lastTwoMessages = new List<ClanMessage>();
            int numberOfMessages = rootScene.ClanContainer.OwnClan.Messages.Count;
            if (numberOfMessages >= 2)
            {
                lastTwoMessages.Add(rootScene.ClanContainer.OwnClan.Messages[numberOfMessages - 2]);
            }
            if (numberOfMessages >= 1)
            {
                lastTwoMessages.Add(rootScene.ClanContainer.OwnClan.Messages[numberOfMessages - 1]);
            }
            foreach (ClanMessage message in lastTwoMessages)
            {
                // Each line is "name: text" followed by the two characters backslash and n, not a
                // newline character.
                chatTeaser += message.FromName + ": " + message.Message + "\\n";
            }
            // An empty string here means there were no messages, so the localized empty-chat text
            // is shown instead.
            if (chatTeaser.CompareTo("") == 0)
            {
                chatTeaser = Localization.Get("empty_chat");
            }

            return chatTeaser;
        }

        private string CreateClanInfo()
        {
            return DisplayClan.Description;
        }
    }
}
