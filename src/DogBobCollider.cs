using UnityEngine;

/// <summary>
/// This class is used so that the dog or sleepwalker can collide with themselves and
/// only respond to the event when the player collides with the dog - however, previously,
/// hitting the sleepwalker hitbox triggered a Sleepwalker Dead state, meaning it wasnt possible
/// to progress
/// </summary>
public class DogBobCollider : Script {
	
    public event System.EventHandler<PlayBobAnimationEventArgs> PlayBobAnimation;
    public event System.EventHandler<PlayDogAnimationEventArgs> PlayDogAnimation;

    public AudioClip[] wakeUpBobSounds;

	void OnTriggerEnter(Collider collider)
	{
		// In these states, touching the dog is ignored and cannot kill the sleepwalker.
		switch(SleepwalkerState.CurrentState)
		{
		case SleepwalkerState.State.Spawning:
		case SleepwalkerState.State.Idle:
		case SleepwalkerState.State.Falling:
		case SleepwalkerState.State.FallingToDeath:
		case SleepwalkerState.State.Dead:
		case SleepwalkerState.State.WaitingForTrain:
			return;
		}
		
		// Checks the root's tag, so hits on any child collider of the sleepwalker count.
		if (collider.transform.root.tag == "Sleepwalker")
		{
			// Dead is set before the events fire, so handlers already see the dead state.
			SleepwalkerState.SetState(SleepwalkerState.State.Dead);
            AchievementUnlocker.UpdateADogAWhaleAchievement(ADogAWhaleAchievementType.Dog);
            if(PlayBobAnimation!=null)
            {
                PlayBobAnimation(null, new PlayBobAnimationEventArgs(PlayBobAnimationEventArgs.AnimationType.DeathByDog));
            }

            if (PlayDogAnimation != null)
            {
                PlayDogAnimation(null, new PlayDogAnimationEventArgs(PlayDogAnimationEventArgs.AnimationType.Barking));
            }
            // wakeUpBobSounds must not be empty. The int Range excludes its upper bound, so every
            // index is valid.
            Audio.clip = wakeUpBobSounds[UnityEngine.Random.Range(0, wakeUpBobSounds.Length)];
            Audio.Play();
		}
	}
}
