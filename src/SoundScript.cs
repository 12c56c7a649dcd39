/*
 * Plays one randomly chosen clip on an audio source, falling back to the component's Audio source
 * when none is assigned, and only when nothing is already playing.
 */
using UnityEngine;

public class SoundScript : Script 
{
    public AudioClip[] audioClips;
    public AudioSource audioSource;

    void Start()
    {
        if (audioSource == null)
        {
            audioSource = Audio;
        }
    }

    public AudioClip PlayRandom()
    {
        if (audioClips.Length > 0 && audioSource != null && !audioSource.isPlaying)
        {
            audioSource.clip = audioClips[UnityEngine.Random.Range(0, audioClips.Length)];
            audioSource.Play();
            return audioSource.clip;
        }
        return null;
    }
}
