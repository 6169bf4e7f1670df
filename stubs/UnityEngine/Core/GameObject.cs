// Stand-in for UnityEngine.GameObject: components, activation, tags, lookups by name and tag, primitives.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent;
        bool m_Active = true;

        public GameObject(string name, params Type[] components)
        {
            m_Name = name;
            Engine.Register(this);
            Type t = components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform);
            Engine.Attach(this, (Component)Activator.CreateInstance(t, true));
            foreach (Type c in components)
                if (c != t) AddComponent(c);
        }

        public Transform transform => (Transform)components[0];
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            if (was != activeInHierarchy) Engine.ActivationChanged(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform))
            {
                if (!(components[0] is RectTransform)) Engine.ReplaceTransform(this);
                return components[0];
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Engine.Attach(this, c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)components.FirstOrDefault(c => c is T);

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Every shape gets just a MeshRenderer and a BoxCollider here, while Unity also adds a
            // MeshFilter and a collider that fits the shape.
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>();
            go.AddComponent<BoxCollider>();
            return go;
        }

        public static GameObject Find(string name) => Engine.LiveObjects().FirstOrDefault(g => g.name == name);
        /// <summary>
        /// An undefined tag gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.LiveObjects().Where(g => g.tag == tag).ToArray();

        internal void SetActiveQuiet(bool value) => m_Active = value;
    }
}
