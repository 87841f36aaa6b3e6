// Each test plays the start's scene through its commands and checks what a player sees or hears.
using System.Linq;
using UnityEngine;
using Xunit;

// The tests share the stand-in's scene, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the test classes. xUnit makes a new instance for each test, so the constructor rebuilds
/// the shared scene before every test. The helpers then find objects by name and read back their
/// text, position, speed and the console log.
/// </summary>
public class Play
{
    public Play() => Scene.Build();

    /// <summary>
    /// Commands run in the order given, and each one finishes before the next starts, so "wait"
    /// steps add up to a timeline.
    /// </summary>
    protected static void Run(params string[] commands) { foreach (var c in commands) Commands.Run(c); }
    protected static GameObject Get(string name) => GameObject.Find(name);
    protected static string Text(string name) => Get(name).GetComponent<TextMesh>().text;
    /// <summary>
    /// This is a prefix match: "gizmo sphere" counts every sphere line whatever its centre, and
    /// "play boost" counts each start of that clip.
    /// </summary>
    protected static int Heard(string line) => Engine.Lines.Count(l => l.StartsWith(line));
    protected static Vector3 At(string name) => Get(name).transform.position;
    protected static Vector3 Speed(string name) => Get(name).rigidbody.velocity;
    /// <summary>
    /// The check allows a distance of 0.01, and on failure the message prints both vectors.
    /// </summary>
    protected static void Near(Vector3 a, Vector3 b) => Assert.True(Vector3.Distance(a, b) < 0.01f, a + " is not " + b);
    protected static Player Me => Player.localPlayer;
    protected static GUIManager Gui => GUIManager.Instance;
    protected static void Join() => Run("click StartServer", "click IPField", "type 127.0.0.1", "press Done", "click Connect");
}

public class Jobs : Play
{
    [Fact]
    public void JoinByAddress()
    {
        // After the join, only one ship exists, named Ship1, and the cockpit is showing.
        Join();
        Assert.Equal("127.0.0.1", Text("IPText"));
        Assert.NotNull(Get("Ship1"));
        Assert.Null(Get("Ship2"));
        Assert.True(ShipGUI.Instance.InCockpit);
    }

    [Fact]
    public void JoinByQR()
    {
        // The address comes from the host's QR frame. By 0.4 s no "camera on" line has been
        // logged. By 0.6 s the camera has been switched off once and the ship exists.
        Run("click StartServer", "qr 127.0.0.1", "click Scan", "wait 0.4");
        Assert.Equal(0, Heard("camera on"));
        Run("wait 0.2");
        Assert.Equal(1, Heard("camera off"));
        Assert.NotNull(Get("Ship1"));
    }

    [Fact]
    public void PhoneScreens()
    {
        // The screen is a camera the GUI glides to. Six seconds in, Scan still moves the GUI
        // camera gradually: it is more than 1 unit from its target. After 35 s more it has
        // arrived.
        var home = Gui.targetCamera;
        Run("wait 6", "click Scan");
        Assert.Equal("ClientCamera", Gui.targetCamera.name);
        // Long after the start, a switch still glides.
        Assert.True(Vector3.Distance(At("GUICamera"), Gui.targetCamera.transform.position) > 1);
        Run("wait 35");
        Near(At("GUICamera"), Gui.targetCamera.transform.position);
        Run("click Home");
        Assert.Equal(home, Gui.targetCamera);
        // The colour name is placed into a fixed sentence.
        Gui.SetWinner("red");
        Assert.Equal("Player with color red won!", Text("WinText"));
    }

    [Fact]
    public void EnterBase()
    {
        Join();
        // On an 800 by 600 screen, a touch at x 0, y 300 is the middle of the left edge. After 0.7
        // s the sell camera shows in portrait, and the ship is out of the cockpit and not
        // vulnerable.
        Run("touch 0 300", "wait 0.7");
        Assert.Equal("SellCamera", Gui.targetCamera.name);
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        Assert.False(ShipGUI.Instance.InCockpit || Me.isVulnerable);
    }

    [Fact]
    public void LeaveBase()
    {
        Join();
        // Leaving the base restores health from 40 to 100, stops the ship and puts it at (4, 0,
        // 0).
        Run("touch 0 300", "wait 0.7", "release");
        Me.ship.Health = 40;
        Run("click Leave");
        Assert.True(Me.isVulnerable);
        Assert.Equal(100, Me.ship.Health);
        Assert.Equal(0, Speed("Ship1").magnitude);
        Near(At("Ship1"), new Vector3(4, 0, 0));
    }

    [Fact]
    public void Steer()
    {
        Join();
        // A touch at the middle of the right edge pushes the ship along +x: faster than 4 after
        // 0.5 s, facing right, with its trajectory marker ahead of it.
        Run("touch 800 300", "wait 0.5");
        Assert.True(Speed("Ship1").x > 4);
        Near(Get("Ship1").transform.forward, Vector3.right);
        Assert.True(At("Trajectory1").x > At("Ship1").x);
        // With isVulnerable false, a new touch leaves the velocity as it was.
        Me.isVulnerable = false;
        var before = Speed("Ship1");
        Run("touch 0 0", "wait 0.5");
        Near(Speed("Ship1"), before);
    }

    [Fact]
    public void Boost()
    {
        Join();
        Run("click Boost");
        // One click sets the speed to 10, checked to 3 decimals.
        Assert.Equal(10, Speed("Ship1").magnitude, 3);
        // The second click plays no sound at once. A second "play boost" line arrives between 9.8
        // s and 10.1 s later.
        Run("click Boost", "wait 9.8");
        Assert.Equal(1, Heard("play boost"));
        Run("wait 0.3");
        Assert.Equal(2, Heard("play boost"));
    }

    [Fact]
    public void MineralsAppear()
    {
        // The first mineral appears between 4.9 s and 5.1 s, as a tagged child of Planet1 at √3
        // from the planet's centre.
        Run("wait 4.9");
        Assert.Null(Get("Mineral1(Clone)"));
        Run("wait 0.2");
        var mineral = Get("Mineral1(Clone)").transform;
        Assert.Equal("Planet1", mineral.parent.name);
        Assert.Equal("Material", mineral.gameObject.tag);
        Assert.Equal(Mathf.Sqrt(3), Vector3.Distance(mineral.position, At("Planet1")), 3);
        // After MaxMaterials drops to 1, two more seconds leave exactly one such mineral active.
        Get("Planet1").GetComponent<GenerateMaterials>().MaxMaterials = 1;
        Run("wait 2");
        Assert.Single(Engine.ActiveObjects(), g => g.name == "Mineral1(Clone)");
    }

    [Fact]
    public void MineralsDrift()
    {
        Join();
        Run("wait 5.1");
        var mineral = Get("Mineral1(Clone)");
        var far = Get("Mineral2(Clone)");
        // A mineral put at (1, 0, 0) moves outward in x within 0.3 s at a speed between 1 and 2.5.
        // The farther mineral is gone 4.6 s later.
        mineral.transform.position = new Vector3(1, 0, 0);
        Run("wait 0.3");
        Assert.True(mineral.transform.position.x > 1.1f);
        Assert.InRange(mineral.rigidbody.velocity.magnitude, 1, 2.5f);
        Assert.Equal(20, mineral.GetComponentInChildren<Renderer>().transform.localScale.x, 3);
        Run("wait 4.6");
        Assert.True(far == null);
    }

    [Fact]
    public void Collect()
    {
        Join();
        // The test polls in 0.02 s steps for up to 10 s until the first cargo arrives. That first
        // pickup brings 3 hydrogen.
        Me.MaxCargo = 4;
        for (var i = 0; i < 500 && Me.CargoSize == 0; i++) Run("wait 0.02");
        Assert.Equal(3, Me.HydrogenCount);
        // Full: what touches it later stays out.
        Run("wait 5");
        Assert.Equal(4, Me.CargoSize);
        Assert.True(Me.ship.IsFull());
    }

    [Fact]
    public void CockpitReadout()
    {
        Join();
        Me.ship.Health = 50;
        Me.Credits = 7;
        Run("wait 0.3");
        // A health of 50 shows as a shield height of 0.5. The cargo reads "0/20", out of a
        // capacity of 20.
        Assert.Equal(0.5f, Get("Shield").transform.localScale.y);
        Assert.Equal("0/20", Text("Cargo"));
        Assert.Equal("7c", Text("Credits"));
        // The readout waits 0.2 s between refreshes.
        Me.Credits = 8;
        Run("wait 0.02");
        Assert.Equal("7c", Text("Credits"));
        Run("wait 0.2");
        Assert.Equal("8c", Text("Credits"));
    }

    [Fact]
    public void Sell()
    {
        Join();
        // With 5 hydrogen, one sale leaves 4. The readouts then agree with five units sold at 1c
        // each, and the empty cargo.
        Me.Amounts["hydrogen"] = 5;
        Run("click SellHydrogen");
        Assert.Equal(4, Me.HydrogenCount);
        // Selling what is not held changes nothing.
        Run("click SellAllHydrogen", "click SellHydrogen", "wait 0.3");
        Assert.Equal("0", Text("HydrogenAmount"));
        Assert.Equal("1c", Text("HydrogenCost"));
        Assert.Equal("5c", Text("SellCredits"));
        Assert.Equal(0, Me.CargoSize);
    }

    [Fact]
    public void Hazard()
    {
        Join();
        // A touch at (336, 60) held for 1.5 s costs 10 health on contact, and 10 more after
        // another second.
        Run("touch 336 60", "wait 1.5", "release");
        Assert.Equal(90, Me.ship.Health);
        Run("wait 1");
        Assert.Equal(80, Me.ship.Health);
        // Once the delay is over, contact hurts that ship again.
        var ship = Get("Ship1");
        (ship.rigidbody.velocity, ship.transform.position) = (Vector3.zero, new Vector3(0, 0, 20));
        Run("wait 1.2");
        ship.transform.position = new Vector3(0, 0, -11);
        Run("wait 0.02");
        Assert.Equal(70, Me.ship.Health);
    }

    [Fact]
    public void Homing()
    {
        Join();
        Run("wait 0.1");
        // After 0.1 s the mine moves straight toward the ship.
        Near(Speed("Mine").normalized, (At("Ship1") - At("Mine")).normalized);
    }

    [Fact]
    public void Impact()
    {
        // Within 3 s the mine is gone and one explosion has played. The explosion object lasts
        // less than one more second.
        Join();
        Run("wait 3");
        Assert.Null(Get("Mine"));
        Assert.Equal(1, Heard("play explosion"));
        Assert.NotNull(Get("Explosion(Clone)"));
        Run("wait 1");
        Assert.Null(Get("Explosion(Clone)"));
    }

    [Fact]
    public void Button3D()
    {
        // The press lowers the button by 0.2 (y goes from −100 to −99.8) and plays a click. The
        // camera changes only on release.
        var scan = Get("Scan");
        scan.GetComponent<Button>().overColor = Color.blue;
        Engine.Mouse(scan, "OnMouseDown");
        Assert.Equal(-99.8f, At("Scan").y, 3);
        Assert.Equal(1, Heard("play click"));
        Assert.Equal("HomeCamera", Gui.targetCamera.name);
        Engine.Mouse(scan, "OnMouseUp");
        Assert.Equal(-100, At("Scan").y, 3);
        Assert.Equal("ClientCamera", Gui.targetCamera.name);
        // The hover tint is the midpoint from white to blue: r = 1 + (0 − 1) × 0.5 = 0.5. Leaving
        // brings r back to 1.
        Run("hover Scan");
        Assert.Equal(0.5f, scan.renderer.material.color.r, 3);
        Run("leave Scan");
        Assert.Equal(1, scan.renderer.material.color.r, 3);
    }

    [Fact]
    public void Link()
    {
        // Off the web player the link opens directly.
        Run("click Link");
        Assert.Equal(1, Heard("open URL www.sample-studio.example"));
        // On the web player the link goes through JavaScript window.open, and a quote in the link
        // is escaped with a backslash: a'b becomes 'a\'b'.
        Application.platform = RuntimePlatform.WindowsWebPlayer;
        Get("Link").GetComponent<ClickOpenLink>().link = "a'b";
        Run("click Link");
        Assert.Equal(1, Heard("JavaScript: window.open('a\\'b','Sample Studio')"));
    }

    [Fact]
    public void Followers()
    {
        Join();
        // Once the ship is stopped, the main camera sits 20 above it on y. That height is the
        // label's z, the distance in front of the camera.
        Run("touch 800 600", "wait 1", "release");
        Get("Ship1").rigidbody.velocity = Vector3.zero;
        Run("wait 0.02");
        var view = At("MainCamera");
        Near(view, new Vector3(At("Ship1").x, 20, At("Ship1").z));
        // Looking down on the planet at the origin, 40 units wide and 30 high.
        Near(At("PlanetLabel"), new Vector3(-view.x / 40 + 0.5f, -view.z / 30 + 0.5f, 20));
    }

    [Fact]
    public void Music()
    {
        // The music loop starts between 2.9 s and 3.1 s.
        Run("wait 2.9");
        Assert.Equal(0, Heard("play loop"));
        Run("wait 0.2");
        Assert.Equal(1, Heard("play loop"));
    }

    [Fact]
    public void Tube()
    {
        // Showing gizmos draws 24 spheres. Vertex 10 of the tube lies at (0, 2, 1).
        Run("show");
        Assert.Equal(24, Heard("gizmo sphere"));
        Near(Get("Tube").GetComponent<CircleGenerator>().vertices[10], new Vector3(0, 2, 1));
    }
}

// The rules and error paths that the jobs rest on.
public class Rules : Play
{
    [Fact]
    public void WrongAddressDoesNotJoin()
    {
        // An address other than loopback logs one failure and creates no ship.
        Run("click StartServer", "click IPField", "type nowhere", "press Done", "click Connect");
        Assert.Equal(1, Heard("Failed to connect to nowhere"));
        Assert.Null(Get("Ship1"));
    }

    [Fact]
    public void TouchPlatformOpensNoWindowAndDoesNotTint()
    {
        // On Android, clicking the field opens no window, so typed text never reaches IPText, and
        // hovering leaves the colour untinted.
        Application.platform = RuntimePlatform.Android;
        Get("Home").GetComponent<Button>().overColor = Color.blue;
        Run("click IPField", "type 127.0.0.1", "hover Home");
        Assert.Equal("", Text("IPText"));
        Assert.Equal(1, Get("Home").renderer.material.color.r);
    }

    [Fact]
    public void UnknownCameraKeepsTarget()
    {
        // An unknown camera name logs one warning and keeps the current target.
        var target = Gui.targetCamera;
        Gui.SetCamera(new[] { "Nowhere" });
        Assert.Equal(1, Heard("Warning: Camera not found!"));
        Assert.Equal(target, Gui.targetCamera);
    }

    [Fact]
    public void SpawnerIsNotChased()
    {
        Join();
        // With Ship1 as its spawner, the mine keeps its velocity for 0.5 s instead of turning
        // toward that ship.
        Get("Mine").GetComponent<FollowPlayers>().Spawner = Get("Ship1");
        var before = Speed("Mine");
        Run("wait 0.5");
        Near(Speed("Mine"), before);
    }
}
