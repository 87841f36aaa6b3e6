// A stand-in for the Unity engine, not Unity: objects, components, messages and the frame that the
// host runs with Engine.Step. Only what the game's scripts and the start call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;
#pragma warning disable 660, 661

public class Object
{
    public string name;
    internal bool destroyed;

    // As in the engine, a destroyed object compares equal to null.
    public static bool operator ==(Object a, Object b)
    {
        bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
        return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) => !(a == b);

    public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add((Time.time + t, obj));

    // The copy's references to the original's parts point at its own parts.
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
        var map = new Dictionary<Object, Object>();
        var copy = Copy((GameObject)original, map);
        foreach (var c in map.Values.OfType<Component>())
            for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(Engine.All | BindingFlags.DeclaredOnly))
                    if (f.GetValue(c) is Object v && map.ContainsKey(v)) f.SetValue(c, map[v]);
        copy.name += "(Clone)";
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        copy.SetActive(true);
        return copy;
    }

    static GameObject Copy(GameObject g, Dictionary<Object, Object> map)
    {
        var copy = new GameObject(g.name) { tag = g.tag, activeSelf = g.activeSelf };
        // Only position and scale are copied here, so the children of a clone lose their rotation;
        // Unity's clone keeps every transform value.
        copy.transform.position = g.transform.position;
        copy.transform.localScale = g.transform.localScale;
        map[g] = copy;
        map[g.transform] = copy.transform;
        foreach (var c in g.components.Where(c => c is not Transform))
        {
            var k = (Component)c.MemberwiseClone();
            k.gameObject = copy;
            k.awoken = k.started = false;
            copy.components.Add(k);
            map[c] = k;
        }
        foreach (var child in g.transform.children)
        {
            Copy(child.gameObject, map).transform.parent = copy.transform;
        }
        return copy;
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    internal bool activeSelf = true;
    internal List<Component> components = new();
    public Transform transform;
    public Rigidbody rigidbody => GetComponent<Rigidbody>();
    public Renderer renderer => GetComponent<Renderer>();

    public GameObject(string name = "New Game Object")
    {
        this.name = name;
        transform = new Transform { gameObject = this, awoken = true };
        components.Add(transform);
        Engine.objects.Add(this);
    }

    internal bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public T AddComponent<T>() where T : Component
    {
        // This stub ignores RequireComponent, so a required component such as NetworkView has to
        // be added by hand; Unity adds it along with the component.
        var c = (T)Activator.CreateInstance(typeof(T), true);
        c.gameObject = this;
        components.Add(c);
        Engine.Awaken(this);
        return c;
    }

    public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

    public T GetComponentInChildren<T>() where T : class => !activeInHierarchy ? null
        : GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

    public void SetActive(bool value)
    {
        activeSelf = value;
        Engine.Awaken(this);
    }

    public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.ActiveObjects().Where(g => g.tag == tag).ToArray();
    public static GameObject Find(string name) => Engine.ActiveObjects().FirstOrDefault(g => g.name == name);

    public void SendMessage(string methodName, object value = null)
    {
        if (!Send(methodName, value) && activeInHierarchy) Debug.LogError("SendMessage " + methodName + " has no receiver!");
    }

    // Calls the method of that name on each component, private ones too; false when none has it.
    internal bool Send(string methodName, params object[] args)
    {
        var received = false;
        foreach (var c in components.ToList())
        {
            var m = c.GetType().GetMethods(Engine.All).FirstOrDefault(x => x.Name == methodName);
            if (m == null || c.destroyed || !activeInHierarchy) continue;
            m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args.Take(m.GetParameters().Length).ToArray(), null);
            received = true;
        }
        return received;
    }
}

public class Component : Object
{
    public GameObject gameObject;
    internal bool awoken, started;

    public new string name => gameObject.name;
    public Transform transform => gameObject.transform;
    public Rigidbody rigidbody => GetComponent<Rigidbody>();
    public Renderer renderer => GetComponent<Renderer>();
    public Collider collider => GetComponent<Collider>();
    public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
    public NetworkView networkView => GetComponent<NetworkView>();

    public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
}

public class MonoBehaviour : Component
{
    public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);

    public void InvokeRepeating(string methodName, float time, float repeatRate) =>
        Engine.invokes.Add(new Engine.Call { time = Time.time + time, target = this, method = methodName, repeat = repeatRate });

    public void StartCoroutine(string methodName) =>
        Engine.Resume(new Engine.Call { target = this, routine = (IEnumerator)GetType().GetMethod(methodName, Engine.All).Invoke(this, null) });

    public static void print(object message) => Debug.Log(message);
}

public class Transform : Component
{
    Vector3 _position;
    Transform _parent;
    internal List<Transform> children = new();
    public Quaternion rotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;

    // Children move with their parent.
    public Vector3 position
    {
        get => _position;
        // In this stub, moving a parent shifts its children by the same offset, but rotation and
        // scale never carry over to them, unlike Unity's transform hierarchy.
        set { var delta = value - _position; _position = value; foreach (var c in children) c.position += delta; }
    }

    public Transform parent
    {
        get => _parent;
        set { _parent?.children.Remove(this); _parent = value; value?.children.Add(this); }
    }

    public Vector3 forward => rotation * Vector3.forward;

    public void LookAt(Vector3 point)
    {
        if ((point - position).magnitude > 1e-5f) rotation = Quaternion.LookRotation(point - position);
    }
}

public class WaitForSeconds
{
    internal float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public static class Time
{
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
}

public class SerializeField : Attribute { }
public class HideInInspector : Attribute { }
public class RequireComponent(Type type) : Attribute { }

// The host's side: frames, clearing the scene, input, and the lines of what a player sees or hears.
public static class Engine
{
    internal const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    internal class Call { public float time, repeat; public Component target; public string method; public IEnumerator routine; }

    internal static List<GameObject> objects = new();
    internal static List<(float time, Object obj)> destroys = new();
    internal static List<Call> invokes = new(), routines = new();
    internal static HashSet<(Collider, Collider)> touching = new(), ignored = new();

    public static List<string> Lines = new();
    // What the host gives the next frame: typed text, a pressed GUI button's label, the mouse.
    public static string typed = "", pressed;
    public static bool mouseHeld;
    public static Color32[] cameraFrame;
    public static int cameraWidth, cameraHeight;

    public static void Log(string line) { Lines.Add(line); Console.WriteLine(line); }

    public static void Clear()
    {
        foreach (var g in objects.ToList()) DestroyNow(g);
        destroys.Clear(); invokes.Clear(); routines.Clear(); touching.Clear(); ignored.Clear(); Lines.Clear();
        Time.time = 0;
        mouseHeld = false;
        SetCameraFrame(new Color32[32 * 32], 32, 32);
        Network.isServer = Network.isClient = false;
        Network.player = default;
        Application.platform = RuntimePlatform.WindowsPlayer;
        Random.random = new System.Random(0);
    }

    public static void SetCameraFrame(Color32[] pixels, int width, int height) => (cameraFrame, cameraWidth, cameraHeight) = (pixels, width, height);

    public static GameObject[] ActiveObjects() => objects.Where(g => g.activeInHierarchy).ToArray();

    // The mouse messages (OnMouseDown and the rest), which the host sends.
    public static void Mouse(GameObject g, string methodName) => g.Send(methodName);

    // To every active object, as the engine sends network messages.
    public static void Broadcast(string methodName, params object[] args)
    {
        foreach (var g in objects.ToList()) g.Send(methodName, args);
    }

    internal static void Awaken(GameObject g)
    {
        if (!g.activeInHierarchy) return;
        foreach (var c in g.components.Where(c => !c.awoken).ToList())
        {
            c.awoken = true;
            Message(c, "Awake");
        }
        foreach (var child in g.transform.children.ToList()) Awaken(child.gameObject);
    }

    static void Message(Component c, string methodName)
    {
        var m = c.GetType().GetMethod(methodName, All, Type.EmptyTypes);
        if (m != null && !c.destroyed && c.gameObject.activeInHierarchy) m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    internal static void Resume(Call call)
    {
        if (!call.routine.MoveNext()) return;
        call.time = Time.time + (call.routine.Current is WaitForSeconds w ? w.seconds : 0);
        routines.Add(call);
    }

    static List<Component> Active() => ActiveObjects().SelectMany(g => g.components).ToList();

    // One frame of dt seconds, in the engine's order.
    public static void Step(float dt)
    {
        Time.deltaTime = dt;
        Time.time += dt;
        foreach (var c in Active().Where(c => !c.started)) { c.started = true; Message(c, "Start"); }
        foreach (var c in Active().Where(c => c.started)) Message(c, "Update");
        // OnGUI runs once per frame here; Unity calls it once for each GUI event, so at least
        // twice a frame.
        foreach (var c in Active()) Message(c, "OnGUI");
        typed = ""; pressed = null;
        foreach (var call in invokes.Where(i => i.time <= Time.time).ToList())
        {
            call.time += call.repeat;
            if (call.repeat < 0 || call.target == null) invokes.Remove(call);
            Message(call.target, call.method);
        }
        foreach (var call in routines.Where(r => r.time <= Time.time).ToList())
        {
            routines.Remove(call);
            if (call.target != null && call.target.gameObject.activeInHierarchy) Resume(call);
        }
        // Physics is stepped here once per frame, after Update, invokes and coroutines; Unity
        // steps physics on a fixed timestep before Update.
        Physics.Step(dt);
        foreach (var d in destroys.Where(d => d.time <= Time.time).ToList())
        {
            destroys.Remove(d);
            if (d.obj is GameObject g) DestroyNow(g);
            else if (d.obj is Component c) { c.gameObject.components.Remove(c); c.destroyed = true; }
        }
    }

    static void DestroyNow(GameObject g)
    {
        foreach (var child in g.transform.children.ToList()) DestroyNow(child.gameObject);
        g.transform.parent = null;
        g.destroyed = true;
        g.components.ForEach(c => c.destroyed = true);
        objects.Remove(g);
    }
}
