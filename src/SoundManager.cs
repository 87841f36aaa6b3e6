/*
 * Keeps one SoundManager, reachable as Instance and holding the boost, click and explosion clips.
 * The first one to run Start keeps the role, and any later one removes its own component with a
 * warning.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioClip boost;
    public AudioClip click;
    public AudioClip explosion;

    private static SoundManager _instance;
    public static SoundManager Instance
    {
        get
        {
            // Like GameGUI's: before a SoundManager starts this creates one without clips.
            if (_instance == null)
            {
                var go = new GameObject("SoundManager");
                _instance = go.AddComponent<SoundManager>();
            }
            return _instance;
        }
    }

    void Start()
    {
        if (_instance == null) { _instance = this; }
        else if (_instance != this)
        {
            Debug.LogWarning("Second SoundManager created, deleting this script!");
            Destroy(this);
        }
    }
}
