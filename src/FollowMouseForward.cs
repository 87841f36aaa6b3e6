/*
 * While the linked player is vulnerable, this pushes the ship along the player's direction with
 * force Speed×20. It places TrajectoryViewer ahead along that direction at 0.9 times the current
 * speed, and turns the ship to face its velocity.
 */
using UnityEngine;

public class FollowMouseForward : MonoBehaviour
{

    public float Speed;

    private Vector3 _mousePosition;
    private Vector3 _trajectory;

    public GameObject TrajectoryViewer;

    Player player;

	// Use this for initialization
	void Start ()
	{
		player =  gameObject.GetComponent<SpaceshipController>().SpawnPlanet.GetComponent<PlanetController>().playerConnection;
	    
	}
	
	// Update is called once per frame
	void Update ()
    {
        if(player.isVulnerable){
            _trajectory = player.playerDirection;
            rigidbody.AddForce(_trajectory.normalized * Speed * 20);
            TrajectoryViewer.transform.position = _trajectory.normalized * rigidbody.velocity.magnitude * 0.9f + transform.position;
            // Looking at position plus velocity lines the ship's forward axis up with its actual
            // motion rather than with the input direction.
            transform.LookAt(rigidbody.velocity + transform.position);
        }
	}
}
