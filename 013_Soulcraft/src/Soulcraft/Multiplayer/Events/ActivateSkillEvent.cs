/*
 * Carries a skill activation to the other side. The constructor registers the skill with the
 * ObjectManager, which gives it a network id, and records that id. The base class writes the id
 * list and this class appends the target position. On receipt, Execute looks the skill up by id
 * and activates it at that position.
 */
using System.IO;
using Delta.Utilities.Datatypes;
using Soulcraft.Skills;

namespace Soulcraft.Multiplayer.Events;

public class ActivateSkillEvent : BaseNetworkWithIdEvent
{
    private ActiveSkill skillToActivate;
    private Vector position;

    public ActivateSkillEvent()
        : this(null, Vector.Zero)
    {
    }

    public ActivateSkillEvent(ActiveSkill skillToActivate, Vector position)
    {
        this.skillToActivate = skillToActivate;
        this.position = position;

        if (skillToActivate != null)
        {
            MultiplayerSystem.Instance.ObjectManager.Register(skillToActivate);
            NetworkIdList.Add(skillToActivate.NetworkId);
        }
    }

    public override void Execute()
    {
        // The skill comes from the id, not the field, because ReadFromStream never restores the
        // field.
        skillToActivate = NetworkIdList.Count > 0 ? MultiplayerSystem.Instance.ObjectManager.Get<ActiveSkill>(NetworkIdList[0]) : null;
        if (skillToActivate != null)
        {
            skillToActivate.Activate(position, true);
        }
    }

    public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
    {
        base.WriteToStream(writer, mode);

        position.Save(writer);
    }

    public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
    {
        base.ReadFromStream(reader, mode);

        position = Vector.LoadProperty(reader);
    }
}
