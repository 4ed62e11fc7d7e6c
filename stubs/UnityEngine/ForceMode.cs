/*
 * Stand-in for Unity's ForceMode: how Rigidbody.AddForce applies a force.
 */
namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }
}
