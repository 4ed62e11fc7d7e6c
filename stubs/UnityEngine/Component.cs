/*
 * Stand-in for Unity's Component: a part of one GameObject, with lookups that go through it.
 */
using System;

namespace UnityEngine
{
    /// <summary>
    /// Every member forwards to the GameObject in _gameObject, which the field copy in Cloner skips
    /// because it is NonSerialized.
    /// </summary>
    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }

        public Transform transform { get { return _gameObject.transform; } }

        public string tag
        {
            get { return _gameObject.tag; }
            set { _gameObject.tag = value; }
        }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }

        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }

        public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }

        public void SendMessage(string methodName, object value = null) { _gameObject.SendMessage(methodName, value); }
    }
}
