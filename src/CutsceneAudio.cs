/*
 * Fades an audio clip in at startTime and out at endTime, counted in seconds from a reference
 * time. The reference is the moment Awake runs, or the moment the CutsceneHandler's previous
 * target carries the name in startTimerelativeTo.
 */
using UnityEngine;

public class CutsceneAudio : Script
{
	public float startTime;
	public float endTime;
	public Interpolation fadeinType;
	public Interpolation fadeoutType;
	public float fadeinTime;
	public float fadeoutTime;
	public string startTimerelativeTo;
	
	private float sceneTime;
	private float startVolume;
	
	private bool audioStarted;

	private bool relativeTargetReady;
	private CutsceneHandler cutsceneHandler;

	void Awake()
	{	
		sceneTime = Time.time;
		// Zero fade times become 0.1 s, so the fade fraction below never divides by zero.
		fadeinTime = fadeinTime==0?0.1f:fadeinTime;
		fadeoutTime = fadeoutTime == 0 ? 0.1f : fadeoutTime;
		// The configured volume is saved as the fade-in target, and playback starts from silence.
		startVolume = Audio.volume;
		Audio.volume = 0;
		if(startTimerelativeTo != null && startTimerelativeTo != string.Empty)
		{
			cutsceneHandler = GameObject.FindObjectOfType<CutsceneHandler>();
		}
	}

	void Update()
	{
		if(!relativeTargetReady && cutsceneHandler!=null)
		{
			if(cutsceneHandler.previousTarget.name==startTimerelativeTo)
			{
				sceneTime = Time.time;
				relativeTargetReady = true;
			}
			// Each frame waits here until the named target is reached, and the reference time is
			// reset at that point.
			return;
		}
		
		if(Time.time >= sceneTime + startTime)
		{
			if(!audioStarted)
			{
				Audio.Play();
				audioStarted = true;
			}
			
			// Example: with startTime 2 and fadeinTime 4, at 4 s past the reference the fraction
			// is (4−2)/4 = 0.5.
			float current = (Time.time-sceneTime-startTime)/fadeinTime;
			Audio.volume = Interpolate.Get(Audio.volume, startVolume, current, fadeinType);
		}

		// Runs after the fade-in block, so once endTime is passed the fade-out volume is the one
		// that takes effect. Playback stops when the fraction reaches 1.
		if(Time.time >= sceneTime + endTime)
		{
			float current = (Time.time-sceneTime-endTime)/fadeoutTime;
			Audio.volume = Interpolate.Get(startVolume, 0, current, fadeoutType);
			if(current >= 1)
			{
				Audio.Stop ();
			}
		}
	}
}
