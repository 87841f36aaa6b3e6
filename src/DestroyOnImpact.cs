/*
 * The object lives at most five seconds. On its first collision it plays the explosion sound,
 * spawns the optional Explosion effect turned -90 degrees about X, and destroys itself.
 */
using UnityEngine;

public class DestroyOnImpact : MonoBehaviour {

    public GameObject Explosion;

	// Use this for initialization
	void Awake () {
        Destroy(this.gameObject, 5);
	}

    void OnCollisionEnter(Collision other) {
        AudioSource.PlayClipAtPoint(SoundManager.Instance.explosion, transform.position);

        if(Explosion != null) {
            Instantiate(Explosion, transform.position, Quaternion.Euler(-90,0,0));
        }
        Destroy(gameObject);
    }
}
