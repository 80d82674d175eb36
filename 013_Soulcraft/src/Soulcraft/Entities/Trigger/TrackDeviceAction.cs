/*
 * Sends an analytics event recording the active input device when the action runs locally and the
 * level is not null.
 */
using Android.Runtime;
using Delta.InputSystem;
using Delta.Utilities.Tracker;
using Soulcraft.Level;

namespace Soulcraft.Entities.Trigger;

/// <summary>
/// Track the current input device for analytical use.
/// </summary>
[Preserve(AllMembers = true)]
public class TrackDeviceAction : TriggerAction
{
    public TrackDeviceAction() : this(Delta.Utilities.Datatypes.Vector.Zero) { }

    public TrackDeviceAction(Delta.Utilities.Datatypes.Vector position) : base(position) { }

    public override bool Execute(SoulcraftLevel level, bool direct) {
        if (base.Execute(level, direct) && level != null) {
            // The event carries the player's level and the device enum as an int; the remaining
            // numbers are zero and the text is empty.
            Tracker.Instance.TrackEvent((int)Soulcraft.Tracking.TrackingEventType.InputDevice, level.Player.Level, 0, (int)Input.ActiveDevice, 0, "");
        }
        return true;
    }
}
