/*
 * Event arguments naming the door animation to play; Open is the only kind.
 */
using UnityEngine;

public class PlayDoorAnimationEventArgs : System.EventArgs
{
    public enum AnimationType
    {
        Open
    };

    public PlayDoorAnimationEventArgs(AnimationType val)
    {
        AniToPlay = val;
    }

    public AnimationType AniToPlay { get; private set; }
}
