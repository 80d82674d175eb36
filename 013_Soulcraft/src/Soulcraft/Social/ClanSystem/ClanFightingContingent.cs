/*
 * Collects an opposing clan's fight data: its players as PlayerBoss units, portrait material names
 * and, for each boss, a list of defense enemies. SetPlayerData fills Bosses, PreloadPortraits
 * fills PortraitNames from the clan members, and PrepareStartLevel builds Defenders from Bosses.
 * Defenders[i] therefore belongs to Bosses[i]. Each method appends without clearing, so a repeated
 * call adds duplicate entries.
 */
using System;
using System.Collections.Generic;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Player;
using Soulcraft.UI;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Delta;
using Soulcraft.Skills;
using Soulcraft.Skills.Shapes;
using Delta.Utilities.Authentication;
using Soulcraft.Entities.Units;
using Soulcraft.Entities;

namespace Soulcraft.Social.ClanSystem
{
    public class ClanFightingContingent
    {
        private List<BasePlayer> basePlayerData;

        public Clan FightingClan { get; private set; }

        public List<PlayerBoss> Bosses { get; private set; }

        public List<string> PortraitNames { get; private set; }

        public List<List<BaseEnemy>> Defenders { get; private set; }

        /// <summary>
        /// Becomes true once SetPlayerData receives a non-empty list and is not set back to false.
        /// </summary>
        public bool IsDataAvailable { get; private set; }

        public ClanFightingContingent(Clan fightingClan)
        {
            this.FightingClan = fightingClan;
            Bosses = new List<PlayerBoss>();
            PortraitNames = new List<string>();
            Defenders = new List<List<BaseEnemy>>();
            IsDataAvailable = false;
        }

        public void SetPlayerData(List<BasePlayer> dataList)
        {
            if (dataList.Count > 0) {
                IsDataAvailable = true;
            }
            foreach (BasePlayer basePlayer in dataList)
            {
                // Each player becomes a boss created with zero vectors for both Vector arguments.
                PlayerBoss playerBoss = new PlayerBoss(basePlayer, Vector.Zero, Vector.Zero);
                Bosses.Add(playerBoss);
            }
        }

        public void PreloadPortraits(PreloadData preloadData)
        {
            string material;
            foreach (ClanMember member in FightingClan.ClanMembers)
            {
                material = "";
                // A profile picture material is preferred; otherwise the name is built from the
                // member's Shape cast to SkinId, as "Hero" + name + "Face".
                if (Program.RootScene.ProfilePictureManager.ProfilePictureAvailable(member.PictureData))
                {
                    material = Program.RootScene.ProfilePictureManager.GetPictureMaterialName(member.PictureData);	
                }
                else
                {
                    material = "Hero" + ((SkinId)(byte)member.Shape).ToString() + "Face";
                }
                // Empty names are skipped, so PortraitNames can be shorter than the member list
                // and its indexes need not match member indexes.
                if (!material.Equals(""))
                {
                    preloadData.AddUIMaterial(material);
                    this.PortraitNames.Add(material);
                }
            }
        }

        public void PrepareStartLevel(int unitBaseLevel, PreloadData preloadData)
        {
            foreach (PlayerBoss playerBoss in Bosses)
            {
                // Levels become relative to the stage base: a boss at level 25 with unitBaseLevel
                // 20 gets BaseLevel 5.
                playerBoss.BaseLevel = playerBoss.Level - unitBaseLevel;
                playerBoss.PrepareStartLevel();
                playerBoss.GetPreloadData(preloadData);
                BasePlayer bp = playerBoss.PlayerToImitate;
                List<BaseEnemy> enemyDefenseList = new List<BaseEnemy>();
                for (int i = 0; i < bp.DefenseUnits.Count; i++)
                {
                    // Each defense unit is created through its type's parameterless constructor.
                    BaseEnemy enemy = (BaseEnemy)Activator.CreateInstance(bp.DefenseUnits[i].EnemyType);
                    if (enemy != null)
                    {
                        enemy.IsDefenseUnit = true;
                        // Defenders get doubled stats, are set to their stored level, and get a
                        // BaseLevel relative to unitBaseLevel like the bosses.
                        enemy.StatMultiplier = 2f;
                        enemy.UpdateValuesByLevel(bp.DefenseUnits[i].Level);
                        enemy.BaseLevel = bp.DefenseUnits[i].Level - unitBaseLevel;
                        enemyDefenseList.Add(enemy);
                        enemy.GetPreloadData(preloadData);
                    }
                }
                // The list is added even when empty, keeping the one-to-one link with Bosses.
                Defenders.Add(enemyDefenseList);
            }
        }
    }
}
