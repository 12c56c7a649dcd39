using UnityEngine;

public static class WorldState
{
    public enum State
    {
        PrePlay,
        Playing,
        Outro
    }

    public static State CurrentState { get; private set; }

    public static event System.EventHandler<PlayDogAnimationEventArgs> PlayDogAnimation;

    public static void SetState(State state)
    {
        CurrentState = state;
        // A level starting again sends a dog that barked back to idle.
        if (state == State.PrePlay && PlayDogAnimation != null)
        {
            PlayDogAnimation(null, new PlayDogAnimationEventArgs(PlayDogAnimationEventArgs.AnimationType.Idle));
        }
        // The dog walks while the level plays.
        if (state == State.Playing && PlayDogAnimation != null)
        {
            PlayDogAnimation(null, new PlayDogAnimationEventArgs(PlayDogAnimationEventArgs.AnimationType.Running));
        }
    }
}
