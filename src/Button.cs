/*
 * Makes a 3D object act as a button. Pressing it plays a click and lifts it by 0.2 units.
 * Releasing it sends a message to targetObject, with the string array if includeMessage is set,
 * and then lowers it again. Hovering tints the material on platforms other than iPhone and
 * Android.
 */
using UnityEngine;

[RequireComponent (typeof (Collider))]
public class Button : MonoBehaviour {
	
	public GameObject targetObject;
	public string methodName = "ButtonActivated";
	public bool includeMessage;
	public string[] message;
	public Color overColor = Color.white;
	
	Color origColor;
	private bool isUp = true;
	
	// Use this for initialization
	void Start () {
		origColor = renderer.material.color;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnMouseDown() {
		Down();
	}

    void Down()
    {
        AudioSource.PlayClipAtPoint(SoundManager.Instance.click, transform.position);
        // The isUp guard stops repeated presses from raising the button more than once, and Up
        // mirrors this guard.
        if(isUp) transform.position = transform.position + Vector3.up * 0.2f;
        isUp = false;
    }

    void Up()
    {
        if (!isUp) transform.position = transform.position - Vector3.up * 0.2f;
        isUp = true;
    }
	
	void OnMouseUp() {
		if (includeMessage) {
			// The whole array arrives as one argument, so the receiving method must take a
			// string[], as GUIManager.SetCamera and MineralManager.Sell do.
			targetObject.SendMessage(methodName, message);
		} else {
			targetObject.SendMessage(methodName);
		}
        Up();
	}
	
	void OnMouseUpAsButton() {
	}
	
	void OnMouseOver() {
		if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
		{
			Over();
		}
	}
	
	void OnMouseExit() {
		NotOver();
	}
	
	void Over() {
		renderer.material.color = Color.Lerp(origColor, overColor, 0.5f);
	}
	
	void NotOver() {
		renderer.material.color = origColor;
	}
}
