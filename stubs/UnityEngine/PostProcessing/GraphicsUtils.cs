/*
 * Stand-in for GraphicsUtils of Unity's post-processing package (not part of the engine), of which
 * the scripts call only Destroy: it destroys the object through Object.Destroy.
 */
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            Object.Destroy(obj);
        }
    }
}
