// A stand-in for the Unity engine, not Unity: physics, rendering, sound, screen, GUI, input, the
// camera device and legacy networking, as far as the scripts call them. What the engine would
// show or play outside the scene is one line on the console (Engine.Log).
using System;
using System.Linq;

namespace UnityEngine;
#pragma warning disable 660, 661

public enum ForceMode { Force, Impulse }

public class Rigidbody : Component
{
    public Vector3 velocity;
    Vector3 force;

    public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
    {
        if (mode == ForceMode.Impulse) velocity += f; else force += f;
    }

    internal void Move(float dt)
    {
        velocity += force * dt;
        force = Vector3.zero;
        transform.position += velocity * dt;
    }
}

public class Collider : Component { }
public class Collision { public GameObject gameObject; }

public static class Physics
{
    public static void IgnoreCollision(Collider a, Collider b) { Engine.ignored.Add((a, b)); Engine.ignored.Add((b, a)); }

    // Bodies move; then colliders are spheres of half their largest scale, and a pair that starts
    // to overlap, one of them at least with a rigidbody, gets OnCollisionEnter on both.
    internal static void Step(float dt)
    {
        var live = Engine.ActiveObjects();
        foreach (var body in live.Select(g => g.rigidbody).Where(b => b != null)) body.Move(dt);
        var colliders = live.Select(g => g.GetComponent<Collider>()).Where(c => c != null).ToList();
        var touching = colliders.SelectMany((a, i) => colliders.Skip(i + 1).Select(b => (a, b)))
            .Where(p => (p.a.rigidbody != null || p.b.rigidbody != null) && !Engine.ignored.Contains(p)
                && Vector3.Distance(p.a.transform.position, p.b.transform.position) < Radius(p.a) + Radius(p.b)).ToHashSet();
        foreach (var (a, b) in touching.Except(Engine.touching))
        {
            a.gameObject.Send("OnCollisionEnter", new Collision { gameObject = b.gameObject });
            b.gameObject.Send("OnCollisionEnter", new Collision { gameObject = a.gameObject });
        }
        Engine.touching = touching;
    }

    static float Radius(Collider c) => Math.Max(c.transform.localScale.x, Math.Max(c.transform.localScale.y, c.transform.localScale.z)) / 2;
}

public class Material { public Color color = Color.white; }

public class Renderer : Component
{
    public Material material = new();
    public bool enabled = true;
}

public class TextMesh : Component { public string text = ""; }
public class Mesh : Object { public Vector3[] vertices; }
public class ParticleSystem : Component { public float startLifetime = 1; }

public static class Gizmos
{
    public static void DrawSphere(Vector3 center, float radius) => Engine.Log("gizmo sphere at " + center + " radius " + radius);
}

public class Camera : Component
{
    public float orthographicSize = 5;

    public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

    // An orthographic projection: 0 to 1 across the view, z the distance in front.
    public Vector3 WorldToViewportPoint(Vector3 position)
    {
        var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
        return new(p.x * Screen.height / (2f * orthographicSize * Screen.width) + 0.5f, p.y / (2 * orthographicSize) + 0.5f, p.z);
    }
}

public enum ScreenOrientation { Unknown, Portrait, LandscapeLeft, LandscapeRight }

public static class Screen
{
    public static int width = 800, height = 600;
    public static ScreenOrientation orientation;
}

public enum RuntimePlatform { WindowsPlayer, OSXPlayer, WindowsWebPlayer, OSXWebPlayer, IPhonePlayer, Android }

public static class Application
{
    public static RuntimePlatform platform;
    public static void OpenURL(string url) => Engine.Log("open URL " + url);
    public static void ExternalEval(string script) => Engine.Log("JavaScript: " + script);
}

public static class Debug
{
    public static void Log(object message) => Engine.Log("" + message);
    public static void LogWarning(object message) => Engine.Log("Warning: " + message);
    public static void LogError(object message) => Engine.Log("Error: " + message);
}

public class AudioClip : Object { public float length; }

public class AudioSource : Component
{
    public AudioClip clip;
    public bool playOnAwake = true;
    float startTime = float.NegativeInfinity;

    public bool isPlaying => Time.time < startTime + clip.length;

    void Awake() { if (playOnAwake) Play(); }

    public void Play()
    {
        startTime = Time.time;
        Engine.Log("play " + clip.name);
    }

    public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1) => Engine.Log("play " + clip.name + " at " + position);
}

public class GUILayoutOption { }

// Immediate-mode GUI, not drawn: a window runs its function, a field adds what the host typed this
// frame, a button is true in the frame in which the host pressed its label.
public static class GUILayout
{
    public static void Window(int id, Rect screenRect, Action<int> func, string text) => func(id);
    public static void FlexibleSpace() { }
    public static void BeginHorizontal() { }
    public static void EndHorizontal() { }
    public static GUILayoutOption MinWidth(float width) => null;
    public static bool Button(string text) => text == Engine.pressed;
    public static string TextField(string text, params GUILayoutOption[] options) => text + Engine.typed;
}

public static class Input
{
    public static Vector3 mousePosition;
    public static bool GetMouseButton(int button) => button == 0 && Engine.mouseHeld;
}

// The phone's camera: its frame is the one that the host set.
public class WebCamTexture : Object
{
    public bool isPlaying;
    public int width => Engine.cameraWidth;
    public int height => Engine.cameraHeight;
    public void Play() { isPlaying = true; Engine.Log("camera on"); }
    public void Stop() { isPlaying = false; Engine.Log("camera off"); }
    public Color32[] GetPixels32() => Engine.cameraFrame;
}

public struct NetworkPlayer
{
    internal int id;
    public static bool operator ==(NetworkPlayer a, NetworkPlayer b) => a.id == b.id;
    public static bool operator !=(NetworkPlayer a, NetworkPlayer b) => a.id != b.id;
}

public enum RPCMode { Server, Others, All }
public class RPC : Attribute { }

// Legacy networking as a loopback in one process: a phone reaches only this process's server.
public static class Network
{
    public static bool isServer, isClient;
    public static NetworkPlayer player;
    static int serverPort;

    public static void InitializeServer(int connections, int listenPort, bool useNat)
    {
        (isServer, serverPort) = (true, listenPort);
        Engine.Broadcast("OnServerInitialized");
    }

    public static void Connect(string IP, int remotePort)
    {
        if (!isServer || remotePort != serverPort || (IP != "127.0.0.1" && IP != "localhost"))
        {
            Debug.Log("Failed to connect to " + IP + ":" + remotePort);
            Engine.Broadcast("OnFailedToConnect");
            return;
        }
        (isClient, player) = (true, new NetworkPlayer { id = 1 });
        Engine.Broadcast("OnPlayerConnected", player);
        Engine.Broadcast("OnConnectedToServer");
    }
}

// An RPC runs the method on this view's object when that end is this process.
public class NetworkView : Component
{
    public void RPC(string name, RPCMode mode, params object[] args)
    {
        if (mode != RPCMode.Server || Network.isServer) gameObject.Send(name, args);
    }

    public void RPC(string name, NetworkPlayer target, params object[] args)
    {
        if (target == Network.player) gameObject.Send(name, args);
    }
}
