/*
 * Keeps one list of all registered units and derives, per team, which units are allies or enemies
 * of that team. The derived lists are cached per team and rebuilt lazily: Add and Remove bump a
 * change counter, and a Get call rebuilds a team's list only when that team's stamp differs from
 * the counter.
 */
using System.Collections.Generic;
using Soulcraft.Entities;
using Delta.Utilities.Helpers;
using Soulcraft.Multiplayer;
using Soulcraft.Entities.Units;

namespace Soulcraft.Level
{
    public class TeamManager
    {
        private int teamCount;
        /// <summary>
        /// The per-team stamps start at 0 like this counter, so before any Add the cached empty
        /// lists are returned unchanged.
        /// </summary>
        private long currentUpdate;
        private long[] enemyUpdateState;
        private List<BaseUnit>[] teamEnemies;
        private long[] allyUpdateState;
        private List<BaseUnit>[] teamAllies;
        private List<BaseUnit> allEnemies;

        public TeamManager()
        {
            currentUpdate = 0;
            allEnemies = new List<BaseUnit>();

            teamCount = EnumHelper.GetCount<UnitTeam>();
            teamEnemies = new List<BaseUnit>[teamCount];
            teamAllies = new List<BaseUnit>[teamCount];
            enemyUpdateState = new long[teamCount];
            allyUpdateState = new long[teamCount];
            for (int i = 0; i < teamCount; i++) {
                teamEnemies[i] = new List<BaseUnit>();
                teamAllies[i] = new List<BaseUnit>();
            }
        }

        public void Add(BaseUnit unit)
        {
            currentUpdate++;
            allEnemies.Add(unit);
        }

        public void Remove(BaseUnit unit)
        {
            currentUpdate++;
            allEnemies.Remove(unit);
        }

        /// <summary>
        /// Returns the cached list object itself, which is cleared and refilled in place on the
        /// next rebuild; Neutral units are never allies, so asking for Neutral yields an empty
        /// list.
        /// </summary>
        public List<BaseUnit> GetAllies(UnitTeam team)
        {
            int teamInt = (int)team;
            if (allyUpdateState[teamInt] != currentUpdate) {
                List<BaseUnit> allies = teamAllies[teamInt];
                allies.Clear();
                foreach (BaseUnit unit in allEnemies) {
                    if (team == unit.Team && unit.Team != UnitTeam.Neutral) {
                        allies.Add(unit);
                    }
                }
                allyUpdateState[teamInt] = currentUpdate;
            }
            return teamAllies[teamInt];
        }

        public List<BaseUnit> GetEnemies(UnitTeam team)
        {
            int teamInt = (int)team;
            if (enemyUpdateState[teamInt] != currentUpdate) {
                List<BaseUnit> enemies = teamEnemies[teamInt];
                enemies.Clear();
                foreach (BaseUnit unit in allEnemies) {
                    // For team A a Neutral unit is skipped and a unit of team B is added; units of
                    // team A are left out.
                    if (team != unit.Team && unit.Team != UnitTeam.Neutral) {
                        enemies.Add(unit);
                    }
                }
                enemyUpdateState[teamInt] = currentUpdate;
            }
            return teamEnemies[teamInt];
        }
    }
}
