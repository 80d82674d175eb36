/*
 * Keeps the menu's soul, gold and experience displays in step with the player and account. Tick
 * moves visual counters toward the real values at five times the gap per second, at least one unit
 * per tick, unless the package manager reports a total for that stat. In that case the counter is
 * set to the real value minus the package total plus its current part. Update writes the counters,
 * name, premium colour, icon and level progress into controls that AssignReferences must have
 * looked up first. A static level-up effect plays when the experience counter passes the next
 * level.
 */
using System;
using System.Xml.Serialization;
using Soulcraft.Helpers;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Base;
using Delta.UserInterface.LayoutProperties;

using Delta.UserInterface.Controls;
using Soulcraft.UI.Controls;
using Soulcraft.Skills;
using Soulcraft.Player;
using Delta.Utilities.Datatypes;



using Soulcraft.Engine;

using Delta.UserInterface.Materials;
using BralaVan;
using Soulcraft.Entities.Units.Player;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Effects;
using Soulcraft.UI.Buttons;
using Soulcraft.Campaign;
using Delta.Utilities.Helpers;

namespace Soulcraft.UI.Scenes.Popups.Game
{
    public class PlayerMenuStats : Delta.Utilities.Helpers.Preloading.IPreloadable<Delta.Utilities.Helpers.Preloading.BasePreloadData>
    {
        // Elements
        private Label characterNameLabel;
        private Panel statsWidgetPanel;
        private Panel playerXPPanel;

        private Panel goldIcon;
        private Label soulLabel;
        private Label goldLabel;
        private ProgressBar xpProgressBar;

        // Visual Counters for counting animation
        private const float CurrencyCountingSpeed = 5; // total of 5x current difference per second 
        /// <summary>
        /// True until the end of the first Tick.
        /// </summary>
        public bool initGoldSoulLabel = true;
        private SecureLong visualSoul;
        private SecureLong visualGold;
        private SecureLong visualXp;

        /// <summary>
        /// Package XP total seen at the last level recomputation; a change triggers a new start
        /// level.
        /// </summary>
        private SecureLong lastTotalXp;

        /// <summary>
        /// Level shown on the XP bar; it follows the player's level while no XP package is active,
        /// otherwise it counts up from the level before the package.
        /// </summary>
        private int currentLevel;

        private PlayerStatPackageManager playerStatPackageManager;
        private RootScene rootScene;
        /// <summary>
        /// Static, so all instances share one effect and constructing another instance replaces it.
        /// </summary>
        static IngameMessageEffect levelupEffect = null;

        public PlayerMenuStats(RootScene setRootScene, PlayerStatPackageManager setPlayerStatPackageManager)
        {            
            rootScene = setRootScene;

            visualGold = 0;
            visualSoul = 0;
            visualXp = 0;
            initGoldSoulLabel = true;

            playerStatPackageManager = setPlayerStatPackageManager;

            levelupEffect = new IngameMessageEffect();
            levelupEffect.LoadResources();
            StandardEffects.SetupMenuLevelUpEffect(levelupEffect);            
        }
        public void SetVisibility(TopMenuFlags flags)
        {
            // Each part is shown only when its flag bit is set in flags.
            statsWidgetPanel.Visible = (flags & TopMenuFlags.PlayerStats) == TopMenuFlags.PlayerStats;
            characterNameLabel.Visible = (flags & TopMenuFlags.PlayerName) == TopMenuFlags.PlayerName;
            playerXPPanel.Visible = (flags & TopMenuFlags.PlayerExperience) == TopMenuFlags.PlayerExperience;                      
        }
        public void Draw()
        {
            //draw effects           
            if (levelupEffect != null)
            {
                levelupEffect.UpdateAndRender();
            }
        }
        public void AssignReferences()
        {
            statsWidgetPanel = rootScene.GetChild<Panel>("CharacterPanel");
            playerXPPanel = rootScene.GetChild<Panel>("XPPanel", true);
            characterNameLabel = rootScene.GetChild<Label>("CharacterName", true);
            goldLabel = rootScene.GetChild<Label>("GoldPrice", true);
            goldIcon = rootScene.GetChild<Panel>("GoldIcon", true);
            soulLabel = rootScene.GetChild<Label>("SoulPrice", true);
            xpProgressBar = rootScene.GetChild<ProgressBar>("ProgressLevel", true);            
        }

        public void Update()
        {
            if (rootScene.Player != null && rootScene.AccountData != null)
            {
                if (rootScene.AccountData.Premium)
                {
                    // Premium accounts swap the gold icon's material name and draw the character
                    // name in gold.
                    goldIcon.DefaultMaterial.Name = "MiniGoldmember";
                }
                else
                {
                    goldIcon.DefaultMaterial.Name = "MiniGold";
                }
                characterNameLabel.Text = rootScene.Player.Name;

                if (rootScene.AccountData.Premium)
                {
                    characterNameLabel.FontColor = Color.Gold;
                }
                else
                {
                    characterNameLabel.FontColor = Color.White;
                }
            }


            //set soul and gold label text
            soulLabel.Text = ValueHelper.GetValue(visualSoul.GetValue(), 2);
            goldLabel.Text = visualGold.GetValue().ToString();

            //update xp bar
            long currentLevelXp = UnitHelper.GetExperienceFromLevel(currentLevel);
            // Progress within the current level: with thresholds of 1000 for this level and 1500
            // for the next, a visual XP of 1200 gives 200 / 500 = 0.4.
            xpProgressBar.Progress = (float)((visualXp - currentLevelXp) / (double)(UnitHelper.GetExperienceFromLevel(currentLevel + 1) - currentLevelXp));
            xpProgressBar.TextLabel.Text = currentLevel.ToString();
        }

        public void Tick()
        {
            // calculate financial visual values
            if (rootScene.Player != null)
            {
                // While a soul package is active, the counter shows the real souls minus the
                // package total plus the part counted so far; for example, 500 souls, total 100
                // and current 40 give 440.
                if (playerStatPackageManager.TotalSoul != 0)
                {
                    visualSoul = rootScene.Player.Souls - playerStatPackageManager.TotalSoul + playerStatPackageManager.CurrentSoul;
                }
                else
                {
                    SecureLong soulDifference = rootScene.Player.Souls - visualSoul;
                    if (soulDifference != 0 || initGoldSoulLabel)
                    {
                        // The step is the gap times Time.Delta times the counting speed, raised to
                        // at least 1 in magnitude and truncated to long. A gap of 100 at a Delta
                        // of 0.016 adds 8; a gap of 10 gives 0.8 and adds 1. A zero gap gives 0,
                        // so nothing is added.
                        float sign = soulDifference * Time.Delta * CurrencyCountingSpeed;
                        sign = Math.Sign(sign) * Math.Max(Math.Abs(sign), 1);
                        visualSoul += (long) sign;
                    }
                }
            }
            if (rootScene.AccountData != null)
            {
                if (playerStatPackageManager.TotalGold != 0)
                {
                    // Same package formula as for souls, applied to gold.
                    visualGold = rootScene.AccountData.Gold - playerStatPackageManager.TotalGold + playerStatPackageManager.CurrentGold;
                }
                else
                {
                    SecureLong goldDifference = rootScene.AccountData.Gold - visualGold;
                    if (goldDifference != 0 || initGoldSoulLabel)
                    {
                        float sign = goldDifference * Time.Delta * CurrencyCountingSpeed;
                        sign = Math.Sign(sign) * Math.Max(Math.Abs(sign), 1);
                        visualGold += (long)sign;
                    }
                }
            }           
            if (rootScene.Player != null && rootScene.AccountData != null)
            {
                if (playerStatPackageManager.TotalXP != 0)
                {
                    // When the package total changes, the level is recomputed from the experience
                    // before the package, and the counter is left unchanged for this tick.
                    if (playerStatPackageManager.TotalXP != lastTotalXp)
                    {
                        currentLevel = UnitHelper.GetLevelFromExperience((long)rootScene.Player.Experience - playerStatPackageManager.TotalXP);
                        lastTotalXp = playerStatPackageManager.TotalXP;
                    }
                    else
                    {
                        visualXp = rootScene.Player.Experience - playerStatPackageManager.TotalXP + playerStatPackageManager.CurrentXP;
                        // Passing the next level's threshold raises the level by one per tick,
                        // with the localized message, the effect and a sound.
                        if (visualXp > UnitHelper.GetExperienceFromLevel(currentLevel + 1))
                        {
                            currentLevel++;
                            levelupEffect.MessageText = Localization.Get("uimessage_levelup", currentLevel.ToString());

                            levelupEffect.Activate();
                            Soulcraft.Engine.Sound.Play("Levelup_angel");
                        }
                    }
                }
                else
                {
                    // Without an XP package the level follows the player, and the counter
                    // approaches the real experience as for souls.
                    currentLevel = rootScene.Player.Level;
                    SecureLong xpDifference = rootScene.Player.Experience - visualXp;
                    if (xpDifference != 0 || initGoldSoulLabel)
                    {
                        float sign = xpDifference * Time.Delta * CurrencyCountingSpeed;
                        sign = Math.Sign(sign) * Math.Max(Math.Abs(sign), 1);
                        visualXp += (long)sign;
                    }
                }
            }          
            initGoldSoulLabel = false;
        }

        public void GetPreloadData(Delta.Utilities.Helpers.Preloading.BasePreloadData data)
        {
            // The data must be Soulcraft's PreloadData; any other BasePreloadData makes the cast
            // throw InvalidCastException.
            levelupEffect.GetPreloadData((Soulcraft.Engine.PreloadData) data);
        }
    }
}
