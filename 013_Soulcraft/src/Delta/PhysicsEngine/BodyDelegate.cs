using System;

namespace Delta.PhysicsEngine
{
    /// <summary>
    /// Delegate if you want to process a a reference to a physics object
    /// </summary>
    public delegate bool BodyDelegate(PhysicsBody body);
}
