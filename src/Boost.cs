/*
 * Pushes the ship forward with a single impulse when its linked player's boost flag is set, then
 * blocks boosting until a delayed call clears the lock.
 */
using UnityEngine;

public class Boost : MonoBehaviour {

    Player player;

    public float BoostForce = 100;
    public float BoostDelay = 5;

    private bool _canBoost = true;

    void Start()
    {
        player = gameObject.GetComponent<SpaceshipController>().SpawnPlanet.GetComponent<PlanetController>().playerConnection;
    }

	// Update is called once per frame
	void Update () {

	    if(player.boost && _canBoost) {
            // Clearing the flag consumes the request, so one press gives exactly one impulse.
            player.boost = false;
            AudioSource.PlayClipAtPoint(SoundManager.Instance.boost, transform.position, 0.3f);
            _canBoost = false;
            rigidbody.AddForce(transform.forward*BoostForce, ForceMode.Impulse);
            // The cooldown is 11 minus EngineLevel seconds; for example, engine level 3 gives 8
            // seconds.
            Invoke("SetCanBoost", 11-player.EngineLevel);
        }
	}

    void SetCanBoost()
    {
        _canBoost = true;
    }
}
