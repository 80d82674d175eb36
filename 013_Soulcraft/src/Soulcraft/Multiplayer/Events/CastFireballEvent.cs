/*
 * Replays a volcano's fireball on the other side. The constructor registers the volcano and stores
 * its id. The stream holds the ids, then the position, then the direction. Execute looks up the
 * volcano and calls CastFireball with the received vectors and true.
 */
using System.IO;
using Soulcraft.Entities.Environment.LifeTimeEntities;

namespace Soulcraft.Multiplayer.Events;

public class CastFireballEvent : BaseNetworkWithIdEvent
{
    private VolcanoEntity volcanoEntity;
    private Delta.Utilities.Datatypes.Vector position;
    private Delta.Utilities.Datatypes.Vector direction;

    /// <summary>
    /// The parameterless form gives a null volcano and zero vectors, so no id is recorded until
    /// ReadFromStream fills the list.
    /// </summary>
    public CastFireballEvent()
        : this(null, Delta.Utilities.Datatypes.Vector.Zero, Delta.Utilities.Datatypes.Vector.Zero)
    {
    }

    public CastFireballEvent(VolcanoEntity volcanoEntity, Delta.Utilities.Datatypes.Vector position, Delta.Utilities.Datatypes.Vector direction)
    {
        this.volcanoEntity = volcanoEntity;
        this.position = position;
        this.direction = direction;

        if (volcanoEntity != null)
        {
            MultiplayerSystem.Instance.ObjectManager.Register(volcanoEntity);
            NetworkIdList.Add(volcanoEntity.NetworkId);
        }
    }

    public override void Execute()
    {
        volcanoEntity = NetworkIdList.Count > 0 ? MultiplayerSystem.Instance.ObjectManager.Get<VolcanoEntity>(NetworkIdList[0]) : null;
        if (volcanoEntity != null)
        {
            volcanoEntity.CastFireball(position, direction, true);
        }
    }

    public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
    {
        base.WriteToStream(writer, mode);

        position.Save(writer);
        direction.Save(writer);
    }

    public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
    {
        base.ReadFromStream(reader, mode);

        // The read order must match WriteToStream, position before direction, or the two vectors
        // are swapped.
        position = Delta.Utilities.Datatypes.Vector.LoadProperty(reader);
        direction = Delta.Utilities.Datatypes.Vector.LoadProperty(reader);
    }
}
