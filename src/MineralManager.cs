/*
 * A singleton for the base's trading screen. Every 0.2 seconds it copies the local player's count
 * and price for six elements, plus credits, into text meshes. Sell receives a string[] from a
 * button message and passes a sell request to the local player.
 */
using UnityEngine;

public class MineralManager : MonoBehaviour {

    public TextMesh hydrogenCost;
    public TextMesh hydrogenAmount;

    public TextMesh heliumCost;
    public TextMesh heliumAmount;

    public TextMesh oxygenCost;
    public TextMesh oxygenAmount;

    public TextMesh neonCost;
    public TextMesh neonAmount;
    
    public TextMesh siliconCost;
    public TextMesh siliconAmount;

    public TextMesh ironCost;
    public TextMesh ironAmount;

    public TextMesh credits;


    private static MineralManager _instance;
    /// <summary>
    /// If none has been registered, the getter creates a bare MineralManager; its text fields are
    /// then unassigned.
    /// </summary>
    public static MineralManager Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("MineralManager");
                _instance = go.AddComponent<MineralManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Starting at 0, this delays the first refresh until Time.time passes 0.2.
    /// </summary>
    float lastUpdate;

    void Start()
    {
        // The first instance to start becomes the shared one; any later one removes only its own
        // component.
        if (_instance == null) { _instance = this; }
        else if (_instance != this)
        {
            Debug.LogWarning("Second MineralManager created, deleting this script!");
            Destroy(this);
        }
    }

    void Update()
    {
        // The readout is rebuilt at most every 0.2 seconds.
        if(Time.time - lastUpdate > 0.2) { lastUpdate = Time.time; UpdateStats(); }
    }

    public void UpdateStats()
    {
        if (Player.localPlayer == null) return;

        // Each setter takes the amount first and the cost second, while the player exposes them as
        // Count and Price.
        SetHydrogen(Player.localPlayer.HydrogenCount, Player.localPlayer.HydrogenPrice);
        SetHelium(Player.localPlayer.HeliumCount, Player.localPlayer.HeliumPrice);
        SetOxygen(Player.localPlayer.OxygenCount, Player.localPlayer.OxygenPrice);
        SetNeon(Player.localPlayer.NeonCount, Player.localPlayer.NeonPrice);
        SetSilicon(Player.localPlayer.SiliconCount, Player.localPlayer.SiliconPrice);
        SetIron(Player.localPlayer.IronCount, Player.localPlayer.IronPrice);
        SetCredits(Player.localPlayer.Credits);
    }

    public static void SetHydrogen(int amount, int cost)
    {
        // The cost gets a "c" suffix, so 40 shows as "40c", while the amount is shown as a bare
        // number.
        Instance.hydrogenCost.text = cost + "c";
        Instance.hydrogenAmount.text = amount.ToString();
    }

    public static void SetHelium(int amount, int cost)
    {
        Instance.heliumCost.text = cost + "c";
        Instance.heliumAmount.text = amount.ToString();
    }

    public static void SetOxygen(int amount, int cost)
    {
        Instance.oxygenCost.text = cost + "c";
        Instance.oxygenAmount.text = amount.ToString();
    }

    public static void SetNeon(int amount, int cost)
    {
        Instance.neonCost.text = cost + "c";
        Instance.neonAmount.text = amount.ToString();
    }

    public static void SetSilicon(int amount, int cost)
    {
        Instance.siliconCost.text = cost + "c";
        Instance.siliconAmount.text = amount.ToString();
    }
    
    public static void SetIron(int amount, int cost)
    {
        Instance.ironCost.text = cost + "c";
        Instance.ironAmount.text = amount.ToString();
    }

    public static void SetCredits(int amount)
    {
        Instance.credits.text = amount + "c";
    }

    /// <summary>
    /// args[0] names the element. Selling everything needs args[1] to be exactly "true", which is
    /// case-sensitive. A missing second entry sells the normal way, and an empty array throws.
    /// </summary>
    public void Sell(string[] args)
    {
        var sellall = false;
        if (args.Length > 1 && args[1] == "true")
        {
            sellall = true;
        }
        
        // The counts and credits shown here change only once a later UpdateStats reads the
        // player's new values.
        Player.localPlayer.RequestSell(args[0], sellall);
    }
}
