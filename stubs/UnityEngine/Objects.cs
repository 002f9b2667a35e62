// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform): the members the game's scripts call, with the life cycle that EngineHost drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && !Alive(this);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Only GameObjects can be copied: any other original fails this cast. Unity can also
            // instantiate a component, by copying its GameObject. The copy keeps the source name,
            // without the "(Clone)" suffix that Unity adds.
            var copy = Copy((GameObject)(Object)original, parent);
            if (!EngineHost.loading && copy.activeInHierarchy) EngineHost.Activate(copy);
            return (T)(Object)copy;
        }

        static GameObject Copy(GameObject source, Transform parent)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.isStatic = source.isStatic;
            copy.active = source.activeSelf;
            copy.transform.CopyFrom(source.transform);
            if (parent != null) copy.transform.Attach(parent);
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                // Clones are memberwise, so any field that points at an object inside the copied
                // hierarchy still points at the original object. Unity remaps such references to
                // the copies.
                var clone = component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (var child in source.transform.children.ToList()) Copy(child.gameObject, copy.transform);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal bool active = true;
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;
        public bool isStatic;
        public Transform transform { get; private set; }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // The types in components only choose between Transform and RectTransform. No other
            // component is added, whereas Unity would add them.
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            EngineHost.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (EngineHost.loading || was == activeInHierarchy) return;
            if (value) EngineHost.Activate(this);
            else EngineHost.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (!EngineHost.loading && activeInHierarchy && component is MonoBehaviour b) EngineHost.Wake(b);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public bool CompareTag(string t) => tag == t;

        /// <summary>
        /// Only a whole name matches. Unity's Find also accepts a path with slashes.
        /// </summary>
        public static GameObject Find(string name) => EngineHost.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// A tag that is not defined just gives an empty array here, while Unity throws for it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => EngineHost.Live().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string t) => gameObject.tag == t;

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            void Walk(Transform t)
            {
                if (!t.gameObject.activeInHierarchy) return;
                found.AddRange(t.gameObject.components.OfType<T>());
                foreach (var child in t.children) Walk(child);
            }
            Walk(transform);
            return found.ToArray();
        }

        internal virtual Component Clone()
        {
            var clone = (Component)MemberwiseClone();
            clone.destroyed = false;
            return clone;
        }
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (this is MonoBehaviour b) EngineHost.EnabledChanged(b);
            }
        }
    }

    public class Coroutine { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnableCalled;

        internal override Component Clone()
        {
            var clone = (MonoBehaviour)base.Clone();
            clone.awoken = clone.started = clone.onEnableCalled = false;
            return clone;
        }

        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => EngineHost.invokes.RemoveAll(i => i.owner == this);
        public void CancelInvoke(string methodName) => EngineHost.invokes.RemoveAll(i => i.owner == this && i.method == methodName);

        public Coroutine StartCoroutine(string methodName) => EngineHost.StartRoutine(this, methodName, (IEnumerator)EngineHost.Call(this, methodName, null));
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartRoutine(this, null, routine);
        public void StopCoroutine(string methodName) => EngineHost.routines.ForEach(r => { if (r.owner == this && r.name == methodName) r.done = true; });
        public void StopAllCoroutines() => EngineHost.routines.ForEach(r => { if (r.owner == this) r.done = true; });
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 rotation;
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        internal float rawRotation { get => rotation.z; set => rotation.z = value; }
        /// <summary>The sum of the z rotations up the chain.</summary>
        float WorldZ => rotation.z + (parentTransform?.WorldZ ?? 0);
        static float Wrap(float angle) => ((angle % 360) + 360) % 360;
        public Vector3 localEulerAngles { get => new Vector3(Wrap(rotation.x), Wrap(rotation.y), Wrap(rotation.z)); set => rotation = value; }
        // Parent rotation and scale are not applied: world rotation is the local one.
        public Vector3 eulerAngles { get => localEulerAngles; set => localEulerAngles = value; }

        // World position: the parent's plus localPosition turned by the parent's world z rotation.
        public Vector3 position
        {
            // Only the parent's z rotation is applied. Parent scale and x and y rotations are left
            // out, unlike Unity.
            get => parentTransform == null ? localPosition : parentTransform.position + Turn(localPosition, parentTransform.WorldZ);
            set => localPosition = parentTransform == null ? value : Turn(value - parentTransform.position, -parentTransform.WorldZ);
        }

        static Vector3 Turn(Vector3 v, float degrees)
        {
            float sin = Mathf.Sin(degrees * Mathf.Deg2Rad), cos = Mathf.Cos(degrees * Mathf.Deg2Rad);
            return new Vector3(cos * v.x - sin * v.y, sin * v.x + cos * v.y, v.z);
        }

        public Transform parent { get => parentTransform; set => SetParent(value); }

        public void SetParent(Transform newParent)
        {
            var world = position;
            Attach(newParent);
            position = world;
        }

        internal void Attach(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        internal void CopyFrom(Transform source)
        {
            localPosition = source.localPosition;
            localScale = source.localScale;
            rotation = source.rotation;
            if (this is RectTransform rect) rect.sizeDelta = ((RectTransform)source).sizeDelta;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only direct children are searched, by exact name. Unity's Find also follows a path with
        /// slashes.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);
        public Transform FindChild(string n) => Find(n);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class MultilineAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    /// <summary>
    /// The type is ignored, so AddComponent does not add the required components as Unity does.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
