/*
 * Stand-in for Unity's Scene: which scene is loaded, and a handle that each load makes new.
 */
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public int handle { get; internal set; }
    }
}
