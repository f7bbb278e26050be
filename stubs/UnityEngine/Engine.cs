// Unity 引擎的替身：只有本项目脚本调用的成员。它真的运行脚本（物体、组件、Awake/Start/Update、日志、下载、资源包），不做渲染。
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine;

public enum LogType { Error, Assert, Warning, Log, Exception }
public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
public class HideInInspector : Attribute { }

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
}

public class Object
{
    public string name;
    internal bool destroyed;

    /// <summary>
    /// Takes only a GameObject, unlike Unity. Each copied component's Awake runs as it is attached,
    /// before the children are cloned, whereas Unity runs Awake once the whole copy exists.
    /// </summary>
    public static Object Instantiate(Object original)
    {
        return ((GameObject)original).Clone(original.name + "(Clone)", null);
    }

    /// <summary>
    /// Destroys at once, takes only a GameObject and calls no OnDestroy; Unity also accepts
    /// components and delays destruction to the end of the frame.
    /// </summary>
    public static void Destroy(Object obj)
    {
        GameObject go = (GameObject)obj;
        go.transform.parent = null;
        GameObject.roots.Remove(go);
        go.Kill();
    }

    public static void DontDestroyOnLoad(Object target) { }
}

public class GameObject : Object
{
    internal static List<GameObject> roots = new List<GameObject>();
    internal bool inScene;
    List<Component> components = new List<Component>();
    public Transform transform;
    public bool activeSelf = true;

    public GameObject(string name) : this(name, true) { }

    internal GameObject(string name, bool inScene)
    {
        this.name = name;
        this.inScene = inScene;
        transform = new Transform { gameObject = this };
        if (inScene) roots.Add(this);
    }

    /// <summary>
    /// Searches root objects only, active or not, whereas Unity searches every active object in the
    /// hierarchy.
    /// </summary>
    public static GameObject Find(string name) => roots.Find(g => g.name == name);

    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

    public Component AddComponent(Type type) => Attach((Component)Activator.CreateInstance(type, true));

    public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

    Component Attach(Component c)
    {
        c.gameObject = this;
        components.Add(c);
        MonoBehaviour b = c as MonoBehaviour;
        if (b != null && inScene)
        {
            MonoBehaviour.live.Add(b);
            // Awake runs even on an inactive object; Unity waits until the object is first
            // activated.
            b.Call("Awake");
        }
        return c;
    }

    internal GameObject Clone(string newName, Transform parent)
    {
        GameObject copy = new GameObject(newName);
        copy.transform.parent = parent;
        foreach (Component c in components) copy.Attach(c.Copy());
        foreach (Transform child in transform.children) child.gameObject.Clone(child.gameObject.name, copy.transform);
        return copy;
    }

    internal void Kill()
    {
        destroyed = true;
        foreach (Component c in components)
        {
            c.destroyed = true;
            MonoBehaviour.live.Remove(c as MonoBehaviour);
        }
        foreach (Transform child in transform.children) child.gameObject.Kill();
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    internal Component Copy() => (Component)MemberwiseClone();
}

public class Transform : Component
{
    internal List<Transform> children = new List<Transform>();
    Transform mParent;
    public Vector3 localPosition;
    public Vector3 localScale = Vector3.one;

    public Transform parent
    {
        get { return mParent; }
        set
        {
            // localPosition is left as it is, whereas Unity's parent setter keeps the world
            // position.
            if (mParent != null) mParent.children.Remove(this);
            else GameObject.roots.Remove(gameObject);
            mParent = value;
            if (value != null) value.children.Add(this);
            else if (gameObject.inScene) GameObject.roots.Add(gameObject);
        }
    }

    public Transform Find(string path)
    {
        Transform t = this;
        foreach (string n in path.Split('/'))
        {
            t = t.children.Find(c => c.gameObject.name == n);
            if (t == null) break;
        }
        return t;
    }
}

public class MonoBehaviour : Component
{
    internal static List<MonoBehaviour> live = new List<MonoBehaviour>();
    bool started;

    // 给宿主调用：运行一帧
    public static void RunFrame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        foreach (MonoBehaviour b in live.ToArray())
        {
            if (!b.started && !b.destroyed && b.gameObject.activeSelf)
            {
                b.started = true;
                b.Call("Start");
            }
        }
        foreach (MonoBehaviour b in live.ToArray())
        {
            if (b.started && !b.destroyed && b.gameObject.activeSelf) b.Call("Update");
        }
    }

    internal void Call(string method)
    {
        MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        try
        {
            if (m != null) m.Invoke(this, null);
        }
        catch (TargetInvocationException e)
        {
            Exception inner = e.InnerException;
            Debug.Write(inner.GetType().Name + ": " + inner.Message, inner.StackTrace, LogType.Exception);
        }
    }
}

public static class Debug
{
    /// <summary>
    /// A null message throws here, whereas Unity logs Null.
    /// </summary>
    public static void Log(object message) => Write(message.ToString(), new StackTrace(1).ToString(), LogType.Log);

    public static void LogError(object message) => Write(message.ToString(), new StackTrace(1).ToString(), LogType.Error);

    internal static void Write(string message, string stackTrace, LogType type)
    {
        Console.WriteLine(type + ": " + message);
        foreach (Application.LogCallback callback in Application.callbacks.ToArray())
        {
            Object target = callback.Target as Object;
            if (target == null || !target.destroyed) callback(message, stackTrace, type);
        }
    }
}

public static class Application
{
    public delegate void LogCallback(string condition, string stackTrace, LogType type);
    internal static List<LogCallback> callbacks = new List<LogCallback>();
    public static string persistentDataPath = Path.GetFullPath("persistentData");
    public static int targetFrameRate;
    public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

    /// <summary>
    /// Adds the handler to a list, whereas Unity keeps a single handler and replaces the previous
    /// one.
    /// </summary>
    public static void RegisterLogCallback(LogCallback handler) => callbacks.Add(handler);
}

public static class Time
{
    public static float deltaTime;
}

public static class Screen
{
    public static int sleepTimeout;
}

public static class SleepTimeout
{
    public const int NeverSleep = -1;
}

public static class PlayerPrefs
{
    static Dictionary<string, string> keys = new Dictionary<string, string>();
    public static bool HasKey(string key) => keys.ContainsKey(key);
    public static void SetString(string key, string value) => keys[key] = value;
}

public static class Resources
{
    // 资源是程序旁的 Resources/name.txt：每行一个子物体的路径和它的组件类名
    public static Object Load(string path)
    {
        GameObject root = new GameObject(path, false);
        // A missing file throws here, whereas Unity's Load returns null.
        foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt")))
        {
            string[] fields = line.Split(' ');
            Transform t = root.transform;
            foreach (string n in fields[0].Split('/'))
            {
                Transform child = t.Find(n) ?? new GameObject(n, false).transform;
                child.parent = t;
                t = child;
            }
            for (int i = 1; i < fields.Length; i++)
            {
                t.gameObject.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fields[i])).First(type => type != null));
            }
        }
        return root;
    }
}

public class TextAsset : Object
{
    public byte[] bytes;
}

// 资源包是 zip 文件，条目名去掉扩展名就是资源名
public class AssetBundle : Object
{
    Dictionary<string, byte[]> assets = new Dictionary<string, byte[]>();

    public static AssetBundle CreateFromFile(string path)
    {
        if (!File.Exists(path)) return null;
        AssetBundle ab = new AssetBundle();
        using (ZipArchive zip = ZipFile.OpenRead(path))
        {
            foreach (ZipArchiveEntry entry in zip.Entries)
            {
                MemoryStream data = new MemoryStream();
                using (Stream s = entry.Open()) s.CopyTo(data);
                ab.assets[Path.ChangeExtension(entry.FullName, null)] = data.ToArray();
            }
        }
        return ab;
    }

    public Object Load(string name, Type type)
    {
        byte[] data;
        // The type argument is ignored and a TextAsset is always returned, whereas Unity returns
        // an asset of the requested type.
        return assets.TryGetValue(name, out data) ? new TextAsset { name = name, bytes = data } : null;
    }
}

public class WWW
{
    static HttpClient http = new HttpClient();
    Task<byte[]> load;

    public WWW(string url)
    {
        load = url.StartsWith("file://") ? Task.Run(() => File.ReadAllBytes(new Uri(url).LocalPath)) : http.GetByteArrayAsync(url);
    }

    public bool isDone => load.IsCompleted;
    public byte[] bytes => load.Status == TaskStatus.RanToCompletion ? load.Result : new byte[0];
    public string error => load.IsFaulted ? load.Exception.InnerException.Message : null;
}
