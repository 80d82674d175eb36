using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using Android.Runtime;
using BralaVan;
using Delta.Rendering.Basics.Drawing;
using Delta.Rendering.Basics.Fonts;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Soulcraft.Level;
using Soulcraft.Multiplayer;
using Soulcraft.Multiplayer.Events;
using Delta.Utilities.Datatypes.Collisions;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Xml;
using IxbeRio;

namespace Soulcraft.Entities.Trigger;

/// <summary>
/// Represents an action which will is triggered a <see cref="BaseTrigger"/>.
/// </summary>
[Preserve(AllMembers = true)]
public abstract class TriggerAction : IXmlSavable, IPickable, IPosition, IReferenceValueSupplier, IPreloadable<PreloadData>, INetworkObject, INetworkData
{
	public const string TriggerActionKeyword = "TriggerAction";
	private const string PositionProperty = "Position";
    private const string ActivationTimeProperty = "ActivationTime";
    private Vector position;
    private float currentTime;

    /// <summary>
    /// Gets or sets the position in the world..
    /// </summary>
    [Browsable(true), Category("General"), Description("Position in world space")]
    public Vector Position {
        get => position;
        set {
            position = value;
            // The picking box is kept in step with the position, so any code that writes position
            // directly must also update pickingBox.
            pickingBox = value.CreateBoundingBox(1f);
        }
    }

    /// <summary>
    /// Gets or sets the duration, after the action will be triggered.
    /// </summary>
    [Browsable(true), Category(nameof(TriggerAction)), Description("Time after the trigger will be executed.")]
    public float ActivationTime { get; set; }
    
    /// <inheritdoc/>
    [Browsable(false)]
    public BoundingBox PickingBox => pickingBox;

    /// <summary>
    /// Gets the parent level. This property will not be saved and is only inteded to act as data provider for the effect.
    /// </summary>
    [Browsable(false)]
    public virtual SoulcraftLevel ParentLevel { get; set; }

    protected BoundingBox pickingBox;

    public TriggerAction() : this(Vector.Zero) {
    }

    public TriggerAction(Vector position) {
        Position = position;
        ActivationTime = 0;
        NetworkId = -1;
        Sync = SyncMode.OnlyCreate;
    }
    
    public virtual List<object> GetReferenceList(string propertyName) {
        var refList = new List<object>();
        ParentLevel?.ForEachEntity(entity => {
            refList.Add(entity);
            return true;
        });

        return refList;
    }

    /// <inheritdoc/>
    public virtual bool ForEachPickable(PickableDelegate pickableDelegate) {
        return pickableDelegate.Invoke(this);
    }

    /// <summary>
    /// Execute the command.
    /// </summary>
    public virtual bool Execute(SoulcraftLevel level, bool direct) {
        bool executeLocal = false;

        // The action runs locally on a host or single-player game, and on a client only when
        // called directly.
        if (MultiplayerSystem.Instance.Mode != MultiplayerMode.Client || direct) {
            executeLocal = true;
        }

        // A host forwards non-direct runs to clients, which then call Execute with direct set so
        // they do not forward again.
        if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Host && !direct) {
            MultiplayerSystem.Instance.EventManager.AddSendEvent(new ExecuteTriggerActionEvent(this));
        }

        return executeLocal;
    }

    /// <summary>
    /// Prepare the asynchronous execution of the command inside a <see cref="SoulcraftLevel"/>.
    /// </summary>
    /// <param name="level">Is the level, at which this action is handled.</param>
    public void PrepareExecute(SoulcraftLevel level) {
        if (level != null) {
            currentTime = 0;
            // The level holds the action until TryExecute returns true. Calling this again
            // restarts the delay and adds a second entry.
            level.ActionList.Add(this);
        }
    }

    /// <summary>
    /// Execute the command, if the time has past off by <see cref="ActivationTime"/>.
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public bool TryExecute(SoulcraftLevel level) {
        // The delay is checked with a strict greater-than, so with ActivationTime 0 the action
        // still waits for one frame with a positive delta.
        currentTime += Time.Delta;
        if (currentTime > ActivationTime) {
            // Always called with direct false, so a host sends the action to clients at the moment
            // it runs.
            Execute(level, false);
            return true;
        }

        return false;
    }

    /// <inheritdoc/>
    public virtual void Render() {
        Box.DrawOutline(Position - Vector.Half, Position + Vector.Half, Color.Purple);
        Vector pos = Screen.Project(Position);
        if (pos.Z >= 0) {
            Font.Default.Write(new Point(pos), GetType().Name);
        }
    }

    public int GetIdentifier(bool tellIfIdentifierNeeded)
    {
        return -1;
    }

    public void SetIdentifier(int identifier)
    {

    }

    /// <inheritdoc/>
    public virtual void LoadFromXml(XmlNode node, XmlInfo info) {
        Position = Vector.FromString(node.GetAttribute(PositionProperty, false));
        // Files before version 74 carry no activation time, so the constructor's 0 stays in place.
        if (info.CheckVersion(74)) {
            // Invariant culture matches the save format, so a decimal comma locale cannot misread
            // "0.5".
            ActivationTime = float.Parse(node.GetAttribute(ActivationTimeProperty, false), CultureInfo.InvariantCulture.NumberFormat);
        }
    }

    /// <inheritdoc/>
    public virtual XmlNode SaveToXml(XmlNode parentNode, XmlInfo info) {
        var node = info.SaveToXml(parentNode, TriggerActionKeyword, this);
        node.AddAttribute(PositionProperty, Position.ToString());
        node.AddAttribute(ActivationTimeProperty, ActivationTime.ToString(CultureInfo.InvariantCulture.NumberFormat));
        return node;
    }

    /// <inheritdoc/>
    public virtual void GetPreloadData(PreloadData data) {}

    public int NetworkId { get; set; }

    /// <inheritdoc/>
    public SyncMode Sync { get; set; }

    /// <inheritdoc/>
    public bool WantSync { get; set; }

    /// <inheritdoc/>
    public virtual void WriteToStream(BinaryWriter writer, ReadWriteMode mode) {
        if (mode == ReadWriteMode.Full) {
            // Registered before NetworkId is written, which presumably gives a fresh action its
            // id. ReadFromStream reads the id first and then registers.
            MultiplayerSystem.Instance.ObjectManager.Register(this);
            writer.Write(NetworkId);
            Position.Save(writer);
            writer.Write(ActivationTime);
        } 
    }

    /// <inheritdoc/>
    public virtual void ReadFromStream(BinaryReader reader, ReadWriteMode mode) {
        if (mode == ReadWriteMode.Full) {
            NetworkId = reader.ReadInt32();
            MultiplayerSystem.Instance.ObjectManager.Register(this);
            Position = Vector.LoadProperty(reader);
            ActivationTime = reader.ReadSingle();
        }
    }
}
