/*
 * Adds a configured list of entities to a level when the action executes, offsetting each by the
 * action's own position. The list is saved and loaded as an XML list under one property name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Android.Runtime;
using Soulcraft.Entities.Units;
using Soulcraft.Level;
using Soulcraft.Multiplayer;
using Delta.Utilities.Xml;

namespace Soulcraft.Entities.Trigger;

/// <summary>
/// Spawns the given <see cref="BaseEntity"/> in the world.
/// </summary>
[Preserve(AllMembers = true)]
public class SpawnEntityAction : TriggerAction
{
    [Browsable(true), Category("Trigger Action"), Description("List of entities which will be spawned")]
    public IList<BaseEntity> EntityList { get; set; }

    public SpawnEntityAction() : this(Delta.Utilities.Datatypes.Vector.Zero, new List<BaseEntity>()) {}

	private string EntityListProperty = "EntityList";

    /// <summary>
    /// The given list is assigned as is, so later changes to it are seen by this action.
    /// </summary>
    public SpawnEntityAction(Delta.Utilities.Datatypes.Vector position , List<BaseEntity> entityList) : base(position) {
        EntityList = entityList;
    }

    public override bool Execute(SoulcraftLevel level, bool direct) {
        if (base.Execute(level, direct)) {
            // Runs only when the base allows local execution. Example: an entity at (1,0,0) with
            // action Position (2,0,0) is moved to (3,0,0) before being added.
            foreach (var entity in EntityList) {
                entity.Position += Position;
                level.Add(entity);
            }
        }

        // True is returned whether or not entities were spawned.
        return true;
	}

    public override void LoadFromXml(XmlNode node, XmlInfo info) {
        base.LoadFromXml(node, info);
        EntityList = info.ListFromXml<BaseEntity>(node, EntityListProperty);
    }

    public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info) {
        var node = base.SaveToXml(parentNode, info);
        info.ListToXml(node, EntityListProperty, EntityList);
        return node;
    }
}
