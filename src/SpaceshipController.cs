using UnityEngine;

public class SpaceshipController : MonoBehaviour
{
    // The home planet, whose PlanetController holds this ship's player.
    public GameObject SpawnPlanet;

    public int Health = 100;
    public int MaxHealth = 100;

    Player player { get { return SpawnPlanet.GetComponent<PlanetController>().playerConnection; } }

    public bool IsFull()
    {
        return player.CargoSize >= player.MaxCargo;
    }

    void OnCollisionEnter(Collision other)
    {
        var material = other.gameObject.GetComponent<MaterialController>();
        if (material != null && !IsFull())
        {
            player.Collect(material.type, material.Value);
            Destroy(other.gameObject);
        }
        else if (other.gameObject == SpawnPlanet && player.isVulnerable)
        {
            // Back home: the server tells that player's phone, which opens the base screen.
            NetworkManager.Instance.networkView.RPC("RPC_EnterBase", player.networkPlayer);
        }
    }
}
