/*
 * Stand-in for Unity's UI Graphic: a UI element that would be drawn; it keeps its tint.
 */
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }
}
