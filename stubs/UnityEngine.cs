// Stand-in for the Unity engine and its UI types: a plain object model with the members the
// scripts call, no renderer and no physics. Engine runs the frames in place of the player loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Rotation is ignored and the copy is always active; Unity applies the rotation and
            // gives the copy the original's active state.
            GameObject copy = original.Copy(null);
            copy.transform.position = position;
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Notify(value ? "OnEnable" : "OnDisable");
        }

        void Notify(string method)
        {
            SendMessage(method);
            foreach (Transform child in transform.children.Where(c => c.gameObject.activeSelf))
                child.gameObject.Notify(method);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake is not called here but waits for the next Engine.Frame; Unity calls Awake and
            // OnEnable at once on an active object.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// A script without the method is skipped silently; Unity's default logs an error when no
        /// script receives the message.
        /// </summary>
        public void SendMessage(string method, object value = null)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
                behaviour.Call(method, value);
        }

        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            foreach (GameObject root in Engine.objects.Where(o => o.name == path[0] && o.activeInHierarchy))
            {
                Transform found = root.transform;
                for (int i = 1; found != null && i < path.Length; i++)
                    found = found.children.FirstOrDefault(c => c.name == path[i] && c.gameObject.activeSelf);
                if (found != null) return found.gameObject;
            }
            return null;
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(name) { tag = tag };
            copy.transform.SetParent(parent);
            copy.transform.localPosition = transform.localPosition;
            foreach (Component component in components.Skip(1))
            {
                Component clone = component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in transform.children) child.gameObject.Copy(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public string name => gameObject.name;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children.Where(c => c.gameObject.activeInHierarchy))
                if (found == null) found = child.GetComponentInChildren<T>();
            return found;
        }

        internal Component Clone()
        {
            Component clone = (Component)MemberwiseClone();
            if (clone is MonoBehaviour behaviour) behaviour.awoken = behaviour.started = false;
            return clone;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled sends no OnEnable or OnDisable here, unlike Unity.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string method, float seconds) => Engine.invokes.Add((this, method, Engine.time + seconds));
        public void CancelInvoke(string method) => Engine.invokes.RemoveAll(i => i.target == this && i.method == method);

        public static void print(object message) => Console.Error.WriteLine(message);

        internal void Call(string method, object value = null)
        {
            MethodInfo info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { info?.Invoke(this, info.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }
    }

    public class Transform : Component
    {
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 eulerAngles;

        public Vector3 position
        {
            // Only parent offsets are added; parent rotation and scale are ignored, whereas Unity
            // folds them into the world position.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform FindChild(string name) => children.FirstOrDefault(c => c.name == name);

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        /// <summary>
        /// relativeTo is ignored and the move is always in world space; Unity moves along the
        /// object's own axes with Space.Self.
        /// </summary>
        public void Translate(Vector3 translation, Space relativeTo) => position += translation;
        /// <summary>
        /// Only eulerAngles is summed and localRotation never changes, whereas Unity rotates the
        /// transform itself.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => eulerAngles += new Vector3(xAngle, yAngle, zAngle);
    }

    public class RectTransform : Transform { }

    public enum Space { World, Self }

    public class HideInInspector : Attribute { }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 up => new Vector3(0, 1, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
        public static float Sign(float f) => f >= 0 ? 1 : -1;
        public static float Min(float a, float b) => Math.Min(a, b);
    }

    public static class Random
    {
        internal static System.Random generator = new System.Random();
        public static int Range(int min, int max) => generator.Next(min, max);
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float time => (float)Engine.time;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        /// <summary>
        /// Values live in memory only, while Unity saves PlayerPrefs to disk. Reading a string as
        /// an int, or an int as a string, throws a cast exception here.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) ? (int)v : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) ? (string)v : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public enum KeyCode { RightArrow, LeftArrow, UpArrow, DownArrow, Escape }

    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        /// <summary>The key pressed and released in this frame, set by the host for one frame.</summary>
        public static KeyCode? key;
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;
        /// <summary>
        /// For the key the host set, both GetKeyDown and GetKeyUp are true in the same frame; in
        /// Unity the press and the release come in different frames.
        /// </summary>
        public static bool GetKeyDown(KeyCode k) => key == k;
        public static bool GetKeyUp(KeyCode k) => key == k;
    }

    public class AudioClip : Object
    {
        public string name;
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>The names of the clips heard, that is played by a source not muted at the end of the frame.</summary>
        public static readonly List<string> heard = new List<string>();
        internal static readonly List<(AudioSource source, string clip)> played = new List<(AudioSource, string)>();
        /// <summary>
        /// playOnAwake is never read, so nothing plays on its own at start, unlike Unity.
        /// </summary>
        public bool mute, loop, playOnAwake = true, isPlaying;
        public float volume = 1;
        public AudioClip clip;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            if (clip != null) played.Add((this, clip.name));
        }

        /// <summary>Starts the clip; the stand-in has no clip lengths, so it plays on until paused.</summary>
        public void Play()
        {
            if (clip != null) played.Add((this, clip.name));
            isPlaying = true;
        }
        public void Pause() => isPlaying = false;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        public float speed = 1;
        public void SetInteger(string name, int value) => integers[name] = value;
        public int GetInteger(string name) => integers.TryGetValue(name, out int v) ? v : 0;
    }

    public class AnimationState
    {
        public float speed = 1;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string playing;
        public AnimationState this[string name] => states.TryGetValue(name, out AnimationState s) ? s : states[name] = new AnimationState();
        public void Play(string name) => playing = name;
        public bool IsPlaying(string name) => playing == name;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider { }

    public class ParticleSystem : Component
    {
        public int maxParticles;
    }

    public static class Application
    {
        public static event Action quitting;
        /// <summary>
        /// Quit only raises quitting and the process runs on; Unity ends the player.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    /// <summary>The player loop: runs frames of 1/30 s and the Invokes that fall due.</summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 30;
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static double time;

        public static void Frame()
        {
            Time.deltaTime = FrameTime * Time.timeScale;
            time += Time.deltaTime;
            List<MonoBehaviour> behaviours = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.awoken && b.gameObject.activeInHierarchy).ToList())
            {
                b.awoken = true;
                b.Call("Awake");
            }
            foreach (MonoBehaviour b in behaviours)
                if (!b.started && b.awoken && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    b.Call("Start");
                }
            foreach (string method in new[] { "Update", "LateUpdate" })
                foreach (MonoBehaviour b in behaviours)
                    if (b.started && b.enabled && b.gameObject.activeInHierarchy) b.Call(method);
            while (invokes.Count > 0)
            {
                var next = invokes.OrderBy(i => i.due).First();
                if (next.due > time + 1e-6) break;
                invokes.Remove(next);
                next.target.Call(next.method);
            }
            AudioSource.heard.AddRange(AudioSource.played.Where(p => !p.source.mute).Select(p => p.clip));
            AudioSource.played.Clear();
            Input.key = null;
            Input.touches = new Touch[0];
        }

        /// <summary>Unloads the scene: OnDestroy for each script that has woken, then an empty world.</summary>
        public static void Reset()
        {
            foreach (MonoBehaviour b in objects.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.awoken).ToList())
                b.Call("OnDestroy");
            objects.Clear();
            invokes.Clear();
            time = 0;
            Time.timeScale = 1;
            Time.deltaTime = 0;
            Input.key = null;
            Input.touches = new Touch[0];
            AudioSource.heard.Clear();
            AudioSource.played.Clear();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0f, 1f); }
    }
}
