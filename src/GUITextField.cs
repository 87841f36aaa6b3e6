/*
 * Keeps a server address in a child TextMesh. On platforms other than iPhone and Android, clicking
 * the object opens an IMGUI window whose text field edits that text directly. StartClient hands
 * the current text to NetworkManager.
 */
using UnityEngine;

public class GUITextField : MonoBehaviour {

    private TextMesh guiText;
    private bool showIPWindow;


    void Start()
    {
        guiText = GetComponentInChildren<TextMesh>();
        Screen.orientation = ScreenOrientation.Portrait;
    }

    public void StartClient()
    {
        NetworkManager.Instance.StartClient(guiText.text);
    }

    void Update()
    {

    }

    void OnGUI()
    {
        if(showIPWindow)
        {
            // The window is half the screen in each direction and centred; on an 800×600 screen it
            // sits at (200,150) and is 400×300.
            GUILayout.Window(0, new Rect(Screen.width/4, Screen.height/4, Screen.width/2, Screen.height/2), IPWindow, "Enter IP:");
        }
    }

    private void IPWindow(int id)
    {
        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        // The field's value is written back on every GUI pass, so the 3D text shows each keystroke
        // straight away.
        guiText.text = GUILayout.TextField(guiText.text, GUILayout.MinWidth(Screen.width / 4));
        if(GUILayout.Button("Done"))
        {
            showIPWindow = false;
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.FlexibleSpace();
    }

    void OnMouseDown()
    {
        // On iPhone and Android the window is never opened.
        if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            return;
        }

        showIPWindow = true;
    }



}
