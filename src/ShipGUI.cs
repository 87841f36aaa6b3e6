using UnityEngine;

public class ShipGUI : MonoBehaviour
{
    private static ShipGUI _instance;
    public static ShipGUI Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("ShipGUI");
                _instance = go.AddComponent<ShipGUI>();
            }
            return _instance;
        }
    }

    public bool InCockpit;

    void Start()
    {
        if (_instance == null) { _instance = this; }
        else if (_instance != this)
        {
            Debug.LogWarning("Second ShipGUI created, deleting this script!");
            Destroy(this);
        }
    }

    void Update()
    {
        if (Player.localPlayer == null) return;
        // In the cockpit a touch steers from the screen's centre: screen x to world x, screen y to
        // world z. With no touch, or out of the cockpit, there is no direction.
        var touch = Input.mousePosition - new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        Player.localPlayer.playerDirection = InCockpit && Input.GetMouseButton(0) ? new Vector3(touch.x, 0, touch.y) : Vector3.zero;
    }

    public void Boost()
    {
        Player.localPlayer.boost = true;
    }
}
