/*
 * Small makers for the scene builders: an object under a parent, a component on it, a text label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class Kit
    {
        public static GameObject Obj(string name, GameObject parent = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
                go.transform.SetParent(parent.transform, false);
            if (!active)
                go.SetActive(false);
            return go;
        }

        public static T Obj<T>(string name, GameObject parent = null, bool active = true) where T : Component
        {
            return Obj(name, parent, active).AddComponent<T>();
        }

        public static Text Label(string name, string text, GameObject parent)
        {
            Text label = Obj<Text>(name, parent);
            label.text = text;
            return label;
        }

        /// <summary>The keyboard and touch button groups that a screen or panel switches between.</summary>
        public static (GameObject keyboard, GameObject touch) Buttons(GameObject parent, params string[] labels)
        {
            GameObject keyboard = Obj("ButtonsForKeyboard", parent);
            GameObject touch = Obj("ButtonsForTouch", parent);
            foreach (string label in labels)
            {
                Label("Key" + label, label, keyboard);
                Label("Button" + label, label, touch);
            }
            return (keyboard, touch);
        }
    }
}
