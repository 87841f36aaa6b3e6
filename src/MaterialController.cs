/*
 * A collectable that destroys itself after DestroyDelay seconds. While ShowRange is true, it shows
 * its range indicator and is pulled toward each ship tagged Player within AttracktRange whose
 * SpaceshipController is not full. Its speed is capped at AttracktSpeed. When ShowRange is false,
 * the indicator is hidden and there is no pull.
 */
using UnityEngine;

public class MaterialController : MonoBehaviour, IMaterail {

    public GameObject RangeShower;

    [SerializeField]
    private int _value = 3;
    public int Value { get { return _value; } }
    public float AttracktRange = 5;
    public float AttracktSpeed = 2;
    public float DestroyDelay = 5;
    public string type = "hydrogen";
    [HideInInspector]
    public bool ShowRange = true;
    
    void Start()
    {
        Destroy(gameObject, DestroyDelay);
    }

    void Update()
    {
        if (!ShowRange) {
            RangeShower.renderer.enabled = false;
            return;
        }
        else
        {
            RangeShower.renderer.enabled = true;
        }

        var spaceships = GameObject.FindGameObjectsWithTag("Player");
        foreach(var spaceship in spaceships){
            if(Vector3.Distance(transform.position, spaceship.transform.position) <= AttracktRange&& !spaceship.GetComponent<SpaceshipController>().IsFull()){
                // The force grows with the offset, so a ship farther away inside the range pulls
                // harder; at 4 units with AttracktSpeed 2, the force is 16.
                rigidbody.AddForce((spaceship.transform.position - transform.position)* AttracktSpeed*2);
            }
        }
        if(rigidbody.velocity.magnitude > AttracktSpeed){
            // The cap keeps direction and clamps magnitude; a velocity of 5 becomes 2 when
            // AttracktSpeed is 2.
            rigidbody.velocity = rigidbody.velocity.normalized * AttracktSpeed;
        }
        // The indicator is scaled to 4 times the range, so a range of 5 gives scale 20.
        RangeShower.transform.localScale = Vector3.one * AttracktRange * 4;
    }
}
