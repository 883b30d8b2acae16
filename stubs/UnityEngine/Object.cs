// Stand-in for the Unity engine's object model (UnityEngine): objects, game objects, components,
// behaviours with their messages and coroutines, and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";
        public virtual string name { get { return objectName; } set { objectName = value; } }

        // As in Unity, a destroyed object compares equal to null and is false as a bool.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object o) { Destroy(o, 0); }
        public static void Destroy(Object o, float t) { if (o != null) Engine.destroyQueue.Add(Tuple.Create(o, Time.time + t)); }

        /// <summary>
        /// Only a GameObject can be copied here, and passing a component makes the cast throw;
        /// Unity also accepts a component, copies its whole game object and returns the matching
        /// component of the copy.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object { return (T)(Object)Engine.Clone((GameObject)(Object)original, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = Engine.Clone((GameObject)original, go => { go.transform.localPosition = position; go.transform.localRotation = rotation; });
            return clone;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.ActiveObjects().SelectMany(g => g.components).OfType<T>().ToArray(); }
        public static Object FindObjectOfType(Type type)
        {
            return Engine.ActiveObjects().SelectMany(g => g.components).FirstOrDefault(c => type.IsInstanceOfType(c));
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        /// <summary>
        /// The tag is set to any string without a check, unlike Unity, which throws when the tag is
        /// not defined in its tag list.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.roots.Add(this);
            foreach (Type t in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        internal bool inScene { get { Transform t = transform; while (t.parent != null) t = t.parent; return Engine.roots.Contains(t.gameObject); } }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (!Engine.loading && inScene && activeInHierarchy && c is Behaviour) Engine.WakeComponent((Behaviour)c);
            return c;
        }
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }

        public void SetActive(bool value)
        {
            if (value == active) return;
            bool was = activeInHierarchy;
            active = value;
            if (Engine.loading || !inScene) return;
            if (!was && activeInHierarchy) Engine.Wake(this);
            else if (was && !activeInHierarchy) Engine.Sleep(this);
        }

        public void SendMessage(string methodName)
        {
            bool found = false;
            foreach (Component c in components.ToArray()) found |= Engine.Call(c, methodName);
            if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// The name is matched exactly, so a name holding '/' finds nothing unless an object is
        /// called that, unlike Unity, which reads such a name as a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name) { return Engine.ActiveObjects().FirstOrDefault(g => g.name == name); }
        /// <summary>
        /// A tag that no object carries gives null here, unlike Unity, which throws when the tag
        /// itself is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { return Engine.ActiveObjects().FirstOrDefault(g => g.tag == tag); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.ActiveObjects().Where(g => g.tag == tag).ToArray(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
    }

    public class Behaviour : Component
    {
        internal bool awoken, started;
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (value == isEnabled) return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy) Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return isEnabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal string method;
        internal float resumeAt;
        internal int frame;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.Method(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            Coroutine c = StartCoroutine((IEnumerator)m.Invoke(this, null));
            if (c != null) c.method = methodName;
            return c;
        }

        /// <summary>Stops every coroutine of this behaviour started under that method name.</summary>
        public void StopCoroutine(string methodName) { coroutines.RemoveAll(c => c.method == methodName); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { routine = routine };
            coroutines.Add(c);
            Engine.Advance(this, c);
            return c;
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return parentTransform; } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (parentTransform != null) parentTransform.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            parentTransform = p;
            if (p != null) p.children.Add(this);
            else Engine.roots.Add(gameObject);
            if (worldPositionStays) { position = pos; rotation = rot; }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }
        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
        public void Rotate(Vector3 euler) { Rotate(euler.x, euler.y, euler.z); }
        public void Translate(Vector3 translation) { position += TransformDirection(translation); }
        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d);
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// Only direct children are searched, by exact name, unlike Unity, which also takes a path
        /// such as "a/b" to reach deeper descendants.
        /// </summary>
        public Transform Find(string name) { return children.FirstOrDefault(c => c.name == name); }
        public Transform FindChild(string name) { return Find(name); }
    }

    public class RectTransform : Transform { }
}
