/*
 * Keeps one NetworkManager for the scene, opens or joins the game, and keeps the server's record
 * of which player holds which planet. StartServer allows one connection for each planet, and
 * StartClient joins the given address on the same port. Each player who connects is tied to the
 * first free planet, and that planet's ship is switched on. The RPCs later find that planet again
 * through PlanetOf, by the sender's NetworkPlayer. The RPCs travel over the NetworkView on this
 * object, which RequireComponent asks for.
 */
using UnityEngine;

[RequireComponent (typeof (NetworkView))]
public class NetworkManager : MonoBehaviour
{
    private static NetworkManager _instance;
    public static NetworkManager Instance
    {
        get
        {
            // If this is read before any NetworkManager has started, it makes a bare one on a new
            // object, with no planets set.
            if (_instance == null)
            {
                var go = new GameObject("NetworkManager");
                _instance = go.AddComponent<NetworkManager>();
            }
            return _instance;
        }
    }

    public int port = 25000;
    public PlanetController[] planets;

    void Start()
    {
        // The first one to start stays as Instance; a later one removes only its own component and
        // leaves its GameObject in place.
        if (_instance == null) { _instance = this; }
        else if (_instance != this)
        {
            Debug.LogWarning("Second NetworkManager created, deleting this script!");
            Destroy(this);
        }
    }

    public void StartServer()
    {
        // The maximum connection count is the number of planets, so two planets fit two players;
        // the last argument turns NAT punchthrough off.
        Network.InitializeServer(planets.Length, port, false);
    }

    public void StartClient(string ip)
    {
        Network.Connect(ip, port);
    }

    // Server: the new player takes the first planet that has none, and its ship is switched on.
    void OnPlayerConnected(NetworkPlayer networkPlayer)
    {
        foreach (var planet in planets)
        {
            if (planet.playerConnection != null) continue;
            planet.playerConnection = new Player { networkPlayer = networkPlayer, ship = planet.ship.GetComponent<SpaceshipController>() };
            // Only the entry whose NetworkPlayer is this process's own becomes localPlayer, which
            // ShipGUI steers.
            if (networkPlayer == Network.player) Player.localPlayer = planet.playerConnection;
            planet.ship.SetActive(true);
            // When every planet is already taken, the loop ends with no match, so that player gets
            // no planet and PlanetOf gives null for them.
            return;
        }
    }

    // Phone: joined, so to the cockpit, and the server lets the ship fly.
    void OnConnectedToServer()
    {
        GUIManager.Instance.LeaveBase();
    }

    PlanetController PlanetOf(NetworkPlayer networkPlayer)
    {
        foreach (var planet in planets)
        {
            if (planet.playerConnection != null && planet.playerConnection.networkPlayer == networkPlayer) return planet;
        }
        return null;
    }

    // Server: the ship is back beside its planet, at rest and at full health.
    [RPC]
    void RPC_LeaveBase(NetworkPlayer networkPlayer)
    {
        // This needs the sender to hold a planet; for a sender without one, PlanetOf gives null.
        var planet = PlanetOf(networkPlayer);
        planet.playerConnection.isVulnerable = true;
        planet.ship.transform.position = planet.shipSpawn;
        // The velocity is cleared so that the ship starts at rest at its spawn point instead of
        // keeping the speed it came home with.
        planet.ship.rigidbody.velocity = Vector3.zero;
        planet.playerConnection.ship.Health = planet.playerConnection.ship.MaxHealth;
    }

    // Phone: its ship reached home.
    [RPC]
    void RPC_EnterBase()
    {
        GUIManager.Instance.EnterBase();
    }

    [RPC]
    void RPC_Sell(NetworkPlayer networkPlayer, string mineral, bool sellAll)
    {
        PlanetOf(networkPlayer).playerConnection.Sell(mineral, sellAll);
    }
}
