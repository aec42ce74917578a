// Stand-in for the Unity engine's components and static services that the game calls: Transform
// with its hierarchy, Rigidbody settings, colliders, renderer, animation, audio, Time, Debug,
// PlayerPrefs (kept in memory), Random, Application and SceneManager (they record what is asked
// for, as there is no store, browser or scene file), and the inspector attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        /// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                Vector3 worldScale = lossyScale;
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
                position = worldPosition;
                rotation = worldRotation;
                localScale = value == null ? worldScale : Vector3.Divide(worldScale, value.lossyScale);
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition); }
            set { localPosition = parentTransform == null ? value : Vector3.Divide(parentTransform.rotation.Inverse() * (value - parentTransform.position), parentTransform.lossyScale); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : parentTransform.rotation.Inverse() * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(Vector3 translation)
        {
            position = position + rotation * translation;
        }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyInterpolation interpolation;
        public CollisionDetectionMode collisionDetectionMode;
        public RigidbodyConstraints constraints;
        /// <summary>
        /// Only held: with no physics step it changes only when code sets it and never settles by
        /// itself, unlike a Unity Rigidbody.
        /// </summary>
        public Vector3 velocity;
    }

    /// <summary>
    /// Empty here, with no isTrigger, bounds or enabled flag as Unity's Collider has.
    /// </summary>
    public class Collider : Component
    {
    }

    /// <summary>What an OnCollision message carries: the object touched.</summary>
    public class Collision
    {
        public GameObject gameObject { get; private set; }

        public Collision(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
    }

    public class Animator : Behaviour
    {
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, as there are no clips; in Unity it turns false when the
        /// clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, while Unity's turns false once a non-looping clip ends,
        /// so a finished sound is never restarted by SoundManager.CarCrusherSound here.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime;
        public static float timeSinceLevelLoad;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key)
        {
            int value;
            return values.TryGetValue(key, out value) ? value : 0;
        }

        public static void SetInt(string key, int value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        /// <summary>From min up to, not including, max; min when the range is empty.</summary>
        public static int Range(int min, int max)
        {
            return max > min ? generator.Next(min, max) : min;
        }
    }

    public static class Application
    {
        /// <summary>Every URL asked for, in order; there is no store or browser to open.</summary>
        public static readonly List<string> openedURLs = new List<string>();

        public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }
        public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }

        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
            Debug.Log("OpenURL: " + url);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>The build settings: scene names in build order, set by the host.</summary>
        public static string[] scenesInBuild = new string[0];
        /// <summary>The last scene asked for; scenes are not written, so none is loaded.</summary>
        public static Scene requestedScene;
        private static Scene activeScene;

        public static Scene GetActiveScene() { return activeScene; }
        /// <summary>
        /// A name missing from scenesInBuild is still recorded, with build index -1; Unity logs an
        /// error and loads nothing.
        /// </summary>
        public static void LoadScene(string sceneName) { requestedScene = Make(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { requestedScene = new Scene { name = scenesInBuild[sceneBuildIndex], buildIndex = sceneBuildIndex }; }

        internal static void Open(string sceneName)
        {
            activeScene = Make(sceneName);
            requestedScene = new Scene();
        }

        private static Scene Make(string sceneName)
        {
            return new Scene { name = sceneName, buildIndex = Array.IndexOf(scenesInBuild, sceneName) };
        }
    }
}
