/*
 * Keeps a first-in, first-out queue of tutorials and drives only its head. Each LateUpdate loads
 * the head if needed and calls UpdateTutorial, and OnGUI shows its subtitles while it is active. A
 * finished tutorial removes itself through Dequeue, and the next one starts on a later frame.
 * Tutorials read the manager's timing, offset, scale and sound settings.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : Script {

	public enum State {
		None,
		ShowningTutorial,
	}

	public static TutorialManager Instance { get; private set; }

	public State TutorialState { get; private set; }
	public Color textShadowColor;

	public GameObject bubblePrefab;
    public bool tutorialsEnabled = true;

	public GameObject introTutorial;
	
	[HideInInspector]
	public float soundStartTime;
	
	public float soundFadeTime = 0.5f;
	public float SoundFadeTime { get { return soundFadeTime; } }
	public float fadeInTime = 0.5f;
	public float FadeInTime { get { return fadeInTime; } }
	public float fadeOutTime = 0.25f;
	public float FadeOutTime { get { return fadeOutTime; } }

	public Vector3 offset = Vector3.zero;
	public Vector3 targetScale = Vector3.one;

    public LayerMask buttonLayer;
    public LayerMask ButtonLayer { get { return buttonLayer; } }

	public bool HasTutorials { get { return tutorials.Count > 0; } }

	Queue<Tutorial> tutorials;

	void Awake () 
	{
		// When a ChallengeMode is present and reports itself disabled, this manager does not
		// register, and Instance keeps its previous value.
		ChallengeMode cm = Transform.GetTopLevelTransform().GetComponent<ChallengeMode>();
		if (cm != null)
		{
			if (cm.CheckEnabled())
				Instance = this;
		}
		else
		{
			Instance = this;
		}
	}

	void Start() {
		// The queue is created in Start, so calling Queue, Peek or Dequeue before Start runs finds
		// it null.
		tutorials = new Queue<Tutorial>();
	}

	public void StartIntroTutorial()
	{
		if (introTutorial != null)
		{
			Tutorial intro = introTutorial.GetComponent<Tutorial>();
			Queue(intro);
		}
	}

	public void StopAndSkipAll()
	{
		// Dropping the queue means the current head stops receiving updates wherever it is in its
		// animation.
		tutorials.Clear();
		Audio.Stop();
	}

	void LateUpdate() {
		HandleTutorials();
	}

	void OnGUI() {
        if (tutorialsEnabled && tutorials.Count > 0) 
        {
            Tutorial t = tutorials.Peek();
            if (t.isActive)
            {
                // The GUI scale is refreshed before subtitles are drawn each GUI event.
                GUIScaleUtility.Update();
                t.EnableSubtitles();
            }
		}
	}

	void HandleTutorials() {
	    if (!tutorialsEnabled || tutorials.Count <= 0)
	        return;

        Tutorial t = tutorials.Peek();
        // SetFinished clears both flags, so this check only loads a head that has never been
        // loaded.
        if (!t.isActive && !t.isLoaded)
        {
            t.Load(this,bubblePrefab);
        }
        t.UpdateTutorial();
	}

	public void Queue(Tutorial t) {
	    // While tutorials are disabled, queue requests are ignored. Nothing stops the same
	    // tutorial being queued twice.
	    if (tutorialsEnabled)
            tutorials.Enqueue(t);
	}

	public Tutorial Dequeue() {
		// Queue<T>.Dequeue throws if the queue is empty.
		return tutorials.Dequeue();
	}

	public Tutorial Peek() {
		return tutorials.Peek();
	}

	public static void StartPreplay() {
		WorldState.SetState (WorldState.State.PrePlay);
		SleepwalkerState.SetState (SleepwalkerState.State.Spawning);
	}
}
