/*
 * A singleton that moves a GUI camera smoothly toward a target camera chosen by name. The named
 * cameras come from an array set in the inspector; they are deactivated and used only as target
 * poses. Entering or leaving the base flips the screen orientation and swaps which of the game and
 * GUI cameras is active. A network client also updates the cockpit flag, and on leaving it tells
 * the server through an RPC.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIManager : MonoBehaviour {
    public ReadQR readQR;

    private static GUIManager _instance;
    /// <summary>
    /// If no instance has been registered yet, the getter creates a bare GameObject carrying a new
    /// GUIManager.
    /// </summary>
    public static GUIManager Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("GUIManager");
                _instance = go.AddComponent<GUIManager>();
            }
            return _instance;
        }
    }

    public Camera guiCamera;
    public Camera gameCamera;

    [SerializeField]
    Camera[] cameras; // set via inspector

    public Camera homeCamera;
    public Camera targetCamera;

    public float speed = 0.2f;

    public TextMesh winText;

    /// <summary>
    /// The map from camera name to camera is rebuilt from the cameras array at Start and whenever
    /// the inspector validates values.
    /// </summary>
    private Dictionary<string, Camera> cameraNames = new Dictionary<string, Camera>();

    public void OnValidate()
    {
        UpdateCameras();
    }

    /// <summary>
    /// Takes a string[] so that Button can call it through SendMessage; arg[0] is the camera name.
    /// An unknown name logs a warning and leaves the current target unchanged.
    /// </summary>
    public void SetCamera(string[] arg)
    {
        Camera camera = null;
        cameraNames.TryGetValue(arg[0], out camera);

        if (camera == null)
        {
            Debug.LogWarning("Camera not found!");
        }
        else
        {
            targetCamera = camera;
        }

        // The QR reader is activated after 0.5 seconds whenever the name is "ClientCamera",
        // whether or not that camera was found.
        if (arg[0] == "ClientCamera") {
            readQR.Invoke("Activate", 0.5f);
        }
    }

    public void EnterBase()
    {
        Screen.orientation = ScreenOrientation.Portrait;
        gameCamera.gameObject.SetActive(false);
        guiCamera.gameObject.SetActive(true);
        if(Network.isClient){
            ShipGUI.Instance.InCockpit = false;
            // The name is wrapped in an array to match the signature that SendMessage uses.
            SetCamera(new[]{"SellCamera"});
			Player.localPlayer.isVulnerable = false;
        }
    }

    public void LeaveBase()
    {
        Screen.orientation = ScreenOrientation.LandscapeRight;
        gameCamera.gameObject.SetActive(true);
        guiCamera.gameObject.SetActive(false);

        if(Network.isClient)
        {
            NetworkManager.Instance.networkView.RPC("RPC_LeaveBase", RPCMode.Server, Network.player);
            ShipGUI.Instance.InCockpit = true;
            // The offset adds up: each time a client leaves the base, the game camera ends 10
            // units lower than before.
            gameCamera.transform.position += Vector3.down * 10;
        }
    }

    void Start() {
        if(_instance == null) { _instance = this; } 
        else if(_instance != this) {
            Debug.LogWarning("Second GUIManager created, deleting this script!");
            Destroy(this);
        }

        StartAllCameras();
        // The home camera is whatever targetCamera was assigned in the inspector when Start runs;
        // GoHome returns to it.
        homeCamera = targetCamera;
    }

    void Update() {
        // A share of the remaining way each frame, scaled by the frame's time, so every switch glides.
        guiCamera.transform.position = Vector3.Lerp(guiCamera.transform.position, targetCamera.transform.position, speed * Time.deltaTime);
        // With speed 0.2 at 60 fps, t is about 0.0033, so each frame covers about 0.33% of the
        // remaining difference.
        guiCamera.transform.localScale = Vector3.Lerp(guiCamera.transform.localScale, targetCamera.transform.localScale, speed * Time.deltaTime);
        guiCamera.transform.rotation = Quaternion.Slerp(guiCamera.transform.rotation, targetCamera.transform.rotation, speed * Time.deltaTime);
        guiCamera.orthographicSize = Mathf.Lerp(guiCamera.orthographicSize, targetCamera.orthographicSize, speed * Time.deltaTime);
    }

    void StartAllCameras() {
        gameCamera.gameObject.SetActive(false);
        guiCamera.gameObject.SetActive(true);
        foreach(Camera cam in cameras) cam.gameObject.SetActive(false);
        UpdateCameras();
    }

    void UpdateCameras() {
        cameraNames = new Dictionary<string, Camera>();
        // Add throws if two cameras in the array share a name.
        foreach(Camera cam in cameras) cameraNames.Add(cam.name, cam);
    }

    public void GoHome()
    {
        targetCamera = homeCamera;
    }

    public void SetWinner(string playerName)
    {
        winText.text = "Player with color "+playerName+" won!";
    }
}
