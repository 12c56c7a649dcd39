using System.Linq;
using UnityEngine;

/// <summary>
/// Fade the lights for the team logo such that the light levels match up with the presentation screen.
/// This needs to be run within its own scene, with change only occurring after the scene is loaded,
/// and the given time has passed. Time is the same over two scenes due to the DontDestroy functions.
/// </summary>
public class TeamLogo : Script {
    /* Timing */
    public float waitAnimation;
    public float waitFade;
    public float fadeTime;
    private Animation modelAnimation;

    private float waitAnimationUntill;
    private float waitFadeUntill;
    private float startFade;

    private bool shownAnimation;
    private bool fading;

    /* Fading Values */
    private Light[] lights;
    private float[] maxLight;

    void Awake()
    {
        // A child named Model with an Animation component is required.
        modelAnimation = Transform.Find("Model").GetComponent<Animation>();
        lights = Transform.GetComponentsInChildren<Light>();
        // Intensities are captured at Awake and serve as the starting point of the fade.
        maxLight = lights.Select((Light l) => l.intensity).ToArray();

        // Both delays are measured from Awake, not from each other.
        waitAnimationUntill = Time.time + waitAnimation;
        waitFadeUntill = Time.time + waitFade;
        shownAnimation = false;
        fading = false;
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (!shownAnimation && Time.time >= waitAnimationUntill)
        {
            modelAnimation.Play();
            shownAnimation = true;
        }
        if (!fading)
        {
            if (Time.time >= waitFadeUntill)
            {
                startFade = Time.time;
                fading = true;
            }
        }
        else
        {
            // t grows past 1 after fadeTime. Lerp clamps it, so the lights stay at 0. For example,
            // with fadeTime 2, after 1 s the intensity is half.
            float t = (Time.time - startFade) / fadeTime;
            FadeLights(t);
        }
	}

    /// <summary>
    /// Interpolate the light values using the specified t value 
    /// </summary>
    /// <param name="t">the time value used for lerp</param>
    void FadeLights(float t)
    {
        for (int i = 0; i < maxLight.Length; i++)
        {
            lights[i].intensity = Mathf.Lerp(maxLight[i], 0f, t);
        }
    }
}
