/*
 * Each frame, pushes the rigidbody toward the nearest object tagged Player, leaving out Spawner.
 * The force has magnitude Speed whatever the distance, because the direction is normalized.
 */
using UnityEngine;

public class FollowPlayers : MonoBehaviour
{
    [HideInInspector]
    public GameObject Spawner;

    public float Speed;

    private Transform _closestPlayer;

    // Update is called once per frame
    void Update()
    {
        if(GameObject.FindGameObjectsWithTag("Player").Length <= 0) return;

        _closestPlayer = FindClosestPlayer();
        // The result is null when Spawner is the only object tagged Player, so no force is
        // applied.
        if(_closestPlayer == null) return;
        rigidbody.AddForce((_closestPlayer.position - transform.position).normalized * Speed);
    }

    Transform FindClosestPlayer()
    {
        var players = GameObject.FindGameObjectsWithTag("Player");
        Transform closestPlayer = null;
        var closestDistance = Mathf.Infinity;
        // The players are scanned from last to first. Because only strictly greater distances are
        // skipped, a player found later at an equal distance replaces the earlier one.
        var e = players.Length - 1;
        while (e >=0)
        {
            var currentPlayer = players[e].transform;
            var currentDistance = Vector3.Distance(transform.position, currentPlayer.position);
            // The Spawner object is never picked as the target, even when it is the closest.
            if (currentDistance > closestDistance || players[e] == Spawner){
                e--;
                continue;
            }
            closestPlayer = currentPlayer;
            closestDistance = currentDistance;
            e--;
        }
        return closestPlayer;
    }
}
