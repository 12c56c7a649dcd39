using UnityEngine;

public class DestroyWhenDonePlaying : MonoBehaviour {

    private AudioSource source;

	// Use this for initialization
	void Start () {
        source = GetComponent<AudioSource>();
        if (source == null)
        {
            Destroy(gameObject);
            enabled = false;
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (!source.isPlaying)
        {
            // Removes only this component once playback stops. Without an AudioSource, Start
            // destroys the whole object instead.
            Destroy(this);
        }
	}
}
