/*
 * Controls one tutorial bubble. At Start it looks up localized subtitle variants. When the manager
 * reaches it, Load picks a texture, text and sound for the current control mode and spawns a
 * bubble that follows followTarget. The manager then calls UpdateTutorial each frame: the bubble
 * scales in until active, counts its lifetime, hides in listed states, flickers highlights on
 * targets, and then scales out. SetFinished dequeues this tutorial from the manager and destroys
 * the bubble. Sound plays through the AudioSource of the first active TutorialManager found at
 * Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tutorial : Script {
	public GameObject followTarget;
	public GameObject[] highlightTargets;
	public int highlightDuration = 3; // In seconds
	public float highlightFlickerDuration = 0.3f; // In seconds
	public string subtitleName;
	public bool verticalCenterSubtitle;
	public Rect textLocation = new Rect(0, -78.5f, 100,100);
	public string mouseSubtitleName;
	public string controllerSubtitleName;
	public string appleTVRemoteSubtitleName;
	public string wiiUControllerSubtitleName;

	public Texture2D touchTexture;
	public Texture2D mouseTexture;
	public Texture2D controllerTexture;
	public Texture2D xboxControllerTexture;
	public Texture2D appleTVRemoteTexture;
	public Texture2D wiiUControllerTexture;

	public SleepwalkerState.State[] hideWhenInTheseStates;

	public bool autoKill = true;
	public int minLifeTime = 3;
	public bool changeStateWhenDone;
	public WorldState.State stateWhenDone;

	/// <summary>
	/// Both dictionaries are keyed by highlight target, and each colors array has the same length
	/// as its renderers array.
	/// </summary>
	Dictionary<GameObject, Color[]> originalColors;
	Dictionary<GameObject, Renderer[]> renderers;
	bool highlighting = false;

	float highlightStrength = 1;
	/// <summary>
	/// A value of -1 marks a timer as not started.
	/// </summary>
	float timer = -1;
	float highlightTimer = -1;

	private GameObject model;
	Texture2D texture;
	Transform targetTransform;
	GameObject bubbleObject;
	Transform bubbleTransform;
	bool killTutorial;
	/// <summary>
	/// These bounds hold realtimeSinceStartup values, so bubble scaling ignores the time scale.
	/// </summary>
	float animationStart;
	float animationEnd;
	string subtitleText;
	string touchSubtitleText;
	string mouseSubtitleText;
	string controllerSubtitleText;
	string wiiUControllerSubtitleText;

	public AudioClip soundClip;
	public AudioClip mouseSoundClip;
	public AudioClip controllerSoundClip;
	bool fadingSound;
	float fadeSoundFrom;

	public enum TutorialType {
		Controller,
		Mouse,
		Touch
	}

	TutorialManager manager; // In case we hide the tutorial bubble, we need to dequeue it from here

	AudioSource managerAudioSource;

	[HideInInspector]
	public bool isLoaded;
	[HideInInspector]
	public bool unfolded;
	[HideInInspector]
	public bool isActive;

	bool isHidden;
	
	void Start () {
		// Try to get TutorialManager.Instance.Audio, but with no side effects if no manager instance exists
		TutorialManager[] managers = Object.FindObjectsOfType<TutorialManager>();
	    foreach (TutorialManager tm in managers)
	    {
	        if (!tm.GameObject.activeInHierarchy)
	            continue;
            
            // If no manager is active, the audio source stays unset.
            managerAudioSource = tm.Audio;
	        break;
	    }

		killTutorial = false;
		originalColors = new Dictionary<GameObject, Color[]>();
		renderers = new Dictionary<GameObject, Renderer[]>();

		if (highlightTargets != null && highlightTargets.Length > 0) {
			foreach (GameObject target in highlightTargets) {
				// A target listed twice makes Dictionary.Add throw.
				renderers.Add(target, target.GetComponentsInChildren<Renderer>());
				originalColors.Add(target, new Color[renderers[target].Length]);
			}
		}
		touchSubtitleText = LocalizationManager.GetStringResource(subtitleName);
		mouseSubtitleText = LocalizationManager.GetStringResource(mouseSubtitleName);
		controllerSubtitleText = LocalizationManager.GetStringResource(controllerSubtitleName);
		// The localized result is written back into the name field, and Load later uses that field
		// as the text.
		appleTVRemoteSubtitleName = LocalizationManager.GetStringResource(appleTVRemoteSubtitleName);
		wiiUControllerSubtitleText = LocalizationManager.GetStringResource(wiiUControllerSubtitleName);
	}

	TutorialType GetTutorialType() {
		TutorialType type = TutorialType.Controller; // Defaulting to controller. Shouldn't really happen.
		switch (ControllerHandler.Instance.ControlMode) {
			case ControllerHandler.ControlType.Controller:
	            // The controller mode counts as touch when the virtual joystick is on. Any mode
	            // other than controller or mouse falls back to mouse.
	            type = (ControllerHandler.useVirtualJoystick ? TutorialType.Touch : TutorialType.Controller);
				break;
			case ControllerHandler.ControlType.Mouse:
				type = TutorialType.Mouse;
				break;
			default:
				type = TutorialType.Mouse;
				break;
		}
		return type;
	}

	public void Load(TutorialManager manager, GameObject bubblePrefab) {
		this.manager = manager;
		targetTransform = followTarget.transform;
		TutorialType type = GetTutorialType();
		// Touch is the default. Controller and mouse replace the texture and sound only when their
		// texture is set, while the text is replaced independently.
		string tmpText = touchSubtitleText;
		texture = touchTexture;
		switch (type) {
			case TutorialType.Controller:
				if (controllerTexture != null) 
				{
					soundClip = controllerSoundClip;
					texture = controllerTexture;
				}

				// The marker string UNAVAILABLE is skipped in the same way as an empty string.
				if (ControllerHandler.Instance.ActiveDeviceIsAppleTVRemote() && !string.IsNullOrEmpty(appleTVRemoteSubtitleName) && appleTVRemoteSubtitleName != "UNAVAILABLE")
				{
					tmpText = appleTVRemoteSubtitleName;
				}

				else if (controllerSubtitleText != null && !string.IsNullOrEmpty(controllerSubtitleText) && controllerSubtitleText != "UNAVAILABLE") {

					tmpText = controllerSubtitleText;
				}
				break;
			case TutorialType.Mouse:
				if (mouseTexture != null) 
				{
					soundClip = mouseSoundClip;
					texture = mouseTexture;
				}
				if (mouseSubtitleText != null && !string.IsNullOrEmpty(mouseSubtitleText) && mouseSubtitleText != "UNAVAILABLE") {
					tmpText = mouseSubtitleText;
				}
				break;
		}
		// Without a texture no bubble is created. Scaling and Move then skip their work, but
		// loading, timers and subtitles still run.
		if (texture != null) {
			// Create tutorial bubble
			bubbleObject = Instantiate(bubblePrefab);
			// The bubble starts at zero scale so that AnimateIn can grow it.
			bubbleObject.transform.localScale = Vector3.zero;
			bubbleTransform = bubbleObject.transform;
			// Pointing its forward axis against the camera's forward turns the bubble to face the
			// camera.
			bubbleTransform.LookAt(bubbleTransform.position - Camera.main.transform.forward);
			model = bubbleTransform.FindChild("Model").gameObject;
			model.GetComponent<Renderer>().material.SetTexture("_MainTex", texture);
			animationStart = GetTime();
			animationEnd = animationStart + manager.FadeInTime;
		}

		if (!string.IsNullOrEmpty(tmpText) && tmpText != "UNAVAILABLE") {
			// Move text into bubble
			SetSubtitlesText(tmpText);
		}

		// Play sound
		SetNewSound(soundClip);
		// This flag stops the manager from loading the tutorial again on later frames.
		isLoaded = true;
	}

	public void UpdateTutorial() {
		if (isLoaded) {
			if (isActive) {
				// Tutorial has been loaded and is visible/active
				if (timer == -1) {
					// First frame this has been active, so start the timer
					timer = Time.time;
				}
				float time = Time.time - timer;

				bool hide = false;
				for (int i = 0; i < hideWhenInTheseStates.Length; i++)
				{
					if (SleepwalkerState.CurrentState == hideWhenInTheseStates[i])
					{
						hide = true;
						break;
					}
				}
				// Renderers are toggled only when the hidden state changes, not every frame.
				if (bubbleObject != null && isHidden != hide)
				{
					isHidden = hide;
					SetVisible(!hide);
				}

				// The scale-out start is stamped only while unfolded. AnimateOut clears unfolded,
				// so later frames continue the same animation. For a FadeOutTime of 0.25, the
				// bubble shrinks over a quarter second and then finishes.
				if ((autoKill && time >= minLifeTime) || killTutorial) {
					// Time to kill the tutorial
					if (unfolded) {
						animationStart = GetTime();
						animationEnd = animationStart + manager.FadeOutTime;
					}
					AnimateOut();
				}
				// Manage highlighting
				if (highlightTargets != null && highlightTargets.Length > 0) {
					// For example, with 3 and 0.3, the highlight toggles about every 0.3 seconds
					// for the first 3 seconds, and is switched off afterwards if it was left on.
					if (time < highlightDuration) {
						if (highlightTimer == -1) {
							highlightTimer = Time.time;
						}
						if (Time.time - highlightTimer >= highlightFlickerDuration) {
							highlightTimer = Time.time;
							highlighting = !highlighting;
							foreach (GameObject target in highlightTargets) {
								HighlightObject(target, highlighting);
							}
						}
					} else {
						if (highlighting) {
							highlighting = false;
							foreach (GameObject target in highlightTargets) {
								HighlightObject(target, highlighting);
							}
						}
					}
				}
			} else {
				// Tutorial isn't active / visible, but need to animate it in
				AnimateIn();
				// On the frame AnimateIn completes, unfolded and isActive become true while the
				// timer is still -1. With autoKill, this call starts the timer now and leaves
				// minLifeTime unchanged.
				if (autoKill && unfolded && timer == -1) {
					// Kill the tutorial straight away. This can happen during animation out cycle
					Kill();
				}

			}
			// The bubble follows its target in both phases, including during scale-in.
			Move();
		}
	}
	
	/// <summary>
	/// The manager calls this from OnGUI for the active head tutorial.
	/// </summary>
	public void EnableSubtitles() {
		if (verticalCenterSubtitle) {
			SubtitleManager.ShowCenterSubtitle(subtitleText);
		} else {
			SubtitleManager.ShowTopSubtitle(subtitleText);
		}
	}

	public void DisableSubtitles() {
		SubtitleManager.HideSubtitles();
	}
	
	void AnimateIn() {
		// Progress is not clamped, but Vector3.Lerp clamps it, so the scale stops at targetScale.
		float progress = (GetTime()-animationStart)/(animationEnd - animationStart);
		if (bubbleTransform != null) {
			bubbleTransform.localScale = Vector3.Lerp(Vector3.zero, manager.targetScale, progress);
		}
		if (progress >= 1) {
			// Animation finished
			unfolded = true;
			isActive = true;
		}
	}

	void AnimateOut() {
		float progress = (GetTime()-animationStart)/(animationEnd - animationStart);
		if (bubbleTransform != null) {
			bubbleTransform.localScale = Vector3.Lerp(manager.targetScale, Vector3.zero, progress);
		}
		unfolded = false;
		if (progress >= 1) {
			SetFinished();
		}
	}

	void HighlightAll(bool highlight) {
		if (highlightTargets != null && highlightTargets.Length > 0) {
			foreach (GameObject target in highlightTargets) {
				HighlightObject(target, highlight);
			}
		}
	}

	/// <summary>
	/// Dequeue removes the queue head, which is this tutorial because the manager only updates its
	/// head. Highlights are restored before the bubble is destroyed.
	/// </summary>
	void SetFinished() {
		// Handle finishing
		isActive = false;
		isLoaded = false;
		DisableSubtitles();
		if (highlighting) {
			HighlightAll(false);
		}
		// Dequeue from manager
		manager.Dequeue();
		// Destroy myself
		Destroy(bubbleObject);

		if (changeStateWhenDone)
		{
			WorldState.SetState(stateWhenDone);
		}
	}

	void Move() {
		if (bubbleTransform == null) {
			return;
		}
		// The manager offset is applied along the bubble's own axes, negated: an offset.y of 1
		// puts the bubble one unit along its -up from the target.
		Vector3 offset = -bubbleTransform.right * manager.offset.x +
						-bubbleTransform.forward * manager.offset.z +
						-bubbleTransform.up * manager.offset.y;
		bubbleTransform.position = targetTransform.position + offset;
	}

	/// <summary>
	/// This restarts the lifetime timer now and forces autoKill, so an active bubble leaves
	/// minLifeTime seconds from now.
	/// </summary>
	public void Kill() {
		timer = Time.time;
		autoKill = true;
		Kill(minLifeTime);
	}

	/// <summary>
	/// The kill flag makes the next active update start scaling out regardless of elapsed time.
	/// </summary>
	public void InstantKill()
	{
		killTutorial = true;
		Kill(0);
	}

	void Kill(int killTime) {
		// When the tutorial is not active, the lifetime is left unchanged.
		if (isActive) {
			minLifeTime = killTime;
		}
	}
	
	float GetTime() {
		return Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Switching on captures the current colors and then adds highlightStrength to every channel.
	/// Because the added Color has alpha 1, the alpha also rises. Switching off writes the captured
	/// colors back. Accessing material gives each renderer its own material instance.
	/// </summary>
	void HighlightObject(GameObject o, bool highlight) {
		if (highlight) {
			for (int i = 0; i < originalColors[o].Length; i++) {
				if (renderers[o][i].material.HasProperty("_Color")) {
					originalColors[o][i] = renderers[o][i].material.color;
				}
			}

			Color[] originals = originalColors[o];
			for (int i = 0; i < originalColors[o].Length; i++) {
				renderers[o][i].material.color = originals[i] + new Color(highlightStrength, highlightStrength, highlightStrength);
			}
		} else {
			for (int i = 0; i < originalColors[o].Length; i++) {
				renderers[o][i].material.color = originalColors[o][i];
			}
		}
	}

	bool IsEven(int v) {
		return (v & 1) == 0;
	}

	void SetVisible(bool visible)
	{
		// This covers every renderer under the bubble, including the textured model.
		Renderer[] renderers = bubbleObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer renderer in renderers)
		{
			renderer.enabled = visible;
		}
	}

	void HandleChangeSound() {
		SetCurrentSound();
		if (fadingSound) {
			// Start fading
			if (managerAudioSource.isPlaying) {
				float progress = (Time.time-fadeSoundFrom)/manager.soundFadeTime;
				managerAudioSource.volume = Mathf.Lerp(1, 0, progress);
				if (progress < 1) {
					return;
				}
			}
		}
	}
	
	void KillSound() {
		SetNewSound(null);
	}
	
	/// <summary>
	/// Records the change time on the manager. Through HandleChangeSound, it puts the clip on the
	/// manager's AudioSource and plays it at once; a null clip leaves nothing playing.
	/// </summary>
	void SetNewSound(AudioClip clip) {
		fadingSound = true;
		fadeSoundFrom = Time.time;
		manager.soundStartTime = fadeSoundFrom;
		soundClip = clip;
		HandleChangeSound();
	}

	void SetCurrentSound() {
		fadingSound = false;
		managerAudioSource.clip = soundClip;
		if (managerAudioSource.clip != null) {
			managerAudioSource.Play();
		}
	}
	
	void KillSubtitles() {
		SetSubtitlesText(string.Empty);
	}
	
	void SetSubtitlesText(string text) {
		// Null and empty text are both stored as an empty string.
		if (!string.IsNullOrEmpty(text)) {
			subtitleText = text;
		} else {
			subtitleText = string.Empty;
		}
	}

}
