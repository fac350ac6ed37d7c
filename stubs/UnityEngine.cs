// Stand-in for the Unity engine: the members that the game calls, in plain code, and Engine, the host's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 right => new Vector3(1, 0, 0);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
    public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
}

/// <summary>Holds Euler angles in degrees.</summary>
public struct Quaternion
{
    public Vector3 eulerAngles;
    public static Quaternion identity => Euler(Vector3.zero);
    public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
    /// <summary>
    /// Moves each Euler angle in a straight line toward b with t clamped to 0..1, unlike Unity's
    /// Slerp, which interpolates the rotation on the sphere along the shorter arc.
    /// </summary>
    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) =>
        Euler(a.eulerAngles + (b.eulerAngles - a.eulerAngles) * Mathf.Clamp(t, 0, 1));
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color red => new Color(1, 0, 0);
    public static Color green => new Color(0, 1, 0);
    public static Color blue => new Color(0, 0, 1);
    public static Color yellow => new Color(1, 0.92f, 0.016f);
    public static Color white => new Color(1, 1, 1);
}

public static class Mathf
{
    public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
}

public static class Time
{
    public static float time, deltaTime, smoothDeltaTime;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public enum KeyCode { A, D }

/// <summary>Answered from the fields that the host sets before each frame.</summary>
public static class Input
{
    public static KeyCode? keyDown;
    public static bool mouseButton, mouseButtonDown;
    public static Vector3 mousePosition;
    public static float horizontal, vertical;
    public static bool GetKeyDown(KeyCode key) => keyDown == key;
    /// <summary>
    /// The button number is ignored in this stub, unlike Unity, where each button has its own
    /// state.
    /// </summary>
    public static bool GetMouseButtonDown(int button) => mouseButtonDown;
    public static bool GetMouseButton(int button) => mouseButton;
    /// <summary>
    /// Any axis name but "Horizontal" gives the vertical value in this stub, where Unity throws for
    /// an axis that is not set up.
    /// </summary>
    public static float GetAxis(string axisName) => axisName == "Horizontal" ? horizontal : vertical;
}

/// <summary>Kept in memory for the life of the process.</summary>
public static class PlayerPrefs
{
    static readonly Dictionary<string, int> values = new Dictionary<string, int>();
    public static int GetInt(string key) => values.TryGetValue(key, out int v) ? v : 0;
    public static void SetInt(string key, int value) => values[key] = value;
    public static void DeleteAll() => values.Clear();
}

public class WaitForSeconds
{
    internal float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public class Object
{
    internal bool destroyed;
    public virtual string name { get; set; }
    public static implicit operator bool(Object o) => o != null && !o.destroyed;

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        GameObject copy = Engine.Copy(original, null);
        copy.name = original.name + "(Clone)";
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }

    /// <summary>
    /// A GameObject leaves the scene at once, where Unity destroys at the end of the frame; a
    /// destroyed component stays on its object and only tests false.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj is GameObject g) Engine.Remove(g);
        obj.destroyed = true;
    }

    public static T FindObjectOfType<T>() where T : Object => Engine.Active<T>().FirstOrDefault();
}

public class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    public string tag = "Untagged";
    public int layer;
    public Transform transform { get; }
    public bool activeSelf { get; internal set; } = true;
    internal bool active => activeSelf && (transform.parent == null || transform.parent.gameObject.active);

    public GameObject(string name = "GameObject")
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        Engine.objects.Add(this);
    }

    /// <summary>
    /// Sets only the flag: no OnEnable or OnDisable is sent, unlike Unity.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;
    /// <summary>
    /// The Transform is not in the components list, so GetComponent&lt;Transform&gt;() gives null
    /// here, while Unity returns the transform.
    /// </summary>
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        T c = new T { gameObject = this };
        components.Add(c);
        return c;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public string tag { get => gameObject.tag; set => gameObject.tag = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();

    internal virtual Component CopyTo(GameObject owner)
    {
        Component c = (Component)MemberwiseClone();
        c.gameObject = owner;
        if (c is MonoBehaviour m) m.awoken = m.started = false;
        return c;
    }
}

public class Transform : Component
{
    internal Vector3 localPosition;
    internal readonly List<Transform> children = new List<Transform>();
    Transform parentTransform;
    public Quaternion rotation = Quaternion.identity;
    public Vector3 localScale = new Vector3(1, 1, 1);

    /// <summary>World position; a child moves with its parent.</summary>
    public Vector3 position
    {
        // Only the parent's position is added, ignoring its rotation and scale, unlike Unity.
        get => parent == null ? localPosition : parent.position + localPosition;
        set => localPosition = parent == null ? value : value - parent.position;
    }

    /// <summary>Setting the parent keeps the world position.</summary>
    public Transform parent
    {
        get => parentTransform;
        set
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            position = world;
        }
    }

    /// <summary>The heading on the ground from the rotation's y angle.</summary>
    public Vector3 forward => new Vector3((float)Math.Sin(rotation.eulerAngles.y * Math.PI / 180), 0, (float)Math.Cos(rotation.eulerAngles.y * Math.PI / 180));

    public Transform GetChild(int index) => children[index];
}

public class Material
{
    public Color color = Color.white;
}

public struct Bounds
{
    public Vector3 size;
}

public class Renderer : Component
{
    public Material material = new Material();
    public Bounds bounds;

    /// <summary>Each renderer has its own material.</summary>
    internal override Component CopyTo(GameObject owner)
    {
        Renderer r = (Renderer)base.CopyTo(owner);
        r.material = new Material { color = material.color };
        return r;
    }
}

public class MeshRenderer : Renderer { }
public class ParticleSystemRenderer : Renderer { }

/// <summary>A trigger box of the given size around its object's position.</summary>
public class Collider : Component
{
    public Vector3 size = new Vector3(1, 1, 1);

    /// <summary>
    /// Axis-aligned and unscaled: rotation and localScale are ignored, unlike Unity's colliders.
    /// </summary>
    internal bool Overlaps(Collider other)
    {
        Vector3 d = transform.position - other.transform.position;
        return Math.Abs(d.x) * 2 < size.x + other.size.x && Math.Abs(d.y) * 2 < size.y + other.size.y
            && Math.Abs(d.z) * 2 < size.z + other.size.z;
    }
}

public class AudioSource : Component
{
    public void Play() => Debug.Log("sound: " + name);
}

public class MonoBehaviour : Component
{
    internal bool awoken, started;

    public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));

    public void StartCoroutine(IEnumerator routine)
    {
        Engine.Routine r = new Engine.Routine { owner = this, steps = routine };
        Engine.routines.Add(r);
        Engine.Step(r);
    }

    /// <summary>Stops every routine of this behaviour; one that is running goes on to its next yield.</summary>
    public void StopAllCoroutines() => Engine.routines.RemoveAll(r => r.owner == this);
}

/// <summary>The host's part: the scene and its frame loop.</summary>
public static class Engine
{
    public static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
    internal static readonly List<Routine> routines = new List<Routine>();
    static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

    internal class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator steps;
        public float at;
    }

    /// <summary>Empties the scene and restarts the clock, for a new scene.</summary>
    public static void Clear()
    {
        objects.Clear();
        invokes.Clear();
        routines.Clear();
        touching.Clear();
        Time.time = 0;
    }

    /// <summary>Takes a built object and its children out of the scene, as a prefab asset is.</summary>
    public static GameObject Prefab(GameObject obj)
    {
        Remove(obj);
        return obj;
    }

    internal static void Remove(GameObject obj)
    {
        objects.Remove(obj);
        foreach (Transform child in obj.transform.children) Remove(child.gameObject);
    }

    internal static GameObject Copy(GameObject original, Transform parent)
    {
        GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, activeSelf = original.activeSelf };
        copy.transform.parent = parent;
        copy.transform.localPosition = original.transform.localPosition;
        copy.transform.rotation = original.transform.rotation;
        copy.transform.localScale = original.transform.localScale;
        copy.components.AddRange(original.components.Select(c => c.CopyTo(copy)));
        foreach (Transform child in original.transform.children) Copy(child.gameObject, copy.transform);
        return copy;
    }

    internal static void Step(Routine r)
    {
        if (r.steps.MoveNext() && routines.Contains(r))
        {
            // Anything yielded but WaitForSeconds resumes next frame; a yielded IEnumerator is not
            // run as a nested routine, as Unity does.
            r.at = Time.time + (r.steps.Current is WaitForSeconds w ? w.seconds : 0);
        }
        else
        {
            routines.Remove(r);
        }
    }

    internal static List<T> Active<T>() => objects.Where(o => o.active).SelectMany(o => o.components).OfType<T>().ToList();

    /// <summary>Calls a method by name, private too, while its object is active in the scene.</summary>
    static void Send(MonoBehaviour b, string method, params object[] args)
    {
        if (b.gameObject.active && objects.Contains(b.gameObject))
        {
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
        }
    }

    public static void Frame(float dt)
    {
        Time.time += dt;
        Time.deltaTime = Time.smoothDeltaTime = dt;
        // Awake runs at the start of the next frame, not during Instantiate or AddComponent as in
        // Unity.
        foreach (MonoBehaviour b in Active<MonoBehaviour>().Where(b => !b.awoken))
        {
            b.awoken = true;
            Send(b, "Awake");
        }
        foreach (MonoBehaviour b in Active<MonoBehaviour>().Where(b => b.awoken && !b.started))
        {
            b.started = true;
            Send(b, "Start");
        }
        foreach (MonoBehaviour b in Active<MonoBehaviour>().Where(b => b.started)) Send(b, "Update");
        foreach (var due in invokes.Where(i => Time.time >= i.at).ToList())
        {
            invokes.Remove(due);
            Send(due.owner, due.method);
        }
        foreach (Routine r in routines.Where(r => Time.time >= r.at).ToList())
        {
            if (routines.Contains(r)) Step(r);
        }
        foreach (MonoBehaviour b in Active<MonoBehaviour>().Where(b => b.started)) Send(b, "LateUpdate");

        // OnTriggerEnter for each pair of active colliders that began to overlap this frame.
        List<Collider> colliders = Active<Collider>();
        HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
        foreach (Collider a in colliders)
        {
            foreach (Collider b in colliders.Where(b => b != a && a.gameObject.active && b.gameObject.active && a.Overlaps(b)))
            {
                now.Add((a, b));
                if (touching.Contains((a, b))) continue;
                foreach (MonoBehaviour m in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(m, "OnTriggerEnter", b);
            }
        }
        touching = now;
    }
}
