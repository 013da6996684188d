// Stand-in for the Unity engine, not the engine: objects, components, the transform hierarchy,
// assets, time and the attributes that src/ uses. A host program creates the scene and sends the
// messages (Start, FixedUpdate, Update, ...) that the engine would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<Object> live = new List<Object>();
        bool destroyed;

        public string name;

        protected Object()
        {
            live.Add(this);
        }

        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        public static void Destroy(Object obj)
        {
            // Destruction takes effect at once, and a destroyed GameObject's components and
            // children stay live. Unity waits for the end of the frame and destroys them together
            // with the object.
            obj.destroyed = true;
            live.Remove(obj);
            if (obj is Component c) c.gameObject.components.Remove(c);
        }

        /// <summary>
        /// Copies the object with its children and components, field by field, lists into new lists.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // The copy keeps the original's name, while Unity names the root copy "name(Clone)".
            var copy = Copy(original, null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // The copy is always activated here, unlike in Unity, where a copy of an inactive
            // object stays inactive.
            copy.SetActive(true);
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name) { layer = original.layer };
            copy.SetActive(original.activeSelf);
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (var component in original.components.Where(c => c is not Transform))
            {
                var type = component.GetType();
                var clone = copy.Add((Component)Activator.CreateInstance(type));
                for (; type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var value = field.GetValue(component);
                        field.SetValue(clone, value is IList && value.GetType().IsGenericType ? Activator.CreateInstance(value.GetType(), value) : value);
                    }
                }
            }
            foreach (var child in original.transform.children)
            {
                Copy(child.gameObject, copy.transform);
            }
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// Calls the method of that name, public or private, on each component that has one.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A method that no component has is skipped silently, whereas Unity's SendMessage by
            // default logs an error when nothing receives it.
            foreach (var component in components.ToArray())
            {
                var method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t; t = t.parent)
            {
                var found = t.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>
        /// Components on inactive objects are included here, unlike Unity's GetComponentsInChildren
        /// and GetComponentInChildren, which skip them by default.
        /// </summary>
        public T[] GetComponentsInChildren<T>() =>
            gameObject.components.OfType<T>().Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>())).ToArray();
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.live.OfType<T>().ToArray();
    }

    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>
        /// Setting the parent keeps the world position and rotation, as in the engine.
        /// </summary>
        public Transform parent
        {
            get => _parent;
            set
            {
                var (p, r) = (position, rotation);
                _parent?.children.Remove(this);
                _parent = value;
                _parent?.children.Add(this);
                (position, rotation) = (p, r);
            }
        }

        public Vector3 position
        {
            get => _parent ? _parent.TransformPoint(localPosition) : localPosition;
            set => localPosition = _parent ? _parent.InverseTransformPoint(value) : value;
        }

        public Quaternion rotation
        {
            get => _parent ? _parent.rotation * localRotation : localRotation;
            set => localRotation = _parent ? Quaternion.Inverse(_parent.rotation) * value : value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        Vector3 TransformPoint(Vector3 p) =>
            position + rotation * new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns the first camera of any tag, enabled or not; Unity's Camera.main needs the
        /// MainCamera tag.
        /// </summary>
        public static Camera main => Resources.FindObjectsOfTypeAll<Camera>().FirstOrDefault();
    }

    public static class Application
    {
        public static bool isPlaying = true;
    }

    /// <summary>
    /// The host advances time by fixedDeltaTime each frame and keeps deltaTime at that step.
    /// </summary>
    public static class Time
    {
        public static float time;
        public static float deltaTime = 0.02f;
        public static float fixedDeltaTime = 0.02f;
    }

    public class SerializeField : Attribute
    {
    }

    public class ExecuteInEditMode : Attribute
    {
    }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored here, whereas Unity adds the required component when a class
        /// carrying this attribute is added.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }

    public class CreateAssetMenu : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}
