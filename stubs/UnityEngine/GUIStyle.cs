/*
 * Stand-in for Unity's GUIStyle: the look of an immediate-mode GUI element; holds nothing here.
 */
namespace UnityEngine
{
    public class GUIStyle
    {
    }
}
