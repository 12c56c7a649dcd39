/*
 * Cross-fades the dog's legacy Animation between idle, walk and bark clips. Requests come through
 * events raised by the child DogBobCollider and by the static WorldState event. The event argument
 * type carries the requested animation.
 */
using UnityEngine;

public class PlayDogAnimationEventArgs : System.EventArgs
{
    public enum AnimationType
    {
        Idle,
        Running,
        Barking
    };

    public PlayDogAnimationEventArgs(AnimationType val)
    {
        aniToPlay = val;
    }

    public AnimationType AniToPlay
    {
        get
        {
            return aniToPlay;
        }
        private set
        {
            aniToPlay = value;
        }
    }

    private AnimationType aniToPlay;
};

public class DogAnimation : Script {

    public float runSpeedFactor;

    Animation cachedDogAni;

    // Use this for initialization
    void Start()
    {
        cachedDogAni = Transform.Find("Model/Controller/Dog-animated").GetComponent<Animation>();
        // Only the walk clip is scaled, so runSpeedFactor changes running speed but not idle or
        // bark.
        cachedDogAni["DogWalk"].speed = runSpeedFactor;

        // We need to add a listener to the death by dog event that is fired by one of its
        // child GOs
        DogBobCollider childScript = GetComponentInChildren<DogBobCollider> ();
        childScript.PlayDogAnimation += new System.EventHandler<PlayDogAnimationEventArgs> (AnimationEventHandler);

        // The static event is subscribed after the child collider event. OnDestroy removes only
        // this static subscription.
        WorldState.PlayDogAnimation += new System.EventHandler<PlayDogAnimationEventArgs>(AnimationEventHandler);
    }

    void OnDestroy()
    {
        // A new delegate for the same method and target counts as equal, so this removes the
        // handler added in Start. Without it, the static event would keep calling into the
        // destroyed component.
        WorldState.PlayDogAnimation -= new System.EventHandler<PlayDogAnimationEventArgs>(AnimationEventHandler);
    }

    /// <summary>
    /// Each case looks the Animation up again if the cached one is gone, then blends to its clip
    /// over 0.1 s.
    /// </summary>
    void AnimationEventHandler(object src, PlayDogAnimationEventArgs paea)
    {
        switch (paea.AniToPlay)
        {
            case PlayDogAnimationEventArgs.AnimationType.Idle:
                if (cachedDogAni == null)
                {
                    cachedDogAni = (Transform.Find("Model").Find("Dog-animated").GetComponent<Animation>());
                }
                cachedDogAni.CrossFade("DogIdle", fadeLengthIdle);
                break;
            case PlayDogAnimationEventArgs.AnimationType.Barking:
                if (cachedDogAni == null)
                {
                    cachedDogAni = (Transform.Find("Model").Find("Dog-animated").GetComponent<Animation>());
                }
                cachedDogAni.CrossFade("DogBark", fadeLengthBarking);
                break;
            case PlayDogAnimationEventArgs.AnimationType.Running:
                if (cachedDogAni == null)
                {
                    cachedDogAni = (Transform.Find("Model").Find("Dog-animated").GetComponent<Animation>());
                }
                cachedDogAni.CrossFade("DogWalk", fadeLengthRunning);
                break;
        }
    }

    /// <summary>
    /// Set when the object is created, so they are ready before any event arrives.
    /// </summary>
    float fadeLengthIdle = 0.1f;
    float fadeLengthBarking = 0.1f;
    float fadeLengthRunning = 0.1f;
}
