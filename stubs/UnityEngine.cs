// Stand-in for the Unity engine (not the engine itself): its object model, behaviour life cycle
// and frame loop, enough for the game's scripts to run as the engine runs them. No rendering, no
// physics: Host is the host program's side, which loads a scene, runs frames and delivers the
// physics messages.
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
        /// <summary>
        /// Unlike Unity, which overloads == so that a destroyed object compares equal to null, this
        /// stub leaves == as reference equality, so a destroyed component stays non-null and only
        /// this flag marks it.
        /// </summary>
        internal bool destroyed;

        /// <summary>Removes a component from its object at once; its pending Invokes go with it.</summary>
        public static void Destroy(Object obj)
        {
            // Unity defers destruction until after the current Update loop, calls OnDisable and
            // OnDestroy, and destroys a GameObject with its children; this stub removes a
            // component at once, calls neither method, and does nothing for a GameObject.
            Component component = obj as Component;
            if (component != null && !component.destroyed)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                Host.Cancel(component);
            }
        }

        public override string ToString()
        {
            // Unity returns the name followed by the type in brackets; this stub returns the name
            // alone.
            return name;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; }
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (wasActive != activeInHierarchy)
            {
                Host.Activate(this, value);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
            {
                Host.Enable(behaviour, true);
            }
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>Self first, then children depth first; inactive objects are skipped.</summary>
        public T GetComponentInChildren<T>() where T : class
        {
            if (!activeInHierarchy)
            {
                return null;
            }
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.childCount; i++)
            {
                found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        /// <summary>Self first, then each parent up to the root.</summary>
        public T GetComponentInParent<T>() where T : class
        {
            T found = GetComponent<T>();
            if (found != null || transform.parent == null)
            {
                return found;
            }
            return transform.parent.gameObject.GetComponentInParent<T>();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInParent<T>() where T : class { return gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (this is MonoBehaviour behaviour && gameObject.activeInHierarchy && behaviour.awoken)
                {
                    Host.Call(behaviour, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>Calls the named method, private ones included, after the given scaled seconds.</summary>
        public void Invoke(string methodName, float time)
        {
            Host.Schedule(this, methodName, time);
        }

        /// <summary>Runs the routine up to its first yield now; WaitForSeconds resumes it on scaled time.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // Unity's StartCoroutine returns a Coroutine; here it returns nothing.
            Host.Resume(this, routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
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

    /// <summary>
    /// The host program's part: Load builds a scene and wakes it, Frame runs one frame, Send
    /// delivers a physics message.
    /// </summary>
    public static class Host
    {
        private class Pending
        {
            public MonoBehaviour behaviour;
            public MethodInfo method;
            public IEnumerator routine;
            public double due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Pending> pending = new List<Pending>();
        private static bool loading;
        private static double now;
        private static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> methods = new Dictionary<Tuple<Type, string, int>, MethodInfo>();

        /// <summary>
        /// Clears the scene, lets build create the new one (its fields set before any behaviour
        /// wakes, as a loaded scene's are), then runs Awake and OnEnable on what is active.
        /// </summary>
        public static void Load(string sceneName, Action build)
        {
            objects.Clear();
            pending.Clear();
            now = 0;
            Time.timeScale = 1f;
            Time.deltaTime = 0f;
            Time.timeSinceLevelLoad = 0f;
            SceneManagement.SceneManager.Open(sceneName);
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject root in objects.ToArray())
            {
                if (root.transform.parent == null && root.activeSelf)
                {
                    Activate(root, true);
                }
            }
        }

        /// <summary>
        /// Advances time by seconds x timeScale, runs the Invokes and coroutines now due, then
        /// Start for behaviours not yet started and Update for all enabled ones on active objects.
        /// </summary>
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.timeSinceLevelLoad += Time.deltaTime;
            now += Time.deltaTime;
            // Unity resumes coroutines after all Update calls; here due routines and Invokes run
            // before Start and Update, within a 1e-4 second tolerance.
            foreach (Pending due in pending.Where(p => p.due <= now + 1e-4).OrderBy(p => p.due).ToList())
            {
                if (!pending.Remove(due))
                {
                    continue;
                }
                if (due.routine != null)
                {
                    Resume(due.behaviour, due.routine);
                }
                else
                {
                    Call(due.behaviour, due.method, null);
                }
            }
            foreach (MonoBehaviour behaviour in Running())
            {
                if (!behaviour.started && !behaviour.destroyed)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in Running())
            {
                if (behaviour.started && !behaviour.destroyed)
                {
                    Call(behaviour, "Update");
                }
            }
        }

        /// <summary>
        /// Delivers a physics message such as OnTriggerStay or OnCollisionEnter, with its Collider
        /// or Collision, to every behaviour of an active object, disabled ones included.
        /// </summary>
        public static void Send(GameObject target, string message, object argument)
        {
            if (!target.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in target.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour.destroyed)
                {
                    Call(behaviour, message, argument);
                }
            }
        }

        private static List<MonoBehaviour> Running()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
        }

        internal static void Activate(GameObject gameObject, bool active)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                if (component is MonoBehaviour behaviour)
                {
                    Enable(behaviour, active);
                }
            }
            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                if (gameObject.transform.GetChild(i).gameObject.activeSelf)
                {
                    Activate(gameObject.transform.GetChild(i).gameObject, active);
                }
            }
        }

        internal static void Enable(MonoBehaviour behaviour, bool active)
        {
            if (loading)
            {
                return;
            }
            if (active && !behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.destroyed)
            {
                Call(behaviour, active ? "OnEnable" : "OnDisable");
            }
        }

        internal static void Schedule(MonoBehaviour behaviour, string methodName, float delay)
        {
            MethodInfo method = Find(behaviour.GetType(), methodName, 0);
            if (method == null)
            {
                Debug.Log("Trying to Invoke method: " + behaviour.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            pending.Add(new Pending { behaviour = behaviour, method = method, due = now + delay });
        }

        internal static void Resume(MonoBehaviour behaviour, IEnumerator routine)
        {
            // Unity logs an error when a coroutine is started on an inactive object; here the
            // routine is dropped silently.
            if (behaviour.destroyed || !behaviour.gameObject.activeInHierarchy || !routine.MoveNext())
            {
                return;
            }
            WaitForSeconds wait = routine.Current as WaitForSeconds;
            pending.Add(new Pending { behaviour = behaviour, routine = routine, due = now + (wait != null ? wait.seconds : 0) });
        }

        internal static void Cancel(Component component)
        {
            pending.RemoveAll(p => p.behaviour == component);
        }

        internal static void Call(MonoBehaviour behaviour, string methodName, object argument = null)
        {
            Call(behaviour, Find(behaviour.GetType(), methodName, argument == null ? 0 : 1), argument);
        }

        private static void Call(MonoBehaviour behaviour, MethodInfo method, object argument)
        {
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(behaviour, argument == null ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                // The engine logs a script's exception and goes on with the frame.
                Console.Error.WriteLine(e.InnerException);
            }
        }

        private static MethodInfo Find(Type type, string methodName, int arguments)
        {
            Tuple<Type, string, int> key = Tuple.Create(type, methodName, arguments);
            MethodInfo found;
            if (!methods.TryGetValue(key, out found))
            {
                methods[key] = found = Lookup(type, methodName, arguments);
            }
            return found;
        }

        private static MethodInfo Lookup(Type type, string methodName, int arguments)
        {
            for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == methodName && method.GetParameters().Length == arguments)
                    {
                        return method;
                    }
                }
            }
            return null;
        }
    }
}
