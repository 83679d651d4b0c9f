// Stand-in for the Unity engine (not Unity's code): objects, components, transforms, Instantiate
// and Destroy, with only the members the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool _destroyed;

        public virtual string name { get => _name; set => _name = value; }

        // A destroyed object equals null, as in Unity.
        static bool IsNull(Object o) => o is null || o._destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        /// <summary>
        /// Gives the name alone; Unity's ToString adds the type in brackets after it.
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            var copy = Copier.Copy(source, parent);
            return original is GameObject ? copy as T : copy.GetComponent(original.GetType()) as T;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var copy = Instantiate(original, parent);
            var t = (copy as GameObject)?.transform ?? (copy as Component).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        /// <summary>Deferred to the end of the frame, children included.</summary>
        public static void Destroy(Object obj)
        {
            // A component passed here is left in place, unlike Unity, which removes a component
            // passed to Destroy.
            if (obj is GameObject go) Engine.DestroyLater(go);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new();
        internal readonly List<IDisposable> _disposeOnDestroy = new();
        internal bool _activeSelf = true;
        internal bool _asset;

        public string tag = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)AddComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (var t in components.Where(t => t != typeof(RectTransform))) AddComponent(t);
            Engine.Register(this);
        }

        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>In the scene: not a prefab asset, nor under one, and not destroyed.</summary>
        internal bool InScene => !_destroyed && (transform.parent == null ? !_asset : transform.parent.gameObject.InScene);

        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            _activeSelf = value;
            if (value && Engine.Started && InScene && activeInHierarchy) Engine.AwakeTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            _components.Add(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => _components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => _components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Descendants(includeInactive).SelectMany(g => g._components.OfType<T>()).ToArray();

        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform._children.ToList())
            foreach (var g in child.gameObject.Descendants(includeInactive))
                yield return g;
        }

        /// <summary>By name, or by path from the root ("Canvas/Header"); active objects only.</summary>
        public static GameObject Find(string name) =>
            Engine.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && (g.name == name || g.Path == name));

        internal string Path => transform.parent == null ? name : transform.parent.gameObject.Path + "/" + name;

        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            foreach (var c in _components.ToList()) Engine.Call(c, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool _awoken, _started;

        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: changing it calls no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        /// <summary>Calls the method of that name after the given game seconds.</summary>
        public void Invoke(string methodName, float time) =>
            Engine.After(time, () => { if (this) Engine.Call(this, methodName, null); });
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T { name = typeof(T).Name };
    }

    public sealed class Coroutine { }

    public sealed class WaitForEndOfFrame { }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value); }
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];

        /// <summary>
        /// Keeps the local position, rotation and scale, so the world position moves with the new
        /// parent; Unity's SetParent and parent setter keep the world position instead.
        /// </summary>
        public void SetParent(Transform p)
        {
            _parent?._children.Remove(this);
            _parent = p;
            p?._children.Add(this);
        }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(rotation) * (p - position);
            var s = lossyScale;
            return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new(0.5f, 0.5f);
        public Vector2 anchorMax = new(0.5f, 0.5f);

        /// <summary>The stand-in lays the pivot on the anchors, so this is the local position.</summary>
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The types are not kept, so AddComponent adds no required components here, unlike Unity,
        /// which adds them.
        /// </summary>
        public RequireComponent(params Type[] types) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
    }

    /// <summary>
    /// Instantiate's copy: a new object tree with fresh components whose serialized fields (public
    /// or [SerializeField]) take the original's values; references inside the tree point into the
    /// copy, and a reactive property is copied by value, as Unity serializes it.
    /// </summary>
    static class Copier
    {
        public static GameObject Copy(GameObject source, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var root = Engine.Quietly(() => CopyTree(source, parent, map));
            root.name = source.name + "(Clone)";
            foreach (var (from, to) in map)
                if (from is Component fc && !(from is Transform)) CopyFields(fc, (Component)to, map);
            if (Engine.Started && root.InScene && root.activeInHierarchy) Engine.AwakeTree(root);
            return root;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.tag = source.tag;
            go._activeSelf = source._activeSelf;
            go.transform.SetParent(parent);
            var (st, t) = (source.transform, go.transform);
            (t.localPosition, t.localRotation, t.localScale) = (st.localPosition, st.localRotation, st.localScale);
            if (st is RectTransform sr && t is RectTransform r) (r.anchorMin, r.anchorMax) = (sr.anchorMin, sr.anchorMax);
            map[source] = go;
            map[st] = t;
            foreach (var c in source._components.Where(c => !(c is Transform)))
                map[c] = go.AddComponent(c.GetType());
            foreach (var child in st._children) CopyTree(child.gameObject, t, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                var v = f.GetValue(from);
                switch (v)
                {
                    case Object o: f.SetValue(to, map.TryGetValue(o, out var mine) ? mine : o); break;
                    case ISerializedByValue p: f.SetValue(to, p.CloneValue()); break;
                    // An array is not a generic type, so an array field is not copied here, unlike
                    // Unity, which copies serialized arrays.
                    case IList list when f.FieldType.IsGenericType:
                        var copy = (IList)Activator.CreateInstance(f.FieldType);
                        foreach (var item in list) copy.Add(item is Object io && map.TryGetValue(io, out var m) ? m : item);
                        f.SetValue(to, copy);
                        break;
                    case null: case string: case ValueType: if (!f.IsInitOnly) f.SetValue(to, v); break;
                }
            }
        }
    }

    /// <summary>A value that Instantiate copies by value rather than sharing.</summary>
    public interface ISerializedByValue
    {
        object CloneValue();
    }
}
