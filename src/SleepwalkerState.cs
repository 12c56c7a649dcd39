/*
 * Holds the sleepwalker's current state globally. Any code may set it, and it starts as Spawning,
 * the enum's first value.
 */
using UnityEngine;

public static class SleepwalkerState
{
    public enum State
    {
        Spawning,
        Idle,
        Walking,
        Falling,
        FallingToDeath,
        Dead,
        WaitingForTrain
    }

    public static State CurrentState { get; private set; }

    public static void SetState(State state)
    {
        CurrentState = state;
    }
}
