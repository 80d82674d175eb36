/*
 * Watches a fixed list of units and fires its action once all of them are dead; the trigger is
 * marked global when it is constructed.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Delta.Rendering.Basics;
using Delta.Utilities.Datatypes;
using Soulcraft.Entities.Units;
using Soulcraft.Level;

namespace Soulcraft.Entities.Trigger;

[Preserve(AllMembers = true)]
public class EnemyKillTrigger : BaseTrigger
{
    #region Members

    private List<BaseUnit> enemyList;

    #endregion

    #region Init

    public EnemyKillTrigger() : this(Vector.Zero, null, null){}

    public EnemyKillTrigger(Vector position, TriggerAction action, List<BaseUnit> enemyList) : base(position, action)
    {
        this.enemyList = enemyList;
        IsGlobal = true;
    }

    #endregion

    #region Public Methods

    public override void Tick()
    {
        if (!IsActive)
            return;

        // One living unit ends the check for this tick; an empty list activates at once.
        foreach (BaseUnit enemy in enemyList)
        {
            if (!enemy.IsDead)
                return;
        }

        Activate();
    }

    #endregion
}
