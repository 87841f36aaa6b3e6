using UnityEngine;

public class MusicManager : MonoBehaviour {

    public static MusicManager Instance;

    public AudioSource intro;
    public AudioSource loop;

	// Use this for initialization
	void Start () {
        Instance = this;
	}
	
	// Update is called once per frame
	void Update () {
        // The loop starts only once the intro has finished and nothing is playing, so the two
        // tracks never overlap.
        if (!intro.isPlaying && !loop.isPlaying)
        {
            loop.Play();
        }
	}
}
