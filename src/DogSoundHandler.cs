/*
 * Plays bark sounds on the AudioSource of the top-level transform.
 */
using UnityEngine;

public class DogSoundHandler : Script
{
	public AudioClip dogBarkSound;
    public AudioClip[] dogGurrBarkSounds;
	private AudioSource audioSource;
	
	// Use this for initialization
	void Start () {
		audioSource = Transform.GetTopLevelTransform().GetComponent<AudioSource>();
	}
	
	void PlayBarkSound()
	{
		// The bark never cuts off a sound that is already playing.
		if(!audioSource.isPlaying)
		{
			audioSource.clip = dogBarkSound;
			audioSource.Play();
		}
	}

    void PlayGurrBarkSound()
    {
        // The integer Range excludes its upper bound, so the value is 0 to n. Drawing n skips the
        // sound, which happens 1 time in n+1; with 3 clips, 1 in 4 calls is silent.
        var index = UnityEngine.Random.Range(0, dogGurrBarkSounds.Length + 1);

        if (index != dogGurrBarkSounds.Length)
        {
            // The clip is a fresh random pick, not the index drawn above, and it interrupts
            // whatever is playing.
            audioSource.clip = dogGurrBarkSounds[UnityEngine.Random.Range(0, dogGurrBarkSounds.Length)];
            audioSource.Play();
        }
    }
}
