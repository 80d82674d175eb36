/*
 * Names physics features: joints, controllers, multithreading and 3D bodies.
 */
namespace Delta.PhysicsEngine.Enums
{
    public enum FeatureSupport
    {
        Joint,
        Controller,
        Multithreading,
        Body3D
    }
}
