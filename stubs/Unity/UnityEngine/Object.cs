// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Transform, Behaviour, MonoBehaviour): only the members the game calls. The scene is the set of
// live GameObjects; EngineHost runs the frames. See DESIGN.md, "Engine rules".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public string name
        {
            get { var c = this as Component; return c != null ? c.gameObject.objectName : objectName; }
            set { var c = this as Component; if (c != null) c.gameObject.objectName = value; else objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && this == null; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        /// <summary>Copies the original's tree into the scene; see EngineHost.Copy.</summary>
        public static Object Instantiate(Object original)
        {
            var go = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = EngineHost.Copy(go, null, map);
            copy.name = go.name + "(Clone)";
            EngineHost.CopyFields(map);
            EngineHost.AwakeTree(copy);
            return map[original];
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) { EngineHost.destroyQueue.Add(obj); }

        public static T FindObjectOfType<T>() where T : Object
        {
            return EngineHost.sceneObjects.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components).OfType<T>().FirstOrDefault();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab;
        private bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            EngineHost.sceneObjects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !prefab && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal void SetActiveQuietly(bool value) { active = value; }

        public void SetActive(bool value)
        {
            active = value;
            if (value) EngineHost.AwakeTree(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            Attach(c);
            if (activeInHierarchy && !EngineHost.loading) EngineHost.Awake(c);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return transform.Tree().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components).OfType<T>().ToArray();
        }

        /// <summary>Finds an active scene object by name, or by a path whose last parts are names.</summary>
        public static GameObject Find(string path)
        {
            var parts = path.Split('/');
            return EngineHost.sceneObjects.FirstOrDefault(go => go.activeInHierarchy && Matches(go.transform, parts, parts.Length - 1));
        }

        private static bool Matches(Transform t, string[] parts, int i)
        {
            if (t == null || t.name != parts[i]) return false;
            return i == 0 || Matches(t.parent, parts, i - 1);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    /// <summary>Local position, z rotation and scale; world values compose them with the parents'.</summary>
    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        private float angle;

        public Transform parent
        {
            get { return parentTransform; }
            // Changing the parent here keeps localPosition, localScale and the z angle as they
            // are, so the world position can move. Unity's parent setter instead keeps the world
            // position, rotation and scale.
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>Finds a child by name or path, active or not.</summary>
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }

        public Transform FindChild(string path) { return Find(path); }

        internal IEnumerable<Transform> Tree() { return new[] { this }.Concat(children.ToList().SelectMany(c => c.Tree())); }

        /// <summary>
        /// Only rotation about z exists in this stub. The setter drops x and y, which Unity keeps,
        /// and the getter returns z in the range 0 to 360, so setting -90 reads back as 270.
        /// </summary>
        public Vector3 localEulerAngles
        {
            get { return new Vector3(0, 0, Normal(angle)); }
            set { angle = value.z; }
        }

        public Vector3 eulerAngles { get { return new Vector3(0, 0, Normal(angle + (parent == null ? 0 : parent.eulerAngles.z))); } }

        public Vector3 lossyScale { get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            var r = Rotate(Vector3.Scale(p, localScale), angle) + localPosition;
            return parent == null ? r : parent.TransformPoint(r);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parent != null) p = parent.InverseTransformPoint(p);
            var r = Rotate(p - localPosition, -angle);
            return new Vector3(Div(r.x, localScale.x), Div(r.y, localScale.y), Div(r.z, localScale.z));
        }

        private static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        private static float Normal(float a) { return ((a % 360) + 360) % 360; }

        private static Vector3 Rotate(Vector3 v, float degrees)
        {
            var d = Normal(degrees);
            if (d == 0) return v;
            var r = d * Math.PI / 180;
            float cos = (float)Math.Round(Math.Cos(r), 6), sin = (float)Math.Round(Math.Sin(r), 6);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field here, so changing it calls neither OnEnable nor OnDisable. Unity's
        /// enabled property calls them on an active object.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time)
        {
            EngineHost.invokes.Add(new EngineHost.Timed { owner = this, method = methodName, due = Time.time + time });
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var timed = new EngineHost.Timed { owner = this, routine = routine };
            if (EngineHost.Step(timed)) EngineHost.coroutines.Add(timed);
            return new Coroutine();
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public sealed class Coroutine { }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
