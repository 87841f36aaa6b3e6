using UnityEngine;

public class DestroyAfterFinish : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // The lifetime is read once at start, so later changes to startLifetime do not extend the
        // object.
        Destroy(gameObject, particleSystem.startLifetime);
	}
}
