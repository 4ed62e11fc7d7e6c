/*
 * Stand-in for Unity's ContactPoint: where two colliders touch; the normal points from the other
 * collider towards the one that receives the message.
 */
namespace UnityEngine
{
    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }
}
