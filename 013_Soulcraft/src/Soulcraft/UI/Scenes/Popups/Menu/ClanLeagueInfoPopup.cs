/*
 * Shows an explanation for a clan league explanation tile, choosing the header and text by the
 * tile's layout: the default league explanation or the cheater notice.
 */
namespace Soulcraft.UI.Scenes.Popups.Menu
{
    using Delta.UserInterface.Base;
    using Delta.UserInterface.I18n;
    using Delta.Utilities.Helpers.Preloading;
    using Soulcraft.UI.Scenes.Popups.Base;
    using Soulcraft.UI.Tiles;

    /// <summary>
    /// The Information Popup for a <c> ClanLeagueExplanationTile </c> which is displayed in the ClanPage.
    /// </summary>
    [UICache]
    [HideFromEditor]
    public class ClanLeagueInfoPopup : BaseDetailPopup
    {
        public ClanLeagueInfoPopup()
            : this(false)
        {
        }

        public ClanLeagueInfoPopup(bool constructFromContent)
            : base(constructFromContent)
        {
            this.contentName = "SarielsHint";
        }

        public override void Open()
        {
            // If the left card is not such a tile, or its layout matches neither case, the header
            // and text keep their previous values.
            var tile = this.LeftCard as ClanLeagueExplanationTile;
            if (tile != null)
            {
                switch (tile.Layout)
                {
                    case ClanLeagueExplanationTile.LayoutType.Default:
                        this.HeaderText = Localization.Get("popuphead_clanleague");
                        this.DetailText = Localization.Get("popuptext_clanleague");
                        break;
                    case ClanLeagueExplanationTile.LayoutType.Cheater:
                        this.HeaderText = Localization.Get("popuphead_clanleague_cheater");
                        this.DetailText = Localization.Get("popuptext_clanleague_cheater");
                        break;
                }
            }

            // The base popup is opened only after the texts have been set.
            base.Open();
        }
    }
}
