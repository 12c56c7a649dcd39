/*
 * Plays random growls from the dog while it stands on ground and the sleepwalker is alive. The
 * first time a downward raycast finds nothing below, it plays the fall animation and fall sound
 * once and then stays silent.
 */
using UnityEngine;

public class DogIdleAndFallSound : Script {
    public AudioClip[] groarSounds;
    public AudioClip fallSound;
    public float delayBetweenGroars;
    public float maxRandomDelay;
    private float randomDelay;

    private bool fallSoundPlayed;
    private float lastGroarSound;
    private Animation CachedDogAnimation;
    private NoRepeatRandom random;

	// Use this for initialization
	void Start () {
        // Indexes are drawn from NoRepeatRandom, sized to the clip array.
        random = new NoRepeatRandom(groarSounds.Length);
        CachedDogAnimation = GetComponentInChildren<Animation>();
        fallSoundPlayed = false;
        lastGroarSound = Time.timeSinceLevelLoad;
        randomDelay = UnityEngine.Random.Range(0f, maxRandomDelay);
	}
	
	// Update is called once per frame
	void FixedUpdate () {
        if (!fallSoundPlayed && SleepwalkerState.CurrentState != SleepwalkerState.State.Dead)
        {
            // Growls are spaced by the fixed delay plus a new random extra each time. With a delay
            // of 3 and a maximum of 2, the gap is 3–5 s.
            if (Time.timeSinceLevelLoad - lastGroarSound > delayBetweenGroars + randomDelay)
            {
                Audio.clip = groarSounds[random.NextRandom];
                Audio.Play();
                lastGroarSound = Time.timeSinceLevelLoad;
                randomDelay = UnityEngine.Random.Range(0f, maxRandomDelay);
            }
            // The raycast has no length limit, so the dog counts as falling only when nothing at
            // all is beneath it.
            if (!Physics.Raycast(Transform.position, Vector3.down))
            {
                CachedDogAnimation.CrossFade("DogFall");
                Audio.clip = fallSound;
                Audio.Play();
                fallSoundPlayed = true;
            }
        }
	}
}
