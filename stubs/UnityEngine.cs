// Stand-in for the Unity engine (UnityEngine): only the members the game, the other stand-ins and the
// host call, plus Engine, the frame loop that the host (example/) drives. No renderer, no physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable CS0660, CS0661
namespace UnityEngine {
    /// <summary>
    /// The host's side of the engine: the scene list, the live objects, PlayerPrefs, input and the
    /// frame loop.
    /// </summary>
    public static class Engine {
        public static List<(string name, Action build)> Scenes;
        public static readonly SortedDictionary<string, int> Prefs = new SortedDictionary<string, int>();
        public static bool Quit;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
        internal static int activeScene, requestedScene = -1;
        static HashSet<string> pending = new HashSet<string>(), down = new HashSet<string>();

        /// <summary>Destroys everything and forgets the prefs, time and input, as a fresh launch.</summary>
        public static void Reset(List<(string name, Action build)> scenes) {
            objects.ForEach(o => o.destroyed = true);
            objects.Clear(); invokes.Clear(); routines.Clear(); Prefs.Clear(); pending.Clear(); down.Clear();
            Quit = false;
            requestedScene = -1;
            Time.time = 0;
            Time.timeScale = 1;
            Scenes = scenes;
        }

        /// <summary>Destroys every object not kept by DontDestroyOnLoad and builds the scene.</summary>
        public static void Load(int index) {
            objects.ForEach(o => o.destroyed |= o.transform.parent is null && !o.kept);
            objects.RemoveAll(o => o.Dead);
            activeScene = index;
            Scenes[index].build();
        }

        public static void Frame(float seconds) {
            (down, pending) = (pending, new HashSet<string>());
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            MonoBehaviour[] fresh;
            while ((fresh = Behaviours().Where(b => !b.awoken).ToArray()).Length > 0) {
                foreach (var b in fresh) {
                    b.awoken = true;
                    Call(b, "Awake");
                }
            }
            foreach (var b in Behaviours().Where(b => b.enabled && !b.started)) {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in Behaviours().Where(b => b.started))
                if (b && b.enabled && b.gameObject.activeInHierarchy)
                    Call(b, "Update");
            foreach (var i in invokes.Where(i => i.due <= Time.time).ToArray()) {
                invokes.Remove(i);
                if (i.owner)
                    Call(i.owner, i.method);
            }
            foreach (var r in routines.ToArray())
                if (!r.owner || !r.routine.MoveNext())
                    routines.Remove(r);
            if (requestedScene >= 0) {
                Load(requestedScene);
                requestedScene = -1;
            }
        }

        /// <summary>An input ("key escape", "button escape") that reads as down in the next frame.</summary>
        public static void Press(string input) => pending.Add(input);
        internal static bool Down(string input) => down.Contains(input);

        /// <summary>The live object with this name, an active one first.</summary>
        public static GameObject Find(string name) =>
            objects.Where(o => o && o.name == name).OrderBy(o => !o.activeInHierarchy).FirstOrDefault();
        public static IEnumerable<GameObject> Roots => objects.Where(o => o && o.transform.parent is null);

        internal static MonoBehaviour[] Behaviours() =>
            objects.Where(o => o && o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToArray();

        // Calls a message method as Unity does; an exception is logged, not thrown.
        internal static void Call(MonoBehaviour b, string method, params object[] args) {
            try {
                b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
            } catch (TargetInvocationException e) {
                Log(e.InnerException.ToString());
            }
        }

        internal static void Log(object line) => Console.Error.WriteLine(line);
    }

    public class Object {
        public string name;
        internal virtual bool Dead => false;

        // A destroyed object equals null and is false, as in Unity.
        public static implicit operator bool(Object o) => !(o is null) && !o.Dead;
        public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.objects.Where(o => o && o.activeInHierarchy).SelectMany(o => o.GetComponents<T>()).FirstOrDefault();

        // Copies the object's name, tag, active state and pose; the showcase cars carry nothing more.
        public static GameObject Instantiate(GameObject original) {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            return copy;
        }

        /// <summary>
        /// The object reads as null at once, unlike Unity, which delays destruction until after the
        /// current Update loop; this stub also takes only GameObjects.
        /// </summary>
        public static void Destroy(GameObject obj) => obj.destroyed = true;
        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;
    }

    public class GameObject : Object {
        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws when an undefined tag is
        /// assigned or searched for.
        /// </summary>
        public string tag = "Untagged";
        internal bool destroyed, kept;
        readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        internal override bool Dead => destroyed || transform.parent is not null && transform.parent.gameObject.Dead;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string value) => tag == value;

        public T AddComponent<T>() where T : Component, new() {
            // Awake waits for the next Engine.Frame here, while Unity calls it inside AddComponent
            // when the object is active.
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// Inactive children and self are searched too, unlike Unity's default, which skips
        /// inactive objects.
        /// </summary>
        public T GetComponentInChildren<T>() where T : Component {
            var found = GetComponent<T>();
            foreach (Transform child in transform)
                found ??= child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        /// <summary>
        /// No receiver is silent here. Unity's default SendMessage logs an error when no component
        /// has the method.
        /// </summary>
        public void SendMessage(string methodName, object value) {
            foreach (var b in GetComponents<MonoBehaviour>())
                Engine.Call(b, methodName, value);
        }

        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.objects.FirstOrDefault(o => o && o.activeInHierarchy && o.tag == tag);
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal override bool Dead => gameObject.Dead;
        public bool CompareTag(string value) => gameObject.CompareTag(value);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() where T : Component =>
            GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();
    }

    public class Transform : Component, IEnumerable {
        /// <summary>
        /// position is a plain world value: moving a parent does not move its children, as it would
        /// in Unity.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Transform parent {
            get => parentTransform;
            set {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));

        // Runs to the first yield now; each yield then waits one frame.
        public void StartCoroutine(IEnumerator routine) {
            // The routine keeps running while its object is inactive, unlike Unity, which stops
            // coroutines when the object is deactivated.
            if (routine.MoveNext())
                Engine.routines.Add((this, routine));
        }

        public static void print(object message) => Engine.Log(message);
    }

    public class Canvas : Behaviour { }
    public class Collider : Component {
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }
    public class Collision {
        public Collider collider;
    }
    public class Rigidbody : Component {
        public Vector3 velocity;
        public float drag;
        /// <summary>
        /// The rotation applies immediately, not at the next physics step as in Unity.
        /// </summary>
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;
    }
    public class Material : Object { }
    public class AudioClip : Object { }
    public class AsyncOperation { }
    public class WaitForEndOfFrame { }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public void Play() => Engine.Log("audio: play " + clip.name);
        public void PlayOneShot(AudioClip oneShot) => Engine.Log("audio: one-shot " + oneShot.name);
    }

    public static class AudioListener {
        public static float volume = 1;
        public static bool pause;
    }

    public static class RenderSettings {
        public static Material skybox;
    }

    public static class Time {
        public static float timeScale = 1, deltaTime, time, fixedDeltaTime = 0.02f;
    }

    public static class Physics {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    }

    public static class Input {
        public static bool GetKeyDown(string name) => Engine.Down("key " + name);
    }

    public static class PlayerPrefs {
        /// <summary>
        /// Prefs live only in memory until Engine.Reset; Unity stores them on disk across launches.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => Engine.Prefs.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Engine.Prefs[key] = value;
    }

    public static class Debug {
        public static void Log(object message) => Engine.Log(message);
        public static void LogError(object message) => Engine.Log(message);
    }

    public static class Application {
        public static int targetFrameRate;
        // Player settings: the store id of this game and the maker's name (placeholders).
        public static string identifier = "com.example.racing", companyName = "ExampleStudio";
        public static void OpenURL(string url) => Engine.Log("open url: " + url);

        public static void Quit() {
            foreach (var b in Engine.Behaviours())
                Engine.Call(b, "OnApplicationQuit");
            Engine.Quit = true;
        }
    }

    public static class Mathf {
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
    }

    public struct Color {
        public float r, g, b, a;
        public static Color green => new Color { g = 1, a = 1 };
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static float Distance(Vector3 a, Vector3 b) => (a + b * -1).magnitude;
    }

    // Rotations in degrees, applied z, then x, then y, as Unity's Euler angles.
    public struct Quaternion {
        const float Rad = MathF.PI / 180;
        System.Numerics.Quaternion q;
        Quaternion(System.Numerics.Quaternion q) { this.q = q; }

        public static Quaternion identity => new Quaternion(System.Numerics.Quaternion.Identity);
        public static Quaternion Euler(Vector3 e) =>
            new Quaternion(System.Numerics.Quaternion.CreateFromYawPitchRoll(e.y * Rad, e.x * Rad, e.z * Rad));
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) =>
            new Quaternion(System.Numerics.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0, 1)));

        public Vector3 eulerAngles => new Vector3(
            Degrees(MathF.Asin(Math.Clamp(2 * (q.W * q.X - q.Y * q.Z), -1, 1))),
            Degrees(MathF.Atan2(2 * (q.X * q.Z + q.W * q.Y), 1 - 2 * (q.X * q.X + q.Y * q.Y))),
            Degrees(MathF.Atan2(2 * (q.X * q.Y + q.W * q.Z), 1 - 2 * (q.X * q.X + q.Z * q.Z))));

        static float Degrees(float radians) => (radians / Rad % 360 + 360) % 360;
    }

    public class HeaderAttribute : Attribute {
        public HeaderAttribute(string header) { }
    }
    public class SpaceAttribute : Attribute {
        public SpaceAttribute(float height) { }
    }
}

namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text = "";
        public Color color;
    }
    public class Image : Behaviour {
        public float fillAmount = 1;
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public int buildIndex;
    }

    public static class SceneManager {
        // The load happens at the end of the frame, as in Unity.
        public static void LoadScene(string sceneName) => Engine.requestedScene = Engine.Scenes.FindIndex(s => s.name == sceneName);
        public static void LoadScene(int sceneBuildIndex) => Engine.requestedScene = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
    }
}
