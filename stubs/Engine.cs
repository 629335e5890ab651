// Stand-in for the Unity engine's object model and frame loop (UnityEngine.Object, GameObject,
// Component, MonoBehaviour, Transform), written for running the game's scripts without Unity.
// Simplifications: one frame is 1/30 s and runs only when Engine.Frame() is called; world poses
// are exact for uniform scales; Instantiate copies public fields; no OnEnable/OnDisable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        internal bool destroyed;
        string objectName;
        public virtual string name { get { return objectName; } set { objectName = value; } }
        internal virtual bool IsDead => destroyed;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.IsDead;
        public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj)
        {
            if (obj) Engine.toDestroy.Add(obj);
        }

        public static GameObject Instantiate(GameObject original) => Engine.Clone(original, null, true);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Engine.Clone(original, null, true);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Transform parent, bool worldPositionStays) => Engine.Clone(original, parent, worldPositionStays);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool self = true;
        internal Scene ownScene;
        public Transform transform { get; }
        public GameObject gameObject => this;
        public int layer;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { go = this };
            ownScene = Engine.sceneForNew;
            Engine.objects.Add(this);
        }

        public Scene scene => transform.parent == null ? ownScene : transform.parent.gameObject.scene;
        public bool activeSelf => self;
        public bool activeInHierarchy => self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            self = value;
            if (activeInHierarchy) Engine.AwakeTree(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { go = this };
            components.Add(c);
            if (activeInHierarchy) Engine.Awake(c);
            return c;
        }

        /// <summary>
        /// The Transform is not in the components list, so GetComponent&lt;Transform&gt;() and
        /// GetComponentsInChildren&lt;Transform&gt;() find nothing here, unlike Unity, where every
        /// object's Transform is one of its components.
        /// </summary>
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            if (activeInHierarchy) Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found)
        {
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children)
                if (child.gameObject.self) child.gameObject.Collect(found);
        }

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (Receive(methodName, value) == 0 && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            int count = 0;
            for (Transform t = transform; t != null; t = t.parent) count += t.gameObject.Receive(methodName, value);
            if (count == 0 && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        int Receive(string methodName, object value)
        {
            int count = 0;
            if (!activeInHierarchy) return 0;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
                if (Engine.Call(mb, methodName, value)) count++;
            return count;
        }

        /// <summary>
        /// Unity's GameObject.Find also treats a name with '/' as a path down the hierarchy. Here
        /// the whole string has to equal a single object's name, and objects in unloaded scenes are
        /// skipped.
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy && o.scene.isLoaded);
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get { return go.name; } set { go.name = value; } }
        internal override bool IsDead => destroyed || go.destroyed;

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => go.SendMessageUpwards(methodName, null, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessageUpwards(methodName, value, options);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>
        /// If the behaviour has no method of that name, the pending call is later dropped without a
        /// message, while Unity reports the failed Invoke as an error.
        /// </summary>
        public void Invoke(string methodName, float time) =>
            Engine.invokes.Add(new Engine.Pending { owner = this, method = methodName, time = Time.time + time });

        public void CancelInvoke() => Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));

        public void CancelInvoke(string methodName) =>
            Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName);

        /// <summary>
        /// Returns nothing, where Unity returns a Coroutine. On an inactive object Step returns
        /// before listing the routine, so it is dropped without a message, while Unity logs an
        /// error that the coroutine couldn't be started.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { owner = this, it = routine });

        public void StopAllCoroutines()
        {
            foreach (Engine.Routine r in Engine.routines) if (ReferenceEquals(r.owner, this)) r.stopped = true;
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Looks only at direct children and matches the whole name, while Unity's Transform.Find
        /// also follows a path such as "a/b" through grandchildren.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);

        public void SetSiblingIndex(int index)
        {
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(index, this);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            Scene sc = go.scene;
            bool wasActive = go.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (p == null) go.ownScene = sc;
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = p == null ? scale : new Vector3(scale.x / p.lossyScale.x, scale.y / p.lossyScale.y, scale.z / p.lossyScale.z);
            }
            if (!wasActive && go.activeInHierarchy) Engine.AwakeTree(go);
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        internal Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    /// The host's frame loop: Frame() runs one frame, Clear() empties the world (for tests).
    public static class Engine
    {
        internal class Pending { public MonoBehaviour owner; public string method; public float time; }
        internal class Routine { public MonoBehaviour owner; public IEnumerator it; public object wait; public float until; public int frame; public bool stopped; }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Pending> invokes = new List<Pending>();
        internal static List<Routine> routines = new List<Routine>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static List<Scene> scenes = new List<Scene>();
        internal static List<Scene> pendingLoads = new List<Scene>();
        internal static Scene mainScene, sceneForNew;
        static int frameCount;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static Engine() { Clear(); }

        public static void Clear()
        {
            foreach (GameObject o in objects)
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear(); invokes.Clear(); routines.Clear(); toDestroy.Clear(); pendingLoads.Clear();
            SceneManager.builders.Clear();
            LeanTween.tweens.Clear();
            mainScene = sceneForNew = new Scene { sceneName = "main", loaded = true };
            scenes = new List<Scene> { mainScene };
            frameCount = 0;
            Time.time = 0;
            Input.mouseHeld = false;
        }

        public static void Frame()
        {
            frameCount++;
            Time.time = frameCount / 30f;
            foreach (Scene s in pendingLoads.ToArray())
            {
                pendingLoads.Remove(s);
                if (!SceneManager.builders.TryGetValue(s.name, out Action build))
                {
                    Debug.LogError("Scene '" + s.name + "' couldn't be loaded");
                    continue;
                }
                sceneForNew = s;
                Safe(build);
                sceneForNew = mainScene;
                s.loaded = true;
            }
            MonoBehaviour[] all = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour mb in all)
                if (mb.awoken && !mb.started && Runs(mb))
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            foreach (MonoBehaviour mb in all) if (mb.started && Runs(mb)) Call(mb, "Update");
            LeanTween.Advance();
            invokes.RemoveAll(i => i.owner.IsDead);
            foreach (Pending i in invokes.ToArray())
                if (Time.time >= i.time && Runs(i.owner) && invokes.Remove(i)) Call(i.owner, i.method);
            foreach (Routine r in routines.ToArray())
                if (!(r.wait is WaitForEndOfFrame) && (r.wait is WaitForSeconds ? Time.time >= r.until : frameCount > r.frame)) Step(r);
            foreach (Routine r in routines.ToArray()) if (r.wait is WaitForEndOfFrame) Step(r);
            while (toDestroy.Count > 0)
            {
                Object[] list = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object o in list) Kill(o);
            }
        }

        static bool Runs(MonoBehaviour mb) => !mb.IsDead && mb.enabled && mb.gameObject.activeInHierarchy;

        internal static void Step(Routine r)
        {
            if (r.stopped || r.owner.IsDead)
            {
                routines.Remove(r);
                return;
            }
            // An inactive object's routine stays listed and resumes when the object is active
            // again, while Unity stops a behaviour's coroutines when its GameObject is
            // deactivated.
            if (!r.owner.gameObject.activeInHierarchy) return;
            bool more = false;
            try { more = r.it.MoveNext(); }
            catch (Exception e) { LogException(e); }
            if (!more || r.stopped)
            {
                routines.Remove(r);
                return;
            }
            r.wait = r.it.Current;
            r.frame = frameCount;
            if (r.wait is WaitForSeconds w) r.until = Time.time + w.seconds;
            if (!routines.Contains(r)) routines.Add(r);
        }

        static void Kill(Object o)
        {
            if (o.destroyed) return;
            // A component destroyed on its own is just removed and its OnDestroy is not called,
            // while Unity calls OnDestroy on a destroyed MonoBehaviour whose object had been
            // active.
            if (o is Component c)
            {
                c.destroyed = true;
                c.go.components.Remove(c);
                return;
            }
            GameObject g = (GameObject)o;
            foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                if (mb.awoken) Call(mb, "OnDestroy");
            foreach (Transform t in g.transform.children.ToArray()) Kill(t.gameObject);
            g.destroyed = true;
            g.components.ForEach(x => x.destroyed = true);
            g.transform.parentTransform?.children.Remove(g.transform);
            objects.Remove(g);
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour mb && !mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
        }

        internal static void AwakeTree(GameObject g)
        {
            foreach (Component c in g.components.ToArray()) Awake(c);
            foreach (Transform t in g.transform.children.ToArray()) if (t.gameObject.self) AwakeTree(t.gameObject);
        }

        /// Calls the named method (any visibility, 0 or 1 parameter) if the behaviour has it.
        internal static bool Call(MonoBehaviour mb, string name, object value = null)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null) return false;
            try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            return true;
        }

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }

        internal static void Safe(Action a)
        {
            try { a(); }
            catch (Exception e) { LogException(e); }
        }

        static void LogException(Exception e) =>
            Debug.LogError(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());

        internal static GameObject Clone(GameObject original, Transform parent, bool worldPositionStays)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, map);
            copy.name = original.name + "(Clone)";
            if (worldPositionStays)
            {
                copy.transform.localPosition = original.transform.position;
                copy.transform.localRotation = original.transform.rotation;
                copy.transform.localScale = original.transform.lossyScale;
            }
            if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (!(pair.Key is Component) || pair.Key is Transform) continue;
                // Every public instance field is copied as it stands, delegate fields such as an
                // Action included. Unity copies only serialized fields: it also copies private
                // [SerializeField] ones, and it leaves delegates, dictionaries and fields of type
                // object at their initial values.
                foreach (FieldInfo f in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    object v = f.GetValue(pair.Key);
                    if (v is Object o && map.TryGetValue(o, out Object mapped)) v = mapped;
                    // The copy gets an empty click event, so listeners added with AddListener stay
                    // on the original, as in Unity, which copies only persistent listeners.
                    if (v is UI.Button.ButtonClickedEvent) v = new UI.Button.ButtonClickedEvent();
                    f.SetValue(pair.Value, v);
                }
            }
            if (copy.activeInHierarchy) AwakeTree(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject o, Dictionary<Object, Object> map)
        {
            GameObject c = new GameObject(o.name) { layer = o.layer, self = o.self };
            map[o] = c;
            map[o.transform] = c.transform;
            c.transform.localPosition = o.transform.localPosition;
            c.transform.localRotation = o.transform.localRotation;
            c.transform.localScale = o.transform.localScale;
            foreach (Component comp in o.components)
            {
                Component nc = (Component)Activator.CreateInstance(comp.GetType());
                nc.go = c;
                c.components.Add(nc);
                map[comp] = nc;
            }
            foreach (Transform child in o.transform.children)
            {
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.parentTransform = c.transform;
                c.transform.children.Add(cc.transform);
            }
            return c;
        }
    }
}
