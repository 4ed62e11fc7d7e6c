/*
 * Stand-in for Unity's Space: whether a transform operation is in world or local coordinates.
 */
namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }
}
