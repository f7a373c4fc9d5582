// Stand-in for the Unity engine: only the members that the scripts call, behaving as Unity does
// where the game depends on it, and Engine, the host's part (frames, keys, scenes by name).
// It renders nothing and plays no sound: what would be seen or heard is printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Dead(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        // A destroyed object compares equal to null and tests false, as in Unity.
        public static bool operator ==(Object x, Object y)
        {
            return Dead(x) ? Dead(y) : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object o)
        {
            return !Dead(o);
        }

        public override bool Equals(object o)
        {
            return base.Equals(o);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static void Destroy(Object obj)
        {
            Engine.destroys.Add(obj);
        }

        /// <summary>
        /// Unity's DontDestroyOnLoad also accepts a component and keeps that component's
        /// GameObject. This stub casts the argument to GameObject, so a component throws.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal bool kept;
        internal List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Unity also sends OnEnable or OnDisable to the object's behaviours here, and wakes a
        /// never-active object at once. This stub only sets the flag, and leaves Awake and Start to
        /// the next Engine.Frame.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.name = name;
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.Find(type.IsInstanceOfType);
        }

        /// <summary>
        /// Unity's GameObject.Find also reads a name containing / as a path through the hierarchy.
        /// This stub only matches whole names.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.objects.Find(o => o.name == name && o.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.objects.Find(o => o.tag == tag && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localScale = Vector3.one;
        Transform parentTransform;
        List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Unity's Transform.Find accepts a path such as a/b and follows it down. This stub looks
        /// only at direct children with exactly that name.
        /// </summary>
        public Transform Find(string n)
        {
            return children.Find(child => child.name == n);
        }

        public IEnumerator GetEnumerator()
        {
            return children.GetEnumerator();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(new Engine.Routine { owner = this, steps = routine });
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Routine { owner = this, method = methodName, at = Engine.time + time });
        }

        public static void print(object message)
        {
            Console.WriteLine(message);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one
        {
            get { return new Vector3(1, 1, 1); }
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }
    }

    public static class Mathf
    {
        public static float Clamp01(float value)
        {
            return Math.Clamp(value, 0, 1);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
    }

    public static class QualitySettings
    {
        static int level;

        public static void SetQualityLevel(int index)
        {
            level = index;
        }

        public static int GetQualityLevel()
        {
            return level;
        }
    }

    public static class Application
    {
        public static string identifier = "com.example.shooter";

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            Console.WriteLine("Quit");
            Engine.quit = true;
        }
    }

    public enum KeyCode
    {
        U
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.key == key;
        }
    }

    /// <summary>
    /// One file a key in folder, so that a save outlives the run as on a device.
    /// </summary>
    public static class PlayerPrefs
    {
        public static string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-stand-in", "PlayerPrefs");

        static string FileOf(string key)
        {
            return Path.Combine(folder, key);
        }

        public static void SetString(string key, string value)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(FileOf(key), value);
        }

        public static string GetString(string key)
        {
            return HasKey(key) ? File.ReadAllText(FileOf(key)) : "";
        }

        public static bool HasKey(string key)
        {
            return File.Exists(FileOf(key));
        }

        public static void DeleteKey(string key)
        {
            File.Delete(FileOf(key));
        }
    }

    public class AsyncOperation
    {
        public float progress;
        public bool isDone;
        internal string scene;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public float volume = 1;
        public bool mute;

        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("PlayOneShot: " + clip.name);
        }
    }

    /// <summary>
    /// The host's part: one frame at a time, a key down for one frame, scenes registered by name.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static bool quit;
        internal static readonly List<Object> destroys = new List<Object>();
        internal static readonly List<Routine> invokes = new List<Routine>();
        internal static KeyCode? key;
        internal static float time;
        internal static string activeScene = "";
        static readonly List<Routine> routines = new List<Routine>();
        static KeyCode? nextKey;
        static int frameCount;
        static string sceneToLoad;
        static AsyncOperation loading;

        /// <summary>
        /// A coroutine (steps) or a pending Invoke (method), due at time and not before frame.
        /// </summary>
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public string method;
            public float at;
            public int frame;
        }

        /// <summary>
        /// An empty world: every object destroyed, no scene, time running.
        /// </summary>
        public static void Reset()
        {
            objects.ToList().ForEach(DestroyNow);
            destroys.Clear();
            invokes.Clear();
            routines.Clear();
            nextKey = null;
            sceneToLoad = null;
            loading = null;
            activeScene = "";
            quit = false;
            Time.timeScale = 1;
        }

        public static void KeyDown(KeyCode k)
        {
            nextKey = k;
        }

        /// <summary>
        /// Destroys every object that DontDestroyOnLoad does not keep, then builds the named scene.
        /// </summary>
        public static void Load(string scene)
        {
            foreach (GameObject o in objects.ToArray())
            {
                Transform root = o.transform;
                while (root.parent != null)
                {
                    root = root.parent;
                }
                if (!root.gameObject.kept)
                {
                    DestroyNow(o);
                }
            }
            activeScene = scene;
            scenes[scene]();
        }

        internal static void LoadLater(string scene)
        {
            sceneToLoad = scene;
        }

        internal static AsyncOperation LoadAsync(string scene)
        {
            loading = new AsyncOperation { scene = scene };
            return loading;
        }

        public static void Frame(float deltaTime)
        {
            frameCount++;
            time += deltaTime * Time.timeScale;
            key = nextKey;
            nextKey = null;
            // Unity calls Awake as soon as an active object or component is created or loaded.
            // Here it waits until the next frame starts, so anything added mid-frame wakes later
            // than in Unity.
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.awoken))
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in Behaviours())
            {
                Send(b, "Update");
            }
            foreach (Routine r in routines.ToArray())
            {
                routines.Remove(r);
                Resume(r);
            }
            foreach (Routine r in invokes.Where(r => r.at <= time).ToArray())
            {
                invokes.Remove(r);
                if (r.owner)
                {
                    Send(r.owner, r.method);
                }
            }
            foreach (Object o in destroys.ToArray())
            {
                DestroyNow(o);
            }
            destroys.Clear();
            key = null;
            // Unity's progress follows the real load. Here it rises by a fixed 0.3 a frame, giving
            // 0.3, 0.6, 0.9, and the fourth frame finishes the load and builds the scene.
            if (loading != null && loading.progress < 0.9f)
            {
                loading.progress = Math.Min(0.9f, loading.progress + 0.3f);
            }
            else if (loading != null)
            {
                loading.progress = 1;
                loading.isDone = true;
                sceneToLoad = loading.scene;
                loading = null;
            }
            if (sceneToLoad != null)
            {
                string scene = sceneToLoad;
                sceneToLoad = null;
                Load(scene);
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
        }

        /// <summary>
        /// Runs a coroutine to its next yield, unless its object is gone or it is not yet due.
        /// </summary>
        internal static void Resume(Routine r)
        {
            // Unity also stops a coroutine when its GameObject is deactivated. This stub keeps
            // resuming it for as long as the owner is not destroyed.
            if (!r.owner)
            {
                return;
            }
            if (r.at > time || r.frame > frameCount)
            {
                routines.Add(r);
                return;
            }
            try
            {
                if (!r.steps.MoveNext())
                {
                    return;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return;
            }
            // Any yield other than WaitForSeconds, an AsyncOperation included, waits one frame
            // here. Unity waits on an AsyncOperation until it is done.
            WaitForSeconds wait = r.steps.Current as WaitForSeconds;
            r.at = wait == null ? 0 : time + wait.seconds;
            r.frame = frameCount + 1;
            routines.Add(r);
        }

        // Unity's messages are called by name, private or not; an exception is printed and the
        // frame goes on.
        static void Send(MonoBehaviour b, string message)
        {
            MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try
            {
                method?.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }

        static void DestroyNow(Object o)
        {
            o.destroyed = true;
            if (!(o is GameObject go))
            {
                ((Component)o).gameObject.components.Remove((Component)o);
                return;
            }
            foreach (Transform child in go.transform.Cast<Transform>().ToArray())
            {
                DestroyNow(child.gameObject);
            }
            go.components.ForEach(c => c.destroyed = true);
            objects.Remove(go);
        }
    }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float value;
    }

    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Transform rectTransform
        {
            get { return transform; }
        }
    }

    public class Button : Component
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            List<Action> listeners = new List<Action>();

            public void AddListener(Action call)
            {
                listeners.Add(call);
            }

            public void Invoke()
            {
                foreach (Action call in listeners.ToArray())
                {
                    call();
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.LoadLater(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Engine.LoadAsync(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene };
        }
    }
}
