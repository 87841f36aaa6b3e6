/*
 * Lays out rings of points for a tube. Each ring has resolution points spread evenly around a
 * circle of the given radius in the XY plane, and the rings are stacked along Z, distance apart.
 * The points are stored on a new mesh and drawn as gizmo spheres.
 */
using UnityEngine;

public class CircleGenerator : MonoBehaviour {

	public int resolution;
	public int radius;
	public int distance;
	public int rings;

	public Vector3[] vertices;

	// Use this for initialization
	void Start () {

		var mesh = new Mesh();

		vertices = new Vector3[resolution*rings];

		float delta =  2*Mathf.PI/resolution;

		for(int j = rings -1; j >= 0; j--){
			for(int i = resolution-1; i >=0; i--){
				// For example, with resolution 4 the point at j=1, i=1 goes to index 5, at angle
				// pi/2, which is (0, radius, distance).
				vertices[i+(j*resolution)] = new Vector3(radius*Mathf.Cos(delta*i), radius*Mathf.Sin(delta*i), j*distance);
			}
		}

		mesh.vertices = vertices;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnDrawGizmos(){
		foreach(var v in vertices){
			Gizmos.DrawSphere(v, 0.1f);
		}
	}
}
