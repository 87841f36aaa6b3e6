using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One for each joined phone. The server keeps it on the planet that the player took.
/// </summary>
public class Player
{
    // The player of this phone, the one whose NetworkPlayer is Network.player.
    public static Player localPlayer;

    public NetworkPlayer networkPlayer;
    public SpaceshipController ship;

    public Vector3 playerDirection;
    public bool boost;
    public bool isVulnerable = true;
    public int EngineLevel = 1;
    public int Credits;
    public int MaxCargo = 20;

    // Units held and the price of a unit in credits, by the names that MaterialController.type
    // and the sell buttons use.
    public Dictionary<string, int> Amounts = new Dictionary<string, int>();
    public Dictionary<string, int> Prices = new Dictionary<string, int> {
        { "hydrogen", 1 }, { "helium", 2 }, { "oxygen", 3 }, { "neon", 4 }, { "silicon", 5 }, { "iron", 6 } };

    public int HydrogenCount { get { return Amount("hydrogen"); } }
    public int HeliumCount { get { return Amount("helium"); } }
    public int OxygenCount { get { return Amount("oxygen"); } }
    public int NeonCount { get { return Amount("neon"); } }
    public int SiliconCount { get { return Amount("silicon"); } }
    public int IronCount { get { return Amount("iron"); } }

    public int HydrogenPrice { get { return Prices["hydrogen"]; } }
    public int HeliumPrice { get { return Prices["helium"]; } }
    public int OxygenPrice { get { return Prices["oxygen"]; } }
    public int NeonPrice { get { return Prices["neon"]; } }
    public int SiliconPrice { get { return Prices["silicon"]; } }
    public int IronPrice { get { return Prices["iron"]; } }

    public int CargoSize { get { return Amounts.Values.Sum(); } }

    // The shield bar's 0 to 1 fraction.
    public float ShieldPercentage { get { return Mathf.Clamp01((float)ship.Health / ship.MaxHealth); } }

    public int Amount(string mineral)
    {
        int amount;
        Amounts.TryGetValue(mineral, out amount);
        return amount;
    }

    // Cargo fills no further than MaxCargo.
    public void Collect(string mineral, int units)
    {
        Amounts[mineral] = Amount(mineral) + Mathf.Min(units, MaxCargo - CargoSize);
    }

    public void RequestSell(string mineral, bool sellAll)
    {
        NetworkManager.Instance.networkView.RPC("RPC_Sell", RPCMode.Server, Network.player, mineral, sellAll);
    }

    // On the server: one unit, or all of them, at the price of a unit each.
    public void Sell(string mineral, bool sellAll)
    {
        var units = sellAll ? Amount(mineral) : Mathf.Min(1, Amount(mineral));
        if (units <= 0) return;
        Amounts[mineral] -= units;
        Credits += units * Prices[mineral];
    }
}
