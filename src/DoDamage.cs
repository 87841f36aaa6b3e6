/*
 * Damages ships in two ways. Every frame, a ship tagged Player inside a radius set by this
 * object's scale loses Damage health, and a coroutine then blocks this proximity damage for
 * DamageDelay seconds. A physical collision also damages any ship other than the one the proximity
 * check last hit.
 */
using UnityEngine;
using System.Collections;

public class DoDamage : MonoBehaviour {

	public int Damage;
	public float DamageDelay;

	SpaceshipController currentController;

	private bool _canDamage = true;

	
	// Update is called once per frame
	void Update () {
		var spaceships = GameObject.FindGameObjectsWithTag("Player");
		foreach(var spaceship in spaceships){
			// The radius is a quarter of the scale vector's length; for example, scale (4,4,4) has
			// length about 6.93, giving about 1.73 units.
			if(Vector3.Distance(this.transform.position, spaceship.transform.position) <= this.transform.localScale.magnitude*0.25f && _canDamage){
				currentController = spaceship.GetComponent<SpaceshipController>();
				_canDamage = false;
				StartCoroutine("DamageCoroutine");
			}
		}
	}

	IEnumerator DamageCoroutine(){
		if(currentController != null)currentController.Health-=Damage;
		yield return new WaitForSeconds(DamageDelay);
		currentController = null;
		_canDamage = true;
	}

	void Start () {
		if(currentController!=null)Physics.IgnoreCollision(this.collider, currentController.collider);
	}

	void OnCollisionEnter(Collision other){

		print(other.gameObject.name);


		SpaceshipController sc = other.gameObject.GetComponent<SpaceshipController>();
		// Skipping currentController stops the ship that the proximity check hit from also taking
		// collision damage while the cooldown runs.
		if(sc != null && sc != currentController){
			print("Spaceship collision");
			sc.Health -= Damage;
		}
	}

}
