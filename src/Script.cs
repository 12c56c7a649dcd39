/*
 * Base class for game scripts. It caches the AudioSource, Transform and GameObject lookups in
 * fields, so later reads skip the engine call.
 */
using UnityEngine;

/// <summary>
/// Base of the game's scripts. Each lookup runs once, on first use.
/// </summary>
public class Script : MonoBehaviour
{
    AudioSource cachedAudio;
    Transform cachedTransform;
    GameObject cachedGameObject;

    public AudioSource Audio
    {
        get
        {
            // A null result is not kept, so a missing AudioSource is looked up again on every
            // read.
            if (cachedAudio == null)
            {
                cachedAudio = GetComponent<AudioSource>();
            }
            return cachedAudio;
        }
    }

    public Transform Transform
    {
        get
        {
            if (cachedTransform == null)
            {
                cachedTransform = transform;
            }
            return cachedTransform;
        }
    }

    public GameObject GameObject
    {
        get
        {
            if (cachedGameObject == null)
            {
                cachedGameObject = gameObject;
            }
            return cachedGameObject;
        }
    }
}
