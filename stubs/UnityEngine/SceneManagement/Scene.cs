/*
 * Stand-in for Unity's Scene: which scene is loaded.
 */
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }
}
