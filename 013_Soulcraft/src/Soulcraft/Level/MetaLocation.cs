/*
 * Describes one world-map location: its list of MetaLevel entries, display texts and icon, map
 * position, unlock requirements and unlock prices. A location is unlocked by the player's level or
 * by its ProgressDataIdentifier being in the player's owned set. Prices are returned wrapped in
 * SecureLong. The boss name and picture are filled lazily from Name the first time either property
 * is read.
 */
using System;
using System.Collections.Generic;

using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;

using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;

using Delta.Utilities.Datatypes.AntiHack;

namespace Soulcraft.Level
{
    /// <summary>
    /// A container for all the meta information about all
    /// the location. This is a static data container though, meaning that
    /// this doesn't handle progress in the location.
    /// </summary>
    public class MetaLocation
    {
        /// <summary>
        /// The gold price is fixed at zero; only the soul price depends on CustomUnlockLevel.
        /// </summary>
        private const long GoldPrice = 0;
        /// <summary>
        /// Multiplier applied to the item soul price in GetSoulPrice.
        /// </summary>
        private const long SoulPriceFactor = 8;

        public List<MetaLevel> Levels { get; private set; }

        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Key checked against the player's OwnedLocationSet; it is settable only through the
        /// constructor.
        /// </summary>
        public string ProgressDataIdentifier { get; private set; }
        public string LocationIconName { get; set; }

        public int RequiredCharacterLevel { get; set; }
        public int CustomUnlockLevel { get; set; }

        public Point WorldPosition { get; set; }
        private string bossName;
        private string bossPictureName;

        /// <summary>
        /// An empty field triggers SetBossNameAndPicture, which fills both boss fields at once. For
        /// a Name outside its cases both stay empty, so the lookup runs again on every read.
        /// </summary>
        public string BossName
        {
            get
            {
                if (this.bossName.CompareTo("") == 0)
                {
                    SetBossNameAndPicture();
                }
                return this.bossName;
            }
        }

        /// <summary>
        /// Shares the lazy fill with BossName, so reading either property fills both.
        /// </summary>
        public string BossPictureName
        {
            get
            {
                if (this.bossPictureName.CompareTo("") == 0)
                {
                    SetBossNameAndPicture();
                }
                return this.bossPictureName;
            }
        }

        public MetaLocation() : this("") { }

        /// <summary>
        /// RequiredCharacterLevel defaults to 0, so an unconfigured location counts as unlocked for
        /// any player level of 0 or more. WorldPosition defaults to (0.5, 0.5).
        /// </summary>
        public MetaLocation(string setProgressDataIdentifier)
        {
            this.Levels = new List<MetaLevel>();

            this.Name = "";
            this.Description = "";
            this.LocationIconName = "";
            this.RequiredCharacterLevel = 0;
            this.WorldPosition = new Point(0.5f, 0.5f);
            this.ProgressDataIdentifier = setProgressDataIdentifier;
            this.bossName = "";
            this.bossPictureName = "";
        }

        public void Add(MetaLevel level)
        {
            this.Levels.Add(level);
        }

        /// <summary>
        /// Either condition is enough. Example: with RequiredCharacterLevel 10, a level 7 player
        /// has it unlocked only if the location is in OwnedLocationSet.
        /// </summary>
        public bool IsUnlocked(BasePlayer player)
        {
            return player.Level >= this.RequiredCharacterLevel ||
                   player.OwnedLocationSet.Contains(this.ProgressDataIdentifier) == true;
        }

        public bool IsOwnedLocation(BasePlayer player)
        {
            return player.OwnedLocationSet.Contains(this.ProgressDataIdentifier);
        }

        public SecureLong GetGoldPrice()
        {
            return new SecureLong(GoldPrice);
        }

        /// <summary>
        /// Takes the item soul price for base value 10 at CustomUnlockLevel and multiplies it by
        /// SoulPriceFactor, 8.
        /// </summary>
        public SecureLong GetSoulPrice()
        {
            return new SecureLong(ItemHelper.GetItemSoulPrice(10L, CustomUnlockLevel) * SoulPriceFactor);
        }
        
        /// <summary>
        /// Maps Name to a fixed boss picture key and to a display name fetched through
        /// Localization.Get. Any other Name leaves both fields unchanged.
        /// </summary>
        private void SetBossNameAndPicture()
        {
            switch (this.Name)
            {
                case "location_egypt":
                {
                    this.bossPictureName = "Boss01";
                    this.bossName = Localization.Get("boss01");
                    break;
                }

                case "location_china":
                {
                    this.bossPictureName = "Boss02";
                    this.bossName = Localization.Get("boss02");
                    break;
                }

                case "location_cambodia":
                {
                    this.bossPictureName = "Boss03";
                    this.bossName = Localization.Get("boss03");
                    break;
                }

                case "location_hamburg":
                {
                    this.bossPictureName = "Boss04";
                    this.bossName = Localization.Get("boss04");
                    break;
                }


                case "location_venice":
                {
                    this.bossPictureName = "Boss05";
                    this.bossName = Localization.Get("boss05");
                    break;
                }

                case "location_newyork":
                {

                    this.bossPictureName = "Boss06";
                    this.bossName = Localization.Get("boss06");
                    break;
                }

                case "location_moscow":
                {
                    this.bossPictureName = "Boss07";
                    this.bossName = Localization.Get("boss07");

                    break;
                }

                case "location_rome":
                {
                    this.bossPictureName = "Boss08";
                    this.bossName = Localization.Get("boss08");

                    break;
                }

                case "location_tokyo":
                {
                    this.bossPictureName = "Boss09";
                    this.bossName = Localization.Get("boss09");
                    break;
                }

            }
        }
    }

}
