/*
 * A singleton HUD that shows the local player's shield, cargo and credits. Update refreshes these
 * values at most every 0.2 seconds. The static setters go through Instance, which creates a bare
 * GameGUI if none has been registered.
 */
using UnityEngine;

public class GameGUI : MonoBehaviour
{

    public Transform shield;

    public TextMesh credits;
    public TextMesh cargo;

    private static GameGUI _instance;
    public static GameGUI Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("GameGUI");
                _instance = go.AddComponent<GameGUI>();
            }
            return _instance;
        }
    }

    float lastUpdate;

    void Start()
    {
        if (_instance == null) { _instance = this; }
        else if (_instance != this)
        {
            Debug.LogWarning("Second GameGUI created, deleting this script!");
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
        // Before a local player exists, the refresh does nothing.
        if(Player.localPlayer == null) return;

        SetShield(Player.localPlayer.ShieldPercentage);
        SetCargo(Player.localPlayer.CargoSize, Player.localPlayer.MaxCargo);
        SetCredits(Player.localPlayer.Credits);
    }

    public static void SetCargo(int current, int max)
    {
        // Cargo is shown as "current/max", for example "12/50".
        Instance.cargo.text = current + "/" + max;
    }

    public static void SetCredits(int credits)
    {
        Instance.credits.text = credits + "c";
    }

    public static void SetShield(float percentage)
    {
        // The shield bar is scaled on Y only, so it expects a fraction; 0.5 draws it at half
        // height.
        Instance.shield.localScale = new Vector3(1, percentage, 1);
    }

    public static void SetShield(float current, float max)
    {
        // For example, 30 of 120 gives 0.25. A max of 0 produces an infinite or NaN scale through
        // float division.
        SetShield(current / max);
    }
}
