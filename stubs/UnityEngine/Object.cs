// Stand-in for the Unity engine (not Unity itself): objects, game objects, components and behaviours,
// with Unity's object lifetime, only as far as the game's scripts use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        internal virtual bool Alive { get { return !destroyed; } }

        // A destroyed object equals null and is false, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.Alive, bNull = b is null || !b.Alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o is null) && o.Alive; }
        public override bool Equals(object other) { return base.Equals(other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object obj)
        {
            if (obj) Engine.destroyQueue.Add(obj);
        }
        public static void DestroyObject(Object obj) { Destroy(obj); }

        /// <summary>
        /// Only a GameObject can be passed in this stub; anything else makes the as-cast null and
        /// Clone throws. Unity's Instantiate also copies components and other objects.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)(Object)(original as GameObject).Clone();
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene = true;
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && inScene && Alive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
            Engine.Wake(this);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed) return t;
            }
            return null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            return components.OfType<T>().Where(c => !c.destroyed).ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            Engine.Wake(this);
            return c;
        }

        // Instantiate: an active scene copy with copies of the components.
        internal GameObject Clone()
        {
            GameObject copy = new GameObject(name + "(Clone)") { tag = tag, active = active };
            copy.transform.position = transform.position;
            copy.transform.rotation = transform.rotation;
            // Child objects are not copied here, and each copied component keeps its references to
            // the original's objects. Unity's Instantiate copies the whole hierarchy and points
            // references inside it at the copies.
            foreach (Component c in components)
            {
                if (!(c is Transform)) copy.components.Add(c.Clone(copy));
            }
            Engine.Wake(copy);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        internal override bool Alive { get { return !destroyed && gameObject.Alive; } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }

        internal virtual Component Clone(GameObject owner)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = owner;
            return c;
        }
    }

    public sealed class Transform : Component
    {
        private Vector3 local;
        internal readonly List<Transform> children = new List<Transform>();
        public Quaternion rotation = Quaternion.identity;

        public Transform parent { get; private set; }
        public int childCount { get { return children.Count; } }
        public Vector3 localPosition { get { return local; } set { local = value; } }
        /// <summary>
        /// World position here is the parent's position plus the local offset, ignoring the
        /// parent's rotation and scale, and rotation is a plain world field. In Unity both follow
        /// the parent's rotation and scale.
        /// </summary>
        public Vector3 position
        {
            get { return parent == null ? local : parent.position + local; }
            set { local = parent == null ? value : value - parent.position; }
        }

        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            if (parent != null) parent.children.Remove(this);
            parent = newParent;
            if (newParent != null) newParent.children.Add(this);
            position = world;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken, started;
        internal List<Routine> routines = new List<Routine>();

        public void StartCoroutine(IEnumerator routine)
        {
            Routine r = new Routine(routine);
            routines.Add(r);
            r.Step(this);
        }

        // From inside a coroutine the current step still runs to its next yield.
        public void StopAllCoroutines()
        {
            foreach (Routine r in routines) r.stopped = true;
            routines.Clear();
        }

        /// <summary>
        /// Does nothing in this stub. Unity cancels every pending Invoke on this behaviour.
        /// </summary>
        public void CancelInvoke() { }

        internal override Component Clone(GameObject owner)
        {
            MonoBehaviour b = (MonoBehaviour)base.Clone(owner);
            b.awoken = b.started = false;
            b.routines = new List<Routine>();
            return b;
        }

        // Calls a Unity message (Awake, Update, OnTriggerEnter...) if the script declares it.
        internal void Call(string message, params object[] args)
        {
            Type type = GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                messages[(type, message)] = method;
            }
            try
            {
                method?.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    internal class Routine
    {
        private readonly IEnumerator body;
        internal bool stopped;
        private object wait;
        private float until;
        private int frame;

        internal Routine(IEnumerator body) { this.body = body; }

        internal void Step(MonoBehaviour owner)
        {
            bool more;
            try
            {
                more = body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || stopped)
            {
                owner.routines.Remove(this);
                return;
            }
            wait = body.Current;
            frame = Time.frameCount;
            if (wait is WaitForSeconds w) until = Time.time + w.seconds;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (wait is WaitForSeconds) return Time.time >= until;
            if (wait is AsyncOperation op) return op.isDone;
            return Time.frameCount > frame;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public class AsyncOperation
    {
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }
}
