using UnityEngine;

public class PlanetController : MonoBehaviour
{
    public Player playerConnection;

    // Off in the scene until a player is connected, so that Boost and FollowMouseForward find
    // their player in Start.
    public GameObject ship;

    [HideInInspector]
    public Vector3 shipSpawn;

    void Awake()
    {
        // Leaving base puts the ship back where the scene placed it.
        shipSpawn = ship.transform.position;
    }
}
