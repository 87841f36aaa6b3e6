/*
 * Spawns material pickups from the Materials prefabs at a random point on a ring around this
 * object, at a fixed interval after an initial delay. Each pickup is parented to this object and
 * tagged "Material". Spawning pauses while MaxMaterials are alive, and Update prunes destroyed
 * entries so the count drops again.
 */
using UnityEngine;
using System.Collections.Generic;

public class GenerateMaterials : MonoBehaviour {

    public GameObject[] Materials;
    public float InitialDelay = 5;
    public float Delay = 1f;
    public int MaxMaterials = 100;

    [HideInInspector]
    public List<GameObject> Spawned = new List<GameObject>();

    void Start()
    {
        // With no prefabs, the repeating spawn is never started.
        if(Materials.Length <= 0)
            return;

        InvokeRepeating("GenerateMaterial", InitialDelay, Delay);
    }

    void Update()
    {
        for(var i = 0; i < Spawned.Count; i++) {
            var mat = Spawned[i];
            // Destroyed objects compare equal to null. Removing one shifts the next entry into the
            // current index, and that entry is then skipped until a later frame.
            if(mat == null) Spawned.Remove(mat);
        }
    }

    void GenerateMaterial()
    {
        if(Spawned.Count >= MaxMaterials) return;

        var randomMaterial = Random.Range(0, Materials.Length);

        // The ring radius is a quarter of the scale vector's length; scale (10,10,10) gives about
        // 4.33 units.
        var spawnedMaterial = (GameObject)Instantiate(Materials[randomMaterial], GetRandomPointOnUnitCircle()*transform.localScale.magnitude*.25f + transform.position, Quaternion.Euler(90, 0, 0));
        spawnedMaterial.transform.parent = transform;
        spawnedMaterial.tag = "Material";
        Spawned.Add(spawnedMaterial);
    }

    public Vector3 GetRandomPointOnUnitCircle() {
        // This is the float overload, so the angle covers the full circle from 0 to 2π.
        var randomAngle = Random.Range(0, Mathf.PI*2);
        return new Vector3(Mathf.Cos(randomAngle), 0, Mathf.Sin(randomAngle));
    }
}
