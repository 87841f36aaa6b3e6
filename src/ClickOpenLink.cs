/*
 * Opens link when the object is clicked. In the Windows and OS X web players it runs JavaScript
 * window.open in the page; on other platforms it uses Application.OpenURL. On platforms other than
 * iPhone and Android, hovering tints the material halfway toward overColor.
 */
using UnityEngine;

[RequireComponent (typeof (Collider))]
public class ClickOpenLink : MonoBehaviour {
	
	public string link = "www.sample-studio.example";
	public Color overColor = Color.blue;
	
	Color origColor;
	
	// Use this for initialization
	void Start () {
		origColor = renderer.material.color;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnMouseDown() {
		if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
		{
			// Backslashes are doubled before single quotes are escaped, so the link cannot end the
			// JavaScript string literal early. In the other order, the backslashes added before
			// quotes would be doubled as well. A null link becomes an empty string.
			Application.ExternalEval("window.open('" + (link ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'") + "','Sample Studio')");
		}
		else
		{
			Application.OpenURL(link);
		}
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
