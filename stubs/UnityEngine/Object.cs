// Stand-in for the Unity engine, which can't run here: the engine's objects and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// Destroying a GameObject destroys its components too and takes it out of the live objects.
        /// </summary>
        public static void Destroy(Object obj)
        {
            obj.destroyed = true;
            GameObject gameObject = obj as GameObject;
            if (!(gameObject is null))
            {
                GameObject.live.Remove(gameObject);
                foreach (Component component in gameObject.components)
                {
                    component.destroyed = true;
                }
            }
        }

        /// <summary>
        /// False when null or destroyed, and a destroyed object equals null.
        /// </summary>
        public static implicit operator bool(Object obj)
        {
            return !(obj is null) && !obj.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return a is null || b is null ? !a == !b : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
    }

    /// <summary>
    /// The engine calls Awake, Start, Update and OnRenderObject by name; see Engine.
    /// </summary>
    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;
    }

    public class AudioClip : Object
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class Transform : Component
    {
        Vector3 _up = Vector3.up;

        public Vector3 position;

        /// <summary>
        /// The object's up direction, always of unit length.
        /// </summary>
        public Vector3 up
        {
            get { return _up; }
            set { _up = value.normalized; }
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            live.Add(this);
        }

        public Transform transform { get; private set; }

        /// <summary>
        /// Awake runs at once on an active object, and on an inactive one when it is activated, so
        /// a scene's fields can be set before Awake.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (active)
            {
                Engine.Awake(component);
            }
            return component;
        }

        public void SetActive(bool value)
        {
            active = value;
            if (active)
            {
                foreach (Component component in components.ToArray())
                {
                    Engine.Awake(component);
                }
            }
        }

        public static GameObject Find(string name)
        {
            return live.Find(gameObject => gameObject.active && gameObject.name == name);
        }
    }
}
