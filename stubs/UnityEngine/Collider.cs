/*
 * Stand-in for Unity's Collider: a shape that Linecast can hit and that takes part in trigger and
 * collision messages while it is enabled and its object is active.
 */
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        /// <summary>The world-space box that this collider covers (rotation is ignored).</summary>
        internal virtual bool GetBox(out Vector3 min, out Vector3 max)
        {
            min = max = transform.position;
            return false;
        }
    }
}
