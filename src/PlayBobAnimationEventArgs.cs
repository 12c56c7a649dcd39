using UnityEngine;

public class PlayBobAnimationEventArgs : System.EventArgs
{
    public enum AnimationType
    {
        DeathByDog
    };

    // DeathByDog is the only animation, so nothing needs to keep it.
    public PlayBobAnimationEventArgs(AnimationType val)
    {
    }
}
