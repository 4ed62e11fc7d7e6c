/*
 * Stand-in for Unity's RaycastHit: what Physics.Linecast found.
 */
namespace UnityEngine
{
    public struct RaycastHit
    {
        /// <summary>
        /// The setters of point and distance are internal here, but public in Unity.
        /// </summary>
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }

        public Transform transform
        {
            get
            {
                if (collider == null)
                    return null;
                Rigidbody body = collider.attachedRigidbody;
                return body != null ? body.transform : collider.transform;
            }
        }
    }
}
