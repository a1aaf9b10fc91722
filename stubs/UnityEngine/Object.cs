// Stand-in for the Unity engine (not Unity itself): the objects and components that the game's
// scripts call, with only the members that they use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// An active copy of a game object with copies of its components, as instantiating a prefab
        /// does.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var source = (GameObject)original;
            var copy = new GameObject(source.name);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var component in source.Components.Where(c => !(c is Transform)))
                copy.Add((Component)component.MemberwiseClone());
            return copy;
        }

        public static void Destroy(Object obj)
        {
            PlayerLoop.Destroy((GameObject)obj);
        }

        /// <summary>
        /// The first component of that type on an active object of the scene, else null.
        /// </summary>
        public static Object FindObjectOfType(Type type)
        {
            return PlayerLoop.Objects.Where(o => o.activeSelf).SelectMany(o => o.Components).FirstOrDefault(type.IsInstanceOfType);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = (Transform)Add(new Transform());
            PlayerLoop.Objects.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get; private set; }

        public bool active
        {
            get { return activeSelf; }
        }

        public void SetActiveRecursively(bool state)
        {
            activeSelf = state;
            foreach (Transform child in transform)
                child.gameObject.SetActiveRecursively(state);
        }

        public T GetComponent<T>() where T : class
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Add(new T());
        }

        internal Component Add(Component component)
        {
            component.gameObject = this;
            Components.Add(component);
            PlayerLoop.Call(component, "Awake");
            return component;
        }

        /// <summary>
        /// Calls the method of that name on every component of the object that has one.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (var component in Components.ToList())
                PlayerLoop.Call(component, methodName);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Runs the routine to its first yield now, then a step each physics step of the loop.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                PlayerLoop.Coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, routine));
        }
    }

    /// <summary>
    /// Position and rotation are world values; children do not follow their parent.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        private Transform _parent;
        private readonly List<Transform> _children = new List<Transform>();

        public Transform parent
        {
            get { return _parent; }
            set
            {
                if (_parent != null)
                    _parent._children.Remove(this);
                _parent = value;
                if (value != null)
                    value._children.Add(this);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _children.ToList().GetEnumerator();
        }
    }

    /// <summary>
    /// A box of its size around its object's position.
    /// </summary>
    public class Collider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);

        public Bounds bounds
        {
            get { return new Bounds(transform.position, size); }
        }
    }
}
