// Plain stand-in for the Unity engine: objects, components and their life cycle. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal static readonly List<Object> all = new List<Object>();

        int id;
        internal bool destroyed;
        internal bool keepOnLoad;

        public virtual string name { get; set; }

        public Object()
        {
            Register();
        }

        internal void Register()
        {
            id = ++nextId;
            all.Add(this);
        }

        public int GetInstanceID()
        {
            return id;
        }

        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                PlayerLoop.toDestroy.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            // Here the root of a child object is marked and kept, whereas Unity honours
            // DontDestroyOnLoad only for root objects.
            go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return all.OfType<T>().Where(o => o != null && IsActive(o)).ToArray();
        }

        static bool IsActive(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            return go == null || go.activeInHierarchy;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject go = original as GameObject ?? ((Component)(Object)original).gameObject;
            // The copy keeps the original's name here, whereas Unity names copies with (Clone)
            // added.
            GameObject copy = go.Clone(null);
            copy.AwakeAll();
            return original is GameObject ? (T)(Object)copy : (T)(Object)copy.GetComponent(original.GetType());
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            Transform t = (copy as GameObject ?? ((Component)(Object)copy).gameObject).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && this == null;
        }

        public override int GetHashCode()
        {
            return id;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        bool active = true;

        public Transform transform { get; private set; }
        public string tag = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            active = value;
            if (activeInHierarchy)
            {
                AwakeAll();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (GetComponent(require.type) == null)
                {
                    AddComponent(require.type);
                }
            }
            Component component = (Component)Activator.CreateInstance(type);
            Serializer.Fill(component);
            Attach(component);
            if (activeInHierarchy)
            {
                component.WakeUp();
            }
            return component;
        }

        void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        internal void AwakeAll()
        {
            foreach (Transform t in transform.GetComponentsInChildren<Transform>())
            {
                if (t.gameObject.activeInHierarchy)
                {
                    t.gameObject.components.ToList().ForEach(c => c.WakeUp());
                }
            }
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject copy = (GameObject)MemberwiseClone();
            copy.Register();
            copy.keepOnLoad = false;
            copy.components = new List<Component>();
            foreach (Component c in components)
            {
                copy.Attach(c.Clone());
            }
            copy.transform = (Transform)copy.GetComponent(typeof(Transform));
            copy.transform.SetParent(parent);
            foreach (Transform child in transform.children)
            {
                child.gameObject.Clone(copy.transform);
            }
            return copy;
        }

        public T GetComponent<T>()
        {
            return transform.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && c != null);
        }

        public T GetComponentInChildren<T>()
        {
            return transform.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return transform.GetComponentsInChildren<T>();
        }

        /// <summary>
        /// Methods are matched by name with at most one parameter, and a missing receiver is
        /// skipped silently here, whereas Unity's default reports an error.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Call(methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public override string name { get { return gameObject.name; } }

        internal virtual void WakeUp()
        {
        }

        internal virtual Component Clone()
        {
            Component copy = (Component)MemberwiseClone();
            copy.Register();
            return copy;
        }

        public T GetComponent<T>()
        {
            return (T)(object)gameObject.GetComponent(typeof(T));
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(transform, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, List<T> found)
        {
            found.AddRange(t.gameObject.components.Where(c => c != null).OfType<T>());
            foreach (Transform child in t.children)
            {
                Collect(child, found);
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal bool awoken;
        internal bool started;

        internal override void WakeUp()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
        }

        internal override Component Clone()
        {
            MonoBehaviour copy = (MonoBehaviour)base.Clone();
            copy.awoken = copy.started = false;
            return copy;
        }

        internal void Call(string name, object value = null)
        {
            MethodInfo method = Find(GetType(), name);
            try
            {
                method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        static MethodInfo Find(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                }
                methods[(type, name)] = method;
            }
            return method;
        }
    }

    static class Serializer
    {
        // Fills public fields as the serializer would: empty arrays and strings, new serializable classes.
        internal static void Fill(Component component)
        {
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type type = field.FieldType;
                if (field.GetValue(component) != null || field.DeclaringType.Assembly == typeof(Object).Assembly)
                {
                    continue;
                }
                if (type.IsArray)
                {
                    field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (type == typeof(string))
                {
                    field.SetValue(component, "");
                }
                else if (!typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
                    && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    field.SetValue(component, Activator.CreateInstance(type));
                }
            }
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        internal Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

        internal void SetParent(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            // The setter leaves out the parents' scale while the getter applies it, unlike Unity,
            // where both use it. Under a parent at the origin with scale 2, setting (1, 0, 0)
            // reads back as (2, 0, 0).
            set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentTransform == null ? local : parentTransform.TransformPoint(local);
        }

        public void LookAt(Vector3 target)
        {
            rotation = Quaternion.LookRotation(target - position);
        }

        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
            {
                found = found?.children.FirstOrDefault(c => c != null && c.name == part);
            }
            return found;
        }

        public Transform FindChild(string path)
        {
            return Find(path);
        }

        internal override Component Clone()
        {
            Transform copy = (Transform)base.Clone();
            copy.parentTransform = null;
            copy.children = new List<Transform>();
            return copy;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }

    public class ExecuteInEditMode : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}
