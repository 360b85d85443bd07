// Plain stand-in for the Unity engine: the object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform), Instantiate and Destroy. Lifecycle calls live in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>Marks engine-internal fields that Instantiate must not copy.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class NoCopyAttribute : Attribute
    {
    }

    public class Object
    {
        [NoCopy] string objectName = "";
        [NoCopy] internal bool destroyed;
        [NoCopy] internal bool destroyPending;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return objectName;
        }

        internal virtual void SetName(string value)
        {
            objectName = value;
        }

        // Unity: a destroyed object, or a component never attached to a GameObject, compares equal to null.
        internal virtual bool IsAlive()
        {
            return !destroyed;
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || !o.IsAlive();
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
                return an && bn;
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
            if (other != null && !(other is Object))
                return false;
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Unity prints the type's full name here, as in "(UnityEngine.GameObject)", while this
            // stub uses the short name.
            return name + " (" + GetType().Name + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Cloner.Clone(original, parent, worldPositionStays);
        }

        /// <summary>Takes effect at the end of the frame (Host.RunFrame).</summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj) || obj.destroyPending)
                return;
            // Unity does destroy assets such as textures, sprites and clips, which then compare
            // equal to null; here they stay alive.
            if (!(obj is GameObject) && !(obj is Component))
                return; // textures, sprites, clips: nothing to free here
            obj.destroyPending = true;
            Host.pendingDestroy.Add(obj);
        }
    }

    public sealed class GameObject : Object
    {
        [NoCopy] internal readonly List<Component> components = new List<Component>();
        [NoCopy] internal bool activeSelfValue = true;
        [NoCopy] internal bool prefab;   // Host.MarkPrefab: kept outside the scene
        [NoCopy] internal bool building; // a copy under construction in Instantiate
        [NoCopy] RectTransform rectTransform;

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool building)
        {
            this.name = name;
            this.building = building;
            // Every object gets a RectTransform, whereas Unity gives a new GameObject a plain
            // Transform and uses RectTransform only for UI objects.
            rectTransform = new RectTransform();
            rectTransform.go = this;
            components.Add(rectTransform);
            if (!building)
                Host.roots.Add(this);
        }

        public Transform transform
        {
            get { return rectTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelfValue)
                    return false;
                Transform p = rectTransform.parentRef;
                return p == null || p.go.activeInHierarchy;
            }
        }

        internal GameObject Root
        {
            get
            {
                Transform t = rectTransform;
                while (t.parentRef != null)
                    t = t.parentRef;
                return t.go;
            }
        }

        internal bool InScene
        {
            get
            {
                GameObject r = Root;
                return !r.prefab && !r.building && !r.destroyed;
            }
        }

        internal bool Live
        {
            get { return !destroyed && activeInHierarchy && InScene; }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
                return;
            activeSelfValue = value;
            Host.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
                return rectTransform;
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Host.RefreshOne(c);
            return c;
        }

        internal Component Find(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)Find(typeof(T));
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (!c.destroyed && c is T)
                    list.Add((T)(object)c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)FindInChildren(typeof(T), true);
        }

        Component FindInChildren(Type type, bool self)
        {
            // The object searched first is checked even when it is inactive. Unity finds
            // components only on active GameObjects, so on an inactive object it returns null.
            if (!self && !activeSelfValue)
                return null;
            Component c = Find(type);
            if (c != null)
                return c;
            foreach (Transform child in rectTransform.children)
            {
                c = child.go.FindInChildren(type, false);
                if (c != null)
                    return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive, true);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive, bool self)
        {
            // The starting object's own components are likewise included even when it is inactive
            // and includeInactive is false, unlike Unity.
            if (!self && !includeInactive && !activeSelfValue)
                return;
            list.AddRange(GetComponents<T>());
            foreach (Transform child in rectTransform.children)
                child.go.CollectInChildren(list, includeInactive, false);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = rectTransform; t != null; t = t.parentRef)
            {
                Component c = t.go.Find(typeof(T));
                if (c != null)
                    return (T)(object)c;
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        [NoCopy] internal GameObject go;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go == null ? null : go.transform; }
        }

        internal override string GetName()
        {
            return go == null ? base.GetName() : go.name;
        }

        internal override void SetName(string value)
        {
            if (go == null)
                base.SetName(value);
            else
                go.name = value;
        }

        internal override bool IsAlive()
        {
            return !destroyed && !ReferenceEquals(go, null);
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return go.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        [NoCopy] internal bool awoken;
        [NoCopy] internal bool started;
        [NoCopy] internal bool enabledCalled;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                    return;
                enabledValue = value;
                Host.RefreshOne(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledValue && go != null && go.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public MonoBehaviour()
        {
        }

        /// <summary>Runs up to the first yield at once; returns null (with an error logged) on an inactive object, as Unity does.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Host.StartRoutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Host.StopRoutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            Host.AddInvoke(this, methodName, time);
        }

        public void CancelInvoke()
        {
            Host.CancelInvokes(this);
        }
    }

    public class Transform : Component, IEnumerable
    {
        [NoCopy] internal Transform parentRef;
        [NoCopy] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get { return parentRef; }
            set { SetParent(value); }
        }

        /// <summary>
        /// Parents' rotation and scale are ignored: world position is the plain sum of local
        /// positions, whereas Unity transforms it through each parent's rotation and scale.
        /// </summary>
        public Vector3 position
        {
            get { return parentRef == null ? localPosition : parentRef.position + localPosition; }
            set { localPosition = parentRef == null ? value : value - parentRef.position; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>A snapshot, so destroying or moving children during the loop is fine.</summary>
        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, null) || p.destroyed)
                p = null;
            Transform old = parentRef;
            if (ReferenceEquals(old, p))
                return;
            Vector3 world = position;
            Attach(p);
            if (worldPositionStays)
                position = world;
            Host.Refresh(go);
            if (old != null)
                Host.ChildrenChanged(old);
            if (p != null)
                Host.ChildrenChanged(p);
        }

        internal void Attach(Transform p)
        {
            if (parentRef != null)
                parentRef.children.Remove(this);
            else
                Host.roots.Remove(go);
            parentRef = p;
            if (p != null)
                p.children.Add(this);
            else if (!go.building)
                Host.roots.Add(go);
        }

        public int GetSiblingIndex()
        {
            if (parentRef != null)
                return parentRef.children.IndexOf(this);
            return Math.Max(0, Host.roots.IndexOf(go));
        }

        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place, whereas Unity would reorder it among the scene's root
            // objects.
            if (parentRef == null)
                return;
            List<Transform> list = parentRef.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
            Host.ChildrenChanged(parentRef);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        /// <summary>
        /// Adds the angles to the stored Euler angles, whereas Unity composes the rotation with the
        /// current one, so results differ once rotations about more than one axis mix.
        /// </summary>
        public void Rotate(float x, float y, float z)
        {
            localEulerAngles = localEulerAngles + new Vector3(x, y, z);
        }
    }

    /// <summary>
    /// Every GameObject's transform. anchoredPosition is localPosition's x and y; rect and the offsets
    /// follow from the anchors, the parent's rect and sizeDelta as in Unity, with the pivot at the centre.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                RectTransform p = parentRef as RectTransform;
                if (p != null)
                {
                    Rect pr = p.rect;
                    size.x += pr.width * (anchorMax.x - anchorMin.x);
                    size.y += pr.height * (anchorMax.y - anchorMin.y);
                }
                return new Rect(-size.x / 2, -size.y / 2, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - sizeDelta * 0.5f; }
            set
            {
                Vector2 d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += d * 0.5f;
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + sizeDelta * 0.5f; }
            set
            {
                Vector2 d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += d * 0.5f;
            }
        }

        /// <summary>Bottom-left, top-left, top-right, bottom-right, from position and rect.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            Vector3 p = position;
            fourCornersArray[0] = new Vector3(p.x + r.x, p.y + r.y, p.z);
            fourCornersArray[1] = new Vector3(p.x + r.x, p.y + r.y + r.height, p.z);
            fourCornersArray[2] = new Vector3(p.x + r.x + r.width, p.y + r.y + r.height, p.z);
            fourCornersArray[3] = new Vector3(p.x + r.x + r.width, p.y + r.y, p.z);
        }
    }

    /// <summary>Instantiate: deep copy of a GameObject tree with remapped internal references.</summary>
    static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(original, null))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            if (src == null && original is Component)
                src = ((Component)original).gameObject;
            // Any other Object, such as a texture, throws here, whereas Unity's Instantiate copies
            // any Object.
            if (src == null)
                throw new NotSupportedException("Instantiate of " + original.GetType().Name);

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> sources = new List<Component>();
            GameObject copy = CopyStructure(src, null, map, sources);
            copy.name = src.name + "(Clone)";
            foreach (Component s in sources)
                CopyFields(s, (Component)map[s], map);

            Transform t = copy.transform;
            Vector3 world = src.transform.position;
            copy.building = false;
            if (parent != null && !parent.destroyed)
            {
                t.Attach(parent);
                if (worldPositionStays)
                    t.position = world;
            }
            else
            {
                Host.roots.Add(copy);
                t.position = world;
            }
            Host.Refresh(copy);
            if (parent != null && !parent.destroyed)
                Host.ChildrenChanged(parent);
            return (Object)map[original];
        }

        static GameObject CopyStructure(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> sources)
        {
            GameObject dst = new GameObject(src.name, true);
            dst.activeSelfValue = src.activeSelfValue;
            map[src] = dst;
            map[src.transform] = dst.transform;
            sources.Add(src.transform);
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = dst;
                dst.components.Add(n);
                map[c] = n;
                sources.Add(c);
            }
            if (parent != null)
            {
                dst.building = false;
                dst.transform.parentRef = parent;
                parent.children.Add(dst.transform);
            }
            foreach (Transform child in src.transform.children)
                CopyStructure(child.gameObject, dst.transform, map, sources);
            return dst;
        }

        static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] result;
            if (fieldCache.TryGetValue(type, out result))
                return result;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NoCopyAttribute), false))
                        list.Add(f);
            result = list.ToArray();
            fieldCache[type] = result;
            return result;
        }

        /// <summary>
        /// Every field without NoCopy is copied, private and NonSerialized ones included; Unity's
        /// Instantiate copies only serialized fields, so the others keep what the copy's
        /// constructor and initializers give them.
        /// </summary>
        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
                f.SetValue(dst, Remap(f.GetValue(src), map));
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null)
                return null;
            object mapped;
            if (value is Object)
                return map.TryGetValue(value, out mapped) ? mapped : value;
            UnityEventBase ev = value as UnityEventBase;
            if (ev != null)
                return ev.CopyFor(map);
            Array array = value as Array;
            if (array != null && array.Rank == 1)
            {
                Type et = array.GetType().GetElementType();
                if (et.IsValueType)
                    return array.Clone();
                Array na = Array.CreateInstance(et, array.Length);
                for (int i = 0; i < array.Length; i++)
                    na.SetValue(Remap(array.GetValue(i), map), i);
                return na;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)value;
                IList nl = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                    nl.Add(Remap(item, map));
                return nl;
            }
            // Other reference values, such as plain class instances or dictionaries, end up shared
            // between the original and the copy, whereas Unity gives the copy its own instance of
            // a serializable class.
            return value;
        }
    }
}
