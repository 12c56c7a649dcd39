/*
 * Plays the end-scene door's opening animation when the EndSceneDoorOpener on the same object
 * raises its PlayAnimation event.
 */
using UnityEngine;

public class EndSceneDoorAnimationHandler : Script
{
	void Awake()
	{
		GameObject door = Transform.FindChild("Model").FindChild("DoorModel").gameObject;
		cachedDoorAni = door.GetComponent<Animation>();

		// Every clip runs at one tenth speed. This is set in Awake, before Start subscribes, so it
		// applies to any open request.
		foreach(AnimationState state in cachedDoorAni)
		{
			state.speed = 0.1f;
		}
	}

	// Use this for initialization
	void Start ()
	{
		EndSceneDoorOpener doorOpener = gameObject.GetComponent<EndSceneDoorOpener>();
		
		doorOpener.PlayAnimation += new System.EventHandler<PlayDoorAnimationEventArgs>(AnimationEventHandler);
	}

	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void AnimationEventHandler(object src, PlayDoorAnimationEventArgs paea)
	{
		switch(paea.AniToPlay)
		{
		// Only Open is handled. The cross-fade takes 1 s.
		case PlayDoorAnimationEventArgs.AnimationType.Open:
			cachedDoorAni.CrossFade("DoorOpen", fadeLengthOpen);
			break;
		}
	}

	Animation cachedDoorAni;
	float fadeLengthOpen = 1f;
}
