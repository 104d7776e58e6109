using UnityEngine;

public class AudioSelfDestory : MonoBehaviour {
    AudioSource obj;

	// Use this for initialization
	void Start ()
    {
        obj = gameObject.GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        // This is also true before playback starts. Without an AudioSource the object is never
        // removed.
        if (obj != null && obj.isPlaying == false)
            DestroyImmediate(gameObject);
	}
}
