// The start: the host's part that Unity would play. It builds the game's scene in code, with blank
// placeholders for art and sound, runs its frames and turns typed commands into mouse, touch and
// keyboard. Server and phone are this one process (the stand-in's loopback network).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using ZXing;
using ZXing.QrCode;

/// <summary>
/// Build makes the whole scene from nothing each time it is called. made records every object
/// created through Make so that they can all be switched on together at the end. phoneX spaces the
/// phone screens 2 units apart along x.
/// </summary>
public static class Scene
{
    /// <summary>
    /// These names match the keys of Player.Prices and the field names of MineralManager. Only the
    /// first two are given to planets: hydrogen to Planet1 and helium to Planet2.
    /// </summary>
    public static readonly string[] Minerals = { "hydrogen", "helium", "oxygen", "neon", "silicon", "iron" };
    static List<GameObject> made = new();
    static float phoneX;

    // As a scene loads: every object is made and wired first, then switched on (Awake).
    static GameObject Make(string name, Vector3 position, float scale = 1, GameObject parent = null)
    {
        var g = new GameObject(name);
        // While an object is off, AddComponent delays Awake, so components can be wired before
        // they wake.
        g.SetActive(false);
        g.transform.position = position;
        g.transform.localScale = Vector3.one * scale;
        // A null parent leaves the object at the root.
        g.transform.parent = parent?.transform;
        made.Add(g);
        return g;
    }

    // The phone's screens lie in a row below the play plane.
    static GameObject OnPhone(string name) => Make(name, new Vector3(phoneX += 2, -100, 0));

    static T Add<T>(GameObject g) where T : Component => g.AddComponent<T>();
    static TextMesh Text(string name) => Add<TextMesh>(OnPhone(name));
    static AudioClip Clip(string name, float length) => new() { name = name, length = length };
    /// <summary>
    /// Example: "silicon" gives "Silicon", which is used in object names such as SellSilicon, while
    /// field names keep the lower case, as in siliconCost.
    /// </summary>
    static string Capital(string s) => char.ToUpper(s[0]) + s.Substring(1);

    /// <summary>
    /// includeMessage is true only when at least one message word is passed; the Button targets the
    /// GameObject of the given component.
    /// </summary>
    static void MakeButton(string name, Component target, string method, params string[] message)
    {
        var g = OnPhone(name);
        Add<Renderer>(g);
        Add<Collider>(g);
        var button = Add<Button>(g);
        (button.targetObject, button.methodName, button.includeMessage, button.message) = (target.gameObject, method, message.Length > 0, message);
    }

    /// <summary>
    /// Clearing the engine, localPlayer, made and phoneX first lets Build run again on a fresh
    /// state. off collects the objects that must stay off after the scene starts.
    /// </summary>
    public static void Build()
    {
        Engine.Clear();
        Player.localPlayer = null;
        made.Clear();
        phoneX = 0;
        var off = new List<GameObject>();

        // The server's screen.
        var sound = Add<SoundManager>(Make("SoundManager", Vector3.zero));
        (sound.boost, sound.click, sound.explosion) = (Clip("boost", 1), Clip("click", 0.2f), Clip("explosion", 2));
        // The loop clip has playOnAwake switched off, so only the intro plays when the scene
        // starts.
        var music = Add<MusicManager>(Make("MusicManager", Vector3.zero));
        (music.intro, music.loop) = (Add<AudioSource>(music.gameObject), Add<AudioSource>(music.gameObject));
        (music.intro.clip, music.loop.clip, music.loop.playOnAwake) = (Clip("intro", 3), Clip("loop", 10), false);

        var planets = new PlanetController[2];
        for (var i = 0; i < 2; i++)
        {
            // Planet1 sits at (0,0,0) and Planet2 at (30,0,0), both at scale 4. Each ship starts 4
            // units to the right of its planet, at (4,0,0) and (34,0,0), and that spot becomes its
            // shipSpawn.
            var planet = Make("Planet" + (i + 1), new Vector3(30 * i, 0, 0), 4);
            Add<Collider>(planet);
            // The mineral is kept off as a template for GenerateMaterials; its RangeShower is a
            // child, so it follows the mineral's position and active state.
            var mineral = Make("Mineral" + (i + 1), Vector3.zero, 0.5f);
            Add<Rigidbody>(mineral);
            Add<Collider>(mineral);
            var material = Add<MaterialController>(mineral);
            material.type = Minerals[i];
            material.RangeShower = Make("RangeShower", Vector3.zero, 1, mineral);
            Add<Renderer>(material.RangeShower);
            Add<GenerateMaterials>(planet).Materials = new[] { mineral };

            var ship = Make("Ship" + (i + 1), new Vector3(30 * i + 4, 0, 0));
            ship.tag = "Player";
            Add<Rigidbody>(ship);
            Add<Collider>(ship);
            Add<SpaceshipController>(ship).SpawnPlanet = planet;
            Add<Boost>(ship).BoostForce = 10;
            var fly = Add<FollowMouseForward>(ship);
            (fly.Speed, fly.TrajectoryViewer) = (0.5f, Make("Trajectory" + (i + 1), ship.transform.position, 0.3f));
            // The ship is assigned after this AddComponent, which still works because the planet
            // is off: PlanetController.Awake, which reads ship, runs only at the final switch-on.
            planets[i] = Add<PlanetController>(planet);
            planets[i].ship = ship;
            // Ships stay off until OnPlayerConnected switches one on for its player.
            off.AddRange(new[] { mineral, ship });
        }
        // The NetworkView that the RPC calls go through is added explicitly, on the same object.
        var network = Add<NetworkManager>(Make("NetworkManager", Vector3.zero));
        Add<NetworkView>(network.gameObject);
        network.planets = planets;

        // The hazard sits at (0,0,-15) at scale 8 and is set to a damage of 10 with a delay of 1.
        var hazard = Add<DoDamage>(Make("Hazard", new Vector3(0, 0, -15), 8));
        Add<Collider>(hazard.gameObject);
        (hazard.Damage, hazard.DamageDelay) = (10, 1);
        // The explosion is kept off and serves only as the template for the mine's
        // DestroyOnImpact.
        var explosion = Make("Explosion", Vector3.zero);
        Add<ParticleSystem>(explosion);
        Add<DestroyAfterFinish>(explosion);
        off.Add(explosion);
        var mine = Make("Mine", new Vector3(10, 0, 10));
        Add<Rigidbody>(mine);
        Add<Collider>(mine);
        Add<FollowPlayers>(mine).Speed = 5;
        Add<DestroyOnImpact>(mine).Explosion = explosion;

        // Euler(90,0,0) turns the forward axis from +z to -y, so the camera looks straight down on
        // the x-z plane from 20 units above Ship1's spawn, which it then follows.
        var view = Make("MainCamera", new Vector3(4, 20, 0));
        (view.tag, view.transform.rotation) = ("MainCamera", Quaternion.Euler(90, 0, 0));
        Add<Camera>(view).orthographicSize = 15;
        Add<FollowGameObject>(view).target = planets[0].ship.transform;
        var label = Make("PlanetLabel", Vector3.zero);
        Add<TextMesh>(label).text = "Home";
        Add<GUIFollowTarget>(label).target = planets[0].transform;
        var tube = Add<CircleGenerator>(Make("Tube", new Vector3(0, 0, 60)));
        (tube.resolution, tube.radius, tube.distance, tube.rings) = (8, 2, 1, 3);
        var link = Make("Link", new Vector3(0, 0, -60));
        Add<Renderer>(link);
        Add<Collider>(link);
        Add<ClickOpenLink>(link);

        // The phone's screens; the cameras named in GUIManager are poses for its GUI camera.
        var gui = Add<GUIManager>(OnPhone("GUIManager"));
        (gui.guiCamera, gui.gameCamera) = (Add<Camera>(OnPhone("GUICamera")), Add<Camera>(OnPhone("GameCamera")));
        // Poses are in the order HomeCamera, ClientCamera, SellCamera. Reflection is used because
        // GUIManager's cameras field is not public; poses[0] becomes the first targetCamera.
        var poses = new[] { "HomeCamera", "ClientCamera", "SellCamera" }.Select(n => Add<Camera>(OnPhone(n))).ToArray();
        typeof(GUIManager).GetField("cameras", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(gui, poses);
        (gui.targetCamera, gui.readQR, gui.winText) = (poses[0], Add<ReadQR>(OnPhone("QRReader")), Text("WinText"));
        var stats = Add<GameGUI>(OnPhone("GameGUI"));
        (stats.shield, stats.cargo, stats.credits) = (OnPhone("Shield").transform, Text("Cargo"), Text("Credits"));
        var market = Add<MineralManager>(OnPhone("MineralManager"));
        foreach (var m in Minerals)
        {
            // The field names are built from the mineral, such as ironCost and ironAmount. If a
            // name does not exist, GetField returns null and SetValue throws.
            typeof(MineralManager).GetField(m + "Cost").SetValue(market, Text(Capital(m) + "Cost"));
            typeof(MineralManager).GetField(m + "Amount").SetValue(market, Text(Capital(m) + "Amount"));
            // Each mineral gets two buttons. SellIron sends Sell with "iron" alone, and
            // SellAllIron sends "iron" with "true".
            MakeButton("Sell" + Capital(m), market, "Sell", m);
            MakeButton("SellAll" + Capital(m), market, "Sell", m, "true");
        }
        market.credits = Text("SellCredits");
        var cockpit = Add<ShipGUI>(OnPhone("ShipGUI"));
        var field = Add<GUITextField>(OnPhone("IPField"));
        Add<Collider>(field.gameObject);
        // IPText is a child of the field, so it is switched on together with it.
        Add<TextMesh>(Make("IPText", Vector3.zero, 1, field.gameObject));

        MakeButton("StartServer", network, "StartServer");
        MakeButton("Connect", field, "StartClient");
        MakeButton("Scan", gui, "SetCamera", "ClientCamera");
        MakeButton("Boost", cockpit, "Boost");
        MakeButton("Leave", gui, "LeaveBase");
        MakeButton("Home", gui, "GoHome");

        // Switching an object on runs its components' Awake, in the order the objects were made.
        foreach (var g in made.Except(off)) g.SetActive(true);
        // The first frame runs as the scene shows, before any input.
        Engine.Step(Commands.Frame);
    }
}

public static class Commands
{
    /// <summary>
    /// At 0.02 seconds a frame, the game runs 50 frames per simulated second.
    /// </summary>
    public const float Frame = 0.02f;
    public const string Help = "commands: wait SECONDS, click NAME, hover NAME, leave NAME, touch X Y, release, type TEXT, press LABEL, show, qr TEXT, quit";

    static string Shown(GameObject g) => g.GetComponent<TextMesh>() is TextMesh t ? " \"" + t.text + "\"" : "";

    // What a player sees change: the objects that are on, their texts, the screen's orientation.
    static List<string> Seen() => Engine.ActiveObjects().Select(g => g.name + Shown(g)).Append("screen " + Screen.orientation).ToList();

    /// <summary>
    /// GameObject.Find looks only at active objects, so a screen that is off is reported as
    /// missing.
    /// </summary>
    static void Mouse(string name, params string[] messages)
    {
        var g = GameObject.Find(name);
        if (g == null) Console.WriteLine("no object named " + name);
        else foreach (var m in messages) Engine.Mouse(g, m);
    }

    // Runs one command and then a frame (wait: frames for that time); false on quit.
    public static bool Run(string line)
    {
        // Splitting at the first space only keeps the rest whole, so names and typed text may
        // contain spaces.
        var words = line.Trim().Split(' ', 2);
        var arg = words.Length > 1 ? words[1] : "";
        // Every word of the argument is parsed with the invariant culture, and anything that is
        // not a number becomes NaN, which the guards reject. For example, "touch 10 abc" gives
        // [10, NaN] and falls to the wrong-command case.
        var xy = arg.Split(' ').Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : float.NaN).ToArray();
        var before = Seen();
        var frames = 1;
        try
        {
            switch (words[0])
            {
                case "quit": return false;
                // wait 1 gives Round(1 / 0.02) = 50 frames, and wait 0 gives no frame at all; a
                // negative or missing time is a wrong command.
                case "wait" when xy.Length == 1 && xy[0] >= 0: frames = (int)Math.Round(xy[0] / Frame); break;
                // The three messages are sent one after another, making a full click before the
                // frame runs.
                case "click": Mouse(arg, "OnMouseDown", "OnMouseUp", "OnMouseUpAsButton"); break;
                case "hover": Mouse(arg, "OnMouseEnter", "OnMouseOver"); break;
                case "leave": Mouse(arg, "OnMouseExit"); break;
                // The position is in screen pixels, and the button stays held across later
                // commands until release.
                case "touch" when xy.Length == 2 && !xy.Any(float.IsNaN): (Input.mousePosition, Engine.mouseHeld) = (new Vector3(xy[0], xy[1], 0), true); break;
                case "release": Engine.mouseHeld = false; break;
                // typed and pressed last for one frame, because Engine.Step clears them after
                // OnGUI.
                case "type": Engine.typed = arg; break;
                case "press": Engine.pressed = arg; break;
                case "qr": ShowQR(arg); break;
                case "show":
                    foreach (var g in Engine.ActiveObjects()) Console.WriteLine(g.name + " " + g.transform.position + " scale " + g.transform.localScale + Shown(g));
                    Engine.Broadcast("OnDrawGizmos");
                    break;
                // A wrong command returns at once, with no frame and no list of changes.
                default: Console.WriteLine("wrong command: " + line + "; " + Help); return true;
            }
            for (var i = 0; i < frames; i++) Engine.Step(Frame);
        }
        catch (Exception e)
        {
            // After an exception the command still prints what changed up to that point.
            Engine.Log("Exception: " + e.Message);
        }
        var after = Seen();
        // Each line found in both lists is removed from both, one copy at a time, so duplicates
        // are counted. For example, before [A, B "1"] and after [A, B "2"] print - B "1" and + B
        // "2".
        foreach (var s in before.ToList()) if (after.Remove(s)) before.Remove(s);
        before.ForEach(s => Console.WriteLine("- " + s));
        after.ForEach(s => Console.WriteLine("+ " + s));
        return true;
    }

    // The phone's camera sees a QR code of the text, made with ZXing.Net's writer.
    static void ShowQR(string text)
    {
        const int size = 200;
        var code = new QRCodeWriter().encode(text, BarcodeFormat.QR_CODE, size, size);
        // Pixel i lies at column i % size and row i / size; dark modules become opaque black and
        // the rest opaque white.
        Engine.SetCameraFrame(Enumerable.Range(0, size * size).Select(i => code[i % size, i / size] ? new Color32(0, 0, 0, 255) : new Color32(255, 255, 255, 255)).ToArray(), size, size);
    }
}

public static class Program
{
    public static void Main()
    {
        Scene.Build();
        Console.WriteLine(Commands.Help);
        // ReadLine gives null at the end of input, which ends the loop just as quit does.
        while (Console.ReadLine() is string line && Commands.Run(line)) { }
    }
}
