/*
 * Holds settable movement parameters for a controller that drives one PhysicsBody: speed, jump
 * strength, direction and allowed ground distance.
 */
using Delta.Utilities.Datatypes;

namespace Delta.PhysicsEngine
{
    public interface IController
    {
        PhysicsBody ControlledObject { get; set; }
        float MoveSpeed { get; set; }
        float JumpStrength { get; set; }
        Vector MovingDirection { get; set; }
        float AllowedGroundDistance { get; set; }
    }
}
