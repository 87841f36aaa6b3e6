using UnityEngine;

public class FollowGameObject : MonoBehaviour {
	
	public Transform target;
	
	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
		// Only X and Z follow the target; height is kept, as for an overhead camera.
		transform.position = new Vector3(target.position.x, transform.position.y, target.position.z);
	}
}
