// Plain stand-in for the Unity engine's object model (not Unity's code): objects and their lifetime,
// GameObjects, components, the transform hierarchy, message methods and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        internal virtual bool IsDestroyed { get { return destroyed; } }

        static bool IsNull(Object o)
        {
            return o is null || o.IsDestroyed;
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        /// <summary>
        /// Gives the bare name. Unity adds the type in parentheses.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        public static void Destroy(Object obj, float t = 0)
        {
            if (!IsNull(obj))
                Host.ScheduleDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
                obj.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }

        // A separate copy of a prefab: public fields copied, references inside the prefab pointed at the copy,
        // then Awake of the copy's components.
        public static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(original, null, map);
            copy.name += "(Clone)";
            foreach (var pair in map)
                CopyFields(pair.Key, pair.Value, map);
            GameObject.AwakeTree(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, true);
            copy.activeSelfField = original.activeSelfField;
            copy.transform.Attach(parent);
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var c in original.components)
            {
                if (!(c is Transform))
                    map[c] = copy.AddComponentRaw(c.GetType());
            }
            foreach (var child in original.transform.children)
                CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b)
                ((Behaviour)to).enabledField = b.enabledField;
            if (!(from is Component))
                return;
            // Every public instance field is copied, [NonSerialized] ones included, and no private
            // [SerializeField] field is. Unity copies exactly the serialized fields.
            foreach (var field in from.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
                field.SetValue(to, CopyValue(field.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is UnityEvent e)
                return e.Copy(target => (Object)CopyValue(target, map));
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                    copy.Add(CopyValue(item, map));
                return copy;
            }
            // Any other reference value is shared between original and copy. Unity gives the copy
            // its own instance of a serializable class.
            return value;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool asset;
        internal bool activeSelfField = true;

        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool clone)
        {
            this.name = name;
            asset = Resources.building && !clone;
            // Every object gets a RectTransform, as the UI objects of a canvas do.
            transform = (Transform)AddComponentRaw(typeof(RectTransform));
        }

        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get { return activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only runs Awake where it is still due. Unlike Unity, OnEnable and OnDisable are never
        /// called.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelfField == value)
                return;
            activeSelfField = value;
            AwakeTree(this);
        }

        // Awake for every component that has not had it yet, in a part of the hierarchy that is now active.
        internal static void AwakeTree(GameObject go)
        {
            if (go.asset)
                return;
            foreach (var c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                    return;
                if (c is MonoBehaviour mb && !mb.awoken && !mb.IsDestroyed)
                {
                    mb.awoken = true;
                    Host.Behaviours.Add(mb);
                    Host.Call(mb, "Awake");
                }
            }
            foreach (var child in go.transform.children.ToArray())
                AwakeTree(child.gameObject);
        }

        internal Component AddComponentRaw(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            var c = AddComponentRaw(typeof(T));
            AwakeTree(this);
            return (T)c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T t && !c.destroyed)
                    return t;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(result, includeInactive);
            return result.ToArray();
        }

        void Collect<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            foreach (var c in components)
            {
                if (c is T t && !c.destroyed)
                    result.Add(t);
            }
            foreach (var child in transform.children)
                child.gameObject.Collect(result, includeInactive);
        }

        // Calls the method of that name on each component that has one (how a host delivers collisions).
        public void SendMessage(string methodName, object value = null)
        {
            // Components are reached even when the object is inactive. Unity sends no messages to
            // inactive objects.
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.IsDestroyed)
                    Host.Call(mb, methodName, value);
            }
        }

        internal override void DestroyNow()
        {
            if (destroyed)
                return;
            foreach (var child in transform.children.ToArray())
                child.gameObject.DestroyNow();
            foreach (var c in components.ToArray())
                c.DestroyNow();
            destroyed = true;
            transform.Attach(null);
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectField;

        public GameObject gameObject { get { return gameObjectField; } internal set { gameObjectField = value; } }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        internal override bool IsDestroyed { get { return destroyed || gameObject.destroyed; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName, object value = null)
        {
            gameObject.SendMessage(methodName, value);
        }

        internal override void DestroyNow()
        {
            if (destroyed)
                return;
            if (this is MonoBehaviour mb && mb.awoken)
                Host.Call(mb, "OnDestroy");
            destroyed = true;
            gameObject.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        /// <summary>
        /// Only sets the flag. Unity also calls OnEnable or OnDisable.
        /// </summary>
        public bool enabled { get { return enabledField; } set { enabledField = value; } }

        public bool isActiveAndEnabled { get { return enabledField && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            co.Step();
            if (!co.done)
                Host.Coroutines.Add(co);
            return co;
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        float resumeTime;
        int resumeFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready
        {
            get { return Time.time >= resumeTime && Time.frameCount >= resumeFrame; }
        }

        internal void Step()
        {
            if (!routine.MoveNext())
            {
                done = true;
                return;
            }
            // WaitForSeconds waits scaled game time; anything else waits one frame.
            var wait = routine.Current as WaitForSeconds;
            // A yielded Coroutine or nested enumerator also resumes after one frame here. Unity
            // waits until it finishes.
            resumeTime = wait != null ? Time.time + wait.seconds : 0;
            resumeFrame = wait != null ? 0 : Time.frameCount + 1;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Transform : Component
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return parentField; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // Rotation stays out of the world-space math.
        public Vector3 position
        {
            get { return parentField == null ? localPosition : parentField.position + Vector3.Scale(parentField.lossyScale, localPosition); }
            set { localPosition = parentField == null ? value : Divide(value - parentField.position, parentField.lossyScale); }
        }

        public Vector3 lossyScale
        {
            get { return parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale); }
        }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            bool wasActive = gameObject.activeInHierarchy;
            var worldPosition = position;
            var worldScale = lossyScale;
            Attach(newParent);
            if (worldPositionStays)
            {
                position = worldPosition;
                localScale = newParent == null ? worldScale : Divide(worldScale, newParent.lossyScale);
            }
            if (!wasActive && gameObject.activeInHierarchy)
                GameObject.AwakeTree(gameObject);
        }

        internal void Attach(Transform newParent)
        {
            if (parentField != null)
                parentField.children.Remove(this);
            parentField = newParent;
            if (newParent != null)
                newParent.children.Add(this);
        }

        public void SetAsFirstSibling()
        {
            if (parentField != null)
            {
                parentField.children.Remove(this);
                parentField.children.Insert(0, this);
            }
        }

        public void SetAsLastSibling()
        {
            if (parentField != null)
            {
                parentField.children.Remove(this);
                parentField.children.Add(this);
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
