/*
 * A trigger action with no behaviour of its own: both constructors only pass a position to the
 * base action, and Execute only forwards to the base.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Android.Runtime;
using Soulcraft.Level;

namespace Soulcraft.Entities.Trigger;

/// <summary>
/// Select an skill from the equipped spells/skills.
/// </summary>
[Preserve(AllMembers = true)]
public class SelectSkillAction : TriggerAction
{
    public SelectSkillAction() : base(Delta.Utilities.Datatypes.Vector.Zero) {}

    public SelectSkillAction(Delta.Utilities.Datatypes.Vector position) : base(position) { }

    [Obsolete]
    public override bool Execute(SoulcraftLevel level, bool direct) {
        return base.Execute(level, direct);
    }
}
