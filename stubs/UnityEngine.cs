// Stand-in for the Unity 4 engine (UnityEngine), which can't be had here. It holds only the members
// that the game's scripts call, doing the engine's work plainly, and Host: the calls with which a
// host runs frames and presses keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

#pragma warning disable 660, 661

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public enum KeyCode
    {
        Backspace,
        Return,
        Escape,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        Mouse0
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Only a GameObject can be cloned in this stub, and any other Object fails the cast. Unity
        /// also instantiates components and other assets.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            return ((GameObject)original).Clone(null);
        }

        public static void Destroy(Object obj)
        {
            // Destruction takes effect at once in this stub, whereas Unity waits until the end of
            // the current frame.
            if (obj != null)
            {
                obj.Destroyed();
            }
        }

        // There is no scene loading here, so every object stays.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        internal virtual void Destroyed()
        {
            destroyed = true;
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>
        /// Only the flag changes in this stub. Unity also calls OnDisable or OnEnable on the
        /// object's scripts when the active state changes.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (GameObject go in Tree())
            {
                go.active = state;
            }
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)Add((Component)Activator.CreateInstance(typeof(T)));
        }

        public Component AddComponent(string className)
        {
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).First(t => t != null);
            return Add((Component)Activator.CreateInstance(type));
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Deliver(new[] { this }, methodName, value, options);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            Deliver(Tree(), methodName, null, options);
        }

        internal static void Deliver(IEnumerable<GameObject> targets, string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component component in targets.SelectMany(go => go.components).ToList())
            {
                received |= component.Call(methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
            }
        }

        internal List<GameObject> Tree()
        {
            List<GameObject> tree = new List<GameObject> { this };
            foreach (Transform child in transform.children)
            {
                tree.AddRange(child.gameObject.Tree());
            }
            return tree;
        }

        Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                behaviour.Enter();
            }
            return component;
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(name);
            copy.active = active;
            copy.transform.localScale = transform.localScale;
            copy.transform.Attach(parent);
            foreach (Transform child in transform.children)
            {
                child.gameObject.Clone(copy.transform);
            }
            foreach (Component component in components)
            {
                copy.Add(component.Copy());
            }
            return copy;
        }

        // The plain text form of a prefab: one object a line, indented one space a level, its name
        // followed by the class names of its components.
        internal static GameObject Parse(string text)
        {
            List<GameObject> open = new List<GameObject>();
            foreach (string line in text.Split('\n').Where(l => l.Trim() != ""))
            {
                string[] words = line.Trim().Split(' ');
                int depth = line.Length - line.TrimStart().Length;
                GameObject go = new GameObject(words[0]);
                go.transform.Attach(depth > 0 ? open[depth - 1].transform : null);
                open.RemoveRange(depth, open.Count - depth);
                open.Add(go);
                foreach (string component in words.Skip(1))
                {
                    go.AddComponent(component);
                }
            }
            return open[0];
        }

        internal override void Destroyed()
        {
            base.Destroyed();
            transform.Attach(null);
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.Destroyed();
            }
            foreach (Component component in components)
            {
                component.Destroyed();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public void SendMessage(string methodName)
        {
            gameObject.SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            gameObject.SendMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            GameObject.Deliver(gameObject.Tree(), methodName, parameter, options);
        }

        // Calls this component's method of that name, private ones too, with the value when the
        // method takes one. False when it has no such method.
        internal bool Call(string methodName, object value)
        {
            for (Type type = GetType(); type != null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int count = method.GetParameters().Length;
                    if (method.Name == methodName && count <= (value == null ? 0 : 1))
                    {
                        method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, count == 0 ? null : new[] { value }, null);
                        return true;
                    }
                }
            }
            return false;
        }

        internal Component Copy()
        {
            // This is a shallow copy: fields that point at other objects still point at the
            // original's objects. Unity redirects references inside the copied hierarchy to the
            // copies.
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component
    {
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();

        // name may be a path of child names, "A/B".
        public Transform FindChild(string name)
        {
            Transform found = this;
            foreach (string part in name.Split('/'))
            {
                found = found.children.FirstOrDefault(c => c.gameObject.name == part);
                if (found == null)
                {
                    return null;
                }
            }
            return found;
        }

        internal void Attach(Transform newParent)
        {
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
        }
    }

    public class MonoBehaviour : Component
    {
        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<Tuple<float, MonoBehaviour, string>> invokes = new List<Tuple<float, MonoBehaviour, string>>();
        static List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
        bool started;

        // Fires on scaled time, so never while Time.timeScale is 0.
        public void Invoke(string methodName, float time)
        {
            invokes.Add(Tuple.Create(Time.time + time, this, methodName));
        }

        public void CancelInvoke(string methodName)
        {
            invokes.RemoveAll(i => i.Item2 == this && i.Item3 == methodName);
        }

        // Runs to the first yield now, then one step a frame; what is yielded is done by then.
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, routine));
            }
        }

        internal void Enter()
        {
            behaviours.Add(this);
            // Awake runs as soon as the component is added, even on an inactive object, while
            // Unity holds Awake back until the object is first active.
            Call("Awake", null);
            if (!destroyed)
            {
                Call("OnEnable", null);
            }
        }

        internal override void Destroyed()
        {
            base.Destroyed();
            Call("OnDisable", null);
        }

        internal static void RunFrame()
        {
            foreach (MonoBehaviour behaviour in behaviours.ToList())
            {
                if (behaviour.destroyed || !behaviour.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Call("Start", null);
                }
                behaviour.Call("Update", null);
            }
            behaviours.RemoveAll(b => b.destroyed);
            Time.Advance();
            foreach (Tuple<float, MonoBehaviour, string> invoke in invokes.Where(i => i.Item1 <= Time.time).OrderBy(i => i.Item1).ToList())
            {
                invokes.Remove(invoke);
                if (!invoke.Item2.destroyed)
                {
                    invoke.Item2.Call(invoke.Item3, null);
                }
            }
            foreach (KeyValuePair<MonoBehaviour, IEnumerator> coroutine in coroutines.ToList())
            {
                if (coroutine.Key.destroyed || !coroutine.Value.MoveNext())
                {
                    coroutines.Remove(coroutine);
                }
            }
        }

        internal static void Clear()
        {
            foreach (MonoBehaviour behaviour in behaviours.ToList())
            {
                Destroy(behaviour.gameObject);
            }
            behaviours.Clear();
            invokes.Clear();
            coroutines.Clear();
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        internal static float time, realtime;
        const float frameTime = 1f / 60f;

        internal static void Advance()
        {
            // Each frame counts as exactly 1/60 s in this stub, unlike Unity, which measures the
            // real time between frames.
            time += frameTime * timeScale;
            realtime += frameTime;
        }
    }

    public static class Input
    {
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), next = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && down.Contains(KeyCode.Mouse0);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed in this stub, so CONST's ratios both come out as 1. Unity
        /// reports the real screen size.
        /// </summary>
        public static int width = 1024, height = 768;
    }

    public static class Application
    {
        // The scripts' output folder, to which the build copies Resources and StreamingAssets.
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Resources
    {
        // A .wav file loads as an AudioClip, a .txt file as a TextAsset, any other as a prefab.
        public static Object Load(string path)
        {
            string full = Application.dataPath + "/Resources/" + path;
            // A missing folder makes GetFiles throw in this stub, whereas Unity's Load returns
            // null.
            string file = Directory.GetFiles(Path.GetDirectoryName(full), Path.GetFileName(full) + ".*").FirstOrDefault();
            if (file == null)
            {
                return null;
            }
            switch (Path.GetExtension(file))
            {
                case ".wav":
                    return new AudioClip(File.ReadAllBytes(file));
                case ".txt":
                    return new TextAsset { text = File.ReadAllText(file) };
                default:
                    // Each call parses a new object whose scripts are added, awakened and updated
                    // every frame like scene objects. In Unity, a loaded prefab's scripts do
                    // nothing until the prefab is instantiated.
                    return GameObject.Parse(File.ReadAllText(file));
            }
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    // A bundle holds one prefab, in the plain text form that Resources reads.
    public class AssetBundle : Object
    {
        public Object mainAsset;

        internal AssetBundle(string text)
        {
            mainAsset = GameObject.Parse(text);
        }

        public static AssetBundle CreateFromFile(string path)
        {
            return new AssetBundle(File.ReadAllText(path));
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            // The argument is ignored, and only the main asset reference is dropped.
            mainAsset = null;
        }
    }

    // Reads a local file, a path or a file:// URL, whole when made.
    public class WWW
    {
        byte[] bytes;
        AssetBundle bundle;

        public WWW(string url)
        {
            bytes = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url);
        }

        public AssetBundle assetBundle { get { return bundle ?? (bundle = new AssetBundle(Encoding.UTF8.GetString(bytes))); } }

        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            return new AudioClip(bytes);
        }

        public void Dispose()
        {
            bytes = null;
        }
    }

    public class AudioClip : Object
    {
        public float length;

        // A plain PCM WAV file: its data follows the 44-byte header, and the byte rate is at 28.
        internal AudioClip(byte[] wav)
        {
            length = (wav.Length - 44) / (float)BitConverter.ToInt32(wav, 28);
        }
    }

    // Plays its clip for the clip's length, counted in the frames that the host runs.
    public class AudioSource : Component
    {
        public AudioClip clip;
        float startedAt, pausedAt;
        bool playing, paused;

        public bool isPlaying { get { return playing && clip != null && Time.realtime - startedAt < clip.length; } }

        // After Pause, Play resumes where the clip stopped.
        public void Play()
        {
            startedAt = paused ? Time.realtime - (pausedAt - startedAt) : Time.realtime;
            playing = true;
            paused = false;
        }

        public void Pause()
        {
            if (playing)
            {
                pausedAt = Time.realtime;
                playing = false;
                paused = true;
            }
        }
    }

    public static class Host
    {
        // The key is down during the next frame that runs. KeyCode.Mouse0 is a touch.
        public static void PressKey(KeyCode key)
        {
            Input.next.Add(key);
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Input.down = Input.next;
                Input.next = new HashSet<KeyCode>();
                MonoBehaviour.RunFrame();
            }
        }

        // Destroys every object that holds a script, for a new start.
        public static void Reset()
        {
            MonoBehaviour.Clear();
            Input.next.Clear();
            Time.timeScale = 1f;
        }
    }
}
