/*
 * Animates reward counters: experience, soul and gold packages are queued, and each Tick raises
 * every package's shown amount from zero toward its total in step. It then sums the current and
 * total amounts per type into the six public properties. One shared fraction drives all packages,
 * so adding a package restarts the count for every queued one. Once the fraction reaches one, the
 * queue is emptied.
 */
using BralaVan;
using Delta.Utilities.Helpers;
using System.Collections.Generic;
using Soulcraft.UI.Scenes.Popups.Game;

namespace Soulcraft.UI.Scenes
{
    public class PlayerStatPackageManager
    {
        private const float CurrencyCountingSpeed = 0.5f;
        /// <summary>
        /// Shared fraction of each package total that is shown, from 0 to 1. A value of 1 means
        /// counting is finished or idle, which is why the constructor and ClearStatPackages start
        /// here.
        /// </summary>
        private float currentCountingValue;
        private List<PlayerStatPackage> playerStatPackages;

        public long CurrentXP
        {
            get;
            private set;
        }

        public long TotalXP
        {
            get;
            private set;
        }

        public long CurrentSoul
        {
            get;
            private set;
        }

        public long TotalSoul
        {
            get;
            private set;
        }

        public long CurrentGold
        {
            get;
            private set;
        }

        public long TotalGold
        {
            get;
            private set;
        }

        public PlayerStatPackageManager()
        {
            this.playerStatPackages = new List<PlayerStatPackage>();
            this.currentCountingValue = 1f;
        }

        /// <summary>
        /// Resetting the shared fraction to 0 makes packages that were already partly counted start
        /// again from zero alongside the new one.
        /// </summary>
        public void AddPlayerStatPackage(PlayerStatPackage playerStatPackage)
        {
            this.playerStatPackages.Add(playerStatPackage);
            this.currentCountingValue = 0f;
        }

        public void ClearStatPackages()
        {
            this.playerStatPackages.Clear();
            this.currentCountingValue = 1f;
        }

        /// <summary>
        /// All six properties are rebuilt from scratch on every call, so they are only meaningful
        /// after Tick. With an empty queue they all read 0.
        /// </summary>
        public void Tick()
        {
            this.CurrentXP = 0L;
            this.TotalXP = 0L;
            this.CurrentSoul = 0L;
            this.TotalSoul = 0L;
            this.CurrentGold = 0L;
            this.TotalGold = 0L;
            if (this.currentCountingValue < 1f)
            {
                // CurrencyCountingSpeed is the share of every package counted per second.
                this.currentCountingValue += Time.Delta * CurrencyCountingSpeed;
                this.currentCountingValue = MathHelper.Min(1f, this.currentCountingValue);
            }
            foreach (PlayerStatPackage statPackage in this.playerStatPackages)
            {
                // The cast truncates toward zero. For example, a Total of 250 after one second at
                // 0.5 per second gives 125. A Type outside the three cases below is counted here
                // but added to no sum.
                statPackage.Current = (int)((float)statPackage.Total * this.currentCountingValue);
                switch (statPackage.Type)
                {
                    case PlayerStatPackageType.Experience:
                        this.CurrentXP += statPackage.Current;
                        this.TotalXP += statPackage.Total;
                        break;
                    case PlayerStatPackageType.Soul:
                        this.CurrentSoul += statPackage.Current;
                        this.TotalSoul += statPackage.Total;
                        break;
                    case PlayerStatPackageType.Gold:
                        this.CurrentGold += statPackage.Current;
                        this.TotalGold += statPackage.Total;
                        break;
                }
            }
            // The exact comparison holds because Min returns 1f once the fraction passes it. The
            // sums above already hold the full totals for this tick, and the next Tick reports
            // zeros.
            if (this.currentCountingValue == 1f)
            {
                this.playerStatPackages.Clear();
            }
        }
    }
}
