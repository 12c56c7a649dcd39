/*
 * Runs the end-scene door. The first Sleepwalker to enter the trigger opens it: the Outro state is
 * set, the door collider turns off, the door sound plays, and subscribers get an Open animation
 * event. After the door sound ends, bed music plays and all other audio fades out. The
 * AudioSources to fade are captured once, when the world first reaches Playing.
 */
using UnityEngine;

public class EndSceneDoorOpener : Script {

    public event System.EventHandler<PlayDoorAnimationEventArgs> PlayAnimation;
	
	bool open;
	private BoxCollider doorCollider;
	
	public AudioClip bedMusic;
    public string[] soundsNotToFade;

    private bool audioSourcesFound;
    [HideInInspector]
    public bool fadeOutSounds;

    private AudioSource[] audioSources;

    private bool playBedMusic;

    public Renderer[] doorClosed, doorOpen;
    private GameObject solid;
    private Transform model;
    private Transform modelClosed;

	// Use this for initialization
	void Start () {
		open = false;
        model = Transform.FindChild("Model");
        modelClosed = Transform.FindChild("Model-closed");
        solid =  Transform.FindChild("Solid").gameObject;
		doorCollider = model.GetComponent<BoxCollider>();

        doorClosed = modelClosed.GetComponentsInChildren<Renderer>();
        doorOpen = model.GetComponentsInChildren<Renderer>();

        audioSourcesFound = false;
        fadeOutSounds = false;

        // Turns the Solid child off, then shows the open model's renderers and hides the closed
        // model's.
        CheckKeys();
        DoorModelIsOpen(true);
	}

    /// <summary>
    /// Enables one set of renderers and disables the other, so only one door model is visible.
    /// </summary>
    private void DoorModelIsOpen(bool opened)
    {
        foreach (var renderer in doorClosed)
        {
            renderer.enabled = !opened;
        }
        foreach (var renderer in doorOpen)
        {
            renderer.enabled = opened;
        }
    }

    private void KeyPickUp(object sender, KeyPickupEventArgs e)
    {
        CheckKeys();
    }
	
	void Update ()
	{
        if (!audioSourcesFound && WorldState.CurrentState == WorldState.State.Playing)
        {
            audioSources = FindObjectsOfType<AudioSource>();
            audioSourcesFound = true;
        }

        if (fadeOutSounds)
        {
            foreach (var source in audioSources)
            {
                // The fade skips this object's own source and any clip named in soundsNotToFade.
                // The volume drops 0.01 per frame, so a source at 1 falls silent after 100 frames,
                // about 1.7 s at 60 fps, and is then disabled.
                if (source != null && source.clip != null && source != Audio && !soundsNotToFade.Contains(source.clip.name))
                {
                    source.volume -= 0.01f;
                    if (source.volume <= 0)
                    {
                        source.enabled = false;
                    }
                }
            }
        }

        if(playBedMusic)
        {
            // Waits until the door sound started in OnTriggerEnter has finished before switching
            // clips.
            if (Audio.isPlaying)
            {
                return;
            }
            
            Audio.clip = bedMusic;
            Audio.Play();
            fadeOutSounds = true;
            playBedMusic = false;
        }
	}

	
	void OnTriggerEnter(Collider collider)
	{
		// Every Sleepwalker entry sets Outro, even after the door is already open.
		if (collider.tag == "Sleepwalker")
		{
			WorldState.SetState(WorldState.State.Outro);
		}

		if (open)
			return;
		
		if (collider.tag == "Sleepwalker")
		{
			// The flag and the disabled collider make the opening steps below run only once.
			open = true;
            playBedMusic = true;
            doorCollider.enabled = false;

            Audio.Play();

            WorldState.SetState(WorldState.State.Outro);
            if (PlayAnimation != null)
            {
                PlayAnimation(this, new PlayDoorAnimationEventArgs(PlayDoorAnimationEventArgs.AnimationType.Open));
            }
		}

	}

	
	public void CheckKeys()
	{
		CheckDoor();
        solid.SetActive(false);
	}
	
	void CheckDoor()
	{
	}
}
