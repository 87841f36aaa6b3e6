using UnityEngine;

public class GUIFollowTarget : MonoBehaviour {
	
	public Transform target;
	
	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
		// Viewport coordinates run from 0 to 1 across the screen, so this object must live in a
		// space scaled to match.
		transform.position = Camera.main.WorldToViewportPoint(target.position);
	}
}
