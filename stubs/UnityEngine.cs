// Stand-in for the Unity engine, which no registry serves: only the members that the scripts in
// src/, the example host and the tests call, each doing its work in plain .NET. Host is the
// host's side (scenes, frames, game time) and is not part of Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    /// <summary>
    /// Copies a GameObject with its children and components; references inside the copy point at
    /// the copy's own parts, Buttons get a fresh onClick, and Awake runs on the copy.
    /// </summary>
    public static Object Instantiate(Object original)
    {
        var map = new Dictionary<Object, Object>();
        GameObject copy = Copy((GameObject)original, map);
        foreach (Object o in map.Values)
        {
            for (Type t = o.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(o);
                    if (v is Object r && map.TryGetValue(r, out Object own))
                        f.SetValue(o, own);
                    else if (v is List<Transform> children)
                        f.SetValue(o, children.Select(c => (Transform)map[c]).ToList());
                    else if (v is Events.UnityEvent)
                        f.SetValue(o, new Events.UnityEvent());
                }
            }
        }
        copy.name = original.name + "(Clone)";
        copy.transform.parent = null;
        foreach (Component c in map.Values.OfType<Component>())
            Host.Call(c, "Awake");
        return copy;
    }

    private static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
    {
        var copy = (GameObject)original.MemberwiseClone();
        map[original] = copy;
        copy.components = original.components.Select(c => (Component)(map[c] = (Component)c.MemberwiseClone())).ToList();
        Host.objects.Add(copy);
        foreach (Transform child in original.transform.children)
            Copy(child.gameObject, map);
        return copy;
    }

    public static T FindObjectOfType<T>() where T : Object =>
        Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
}

public sealed class GameObject : Object
{
    internal List<Component> components = new List<Component>();
    private bool active = true;

    /// <summary>
    /// A new object in the live scene, with a RectTransform where types name one.
    /// </summary>
    public GameObject(string name, params Type[] types)
    {
        this.name = name;
        transform = (Transform)AddComponent(types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
        Host.objects.Add(this);
    }

    public Transform transform { get; private set; }

    public bool activeSelf => active;

    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) => active = value;

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    private Component AddComponent(Type type)
    {
        var component = (Component)Activator.CreateInstance(type);
        component.owner = this;
        components.Add(component);
        Host.Call(component, "Awake");
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
}

public class Component : Object
{
    internal GameObject owner;

    public GameObject gameObject => owner;

    public Transform transform => owner.transform;

    public T GetComponent<T>() => owner.GetComponent<T>();
}

public class Transform : Component
{
    internal Transform parent;
    internal List<Transform> children = new List<Transform>();
    private Vector3 angles;

    public Vector3 localPosition { get; set; }

    public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

    /// <summary>
    /// Each angle is kept within 0-360, as Unity does.
    /// </summary>
    public Vector3 eulerAngles
    {
        get => angles;
        set => angles = new Vector3((value.x % 360 + 360) % 360, (value.y % 360 + 360) % 360, (value.z % 360 + 360) % 360);
    }

    public void Rotate(Vector3 eulers) => eulerAngles = angles + eulers;

    public void SetParent(Transform p)
    {
        parent?.children.Remove(this);
        parent = p;
        p?.children.Add(this);
    }

    public int childCount => children.Count;

    public Transform GetChild(int index) => children[index];
}

public class RectTransform : Transform
{
}

public class MonoBehaviour : Component
{
    internal bool started;

    /// <summary>
    /// Runs the first step at once and the rest in later frames (see Host.Frame).
    /// </summary>
    public void StartCoroutine(IEnumerator routine) => Host.StartRoutine(routine);
}

public class WaitForSeconds
{
    internal float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
}

public static class Mathf
{
    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

    public static float Round(float f) => (float)Math.Round(f);
}

/// <summary>
/// The screen's size in pixels, set by the host.
/// </summary>
public static class Screen
{
    public static int width = 1280, height = 720;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Application
{
    //The installed version, set by the host
    public static string version = "1.0";

    public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);
}

/// <summary>
/// A blank placeholder image: a name and no art.
/// </summary>
public class Sprite : Object
{
}

public class TextAsset : Object
{
    public TextAsset(string text) => this.text = text;

    public string text { get; }
}

public static class Resources
{
    /// <summary>
    /// The text file under the output's Resources/ folder whose path without extension is path, or null.
    /// </summary>
    public static Object Load(string path)
    {
        string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
        string folder = Path.GetDirectoryName(full);
        string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(full) + ".*").FirstOrDefault() : null;
        return file == null ? null : new TextAsset(File.ReadAllText(file));
    }
}

/// <summary>
/// Saved values, read at first use from a key=value file in the working folder and written back by Save.
/// </summary>
public static class PlayerPrefs
{
    private const string file = "PlayerPrefs.txt";
    private static Dictionary<string, int> values;

    private static Dictionary<string, int> Values => values ??= File.Exists(file)
        ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
        : new Dictionary<string, int>();

    public static int GetInt(string key) => Values.TryGetValue(key, out int v) ? v : 0;

    public static void SetInt(string key, int value) => Values[key] = value;

    public static bool HasKey(string key) => Values.ContainsKey(key);

    public static void Save() => File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));

    public static void DeleteAll() => values = new Dictionary<string, int>();
}

/// <summary>
/// Fetches url with System.Net.Http as it is made, so it is done at once; a failed fetch sets error.
/// </summary>
public class WWW
{
    public WWW(string url)
    {
        using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        try
        {
            text = client.GetStringAsync(url).GetAwaiter().GetResult();
        }
        catch (Exception e)
        {
            error = e.Message;
        }
    }

    public string text { get; }

    public string error { get; }
}

/// <summary>
/// The host's side: the scenes it registered, the live scene's objects, the running coroutines and
/// game time, which moves by step each frame.
/// </summary>
public static class Host
{
    public const double step = 0.02;
    internal static List<GameObject> objects = new List<GameObject>();
    internal static int pending = -1;
    private static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
    private static List<(IEnumerator steps, long frame, double resume)> routines = new();
    private static long frames;

    public static void Register(int scene, Action build) => scenes[scene] = build;

    /// <summary>
    /// Builds the scene that LoadScene asked for, then runs a frame: Start once for each new behaviour,
    /// Update for each behaviour on an active object, then the coroutines that are due.
    /// </summary>
    public static void Frame()
    {
        if (pending >= 0)
        {
            objects.Clear();
            routines.Clear();
            int scene = pending;
            pending = -1;
            scenes[scene]();
        }
        frames++;
        List<MonoBehaviour> behaviours = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
        foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
        {
            b.started = true;
            Call(b, "Start");
        }
        foreach (MonoBehaviour b in behaviours)
            Call(b, "Update");
        var due = routines.Where(r => r.frame < frames && r.resume <= frames * step + 1e-9).ToList();
        routines.RemoveAll(due.Contains);
        foreach (var r in due)
            StartRoutine(r.steps);
    }

    /// <summary>
    /// Runs a coroutine to its next yield: null waits a frame, WaitForSeconds that long in game time,
    /// and a WWW is done already. An exception ends it and is logged, as Unity does.
    /// </summary>
    internal static void StartRoutine(IEnumerator steps)
    {
        try
        {
            if (steps.MoveNext())
                routines.Add((steps, frames, frames * step + (steps.Current is WaitForSeconds w ? w.seconds : 0)));
        }
        catch (Exception e)
        {
            Debug.Log(e.GetType().Name + ": " + e.Message);
        }
    }

    /// <summary>
    /// Calls a message such as Awake, Start or Update where the component has it; an exception is
    /// logged, as Unity does.
    /// </summary>
    internal static void Call(Component c, string message)
    {
        try
        {
            c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(c, null);
        }
        catch (TargetInvocationException e)
        {
            Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
        }
    }
}
