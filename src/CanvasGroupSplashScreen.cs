/*
 * Runs a canvas group through fade-in, hold, fade-out, and then a single call to
 * SceneManager.LoadSplashScreen. Update dispatches on a state field that each handler advances.
 * One progress value t rises from 0 to 1 and then falls back to 0. Each frame, t is mapped through
 * the current state's easing curve into the group's alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasGroupSplashScreen : MonoBehaviour
{
    enum SplashScreenState
    {
        FadeIn,
        Stay,
        FadeOut,
        Done
    }

    public CanvasGroup canvasGroup;

    public Interpolation interpolationIn;
    public float fadeInDuration;
    public float stayDuration;
    public Interpolation interpolationOut;
    public float fadeOutDuration;

    float waitUntil;

    float t;
    float targetT;

    SplashScreenState state = SplashScreenState.FadeIn;

    /// <summary>
    /// In Stay and Done this returns Linear, but Fade is not called in those states.
    /// </summary>
    Interpolation Interpolation
    {
        get
        {
            switch(state)
            {
                case SplashScreenState.FadeIn:
                    return interpolationIn;
                case SplashScreenState.FadeOut:
                    return interpolationOut;
            }
            return Interpolation.Linear;
        }
    }

    /// <summary>
    /// Progress per second is the inverse of the duration: a fadeInDuration of 2 moves t by 0.5
    /// each second. In states without a fade this returns 0.
    /// </summary>
    float Speed
    {
        get
        {
            switch (state)
            {
                case SplashScreenState.FadeIn:
                    return 1 / fadeInDuration;
                case SplashScreenState.FadeOut:
                    return 1 / fadeOutDuration;
            }
            return 0;
        }
    }

    void Awake()
    {
        t = 0;
        targetT = 1;
        state = SplashScreenState.FadeIn;
    }

    void Update()
    {
        HandleState();
    }

    void HandleState()
    {
        switch (state)
        {
            case SplashScreenState.FadeIn:
                HandleFadeIn();
                break;
            case SplashScreenState.Stay:
                HandleStay();
                break;
            case SplashScreenState.FadeOut:
                HandleFadeOut();
                break;
        }
    }

    bool Fade()
    {
        // t moves linearly, and only the alpha is eased, so the fade time does not depend on the
        // curve.
        t = Mathf.MoveTowards(t, targetT, Time.deltaTime * Speed);

        canvasGroup.alpha = Interpolate.Get(t, Interpolation);

        return t == targetT;
    }

    void HandleFadeIn()
    {
        if(Fade())
        {
            // The hold uses scaled Time.time, so a paused time scale also stretches the hold.
            waitUntil = Time.time + stayDuration;
            state = SplashScreenState.Stay;
        }
    }

    void HandleStay()
    {
        if(Time.time >= waitUntil)
        {
            // Because t is already 1 here, switching the target to 0 makes the same Fade run the
            // curve backwards.
            targetT = 0;
            state = SplashScreenState.FadeOut;
        }
    }

    void HandleFadeOut()
    {
        if (Fade())
        {
            SceneManager.Instance.LoadSplashScreen();
            // Done has no handler, so Update does nothing afterwards and the scene load is
            // requested only once.
            state = SplashScreenState.Done;
        }
    }

}
