// Stand-in for the Unity engine's player loop. This is the one class the player (stubs/Player)
// drives: it loads a scene through the player's scene builder, keeps prefabs out of the scene,
// and runs a frame with a time step and an input state (mouse position and buttons, keys):
// Start, Update, Invoke, coroutines, tweens, then Destroy and LoadLevel at the frame's end. An
// exception from any of these calls is logged as LogType.Exception and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal class Timed
        {
            public MonoBehaviour owner;
            public string method;
            public IEnumerator routine;
            public float due;
        }

        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Timed> invokes = new List<Timed>();
        internal static readonly List<Timed> coroutines = new List<Timed>();
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        internal static bool loading;
        internal static string levelToLoad;

        /// <summary>Builds the named scene's objects and registers its prefabs; set by the player.</summary>
        public static Action<string> SceneBuilder;

        /// <summary>Where Debug.Log and print go; standard output unless the player sets it.</summary>
        public static Action<string> Output = Console.WriteLine;

        public static bool QuitRequested { get; set; }

        /// <summary>The live scene objects, active or not, in the order they were made.</summary>
        public static IEnumerable<GameObject> SceneObjects { get { return sceneObjects.ToList(); } }

        /// <summary>Takes a built tree out of the scene and keeps it for Resources.Load under a name.</summary>
        public static void RegisterPrefab(string name, GameObject root)
        {
            foreach (var t in root.transform.Tree())
            {
                t.gameObject.prefab = true;
                sceneObjects.Remove(t.gameObject);
            }
            prefabs[name] = root;
        }

        /// <summary>Destroys every scene object, as the player does when it quits.</summary>
        public static void UnloadScene()
        {
            foreach (var go in sceneObjects.ToList()) DestroyNow(go);
        }

        /// <summary>Unloads every scene object, builds the named scene, then runs its Awake calls.</summary>
        public static void LoadScene(string name)
        {
            UnloadScene();
            invokes.Clear();
            coroutines.Clear();
            prefabs.Clear();
            DG.Tweening.DOTween.tweens.Clear();
            Application.loadedLevelName = name;
            loading = true;
            try { SceneBuilder(name); }
            finally { loading = false; }
            foreach (var go in sceneObjects.Where(go => go.transform.parent == null).ToList()) AwakeTree(go);
        }

        public static void RunFrame(float deltaTime, Vector3 mousePosition, bool leftButton, bool rightButton, params KeyCode[] keys)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.Set(mousePosition, leftButton, rightButton, keys);

            var behaviours = Behaviours().ToList();
            foreach (var b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in behaviours.Where(Runs)) Call(b, "Update");

            foreach (var timed in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(timed);
                if (timed.owner != null) Call(timed.owner, timed.method);
            }
            foreach (var timed in coroutines.ToList())
            {
                if (timed.owner == null || !timed.owner.gameObject.activeInHierarchy) coroutines.Remove(timed);
                else if (timed.due <= Time.time && !Step(timed)) coroutines.Remove(timed);
            }
            Guard(() => DG.Tweening.DOTween.Tick(deltaTime));

            foreach (var obj in destroyQueue.ToList()) DestroyNow(obj);
            destroyQueue.Clear();
            if (levelToLoad != null)
            {
                var level = levelToLoad;
                levelToLoad = null;
                LoadScene(level);
            }
        }

        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            return sceneObjects.ToList().Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>().Where(b => b.enabled).ToList());
        }

        private static bool Runs(MonoBehaviour b) { return b != null && b.enabled && b.gameObject.activeInHierarchy; }

        /// <summary>Runs a coroutine to its next yield; false when it has ended.</summary>
        internal static bool Step(Timed timed)
        {
            bool more = false;
            Guard(() => more = timed.routine.MoveNext());
            var wait = more ? timed.routine.Current as WaitForSeconds : null;
            // Only a WaitForSeconds delays the routine here: any other yielded value, a nested
            // IEnumerator included, resumes it on the next frame, while Unity runs a yielded
            // nested coroutine to its end before resuming the outer one.
            timed.due = wait == null ? 0 : Time.time + wait.seconds;
            return more;
        }

        /// <summary>Runs an engine call; an exception is logged, not thrown.</summary>
        public static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogException(e);
            }
        }

        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Call(Component c, string name)
        {
            var key = (c.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var t = c.GetType(); method == null && t != null; t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = method;
            }
            // A method that returns an IEnumerator, such as a coroutine Start, is called and its
            // result is dropped, so its body never runs in this stub; Unity would start it as a
            // coroutine.
            if (method != null) Guard(() => method.Invoke(c, null));
        }

        internal static void Awake(Component c)
        {
            var b = c as MonoBehaviour;
            if (b == null || b.awoken) return;
            b.awoken = true;
            Call(b, "Awake");
        }

        internal static void AwakeTree(GameObject root)
        {
            if (loading || !root.activeInHierarchy) return;
            foreach (var t in root.transform.Tree().ToList())
                if (t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.components.ToList()) Awake(c);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            if (go == null)
            {
                var c = (Component)obj;
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                return;
            }
            go.transform.parent = null;
            foreach (var t in go.transform.Tree().ToList())
            {
                sceneObjects.Remove(t.gameObject);
                foreach (var c in t.gameObject.components)
                {
                    if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
                    c.destroyed = true;
                }
                t.gameObject.destroyed = true;
            }
        }

        /// <summary>Copies a tree: objects, active states, transforms and components made anew.</summary>
        internal static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name);
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.SetActiveQuietly(original.activeSelf);
            var t = copy.transform;
            t.parent = parent;
            t.localPosition = original.transform.localPosition;
            t.localEulerAngles = original.transform.localEulerAngles;
            t.localScale = original.transform.localScale;
            foreach (var c in original.components.Skip(1))
            {
                var made = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(made);
                map[c] = made;
            }
            foreach (var child in original.transform.children) Copy(child.gameObject, t, map);
            return copy;
        }

        /// <summary>Copies the fields Unity serialises: public or [SerializeField], not [NonSerialized].</summary>
        internal static void CopyFields(Dictionary<Object, Object> map)
        {
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (var type = pair.Key.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
                {
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serialised(f.FieldType)) continue;
                        f.SetValue(pair.Value, CopyValue(f.GetValue(pair.Key), map));
                    }
                }
            }
        }

        private static bool Serialised(Type t)
        {
            if (t.IsArray) return Serialised(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialised(t.GetGenericArguments()[0]);
            // Only these types count as serialised in this stub, so a field of a [Serializable]
            // class or struct, a Quaternion or a Vector4 keeps its constructor's value in a copy,
            // while Unity's Instantiate copies such fields too.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(Vector2) || t == typeof(Vector3)
                || t == typeof(Color) || t == typeof(Rect) || typeof(Object).IsAssignableFrom(t);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            return value;
        }
    }
}
