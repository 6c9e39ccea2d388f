// Stand-in for the Unity engine: only the members that the mod and the host's start call. It keeps
// every live object for Resources.FindObjectsOfTypeAll and copies hierarchies as Instantiate does;
// it renders nothing and has no scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, DontSave = 52 }

    public class Object
    {
        internal static readonly List<Object> live = new List<Object>();
        public string name;
        public HideFlags hideFlags;

        public Object() { live.Add(this); }

        /// <summary>
        /// Only a null reference is false here; in Unity, an object whose engine side was destroyed
        /// also tests false.
        /// </summary>
        public static implicit operator bool(Object obj) { return !ReferenceEquals(obj, null); }

        /// <summary>There are no scene loads here, so every object is already kept.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>
        /// Copies the object with its children and components: references into the copied
        /// hierarchy point at the copies, plain serializable values are copied, outside objects
        /// are shared.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            var copies = new Dictionary<object, object>();
            GameObject copy = Copy(original, copies);
            foreach (var pair in copies.Where(p => p.Key is Component && !(p.Key is Transform)))
                for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        field.SetValue(pair.Value, CopyValue(field.GetValue(pair.Key), copies));
            return copy;
        }

        private static GameObject Copy(GameObject original, Dictionary<object, object> copies)
        {
            // The copy keeps the original's name here, while Unity's Instantiate appends "(Clone)"
            // to it.
            var copy = new GameObject(original.name) { hideFlags = original.hideFlags };
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components.Skip(1))
                copies[component] = copy.AddComponent(component.GetType(), false);
            foreach (Transform child in original.transform.children)
                copy.transform.children.Add(Copy(child.gameObject, copies).transform);
            return copy;
        }

        private static object CopyValue(object value, Dictionary<object, object> copies)
        {
            if (value is Object) return copies.TryGetValue(value, out object copy) ? copy : value;
            if (value == null || value is string || !value.GetType().IsSerializable) return value;
            return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
        }
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Object.live.OfType<T>().ToArray(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent(typeof(Transform), false);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>Adds the component and, as the engine does, runs its Awake.</summary>
        public Component AddComponent(Type type, bool awake = true)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.Attach(this);
            components.Add(component);
            if (awake) type.GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>()
        {
            return components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();
        }
    }

    public class Component : Object
    {
        private GameObject owner;

        internal void Attach(GameObject gameObject) { owner = gameObject; }

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour { }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator *(Vector3 v, float d) { return new Vector3(v.x * d, v.y * d, v.z * d); }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1f; }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = new Color(1f, 1f, 1f);

        internal Material() { }
        public Material(Material source) { name = source.name; color = source.color; }

        /// <summary>Shader values only matter to a renderer, which this stand-in has none of.</summary>
        public void SetFloat(string name, float value) { }
        public void DisableKeyword(string keyword) { }
    }

    public class Renderer : Component
    {
        /// <summary>
        /// A plain field here, so reading it returns the shared material; in Unity, reading
        /// Renderer.material makes and returns an instance for that renderer.
        /// </summary>
        public Material material;

        /// <summary>As in the engine, hands back this renderer's own copy, not the shared material.</summary>
        public Material[] materials { get { return new[] { material = new Material(material) }; } }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer
    {
        public Material trailMaterial;
    }

    public class ParticleSystem : Component
    {
        public Color startColor = new Color(1f, 1f, 1f);
        public float startSpeed = 5f;
        public float startLifetime = 5f;
    }
}
